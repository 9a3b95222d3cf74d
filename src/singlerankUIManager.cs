/*
 * Shows a rank list handed in by the opener and opens a player's detail window on click.
 * DoInitShow stores the rank type, player list, value format and an optional detail callback. It
 * calls onFinished at once and fills the list only after the row prefab is cached. Clicking a row
 * either runs the callback or opens the detail window, fetching details first when the player has
 * no wujiang data.
 */
using LocalUtils;
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class singlerankUIManager : UIManager
{
    public SingleRankList rankList;

    private List<RankPlayerInfo> players = new List<RankPlayerInfo>();

    private int type;

    private string valFormat = string.Empty;

    private Action<RankPlayerInfo> onDetailEvent;

    protected override string groupName
    {
        get
        {
            return "RankGroup";
        }
    }


    protected override void InitOther()
    {
         ShowWindowAni = true;
         BackWindowAni = true;
       ShowShadow = true;

        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        rankList = pars[0].AddComponent<SingleRankList>();
    }


    /// <summary>
    /// pars must hold an int, a List&lt;RankPlayerInfo&gt; and a string, with an optional
    /// Action&lt;RankPlayerInfo&gt; as the fourth item.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        type = (int)pars[0];

        players = (List<RankPlayerInfo>)pars[1];

        valFormat = (string)pars[2];

        if (pars.Length > 3)
            onDetailEvent = (Action<RankPlayerInfo>)pars[3];

        //打开窗体直接缓冲
        rankList.OnDetailClick = OnDetailClick;
        
        // Called before caching, so the window finishes showing while the list is still empty.
        onFinished();

        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {
            rankList.ValStrFormat   = valFormat;
            rankList.UpdateList(players, 0);
            rankList.Reposition();
        }, "ui_item_singlerank");

    }


    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject);
    }


    /// <summary>
    /// Rows without a player id and the two Tianti rank types are ignored. Otherwise the opener's
    /// callback takes priority. Without it, an empty wujiang list triggers a RankPlayerDetail
    /// request, whose response is merged before the window opens. In both paths this window
    /// deactivates itself in the show callback.
    /// </summary>
    private void OnDetailClick(RankPlayerInfo player)
    {
        if (string.IsNullOrEmpty(player.playerBaseInfo.playerID) || type == RankType.Rank_Tianti || type == RankType.Rank_Tiantis) 
                                return;

        if (onDetailEvent != null)
        {    
            onDetailEvent(player);      
        }else if (player.playerBaseInfo.wuJiangs.Count == 0)
        {
            SingletonBehaviour<HttpWrapper>.instance.RankPlayerDetail(type, player.playerBaseInfo.playerID, (resp) =>
            {
                player.playerBaseInfo.UpdatePlayerInfo(resp);
                ShowWindowWithOthersHide(gameObject, "ui_win_playerdetail", new object[] { player.playerBaseInfo }, true, () => { gameObject.SetActive(false); });
            }, null);
        }
        else
        {
            ShowWindowWithOthersHide(gameObject, "ui_win_playerdetail", new object[] { player.playerBaseInfo }, true, () => { gameObject.SetActive(false); });
        }
            
        
    }

    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

}
