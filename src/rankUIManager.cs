/*
 * Runs the leaderboard window. InitOther maps the components, and DoInitShow caches the row and
 * tab prefabs before LoadValue builds the tab list. The tab list's OnDetailClick callback reaches
 * OnPageChanged, which stores the tab id in type and reloads the ladder through BindList. type is
 * shared state: it decides the value format, which personal-rank labels appear, and which detail
 * window OnDetail opens when a row is clicked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public sealed class rankUIManager : UIManager
{

    #region Content member

    private int type;
    private RankResp myResp;
    private List<int> tabIds = new List<int>();
    /// <summary>
    /// Number of rows requested on each ladder load.
    /// </summary>
    private int count = 50;
    /// <summary>
    /// Caches detail responses by player ID; it is used only when type is 3.
    /// </summary>
    private Dictionary<string, WangZheRankPlayerInfo> players = new Dictionary<string, WangZheRankPlayerInfo>();
    #endregion

    #region Property

    protected override string groupName
    {
        get
        {
            return "RankGroup";
        }
    }

    #endregion

    #region Field

    public RankList rankList;
    public RankBtnList rankBtnList;
    public GameObject unRank;
    public UILabel myRank;
    public UILabel myVal;
    public UILabel myArmyRank;
    public UI3DFX fx;

    #endregion

    #region Function


    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;

        var pars = GetComponent<GameObjectContainer>().pars;
        var labels = GetComponent<UILabelContainer>().labels;
        var fxs = GetComponent<UI3DFxContainer>().ui3dFx;

        rankList = pars[0].AddComponent<RankList>();
        rankBtnList = pars[2].AddComponent<RankBtnList>();
        unRank = pars[1];
        myRank = labels[0];
        myVal = labels[1];
        myArmyRank = labels[2];
        fx = fxs[0];

    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // pars[0] must be an int tab id. LoadValue runs only once the row and tab prefabs are
        // cached, and onFinished is called after it.
        var index = (int)pars[0];
        rankList.OnDetailClick = OnDetail;
        rankBtnList.OnDetailClick = OnPageChanged;

        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, delegate()
        {
            LoadValue(index);
            onFinished();
        }, "ui_item_rankItem", "ui_item_rankBtn");

    }

    protected override void DoShowUI()
    {
        base.DoShowUI();
        rankBtnList.Reposition();

        // Checking IsPlaying keeps each show from restarting an effect that is already running.
        if (!fx.IsPlaying)
        {
            fx.Play(null);
        }
    }

    private void OnDetail(RankPlayerInfo player)
    {
        // Type 3 opens the wangzhe formation window. Empty player IDs are ignored, and each
        // player's details are fetched once, then served from players.
        if (type == 3)
        {
            if (string.IsNullOrEmpty(player.playerBaseInfo.playerID))
            {
                return;
            }
            if (players.ContainsKey(player.playerBaseInfo.playerID))
            {
                var wzPlayer = players[player.playerBaseInfo.playerID];
                ShowWindow(gameObject, "ui_win_wangzheoppformation", new object[] { wzPlayer }, true);
            }
            else
            {
                SingletonBehaviour<HttpWrapper>.instance.WangZheRankPlayerDetail(player.playerBaseInfo.playerID, delegate (WangZheRankPlayerInfo resp)
                {
                    players[player.playerBaseInfo.playerID] = resp;
                    ShowWindow(gameObject, "ui_win_wangzheoppformation", new object[] { resp }, true);
                }, null);
            }

            return;
        }

        // Type 10 opens no detail window.
        if (type == 10)
        {
            return;
        }

        // An empty wujiang list means the details are not loaded yet. The response fills
        // playerBaseInfo in place, so a second click on the same row skips the request.
        if (player.playerBaseInfo.wuJiangs.Count == 0)
        {
            SingletonBehaviour<HttpWrapper>.instance.RankPlayerDetail(type, player.playerBaseInfo.playerID, delegate (RankPlayerDetailResp resp)
            {
                player.playerBaseInfo.UpdatePlayerInfo(resp);
                ShowWindowWithOthersHide(gameObject, "ui_win_playerdetail", new object[] { player.playerBaseInfo }, true, delegate () { gameObject.SetActive(false); });
            }, null);
        }
        else
        {
            ShowWindowWithOthersHide(gameObject, "ui_win_playerdetail", new object[] { player.playerBaseInfo }, true, delegate () { gameObject.SetActive(false); });
        }
    }

    private void LoadValue(int index)
    {
        // Tab ids come from the "id" column of the "rank" table, and each must parse as an int.
        int[] tabIds1 = WPUtils.ConvertAll(ResTableContainer.jgv("rank").GetCol("id"), delegate (string id) { return int.Parse(id); });
        tabIds.Clear();
        for (int i = 0; i < tabIds1.Length; i++)
        {
            // Tab 3 stays out of the list while the player's level is below the wangzhe unlock
            // level.
            if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < SingletonBehaviour<HttpWrapper>.instance.SysInfo.unlockWangZheLevel && tabIds1[i] == 3)
            {
                continue;
            }

            tabIds.Add(tabIds1[i]);
        }
        rankBtnList.UpdateList(tabIds, 0);
        rankBtnList.CheckedValue = index;
    }

    private void BindList()
    {
        SingletonBehaviour<HttpWrapper>.instance.LoadLadder(type, count, delegate (RankResp resp)
        {
            myResp = resp;
            //  更新列表
            rankList.UpdateList(resp.infos, 0);
            rankList.Reposition();
            //  我的值
            if (type == 3 || type == 10)
            {
                // Types 3 and 10 show no personal value.
                myVal.text = string.Empty;
            }
            else
            {
                myVal.text = myResp.myVal.ToString();
            }

            // Type 10 uses its own labels and never shows the unRank marker. For other types, a
            // negative rank shows unRank and blanks the number.
            if (type != 10)
            {
                myArmyRank.text = Localization.instance.Get("pvp_myRank");
                //  我的排名
                if (myResp.myRank < 0)
                {
                    unRank.SetActive(true);
                    myRank.text = string.Empty;
                }
                else
                {
                    unRank.SetActive(false);
                    myRank.text = myResp.myRank.ToString();
                }
            }
            else
            {
                unRank.SetActive(false);
                if (myResp.myRank < 0)
                {
                    myArmyRank.text = Localization.instance.Get("rank_unAddRank");
                    myRank.text = string.Empty;
                }
                else
                {
                    myArmyRank.text = Localization.instance.Get("rank_myArmyRank");
                    myRank.text = myResp.myRank.ToString();
                }
            }
        }, null);
    }

    private void OnPageChanged(int index)
    {
        // Reselecting the current type does nothing. Because type starts at 0, a first selection
        // of tab 0 also loads nothing.
        if (type != index)
        {
            type = index;

            // Types 5, 1, 3 and 10 get an empty value format. Any other type uses the localized
            // key "rankformat_" + type, so type 2 reads "rankformat_2".
            if (type == 5 || type == 1 || type == 3 || type == 10)
            {
                rankList.ValStrFormat = string.Empty;
            }
            else
            {
                rankList.ValStrFormat = Localization.instance.Get("rankformat_" + type);
            }
            BindList();
        }
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject, null);
    }

    #endregion

    #region Base override

    protected override void DoAfterEnable()
    {
        // Clicking the shadow background returns from this window, the same as a close button.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    #endregion

}
