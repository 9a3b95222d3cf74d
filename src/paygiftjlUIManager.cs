/*
 * Shows a shadowed window that hosts the paygiftlater panel inside its first container object,
 * reusing the cached panel object, and places that panel's UIPanels at consecutive depths from
 * UIController.CalcDepthOffset. onFinished runs only after the panel is in place, and a background
 * click closes the window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoBuf;

public sealed class paygiftjlUIManager : UIManager
{
    private GameObject paygiftObj;
    private GameObject window;

    protected override void InitOther()
    {
        window = GetComponent<GameObjectContainer>().pars[0];
        ShowShadow = true;
        ShowWindowAni = true;
        BackWindowAni = true;
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        Action getPayGiftButtonCower = pars[0] as Action;
        // The depth is computed before the panel loads; an offset of 10 with three panels gives
        // depths 10, 11 and 12.
        int depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset();
        paygiftlaterUIManager.Show(window, paygiftObj, getPayGiftButtonCower, (GameObject obj) =>
            {
                // Cached so the next show passes the same object back to
                // paygiftlaterUIManager.Show.
                paygiftObj = obj;
                List<UIPanel> panels = paygiftObj.GetComponent<UIPanelContainer>().panels;

                for (int i = 0; i < panels.Count; i++)
                {
                    UIPanel panel = panels[i];
                    panel.depth = depth + i;
                }

                onFinished();
            });
    }
    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }
    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender);
    }
}
