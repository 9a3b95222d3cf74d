/*
 * Builds and drives the bottom tab bar shared by the HuoDong windows. The static Show caches an
 * asset group, creates the prefab under a parent and adds this component. Its Awake pulls seven
 * tab objects and one ButtonList from container components and wires each tab's OnClickWrapper to
 * a handler. The instance Show then gates each named button on the player's Level from SysInfo,
 * highlights the tab matching the given EHuoDongType, toggles each tab's hint child and starts
 * that tab's UI3DFX. Clicking a tab does nothing when that window is already current, shows a
 * floating unlock message when the player is under the configured level, and otherwise switches
 * windows through the UIController's uiManager.
 */
using UnityEngine;
using System;

public sealed class HuoDongBottomView : MonoBehaviour
{
    /// <summary>
    /// First ButtonList from the ButtonListContainer; DoEnable runs its ForeachEnable with a
    /// per-name unlock check.
    /// </summary>
    public ButtonList bottomList;

    /// <summary>
    /// Tab objects filled by Awake from GameObjectContainer slots 0 to 5, in this field order; each
    /// must carry an OnClickWrapper and have its hint object as child 0.
    /// </summary>
    public GameObject hengSaoObj;
    public GameObject alwaysAttackObj;
    public GameObject qunXiongObj;
    public GameObject moWangObj;
    public GameObject huBaoObj;
    public GameObject tongTianObj;
    /// <summary>
    /// Slot 6 of the container; unlike the other tabs it is private, but it is wired, highlighted
    /// and hinted the same way.
    /// </summary>
    GameObject GuoGuanObj;


    /// <summary>
    /// Effect on the highlighted tab, captured by ShowSelectedObj; it stays null when no tab
    /// matches or the tab has no UI3DFX, and DoEnable then skips playback.
    /// </summary>
    UI3DFX fx;

    /// <summary>
    /// Runs during AddComponent in the static Show; the prefab's containers must list at least
    /// seven objects in exactly this order, or the index lookups throw.
    /// </summary>
    void Awake()
    {
        var objs = this.GetComponent<GameObjectContainer>().pars;
        var btnLists = this.GetComponent<ButtonListContainer>().buttonLists;
        bottomList = btnLists[0];

        hengSaoObj = objs[0];
        alwaysAttackObj = objs[1];
        qunXiongObj = objs[2];
        moWangObj = objs[3];
        huBaoObj = objs[4];
        tongTianObj = objs[5];
        GuoGuanObj = objs[6];

        // Each wrapper's onClick is assigned with =, so any handler already set on the prefab is
        // replaced.
        hengSaoObj.GetComponent<OnClickWrapper>().onClick = OnhengsaoClick;
        alwaysAttackObj.GetComponent<OnClickWrapper>().onClick = OnLiLianClick;
        qunXiongObj.GetComponent<OnClickWrapper>().onClick = OnqunxiongClick;

        moWangObj.GetComponent<OnClickWrapper>().onClick = OnmowangClick;
        huBaoObj.GetComponent<OnClickWrapper>().onClick = OnhubaoClick;
        tongTianObj.GetComponent<OnClickWrapper>().onClick = OnTongTianClick;
        GuoGuanObj.GetComponent<OnClickWrapper>().onClick = OnGuoGuanClick;
    }

    void OnDestroy()
    {
        // Releases the asset group that the static Show cached, tying the cache's lifetime to this
        // view.
        SingletonBehaviour<ObjectCache>.instance.ClearGroup("huodongbottomview");
    }

    /// <summary>
    /// Nothing is created until CacheAssets invokes the callback with the 'huodongbottom' asset
    /// cached; the view is not guaranteed to exist when this call returns.
    /// </summary>
    static public void Show(GameObject parent, EHuoDongType huodongType)
    {
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, "huodongbottomview", null, () =>
            {
                var obj = SingletonBehaviour<ObjectCache>.instance.CreateObject("huodongbottom") as GameObject;
                LocalUtils.Utils.MakeRelation(obj, parent, true);
                // The object is activated before AddComponent so Unity runs Awake inside
                // AddComponent, wiring the fields before comp.Show reads them.
                obj.SetActive(true);
                var comp = obj.AddComponent<HuoDongBottomView>();
                comp.Show(huodongType);
            }, "huodongbottom");
    }


    void Show(EHuoDongType curType)
    {
        DoEnable(curType);
    }

	/// <summary>
	/// Reads PlayerInfo, SysInfo and CurrentLevelId once; the closure below compares them for each
	/// button name that ForeachEnable visits.
	/// </summary>
	void DoEnable(EHuoDongType curType)
	{
		var info = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
		var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
		var levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;

		// The predicate returns false for a button whose unlock value is above the player's Level;
		// names not listed, and listed ones that pass, fall through to true. Example: Level 20
		// with unLockHuBaoLevel 25 makes 'HuBao' false.
		this.bottomList.ForeachEnable( (btnName) => {
			switch(btnName)
			{
				case "HengSao":
				{
					// HengSao is the only button with two gates: the player Level against
					// huodongLevel and the current level id against huodongLevelId. Failing either
					// one locks it.
					if(info.Level < sysInfo.huodongLevel
						|| levelId < sysInfo.huodongLevelId)
					{
						return false;
					}
					break;
				}
				case "QunXiong":
				{
                    if (info.Level < sysInfo.unLockQunXiongLevel)
                        return false;
					break;
				}
				case "LiLian":
				{
                    if (info.Level < sysInfo.unlockLilianLevel)
                        return false;
					break;
				}
				// MoWang and XianRen both compare against unlockXianRenLevel, the same value
				// OnmowangClick checks, so the two buttons unlock together.
				case "MoWang":
				{
                    if (info.Level < sysInfo.unlockXianRenLevel)
                        return false;
					break;
				}
				case "XianRen":
				{
                    if (info.Level < sysInfo.unlockXianRenLevel)
                        return false;
					break;
				}
				case "HuBao":
				{
                    if (info.Level < sysInfo.unLockHuBaoLevel)
                        return false;
					break;
				}
				case "TongTian":
				{
                    if (info.Level < sysInfo.unlockTongTianLevel)
                        return false;
					break;
				}
				case "GuoGuan":
				{
					if(info.Level < sysInfo.unlockGuoGuan)
					{
						return false;	
					}
					break;
				}
			}

			return true;
		}, () => {
			ShowSelect(curType);
			LoadHint();
			if(this.fx != null)
			{
				if(!this.fx.IsPlaying)
				{
					this.fx.Play(null);
				}
			}
		}, true);
	}

    /// <summary>
    /// Each type is checked on its own and at most one matches; a type with none of these seven
    /// tabs highlights nothing and leaves fx as it was.
    /// </summary>
    void ShowSelect(EHuoDongType curType)
    {
        if (curType == EHuoDongType.HengSao)
        {
            ShowSelectedObj(this.hengSaoObj);
        }
        if (curType == EHuoDongType.AlwaysAttack)
        {
            ShowSelectedObj(this.alwaysAttackObj);
        }
        if (curType == EHuoDongType.QunXiong)
        {
            ShowSelectedObj(this.qunXiongObj);
        }
        if (curType == EHuoDongType.MoWang)
        {
            ShowSelectedObj(this.moWangObj);
        }
        if (curType == EHuoDongType.HuBao)
        {
            ShowSelectedObj(this.huBaoObj);
        }
        if (curType == EHuoDongType.TongTian)
        {
            ShowSelectedObj(this.tongTianObj);
        }
        if (curType == EHuoDongType.GuoGuan)
        {
            ShowSelectedObj(this.GuoGuanObj);
        }
    }

    /// <summary>
    /// Records the tab's UI3DFX for DoEnable and tints the first UILabel found under the tab with
    /// (1, 235/255, 156/255), roughly (1, 0.92, 0.61). The tab must have at least one such label.
    /// </summary>
    void ShowSelectedObj(GameObject obj)
    {
        this.fx = obj.GetComponent<UI3DFX>();

        var btnTitles = obj.GetComponentsInChildren<UILabel>();
        var btnTitle = btnTitles[0];
        btnTitle.color = new Color(1, 235f / 255f, 156f / 255f);
    }

    /// <summary>
    /// Each Hint predicate returns the matching HttpWrapper Has answer, and LoadHint uses it as the
    /// visibility of that tab's hint child.
    /// </summary>
    bool HengSaoHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasHengSao();
    }

    bool AlwaysAttackHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasAlwaysAttack();
    }

    /// <summary>
    /// Has the qun xiong.
    /// </summary>
    bool QunXiongHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasQunXiong();
    }

    /// <summary>
    /// The MoWang hint lights when either HasMoWang or HasXianRen is true, so XianRen state shows
    /// on the MoWang tab.
    /// </summary>
    bool MoWangHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasMoWang()
            || SingletonBehaviour<HttpWrapper>.instance.HasXianRen();
    }

    bool XianRenHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasXianRen();
    }

    bool HuBaoHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasHuBao();
    }

    bool TongTianHint()
    {
        return SingletonBehaviour<HttpWrapper>.instance.HasTongTian();
    }

    /// <summary>
    /// Shows the hint object when the predicate is true and hides it otherwise; a null object skips
    /// the predicate entirely.
    /// </summary>
    void LoadHintItem(GameObject hintObj, Func<bool> hintable)
    {
        if (hintObj != null)
        {
            hintObj.SetActive(hintable());
        }
    }

    /// <summary>
    /// The flag is inverted, so the hint stays on until PlayerInfo.guoGuanRewarded becomes true.
    /// </summary>
    bool GuoGuanHint()
    {
        return !SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.guoGuanRewarded;
    }

    /// <summary>
    /// Child 0 of each tab transform is taken as its hint. GetChild runs before LoadHintItem's null
    /// check, so every tab needs at least one child.
    /// </summary>
    void LoadHint()
    {
        LoadHintItem(this.hengSaoObj.transform.GetChild(0).gameObject, HengSaoHint);
        LoadHintItem(this.alwaysAttackObj.transform.GetChild(0).gameObject, AlwaysAttackHint);
        LoadHintItem(this.qunXiongObj.transform.GetChild(0).gameObject, QunXiongHint);
        LoadHintItem(this.moWangObj.transform.GetChild(0).gameObject, MoWangHint);
        LoadHintItem(this.huBaoObj.transform.GetChild(0).gameObject, HuBaoHint);
        LoadHintItem(this.tongTianObj.transform.GetChild(0).gameObject, TongTianHint);
        LoadHintItem(this.GuoGuanObj.transform.GetChild(0).gameObject, GuoGuanHint);
    }


	#region Home
	protected void OnHomeClick(GameObject sender)
	{
		SingletonBehaviour<UIController>.instance.uiManager.ReturnHome(SingletonBehaviour<UIController>.instance.uiManager.gameObject);
	}
	#endregion

    #region Lilian
    /// <summary>
    /// The click handlers share one pattern. They do nothing when the current uiManager's
    /// GameObject already has the target window's name, and show a FloatView message built from a
    /// localized format and the unlock value when the player is below it. Otherwise they call
    /// ChangeWindow. This handler passes false as the last ChangeWindow argument, where the others
    /// pass true.
    /// </summary>
    void OnLiLianClick(GameObject sender)
    {
        if (SingletonBehaviour<UIController>.instance.uiManager.gameObject.name.Equals("ui_win_alwaysattack"))
        {
            return;
        }

        var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sysInfo.unlockLilianLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("lilianUnlock"), sysInfo.unlockLilianLevel), 2f, 0.5f);
            return;
        }

        SingletonBehaviour<UIController>.instance.uiManager.ChangeWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject,
                                                                "ui_win_alwaysattack",
                                                                null, false);
    }
    #endregion

    #region Hengsao
    void OnhengsaoClick(GameObject sender)
    {
        if (SingletonBehaviour<UIController>.instance.uiManager.gameObject.name.Equals("ui_win_hengsao"))
        {
            return;
        }

        var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        var levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;

        // Level is checked before the level id, so a player failing both checks sees only the
        // level message.
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sysInfo.huodongLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("hengsaoClick"), sysInfo.huodongLevel), 2f, 0.5f);
            return;
        }

        if (levelId < sysInfo.huodongLevelId)
        {
            // The level-id message formats the id through CheckStatusHelper.LevelTitle instead of
            // printing the raw number.
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("hengsaoClickLevelId"), CheckStatusHelper.LevelTitle(sysInfo.huodongLevelId)), 2f, 0.5f);
            return;
        }

        SingletonBehaviour<UIController>.instance.uiManager.ChangeWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject,
                                                                "ui_win_hengsao",
                                                                null, true);
    }
    #endregion

    #region QunXiong
    /// <summary>
    /// Onqunxiong the click.
    /// </summary>
    void OnqunxiongClick(GameObject sender)
    {
        if (SingletonBehaviour<UIController>.instance.uiManager.gameObject.name.Equals("ui_win_qunxiong"))
        {
            return;
        }

        var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sysInfo.unLockQunXiongLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("qunxiongClick"), sysInfo.unLockQunXiongLevel), 2f, 0.5f);
            return;
        }

        SingletonBehaviour<UIController>.instance.uiManager.ChangeWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject,
                                                                "ui_win_qunxiong",
                                                                null, true);
    }
    #endregion

    #region Mowang
    void OnmowangClick(GameObject sender)
    {
        if (SingletonBehaviour<UIController>.instance.uiManager.gameObject.name.Equals("ui_win_mowang"))
        {
            return;
        }

        var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        // Uses unlockXianRenLevel and the 'xianrenClick' text, the same value DoEnable checks for
        // the MoWang button.
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sysInfo.unlockXianRenLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("xianrenClick"), sysInfo.unlockXianRenLevel), 2f, 0.5f);
            return;
        }

        SingletonBehaviour<UIController>.instance.uiManager.ChangeWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject,
                                                                "ui_win_mowang",
                                                                null, true);
    }
    #endregion

    #region HuBao
    void OnhubaoClick(GameObject sender)
    {
        if (SingletonBehaviour<UIController>.instance.uiManager.gameObject.name.Equals("ui_win_hubao"))
        {
            return;
        }

        var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sysInfo.unLockHuBaoLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("hubaoClick"), sysInfo.unLockHuBaoLevel), 2f, 0.5f);
            return;
        }

        SingletonBehaviour<UIController>.instance.uiManager.ChangeWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject,
                                                                "ui_win_hubao",
                                                                null, true);
    }
    #endregion

    #region TongTian
	/// <summary>
	/// Ons the tong tian click.
	/// </summary>
    void OnTongTianClick(GameObject sender)
    {
        if (SingletonBehaviour<UIController>.instance.uiManager.gameObject.name.Equals("ui_win_tongtian"))
        {
            return;
        }

        var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sysInfo.unlockTongTianLevel)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("tongtianClick"), sysInfo.unlockTongTianLevel), 2f, 0.5f);
            return;
        }

        SingletonBehaviour<UIController>.instance.uiManager.ChangeWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject,
                                                                "ui_win_tongtian",
                                                                null, true);
    }
    #endregion

    #region GuoGuan
    void OnGuoGuanClick(GameObject sender)
    {
        // This name must equal the 'ui_win_GuoGuan' window opened below, including case, or the
        // early return never triggers.
        if (SingletonBehaviour<UIController>.instance.uiManager.gameObject.name.Equals("ui_win_GuoGuan"))
        {
            return;
        }

        var sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level < sysInfo.unlockGuoGuan)
        {
            SingletonBehaviour<FloatView>.instance.Show(string.Format(Localization.instance.Get("GuoGuanClick"), sysInfo.unlockGuoGuan), 2f, 0.5f);
            return;
        }

        SingletonBehaviour<UIController>.instance.uiManager.ChangeWindow(SingletonBehaviour<UIController>.instance.uiManager.gameObject,
                                                                "ui_win_GuoGuan",
                                                                null, true);
    }
    #endregion
}
