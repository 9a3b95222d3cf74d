/*
 * Runs the detail window for one xiaoGuan. It shows the title, remaining count, formation fight
 * value, drop items and up to five wuJiang slots, and offers two ways into battle. DoInitShow
 * takes the daGuan info, the xiaoGuan and a refresh callback, then caches the "ui_item_drop"
 * asset, and only after that runs LoadValue and signals onFinished. Both battle paths check the
 * remaining count and show the battle loading screen. Each then returns from this window and
 * broadcasts PVE_StartFight with a wuJiangs list, which the list window turns into a
 * StartHengSaoReq.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class hengsaoxiaoguandetailUIManager : UIManager
{
    public UILabel daguanName;

    public UILabel myFightCapacity;

    public UILabel leaveCount;

    public DropItemList itemList;

    public List<WuJiangItem> wuJiangs;

    public GameObject tiaozhan;

    public GameObject zhenrong;

    public GameObject activityObj;

    private HengSaoDaGuanInfo daGuan;

    private HengSaoXiaoGuanInfo xiaoGuan;

    private Formation formation;

    /// <summary>
    /// Refresh callback from the list window, invoked by ChangeValue.
    /// </summary>
    private Action onUpdate;
    protected override string groupName
    {
        get
        {
            return "HengSaoXiaoGuanDetail";
        }
    }

    protected override void InitOther()
    {
        this.ShowWindowAni = true;
        this.BackWindowAni = true;
        this.ShowShadow = true;
        this.resetTopWindow = true;
        List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
        this.daguanName = labels[0];
        this.myFightCapacity = labels[1];
        this.leaveCount = labels[3];
        // DoInitShow caches "ui_item_drop" before LoadValue fills this list.
        this.itemList = pars[0].AddComponent<DropItemList>();
        hengsaoxiaoguandetailUIManager manager = this;
        List<WuJiangItem> items = new List<WuJiangItem>();
        items.Add(pars[1].AddComponent<WuJiangItem>());
        items.Add(pars[2].AddComponent<WuJiangItem>());
        items.Add(pars[3].AddComponent<WuJiangItem>());
        items.Add(pars[4].AddComponent<WuJiangItem>());
        items.Add(pars[5].AddComponent<WuJiangItem>());
        manager.wuJiangs = items;
        this.tiaozhan = pars[6];
        this.zhenrong = pars[7];
        this.activityObj = pars[8];
    }

    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        this.daGuan = (HengSaoDaGuanInfo)pars[0];
        this.xiaoGuan = (HengSaoXiaoGuanInfo)pars[1];
        this.onUpdate = (Action)pars[2];
        this.formation = this.daGuan.formation;
        // LoadValue and onFinished run inside the caching callback, so widgets are filled only
        // once the asset is ready.
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, this.groupName, (Action<float>)null, delegate
        {
            this.LoadValue();
            if (onFinished != null)
            {
                onFinished();
            }
        }, new string[]
        {
            "ui_item_drop"
        });
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();
        // The drop list is laid out again each time the window is shown.
        this.itemList.Reposition();
    }

    private void LoadValue()
    {
        this.activityObj.SetActive(SingletonBehaviour<HttpWrapper>.instance.ShowHengSaoActivity);
        IResTable resTable = ResTableContainer.Get("hengsao");
        string xiaoGuanKey = HengSaoTbl.GetXiaoGuanKey(this.xiaoGuan.daguanId, this.xiaoGuan.id);
        string[] row = resTable.GetRow(xiaoGuanKey, new string[]
        {
            "title",
            "desp"
        });
        this.daguanName.text = row[0];
        this.leaveCount.text = string.Format(Localization.instance.Get("leavecountformat"), this.daGuan.leaveCount, this.daGuan.totalCount);
        this.myFightCapacity.text = SingletonBehaviour<HttpWrapper>.instance.GetFormationFight(this.formation).ToString();
        this.itemList.UpdateList(this.xiaoGuan.dropItems, 0);
        List<string> wuJiangs = this.formation.wuJiangs;
        // Five slots: with 3 formation wuJiangs, slots 0 to 2 show them and slots 3 and 4 are
        // bound blank with empty name, star 0, level 0 and breakLevel -1.
        for (int i = 0; i < this.wuJiangs.Count; i++)
        {
            if (i < wuJiangs.Count)
            {
                WuJiangBase wuJiang = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(wuJiangs[i]);
                this.wuJiangs[i].BindValue(wuJiang.name, wuJiang.star, wuJiang.level, wuJiang.breakLevel, true);
            }
            else
            {
                this.wuJiangs[i].BindValue(string.Empty, 0, 0, -1, true);
            }
        }
        // The challenge button is enabled only when a use remains and the formation has a wuJiang.
        // For example, leaveCount 0 disables it even with a full formation.
        ButtonHelper.SetButtonEnabledYellowExt(this.tiaozhan, this.daGuan.leaveCount > 0 && this.formation.wuJiangs.Count > 0, true);
    }

    private void OnFormationFight(object[] obj)
    {
        // A destroyed Unity object compares equal to null, so this check catches a window closed
        // during loading; in that case the loading screen is hidden rather than left up.
        SingletonBehaviour<BattleLoading>.instance.ResetShow(delegate
        {
            if (this != null && this.gameObject != null)
            {
                // After returning, obj is rebroadcast unchanged, so its first element must be the
                // wuJiangs list the list window reads.
                this.ReturnBack(SingletonBehaviour<UIController>.instance.uiManager.gameObject, 2, delegate
                {
                    MsgCenterT<int>.instance.Broadcast((int)UIEvents.PVE_StartFight, obj);
                });
            }
            else if (SingletonBehaviour<BattleLoading>.instance != null)
            {
                SingletonBehaviour<BattleLoading>.instance.Hide();
            }
        });
    }

    private void OnZhenRongClick(GameObject sender)
    {
        // The formation window receives the formation, OnFormationFight as its fight callback, the
        // localized "fight" text and a null fourth argument.
        if (this.CheckLeaveCount())
        {
            Action<object[]> fightAction = new Action<object[]>(this.OnFormationFight);
            string fightText = Localization.instance.Get("fight");
            base.ShowWindow(base.gameObject, "ui_win_pveformation", new object[]
            {
                this.formation,
                fightAction,
                fightText,
                null
            }, true, null);
        }
    }

    private void OnTiaoZhanClick(GameObject sender)
    {
        // A direct challenge also needs CheckFormationWuJiang to pass. It broadcasts the current
        // formation's wuJiangs without opening the formation window.
        if (this.CheckLeaveCount() && CheckStatusHelper.CheckFormationWuJiang(this.formation))
        {
            SingletonBehaviour<BattleLoading>.instance.ResetShow(delegate
            {
                if (this != null && base.gameObject != null)
                {
                    base.ReturnBack(base.gameObject, delegate
                    {
                        MsgCenterT<int>.instance.Broadcast((int)UIEvents.PVE_StartFight, new object[]
                        {
                            this.formation.wuJiangs
                        });
                    });
                }
                else if (SingletonBehaviour<BattleLoading>.instance != null)
                {
                    SingletonBehaviour<BattleLoading>.instance.Hide();
                }
            });

        }
    }

    private bool CheckLeaveCount()
    {
        return CheckStatusHelper.CheckLeaveCount(this.daGuan.leaveCount);
    }

    private void ChangeValue()
    {
        this.LoadValue();
        // onUpdate is called without a null check, so DoInitShow must have set it first.
        this.onUpdate();
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        base.ReturnBack(base.gameObject, null);
    }

    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(new Action<GameObject>(this.OnCloseBtnClick));
    }

    private void OnRankClick(GameObject sender)
    {
        // rankType is 8 for daguanId 1 and 9 for any other id. It goes to the rank window along
        // with the response players and the "hengsaorankformat" text.
        int rankType = (this.xiaoGuan.daguanId != 1) ? 9 : 8;
        // The request passes 30 with the daGuan and xiaoGuan ids, and the rank window opens only
        // inside the response callback.
        SingletonBehaviour<HttpWrapper>.instance.GetHengSaoRank(30, this.xiaoGuan.daguanId, this.xiaoGuan.id, delegate(SingleRankResp resp)
        {
            this.ShowWindow(this.gameObject, "ui_win_singlerank", new object[]
            {
                rankType,
                resp.players,
                Localization.instance.Get("hengsaorankformat")
            }, true, null);
        }, null);
    }
}
