/*
 * Shows one always-attack stage entry. Awake fetches its sprite, label, click wrapper, title
 * object and effect from container components by fixed index. BindValue fills the entry from the
 * alwaysAttack resource table and switches it between an unlocked look and a locked look. A click
 * hands the bound stage item to the caller's callback. The effect plays only on the current stage,
 * and only while it lies inside its parent panel; onDragRefresh repeats that check without
 * rebinding.
 */
using System;
using LocalUtils;

public sealed class AlwaysAttackDaGuanPropItem : UnityEngine.MonoBehaviour
{
    public UISprite icon;
    public UILabel title;
    public OnClickWrapper onClick;
    private UnityEngine.GameObject titleObj;

    AlwaysAttackDaGuanItem data;
    Action<AlwaysAttackDaGuanItem> onClickEvent;
    UI3DFX fx;
    /// <summary>
    /// Set by BindValue and compared with data.id: a lower or equal id means the stage is unlocked,
    /// and an equal id marks the current stage.
    /// </summary>
    int currentDaguan = -1;
    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var onClicks = GetComponent<OnClickContainer>().onClickWrappers;
        icon = sprites[0];
        title = labels[0];
        onClick = onClicks[0];
        titleObj = GetComponent<GameObjectContainer>().pars[0];
        fx = GetComponent<UI3DFxContainer>().ui3dFx[0];
    }

    /// <summary>
    /// Hooked to onClick in BindValue. It passes the bound stage item on, and does nothing if no
    /// callback was supplied.
    /// </summary>
    void doOnClick(UnityEngine.GameObject obj)
    {
        if (onClickEvent != null)
            onClickEvent(data);
    }


    /// <summary>
    /// BindValue must run first, because this reads data, currentDaguan and fx.
    /// </summary>
    public void onDragRefresh()
    {
        var panel = Utils.FindInParents<UIPanel>(gameObject);
        if (data.id == currentDaguan)
        {
            // Plays when there is no parent panel or the panel reports the effect position as
            // visible; otherwise it stops.
            if (panel == null || panel.IsVisible(fx.transform.position, 15))
            {
                fx.Play();
            }
            else
            {
                fx.Stop();
            }
        }
        else
        {
            fx.Stop();
        }
    }

    public void BindValue(AlwaysAttackDaGuanItem data, Action<AlwaysAttackDaGuanItem> onClickEvent, int currentDaguan)
    {
        this.currentDaguan = currentDaguan;
        // Assigning the handler, not adding it, means a second bind replaces the first one and
        // does not stack.
        onClick.onClick = doOnClick;
        this.data = data;
        this.onClickEvent = onClickEvent;
        // The row key is "AlwaysAttack_" plus the stage id, and the same key is used for the
        // title, icon and disbleicon columns.
        title.text = ResTableFullNameWrapper.GetItem("alwaysAttack", "AlwaysAttack_"+data.id, "title");
        // Example: with currentDaguan 3, stages 1 to 3 show their normal icon and title and accept
        // clicks, while stage 4 shows the disabled icon, hides the title and loses its collider,
        // so it can't be clicked.
        if (data.id <= currentDaguan)
        {
            icon.gameObject.SetActive(true);
            icon.spriteName = ResTableFullNameWrapper.GetItem("alwaysAttack", "AlwaysAttack_" + data.id, "icon");
            icon.MakePixelPerfect();
            Unity45Updater.GetCollider(gameObject).enabled = true;
            titleObj.SetActive(true);
        }
        else
        {
            icon.spriteName = ResTableFullNameWrapper.GetItem("alwaysAttack", "AlwaysAttack_" + data.id, "disbleicon");
            icon.MakePixelPerfect();
            Unity45Updater.GetCollider(gameObject).enabled = false;
            titleObj.SetActive(false);
        }
        var panel = Utils.FindInParents<UIPanel>(gameObject);
        // Same visibility rule as onDragRefresh, applied at once so the effect is right on the
        // first bind.
        if (data.id == currentDaguan)
        {
            if (panel == null || panel.IsVisible(fx.transform.position, 15))
            {
                fx.Play();
            }
            else
            {
                fx.Stop();
            }
        }
        else
        {
            fx.Stop();
        }
    }
}
