/*
 * Runs the guide window. After caching the row prefab, it reads every row of the huodongguide
 * table, assigns each a status, sums the gold column into a label and fills a HuoDongGuideList.
 * Status 1 marks a usable row, 2 a PVP row locked by level, and 3 a caishen or goal row whose
 * feature is not shown. Clicking a usable row first returns back out of this window and then, in
 * the completion callback, opens a destination picked by id; other statuses only show a floating
 * message. Clicking the shadow background closes the window.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

//活动指引界面管理器
public sealed class huodongguideUIManager : UIManager
{
	public HuoDongGuideList huodongguideList;
    public UILabel totalgoldslable;

    protected override string groupName
    {
        get { return "HuoDongGuideGroup"; }
    }

    /// <summary>
    /// The window flags are set before the components are read. objs[0] becomes the list host, and
    /// its row clicks route to OnBtnClick.
    /// </summary>
    protected override void InitOther()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;

        var objs = base.GetComponent<GameObjectContainer>().pars;
        var lbs = base.GetComponent<UILabelContainer>().labels;
        huodongguideList = objs[0].AddComponent<HuoDongGuideList>();
        totalgoldslable = lbs[0];

        huodongguideList.OnBtnClick = OnBtnClick;
    }

    /// <summary>
    /// LoadValue runs inside the cache callback so the row prefab is cached before rows are
    /// created, and onFinished is called only after the list is filled.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, this.groupName, null,
            () =>
                {
                    LoadValue();
    
                    onFinished();
                },
            "ui_item_huodongguide");
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();

        // Rows are repositioned only after the base show step has run.
        this.huodongguideList.Reposition();
    }

    private void LoadValue()
    {
        var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        var playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        var levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        var tbl = ResTableContainer.Get(HuoDongGuideTbl.tblName);

        // Gold total over all rows, counted whatever a row's status is.
        var cout = 0;
        // Both columns are parsed with Int32.Parse, which throws on non-numeric text. They are
        // read by the same index, so they must be the same length with matching rows.
        var idAll = WPUtils.ConvertAll(tbl.GetCol(HuoDongGuideTbl.id), delegate(string id) { return Int32.Parse(id); });
        var goldAll = WPUtils.ConvertAll(tbl.GetCol(HuoDongGuideTbl.gold), delegate(string gold) { return Int32.Parse(gold); });

        var li = new List<HuoDongGuideItem>();
        for (var i = 0; i < idAll.Length; i++)
        {
            var id = idAll[i];
            // The default status is 1. Only caishen, PVP and goal rows can change it; every other
            // id stays usable.
            var status = 1;

            if (id == HuoDongGuideType.caishen)
            {
                if (!SingletonBehaviour<HttpWrapper>.instance.ShowCaiShen())
                {
                    status = 3;
                }
            }
            else if (id == HuoDongGuideType.PVP)
            {
                // PVP locks when either the player Level or the current level id is below its
                // unlock value.
                if (playerInfo.Level < sysInfo.unlockPvpLadderLevel || levelId < sysInfo.unlockPvpLadderLevelId)
                {
                    status = 2;
                }
            }
            else if (id == HuoDongGuideType.goal)
            {
                if (!SingletonBehaviour<HttpWrapper>.instance.ShowGoalTask)
                {
                    status = 3;
                }
            }
            // Example: gold values 10, 20 and 30 give a total of 60 on the label.
            cout += goldAll[i];
            li.Add(new HuoDongGuideItem { id = id, status = status });
        }

        //排序
        Func<HuoDongGuideItem, HuoDongGuideItem, int> Comparison = delegate(HuoDongGuideItem x, HuoDongGuideItem y)
        {
            return x.id.CompareTo(y.id);
        };
        Func<HuoDongGuideItem, HuoDongGuideItem, int> Comparison2 = delegate(HuoDongGuideItem x, HuoDongGuideItem y)
        {
            return x.status.CompareTo(y.status);
        };
        // Comparison2 orders by status ascending and Comparison by id ascending, and Sort.By
        // receives the status comparison first. Example: compared on status, rows (id 4, status
        // 3), (id 6, status 2) and (id 1, status 1) put id 1 first, then 6, then 4.
        li.Sort(Sort<HuoDongGuideItem>.By(Comparison2, Comparison));

        this.totalgoldslable.text = Convert.ToString(cout);
        this.huodongguideList.UpdateList(li);
    }

    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(this.gameObject);
    }

    protected override void DoAfterEnable()
    {
        // Binds the shadow click each time the window is enabled, so a background tap calls
        // ReturnBack.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    private void OnBtnClick(HuoDongGuideItem item)
    {
        var localization = Localization.instance;
        var id = item.id;
        var status = item.status;

        // Navigation waits for ReturnBack's callback, so the destination is reached from the
        // window underneath, read again from UIController.instance.uiManager.
        if (status == 1)
        {
            this.ReturnBack(this.gameObject, () =>
            {
                // Sign, goal and task cast the manager returned to as mainUIManager. The levelup,
                // login, caishen and fight ids open ui_win_jiangli and, in its callback, pick a
                // tab by ETabType on the jiangliUIManager.
                if (id == HuoDongGuideType.Sign)
                {
                    (SingletonBehaviour<UIController>.instance.uiManager as mainUIManager).OnLoginClick(SingletonBehaviour<UIController>.instance.uiManager.gameObject);
                }
                else if (id == HuoDongGuideType.levelup)
                {
                    this.ChangeWindow(SingletonBehaviour<UIController>.instance.gameObject, "ui_win_jiangli", null, true, () =>
                        {
                            (SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(ETabType.TL);
                        });
                }
                else if (id == HuoDongGuideType.login)
                {
                    this.ChangeWindow(SingletonBehaviour<UIController>.instance.gameObject, "ui_win_jiangli", null, true, () =>
                        {
                            (SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(ETabType.KD);
                        });
                }
                else if (id == HuoDongGuideType.caishen)
                {
                    this.ChangeWindow(SingletonBehaviour<UIController>.instance.gameObject, "ui_win_jiangli", null, true, () =>
                        {
                            (SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(ETabType.CS);
                        });
                }
                else if (id == HuoDongGuideType.fight)
                {
                    this.ChangeWindow(SingletonBehaviour<UIController>.instance.gameObject, "ui_win_jiangli", null, true, () =>
                        {
                            (SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(ETabType.ZL);
                        });
                }
                else if (id == HuoDongGuideType.PVP)
                {
                    this.ChangeWindow(SingletonBehaviour<UIController>.instance.gameObject, "ui_win_pvp", new object[]{});
                }
                else if (id == HuoDongGuideType.goal)
                {
                    (SingletonBehaviour<UIController>.instance.uiManager as mainUIManager).OngoaltaskClick(SingletonBehaviour<UIController>.instance.uiManager.gameObject);
                }
                else if (id == HuoDongGuideType.PVEStar)
                {
                    // PVEStar and PVE both open ui_win_pve with an empty argument array.
                    this.ChangeWindow(SingletonBehaviour<UIController>.instance.gameObject, "ui_win_pve", new object[]{});
                }
                else if (id == HuoDongGuideType.PVE)
                {
                    this.ChangeWindow(SingletonBehaviour<UIController>.instance.gameObject, "ui_win_pve", new object[]{});
                }
                else if (id == HuoDongGuideType.task)
                {
                    (SingletonBehaviour<UIController>.instance.uiManager as mainUIManager).OnDailyTaskClick(SingletonBehaviour<UIController>.instance.uiManager.gameObject);
                }
            });
        }
        else if (status == 2)
        {
            // The messages reuse the same localization keys that the row labels show for statuses
            // 2 and 3.
            SingletonBehaviour<FloatView>.instance.Show(string.Format(localization.Get("explorelocked")), 2, 0.5f);
        }
        else
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(localization.Get("caishen_end")), 2, 0.5f);
        }
    }
}
