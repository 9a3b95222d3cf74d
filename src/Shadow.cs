/*
 * Singleton overlay panel. Awake takes the panel and click wrapper from container components and
 * routes clicks to DoOnClick, which calls the action set by BindBackgroundClickAction with the UI
 * manager's object. Show picks the before- or after-3D layer and sets depth; Hide clears the
 * action and deactivates.
 */
using System;
using UnityEngine;

/// <summary>
/// 模糊
/// </summary>
public sealed class Shadow : SingletonBehaviour<Shadow> {

    public UIPanel window;

    public OnClickWrapper onClick;

    private Action<GameObject> onClickEvent;

    protected override void Awake()
    {
        base.Awake();
        var panels = GetComponent<UIPanelContainer>().panels;
        var onClick_s = GetComponent<OnClickContainer>().onClickWrappers;
        window = panels[0];
        onClick = onClick_s[0];
        onClick.onClick = this.DoOnClick;
    }

    void DoOnClick(GameObject sender) {
        if (onClickEvent != null)
        {
            onClickEvent(SingletonBehaviour<UIController>.instance.uiManager.gameObject);
        }
    }

    public void BindBackgroundClickAction(Action<GameObject> action) {
        onClickEvent = action;
    }

    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="before3D">是否在3D场景之前</param>
    /// <param name="depth">深度</param>
    public void Show(bool before3D, int depth)
    {
        window.gameObject.SetActive(true);
        if (before3D)
        {
            LocalUtils.Utils.SetLayer(window.gameObject, LayerManager.Before3DUILayer);
        }
        else
        {
            LocalUtils.Utils.SetLayer(window.gameObject, LayerManager.After3DUILayer);
        }
        MarkChangedHelper.ResetAnchor(gameObject);
        // Sits two below the given depth; 10 gives 8.
        window.depth = depth - 2;
        MarkChangedHelper.MarkPanelChanged(window.gameObject);
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        // A later Show without a new binding then ignores clicks.
        onClickEvent = null;
        window.gameObject.SetActive(false);
    }
}
