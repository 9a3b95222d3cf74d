/*
 * Read-only popup that titles itself with an opponent's nickname and shows their formation,
 * generals and rank. Clicking the background closes it.
 */
using UnityEngine;
using System;

public sealed class wangzheoppformationUIManager : UIManager
{
    public UILabel title;
    public WangZheBaseWindow baseWindow;
    private WangZheRankPlayerInfo playerInfo;

    protected override void InitOther()
    {
        this.ShowWindowAni = true;
        this.BackWindowAni = true;
        this.ShowShadow = true;
        var labels = this.GetComponent<UILabelContainer>().labels;
        var pars = this.GetComponent<GameObjectContainer>().pars;
        title = labels[0];
        baseWindow = pars[0].AddComponent<WangZheBaseWindow>();
    }

    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        // pars[0] must be a WangZheRankPlayerInfo, and no other parameter is read.
        this.playerInfo = (WangZheRankPlayerInfo)pars[0];
        this.title.text = string.Format(Localization.instance.Get("TongTianOppFormationTitle"), playerInfo.nickName);
        this.baseWindow.BindValue(playerInfo.formations, playerInfo.wuJiangs, null, playerInfo.rank, true);
        onFinished();
    }

    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject,null);
    }

    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    protected override string groupName
    {
        get
        {
            return "WangZheOppFormation";
        }
    }
}
