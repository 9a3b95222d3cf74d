/*
 * Speech bubble shown over a general while it offers free power. DoBindValue reads an ordered
 * parameter array, sets the name and a random line, and wires the click only when resp.timesup is
 * true. DoUpdateValue then keeps the effect playing for as long as the stored response stays timed
 * up.
 */
using UnityEngine;
using System;

public sealed class FreePowerDialog : HudTitleBase
{
    public UILabel lbName;
    public UILabel text;
    public UI3DFX fx;
    public OnClickWrapper onClickWrapper;

    Action<GameObject> doAction;
    FreePowerResp resp;
    string wujiangName;
    private void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var ui3dFxs = GetComponent<UI3DFxContainer>().ui3dFx;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        // Turns off target following and sets the update frame count to 2; both fields come from
        // HudTitleBase.
        followTarget = false;
        updateFrameCount = 2;
        lbName = labels[0];
        text = labels[1];
        fx = ui3dFxs[0];
        onClickWrapper = onClickWrappers[0];
    }

    /// <summary>
    /// Always false, so the dialog is never hidden by time.
    /// </summary>
    protected override bool isShouldHide(float time)
    {
        return false;
    }

    /// <summary>
    /// Expected pars: [0] the click action, [1] the FreePowerResp, [2] the general's name and [3]
    /// the day, in that order and with those types, or the casts throw.
    /// </summary>
    protected override void DoBindValue(object[] pars)
    {
        doAction = (Action<GameObject>)pars[0];
        resp = (FreePowerResp)pars[1];
        wujiangName = (string)pars[2];
        var dayTime = (int)pars[3];
        // When times are not up the handler is null, so a click does nothing.
        onClickWrapper.onClick = resp.timesup ? new Action<GameObject>(DoActionClick) : null;
        var title = DropHelper.DropTitle(wujiangName);
        lbName.text = title;
        // The drop title, not the raw name, is the lookup key for the dialog line.
        text.text = SingletonScriptable<FreePowerDialogManager>.instance.CheckSayContent(title, dayTime);
    }

    protected override void DoUpdateValue(object[] pars)
    {
        if (resp.timesup)
        {
            if (!fx.IsPlaying)
            {
                fx.Play();
            }
        }
        else
        {
            fx.Stop();
        }
    }

    void DoActionClick(GameObject obj)
    {
        doAction(obj);
    }
}
