/*
 * Edits a legion's declaration in a popup that receives the current LegionInfo and an update
 * callback. Typing updates a length counter; the confirm button checks for 8 to 60 characters,
 * filters the text and sends ChangeDec, then on success closes and hands the returned legion info
 * to the callback, otherwise shows a message for the status.
 */
using System;
using UnityEngine;

public sealed class legiondecUIManager : UIManager
{
    private UIInput decInput;
    private UILabel countLabel;
    private LegionInfo legionInfo = new LegionInfo();
    private Action<LegionInfo> doUpdate;

    protected override void InitOther()
    {
        var inputs = GetComponent<UIInputContainer>().inputs;
        decInput = inputs[0];
        EventDelegate inputChange = new EventDelegate();
        inputChange.target = this;
        // NGUI calls this handler by method name, so OnInputChange must keep this exact name.
        inputChange.methodName = "OnInputChange";
        decInput.onChange.Add(inputChange);
        var labels = GetComponent<UILabelContainer>().labels;
        countLabel = labels[0];
        ShowShadow = true;
        ShowWindowAni = true;
    }

    void OnInputChange()
    {
        string msg = decInput.value;
        // Counts raw characters, e.g. 12 typed characters show "12/60".
        countLabel.text = msg.Length + "/" + 60;
    }

    protected override string groupName
    {
        get { return "legionDec"; }
    }

    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseClick);
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        countLabel.text = "0/60";
        // pars[0] must be a LegionInfo and pars[1] an Action<LegionInfo>; other types make these
        // casts throw InvalidCastException.
        legionInfo.CopyFrom((LegionInfo)pars[0]);
        doUpdate = (Action<LegionInfo>)pars[1];
        base.DoInitShow(pars, onFinished);
    }

    void OnSureBtnClick(GameObject sender)
    {
        var loc = Localization.instance;
        string inputStr = decInput.value;
        int length = inputStr.Length;
        // Limits are inclusive and apply to the unfiltered text: 7 characters warn Legion_decMin,
        // 61 warn Legion_decMax, while 8 and 60 pass.
        if (length < 8)
        {
            ShowWarning(loc.Get("tip"), loc.Get("Legion_decMin"), loc.Get("sure"),null,false);
            return;
        }
        if (length > 60)
        {
            ShowWarning(loc.Get("tip"), loc.Get("Legion_decMax"), loc.Get("sure"), null, false);
            return;
        }

        ChangeDecReq checkReq = new ChangeDecReq();
        checkReq.playerId = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId;
        checkReq.armyId = legionInfo.id;
        checkReq.decalaration = WordFilter.FilterInvalid(decInput.value);
        SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ChangeDecReq, ChangeDecResp>("ChangeDec", checkReq, resp =>
        {
            if (resp.status == LegionDecStatus.status_success)
            {
                //更改军团宣言成功
                ReturnBack(gameObject,()=>doUpdate(resp.legionInfo));
            }
            else
            {
                // The message key is built from the status, e.g. status 2 looks up
                // "LegionDecStatus_2"; confirming the warning closes the top UI.
                ShowWarning(loc.Get("tip"), loc.Get("LegionDecStatus_" + resp.status),loc.Get("sure"),()=> SingletonBehaviour<WindowManager>.instance.CloseTopUI(),false);
            }
        }, null);
    }

    private void OnCloseClick(GameObject sender)
    {
        ReturnBack(gameObject);
    }
}
