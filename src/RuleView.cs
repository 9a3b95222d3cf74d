/*
 * Shows a rule popup. ShowRuleView reactivates a given view object, or else caches the "rule"
 * assets, creates the window, attaches RuleView, shows it and passes the object to the callback.
 * Awake fills the fields from container components by index. Show fills the labels from the "Rule"
 * table row keyed by the enum's integer value, then sizes the collider, sets panel depths and
 * binds both buttons to hide. Destroying the view clears the cached group.
 */
using LocalUtils;
using UnityEngine;
using System;

public sealed class RuleView: MonoBehaviour
{
    public UIPanel panel;
    public UILabel title;
    public UILabel content;
    public UIScrollView scrollView;
    public OnClickWrapper onStretchClick;
    public OnClickWrapper onCloseBtnClick;

	#region unity

	/// <summary>
	/// AddComponent runs Awake on the active object, so these fields are set before ShowRuleView
	/// calls Show.
	/// </summary>
	private void Awake() {
		var labels = GetComponent<UILabelContainer>().labels;
		var pars = GetComponent<GameObjectContainer>().pars;
		var wrappers = GetComponent<OnClickContainer>().onClickWrappers;
        var panels = GetComponent<UIPanelContainer>().panels;

        panel = panels[0];
		title = labels[0];
		content = labels[1];
        scrollView = pars[0].AddComponent<UIScrollView>();
		onStretchClick = wrappers[0];
		onCloseBtnClick = wrappers[1];
	}

	#endregion

	public void Show(ERuleType ruleType) {
		var ruleTable = ResTableContainer.jgv("Rule");
		var values = ruleTable.GetRow(
			((int) ruleType).ToString(),
			new []{"title", "content"}
		);

        title.text = values[0];
        content.text = string.Format("[c0e3ad]{0}[-]", values[1]);

        var collider = content.GetComponentInChildren<BoxCollider>();
        // For a 400x300 label the collider is 400x300 with its center at (200, -150), covering the
        // area right of and below the label origin.
        collider.size = new Vector3(content.width, content.height);
        collider.center = new Vector3(content.width / 2f, -content.height / 2f);

        var depthOffset = SingletonBehaviour<UIController>.instance.CalcDepthOffset();

        MarkChangedHelper.ResetAnchor(gameObject);

        // The background panel sits one depth below the scroll view's panel.
        panel.depth = depthOffset - 1;
        scrollView.panel.depth = depthOffset;

        onStretchClick.onClick = OnCloseBtnClick;
        onCloseBtnClick.onClick = OnCloseBtnClick;
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

    private void OnCloseBtnClick(GameObject sender) {
        Hide();
	}

    private void OnDestroy() {
        SingletonBehaviour<ObjectCache>.instance.ClearGroup("rule", false);
    }

    public static void ShowRuleView(GameObject parent, GameObject viewObj, ERuleType ruleType, Action<GameObject> onFinished) {
        if (viewObj != null) {
            viewObj.SetActive(true);
            // An existing view is only reactivated; Show is not run again, so it keeps its earlier
            // text.
            return;
        }

        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "rule", null, 
            () => {
                var obj = SingletonBehaviour<ObjectCache>.instance.CreateObject("ui_win_rule", false) as GameObject;

                obj.MakeRelation(parent, true);
                obj.SetActive(true);

                var ruleView = obj.AddComponent<RuleView>();
                ruleView.Show(ruleType);

                onFinished(obj);
            },
            new []{"ui_win_rule"}
        );
    }
}
