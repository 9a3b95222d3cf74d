/*
 * Shows a rule popup only once per dialog type. ShowRuleDialogView checks a local flag for that
 * type, loads the dialog, creates it under parent, then clears the flag. Show fills the title and
 * content from the table row keyed by the type's number and puts the panel above the current
 * depth. Both close buttons call Hide, which runs the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 提示规则弹出界面
/// </summary>
public sealed class RuleDialogView : MonoBehaviour {
	public UIPanel panel;
	public UILabel title;
	public UILabel content;
	public OnClickWrapper onStretchClick;
	public OnClickWrapper onSureBtnClick;
	private Action m_onFinished;
	
	void Awake() {
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<OnClickWrapper> onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
		List<UIPanel> panels = GetComponent<UIPanelContainer>().panels;

		panel = panels[0];
		title = labels[0];
		content = labels[1];
		onStretchClick = onClickWrappers[0];
        onSureBtnClick = onClickWrappers[1];
	}

    public void Show(ERuleDialogType RuleDialogType, Action onFinished = null) {

        IResTable table = ResTableContainer.GetTable(RuleDialogTbl.table);
        // The row key is the enum's integer as a string, so type 3 reads row "3".
        string[] values = table.GetRow(((int)RuleDialogType).ToString(), RuleDialogTbl.title, RuleDialogTbl.content);
        title.text = values[0];
        content.text = string.Format("[c0e3ad]{0}[-]", values[1]);
		int depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset();
		MarkChangedHelper.ResetAnchor(gameObject);
		// Adding 3 to the computed offset puts the panel above the depth that UIController
		// reports.
		panel.depth = depth + 3;

        onStretchClick.onClick = OnCloseBtnClick;
        onSureBtnClick.onClick = OnCloseBtnClick;

		m_onFinished = onFinished;
	}

	public void Hide() {
        this.gameObject.SetActive(false);
        // Without a callback the dialog is only deactivated, not destroyed.
        if (m_onFinished != null) {
           m_onFinished();
           Destroy(this.gameObject);
           this.OnDestroy();
        }
	}

    private void OnCloseBtnClick(GameObject sender) {
		Hide();
	}

    public static void ShowRuleDialogView(GameObject parent, ERuleDialogType RuleDialogType, Action onFinished = null) {
        // The key joins a prefix and the type number, such as RuleDialog_3. A missing flag counts
        // as true, so the dialog shows the first time.
        string key = "RuleDialog_" + (int)RuleDialogType;
        //默认是需要提示的
        if (LocalPlayerData.GetBool(key, true)) {
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "RuleDialog", null, () => {
                GameObject obj = SingletonBehaviour<ObjectCache>.instance.CreateObject("ui_win_ruledialog", false) as GameObject;
                LocalUtils.Utils.MakeRelation(obj, parent);
                obj.SetActive(true);
                RuleDialogView ruleDialogView = obj.AddComponent<RuleDialogView>();
                ruleDialogView.Show(RuleDialogType, onFinished);
                // 设置为不需要
                LocalPlayerData.SetBool(key, false);
            }, "ui_win_ruledialog");
        } else {
            // If the dialog was already shown, the callback runs at once, so callers carry on the
            // same way.
            if (onFinished != null) {
                onFinished();
            }
        }
    }

    void OnDestroy() {
        // Releases the RuleDialog asset group that ShowRuleDialogView cached.
        SingletonBehaviour<ObjectCache>.instance.ClearGroup("RuleDialog", false);
    }
}
