/*
 * Drives a screen for one fight-soul slot of a WuJiang: it shows the equipped soul, lists the
 * owned soul items, and lets the player equip, swap or unload a soul, feed checked souls to it, or
 * feed it type-6 items. DoInitShow stores the WuJiang, slot position and update callback, then
 * fills the detail panel, the list and the eat button once assets are cached. Every server
 * callback reloads the same views and then calls onUpdate. Each handler looks the slot up again
 * with findFightSoul, so an empty slot and a filled slot take different branches throughout.
 * fromSoul keeps the slot as last shown, so the level-up panel can compare it with the new state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public sealed class eatsoulUIManager : UIManager {
	/// <summary>
	/// Level cap used by the eat-button checks and click handlers. updateLevel and LoadDetail use
	/// SysInfo.fightSoulMaxLevel instead.
	/// </summary>
	private const int maxLevel = 10;
	public UILabel level1;
	public UILabel level2;
	public UISprite frame;
	public UISlider exp;
	public UI3DFX expFx;
	public UI3DFX fx;
	public UILabel expVal;
	public UILabel title;
	public UILabel addVal;
	public UILabel pinZhi;
	public UILabel equipBtnTitle;
	public UILabel capacity;
	public UILabel eatExp;
	public UILabel tip;
	public GameObject attr;
	public FightSoulList soulList;
	public GameObject eatBtn;
    public GameObject selectBtn;
    public GameObject equipBtn;
	public GameObject successPanel;
	public UILabel successType;
	public UILabel successAddAttr;
	public UISprite fromFrame;
	public UI3DFX fromFx;
	public UILabel fromLevel1;
	public UILabel fromLevel2;
	public UILabel fromAddVal;
	public UISprite toFrame;
	public UI3DFX toFx;
	public UILabel toLevel1;
	public UILabel toLevel2;
	public UILabel toAddVal;
	/// <summary>
	/// Copy of the slot's soul, refreshed by each LoadDetail when the slot is filled. Callbacks
	/// call ShowSuccess before LoadDetail, so at that point it still holds the state from before
	/// the eat.
	/// </summary>
	private FightSoul fromSoul = new FightSoul ();
    
    private WuJiang wuJiang;
    private int pos;
    private Action onUpdate;


    public UILabel lbEat;

    /// <summary>
    /// Extra camera for the 3D effects layer, built in DoEnable and destroyed in DoDisable.
    /// </summary>
    private GameObject cfwCam;
	
	protected override string groupName {
		get {
			return "EatSoul";
		}
	}
	
	protected override void InitOther ()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;

		// Widgets come from the container lists by position, so the order of each container's list
		// must match these indices. Reordering a list in the prefab silently rebinds the fields.
		List<UILabel> labels = this.GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = this.GetComponent<UISpriteContainer>().sprites;
		List<UISlider> sliders = this.GetComponent<UISliderContainer>().sliders;
		List<GameObject> gos = this.GetComponent<GameObjectContainer>().pars;
		List<UI3DFX> fxs = this.GetComponent<UI3DFxContainer>().ui3dFx;

		level1 = labels [0];
		level2 = labels [1];
		frame = sprites [0];
		exp = sliders [0];
		expFx = fxs [0];
		fx = fxs [1];
		expVal = labels [2];
		title = labels [3];
		addVal = labels [4];
		pinZhi = labels [5];
		equipBtnTitle = labels [6];
		capacity = labels [7];
		eatExp = labels [8];
		tip = labels [9];
		attr = gos [0];
		// The list component is added at runtime to the second GameObject entry rather than taken
		// from the prefab.
		soulList = gos [1].AddComponent<FightSoulList> ();
		eatBtn = gos [2];
        selectBtn = gos[3];
        equipBtn = gos[4];
		successPanel = gos [5];
		successType = labels [10];
		successAddAttr = labels [11];
		fromFrame = sprites [1];
		fromFx = fxs [2];
		fromLevel1 = labels [12];
		fromLevel2 = labels [13];
		fromAddVal = labels [14];
		toFrame = sprites [2];
		toFx = fxs [3];
		toLevel1 = labels [15];
		toLevel2 = labels [16];
		toAddVal = labels [17];
		
        lbEat = eatBtn.GetComponentInChildren<UILabel>();
        lbEat.text = Localization.instance.Get("eatsoul_eatExp");

		// Row clicks reach DoItemClick, which splits type-6 items from ordinary souls.
		soulList.OnDetailClick = DoItemClick;
	}
	
	protected override void DoEnable ()
	{
		// After GameObject.Destroy in DoDisable, Unity's overloaded equality makes cfwCam compare
		// equal to null, so each enable builds a fresh camera.
		if (cfwCam == null) {
			cfwCam = new GameObject ("fxCam");
			Camera cam = cfwCam.AddComponent<Camera> ();
			cam.clearFlags = CameraClearFlags.Skybox;
			cam.depth = 6f;
			// Renders and receives events only on the UI3DFx layer, which ShowSuccess also assigns
			// to the success panel.
			cam.cullingMask = 1 << LayerManager.UI3DFxLayer;
			cam.orthographic = true;
			cam.transparencySortMode = TransparencySortMode.Orthographic;
			cam.nearClipPlane = -200f;
			cam.farClipPlane = 200f;
			float scale = ScaleManager.instance.Scale;
			float screenHeight = Screen.height / scale;
			cam.transform.localPosition = new Vector3 (0f, 45f * scale, 0f);
			cam.transform.localRotation = Quaternion.Euler (Vector3.zero);
			// Places a 396-unit band 45 units above the screen centre, with units divided by the
			// UI scale. Example: Screen.height 720 and scale 1 give screenHeight 720, viewRectY
			// (360 - 198 + 45) / 720 ≈ 0.2875 and viewHeight 0.55.
			float viewRectY = (screenHeight / 2 - 396f / 2 + 45f) / screenHeight;
			float viewHeight = 396f / screenHeight;
			// This simplifies to 198 * scale. With the 720-pixel example the half-height is 198,
			// so world units match the 396-unit band.
			cam.orthographicSize = Screen.height / 2f * viewHeight;
			cam.rect = new Rect (0f, viewRectY, 1f, viewHeight);
			UICamera uiCam = cfwCam.AddComponent<UICamera> ();
			uiCam.eventType = UICamera.EventType.UI;
			uiCam.eventReceiverMask = 1 << LayerManager.UI3DFxLayer;
		}
	}
	
	protected override void DoDisable ()
	{
		if (cfwCam != null) {
			GameObject.Destroy (cfwCam);
		}
	}
	
	protected override void DoShowUI ()
	{
		base.DoShowUI ();
		soulList.Reposition ();
		soulList.playFx ();
	}
	
	/// <summary>
	/// Linear search by slot position. It returns null when no soul is recorded for that position,
	/// and every caller treats that as an empty slot.
	/// </summary>
	private FightSoul findFightSoul (List<FightSoul> fightSouls, int pos)
	{
		for (int i = 0; i < fightSouls.Count; i++) {
			if (fightSouls [i].pos == pos) {
				return fightSouls [i];
			}
		}
		return null;
	}
	/// <summary>
	/// pars must hold the WuJiang, the int slot position and the Action update callback, in that
	/// order; the casts throw otherwise.
	/// </summary>
	protected override void DoInitShow (object[] pars, Action onFinished)
	{
		wuJiang = (WuJiang)pars[0];
        pos = (int)pars[1];
        onUpdate = (Action)pars[2];
		// The three loads run only after the "ui_item_fightsoul" assets are cached.
		// checkEatBtnStatus must follow LoadFightSoulItems because it reads soulList.Data.
		ObjectCache.instance.CacheAssets (false, groupName, null, delegate {
			LoadDetail ();
			LoadFightSoulItems ();
            checkEatBtnStatus();
            onFinished();
		}, "ui_item_fightsoul");
	}
	
	private void LoadDetail ()
	{
		Localization local = Localization.instance;
		
        FightSoul fightSoul = findFightSoul(wuJiang.fightSouls, pos);

		// Resets the equip button to "unload" and clears the tip, because a reload drops all
		// selections and CheckBtnStatus has not run yet.
		equipBtnTitle.text = local.Get ("FightSoul_unload");
        ButtonHelper.SetButtonEnabledOrange(equipBtn, true);
        tip.text = string.Empty;
		
		// An empty slot hides all level, exp and attribute widgets, shows frame 0 with a grey
		// title, and disables the auto-select button.
		if (fightSoul == null || fightSoul.soulItem == null) {
			frame.spriteName = FightSoulHelper.fightSoulFrameSpriteName (0);
			fx.Stop ();
			level1.gameObject.SetActive (false);
			level2.gameObject.SetActive(false);
            exp.gameObject.SetActive(false);
            expVal.gameObject.SetActive(false);
			attr.gameObject.SetActive (false);
            addVal.gameObject.SetActive(false);
            pinZhi.gameObject.SetActive(false);
			title.text = local.Get ("fightsoul_" + 0);
			title.color = new Color (50 / 255f, 50 / 255f, 50 / 255f);
            ButtonHelper.SetButtonEnabledOrange(selectBtn, false);
		} else {
			fromSoul.CopyFrom (fightSoul);
			level1.gameObject.SetActive (true);
			level2.gameObject.SetActive(true);
            exp.gameObject.SetActive(true);
            expVal.gameObject.SetActive(true);
			attr.gameObject.SetActive (true);
            addVal.gameObject.SetActive(true);
            pinZhi.gameObject.SetActive(true);
			// At the system max level the bar is shown full with no numbers. Otherwise, for
			// example, curExp 30 and needExp 120 give 0.25 and "30/120".
			if (fightSoul.soulItem.level == HttpWrapper.instance.SysInfo.fightSoulMaxLevel) {
				exp.value = 1;
				expVal.text = string.Empty;
			}
			else {
				exp.value = fightSoul.curExp / (float)fightSoul.needExp;
				expVal.text = fightSoul.curExp + "/" + fightSoul.needExp;
			}
			level1.text = string.Empty + fightSoul.soulItem.level;
	        level2.text = StarHelper.LevelFormat(fightSoul.soulItem.level);
	        string addValTitle = local.Get ("fightSoulValTitle_" + fightSoul.soulItem.type);
	        // The localized format string for the soul type gets the slot's current addVal as its
	        // argument.
	        string addValText = string.Format (local.Get ("fightSoulVal_" + fightSoul.soulItem.type), fightSoul.addVal);
	        addVal.text = addValTitle + addValText;
			frame.spriteName = FightSoulHelper.fightSoulFrameSpriteName (fightSoul.soulItem.star);
			FightSoulHelper.PlayFightSoulFX (fx, fightSoul.soulItem.type, fightSoul.soulItem.star);
			title.text = local.Get ("fightsoul_" + fightSoul.soulItem.type);
			title.color = FightSoulHelper.TypeColor (fightSoul.soulItem.type);
			pinZhi.text = local.Get ("fightsoulpinzhi_" + fightSoul.soulItem.star);
			pinZhi.color = FightSoulHelper.StarColor (fightSoul.soulItem.star, true);
            ButtonHelper.SetButtonEnabledOrange(selectBtn, true);
		}
	}
	
	private void LoadFightSoulItems ()
	{
		// The capacity label shows the bag count against maxFightSoulNum.
		FightSoulItem[] items = HttpWrapper.instance.checkFightSouls ();
		SysInfo sysInfo = HttpWrapper.instance.SysInfo;
		eatExp.text = string.Empty;
		capacity.text = HttpWrapper.instance.FightSoulCount () + "/" + sysInfo.maxFightSoulNum;
		
		FightSoul fightSoul = findFightSoul (wuJiang.fightSouls, pos);
		List<CheckedFightSoulItem> checkedItems = new List<CheckedFightSoulItem> ();
		// For an empty slot, items are listed in reverse order and type 6 is left out entirely.
		// For a filled slot, items keep their order and type 6 appears only while its count is
		// above zero.
		if (fightSoul == null || fightSoul.soulItem == null) {
			for (int i = items.Length - 1; i >= 0; i--) {
				if (items [i].type != 6) {
					CheckedFightSoulItem item = new CheckedFightSoulItem ();
					item.isChecked = false;
					item.soulItem = items [i];
					checkedItems.Add (item);
				}
			}
		}
		else {
			for (int i = 0; i < items.Length; i++) {
				if (items [i].type != 6 || items [i].count > 0) {
					CheckedFightSoulItem item = new CheckedFightSoulItem ();
					item.isChecked = false;
					item.soulItem = items [i];
					checkedItems.Add (item);
				}
			}
		}
		// Every rebuilt row starts unchecked, so any reload drops the current selection.
		soulList.UpdateList(checkedItems, 0);
		soulList.Reposition ();
		soulList.playFx ();
	}
	
	/// <summary>
	/// True when the list holds a type-6 item with stock. This is what lets the eat button run the
	/// auto-eat path with nothing checked.
	/// </summary>
	private bool hasFightSoulExp() {
		CheckedFightSoulItem[] items = soulList.Data;
		for (int i = 0; i < items.Length; i++) {
			if (items [i].soulItem != null && items [i].soulItem.type == 6 && items [i].soulItem.count > 0) {
				return true;
			}
		}
		return false;
	}
    
    /// <summary>
    /// Sets the eat button's label and enabled state. An empty slot always disables it. With
    /// nothing checked it offers auto-eat, which needs type-6 stock and a level below maxLevel.
    /// With any check it offers a normal eat, which needs only the level bound.
    /// </summary>
    private void checkEatBtnStatus()
    {
        FightSoul fightSoul = findFightSoul(wuJiang.fightSouls, pos);
        if (fightSoul == null || fightSoul.soulItem == null) {
            lbEat.text = Localization.instance.Get("eatsoul_eat");
            ButtonHelper.SetButtonEnabledOrange(eatBtn, false);
            return;
        }

        int checkedCount = 0;
        foreach (var item in soulList.Data) {
            if (item.isChecked) {
                checkedCount++;
            }
        }

        if( checkedCount == 0 ) {
            lbEat.text = Localization.instance.Get("eatsoul_eatExp");
            ButtonHelper.SetButtonEnabledOrange(eatBtn, hasFightSoulExp() && fightSoul.soulItem.level < maxLevel);
        } else {
            lbEat.text = Localization.instance.Get("eatsoul_eat");
            ButtonHelper.SetButtonEnabledOrange(eatBtn, fightSoul.soulItem.level < maxLevel);
        }
    }

	/// <summary>
	/// Updates the equip button for the current selection. An empty slot works as single-select:
	/// checking one soul unchecks the rest, and equipping is refused if the WuJiang already has a
	/// soul of that type. A filled slot counts checks: 0 means unload, 1 means swap (refused if
	/// another slot holds that type), and more than one disables the button with a tip.
	/// </summary>
	private void CheckBtnStatus (CheckedFightSoulItem item) {
		FightSoul fightSoul = findFightSoul(wuJiang.fightSouls, pos);
		CheckedFightSoulItem[] items = soulList.Data;
		tip.text = string.Empty;
		if (fightSoul == null || fightSoul.soulItem == null) {
			for (int i = 0; i < items.Length; i++) {
				// Unchecks every other row so at most one soul is chosen for an empty slot.
				if (items [i] != item && items [i].isChecked) {
					items [i].isChecked = false;
					soulList.UpdateValue (items [i]);
				}
			}
			bool can = true;
            for (int i = 0; i < wuJiang.fightSouls.Count; i++) {
                FightSoul fs = wuJiang.fightSouls[i];
				if (fs.soulItem.type == item.soulItem.type) {
					tip.text = Localization.instance.Get ("fightsoul_existtypeequip");
					can = false;
					break;
				}
			}
			equipBtnTitle.text = Localization.instance.Get ("FightSoul_equip");
			if (item.isChecked) {
				ButtonHelper.SetButtonEnabledOrange(equipBtn, can);
			}
			else {
				ButtonHelper.SetButtonEnabledOrange(equipBtn, false);
			}
		}
		else {
			int count = 0;
			for (int i = 0; i < items.Length; i++) {
				if (items [i].isChecked) {
					count++;
				}
			}
			if (count == 0) {
				equipBtnTitle.text = Localization.instance.Get ("FightSoul_unload");
				ButtonHelper.SetButtonEnabledOrange(equipBtn, true);
			}
			else if (count == 1) {
				bool can = true;
				for (int i = 0; i < wuJiang.fightSouls.Count; i++) {
					FightSoul fs = wuJiang.fightSouls[i];
					// The slot's own soul is skipped, so swapping in a soul of the same type as
					// the one being replaced is allowed.
					if (fs != fightSoul && fs.soulItem.type == item.soulItem.type) {
						tip.text = Localization.instance.Get ("fightsoul_existtype");
						can = false;
						break;
					}
				}
				equipBtnTitle.text = Localization.instance.Get ("FightSoul_Change");
				ButtonHelper.SetButtonEnabledOrange(equipBtn, can);
			}
			else {
				equipBtnTitle.text = Localization.instance.Get ("FightSoul_equip");
				tip.text = Localization.instance.Get ("fightsoul_morethanone");
				ButtonHelper.SetButtonEnabledOrange(equipBtn, false);
			}
		}
	}
	
	/// <summary>
	/// Asks the server to feed one type-6 item to the slot, sending the item's star. On success,
	/// the row with the returned id is refreshed in place while stock remains. A used-up stack or a
	/// missing row rebuilds the whole list.
	/// </summary>
	private void doEatExp (CheckedFightSoulItem item)
	{
		HttpWrapper.instance.eatFightSoulExp (wuJiang.name, pos, item.soulItem.star, delegate(bool success, bool isLevelup, FightSoulItem soulItem) {
			if (isLevelup) {
				// Runs before LoadDetail so fromSoul still describes the soul as it was before the
				// eat.
				ShowSuccess (pos);
			}
			if (success) {
				expFx.Play (null);
				LoadDetail ();
				if (soulItem.count > 0) {
					CheckedFightSoulItem[] items = soulList.Data;
					CheckedFightSoulItem updatedItem = null;
					for (int i = 0; i < items.Length; i++) {
						if (items [i].soulItem != null && items [i].soulItem.id == soulItem.id) {
							updatedItem = items [i];
							break;
						}
					}
					if (updatedItem != null) {
						soulList.UpdateValue (updatedItem);
					}
					else {
						LoadFightSoulItems ();
					}
				}
				else {
					LoadFightSoulItems ();
				}
                checkEatBtnStatus();
                onUpdate();
			}
			else {
				// A failed call reloads nothing and does not call onUpdate; only the float message
				// shows.
				FloatView.instance.Show (Localization.instance.Get ("FightSoul_eatExpFail"), 2f, 0.5f);
			}
		}, null);
	}

    private void DoItemClick(CheckedFightSoulItem item)
    {
		// Rows without a soul item do nothing.
		if(item.soulItem == null) {
			return;
		}
        if (item.soulItem.type != 6)
        {
            // Ordinary souls toggle their check. Then the equip button, the eat button and the exp
            // preview are recomputed, in that order.
            item.isChecked = !item.isChecked;
            soulList.UpdateValue(item);
            CheckBtnStatus(item);

			checkEatBtnStatus();
			ShowEatExp ();
        }
		else {
			// Type-6 items are eaten at once instead of checked, and only when the slot holds a
			// soul.
			FightSoul fightSoul = findFightSoul (wuJiang.fightSouls, pos);
			if (fightSoul == null || fightSoul.soulItem == null) {
				return;
			}
            if (fightSoul.soulItem.level >= maxLevel) {
				FloatView.instance.Show (Localization.instance.Get ("fightsoul_maxlevel"), 2f, 0.5f);
			}
            else if (fightSoul.soulItem.level == 9) {
                // At level 9, asks for confirmation first when the item's exp would go past this
                // level's need, for example curExp 90 + totalExp 20 > needExp 100. Otherwise it
                // eats directly.
                if(fightSoul.curExp + item.soulItem.totalExp > fightSoul.needExp) {
                    var local = Localization.instance;
                    ShowAlertView(local.Get("Hint"), local.Get("eatFightsoulExp_max"), local.Get("cancel"), null, local.Get("sure"), delegate{
                        doEatExp(item);
                    });
                } else {
                    doEatExp (item);
                }

            }
            else {
                doEatExp (item);
            }
		}
    }

	/// <summary>
	/// Uses the first checked row's id to equip. With no check the button means unload, which is
	/// refused when the non-null rows already reach maxFightSoulNum, so the unloaded soul would not
	/// fit in the bag.
	/// </summary>
	private void OnEquipBtnClick (GameObject sender)
	{
		int soulId = 0;
		CheckedFightSoulItem[] items = soulList.Data;
		for (int i = 0; i < items.Length; i++) {
			if (items [i].isChecked) {
				soulId = items [i].soulItem.id;
				break;
			}
		}
		if (soulId > 0) {
            // The equip callback reloads and calls onUpdate whatever success reports.
            HttpWrapper.instance.EquipFightSoul(wuJiang.name, pos, soulId, delegate(bool success) {
            LoadDetail ();
            LoadFightSoulItems ();
                checkEatBtnStatus();
                onUpdate();
            }, null);
		}
		else {
            if (HttpWrapper.instance.SysInfo.maxFightSoulNum <= Array.FindAll(items, s => s.soulItem != null).Length) {
				FloatView.instance.Show (Localization.instance.Get ("FightSoul_maxCount"), 2f, 0.5f);
			}
			else {
                HttpWrapper.instance.UnloadFightSoul(wuJiang.name, pos, delegate(bool success) {
                    if (success) {
                        LoadDetail();
                        LoadFightSoulItems();
                        checkEatBtnStatus();
                        onUpdate();
                    } else {
                        FloatView.instance.Show(Localization.instance.Get("FightSoul_unloadFail"), 2f, 0.5f);
                    }
				}, null);
			}
		}
	}
	
    /// <summary>
    /// Collects the checked ids and picks one confirmation. The star-above-4 dialog takes priority
    /// over the higher-than-current-star dialog, and only one is shown; with neither, the eat goes
    /// straight out.
    /// </summary>
    private void eatsoul() {
        var local = Localization.instance;
        bool purpleGoldNotTip = false;
        bool higherFightSoulTip = false;
        CheckedFightSoulItem[] items = soulList.Data;
        List<int> soulIds = new List<int>();
        for (int i = 0; i < items.Length; i++) {
            if (items[i].isChecked) {
                soulIds.Add(items[i].soulItem.id);
                if (items[i].soulItem.star > 4) {
                    purpleGoldNotTip = true;
                }
                // Compares against fromSoul, the snapshot of the equipped soul from the last
                // LoadDetail.
                if (fromSoul.soulItem.star < items[i].soulItem.star) {
                    higherFightSoulTip = true;
                }
            }
        }
        if (purpleGoldNotTip) {
            ShowAlertView (local.Get ("tip"), local.Get ("fightsoul_eatpurple"),
                local.Get ("cancel"), null, local.Get ("sure"), delegate {
                    EatFightSoul (soulIds);
                }, true);
        }
        else if (higherFightSoulTip) {
            ShowAlertView(local.Get("tip"), local.Get("fightsoul_eathigher"),
                local.Get("cancel"), null, local.Get("sure"), delegate {
                    EatFightSoul(soulIds);
                }, true);
		} else {
			EatFightSoul(soulIds);
		}
	}
    
	/// <summary>
	/// Server-side auto-feed with nothing checked. A soul at maxLevel gets a message and no
	/// request.
	/// </summary>
	private void autoEatExp ()
	{
		FightSoul fightSoul = findFightSoul (wuJiang.fightSouls, pos);
		if (fightSoul == null || fightSoul.soulItem == null) {
			return;
		}
		if (fightSoul.soulItem.level >= maxLevel) {
			FloatView.instance.Show (Localization.instance.Get ("fightsoul_maxlevel"), 2f, 0.5f);
		}
		else {
			HttpWrapper.instance.autoEatFightSoulExp (wuJiang.name, pos, delegate(bool success, bool isLevelup, List<FightSoulItem> soulItems) {
				if (isLevelup) {
					ShowSuccess (pos);
				}
				if (success) {
					expFx.Play (null);
					LoadDetail ();
					CheckedFightSoulItem[] items = soulList.Data;
					bool needUpdateAll = false;
					// Each returned item that still has stock and a matching row is refreshed in
					// place. Any used-up or unmatched item sets a flag, so the list is rebuilt
					// once after the loop instead of once per item.
					for (int j = 0; j < soulItems.Count; j++) {
						FightSoulItem soulItem = soulItems [j];
						if (soulItem.count > 0) {
							CheckedFightSoulItem updatedItem = null;
							for (int i = 0; i < items.Length; i++) {
								if (items [i].soulItem != null && items [i].soulItem.id == soulItem.id) {
									updatedItem = items [i];
									break;
								}
							}
							if (updatedItem != null) {
								soulList.UpdateValue (updatedItem);
							}
							else {
								needUpdateAll = true;
							}
						}
						else {
							needUpdateAll = true;
						}
					}
					if (needUpdateAll) {
						LoadFightSoulItems ();
					}
					checkEatBtnStatus();
                    onUpdate();
				}
				else {
					FloatView.instance.Show (Localization.instance.Get ("FightSoul_eatExpFail"), 2f, 0.5f);
				}
			}, null);
		}
	}
    
    /// <summary>
    /// A single check is enough to turn the button into a normal eat of the checked souls; with
    /// none it runs autoEatExp.
    /// </summary>
    private void OnEatBtnClick(GameObject sender) {
        CheckedFightSoulItem[] items = soulList.Data;
        bool hasChecked = false;
        for (int i = 0; i < items.Length; i++) {
            if (items[i].isChecked) {
                hasChecked = true;
                break;
            }
        }
        if (hasChecked) {
            eatsoul();
        } else {
            autoEatExp();
        }
    }

	private void EatFightSoul (List<int> soulIds)
	{
		// Each consumed soul id is reported to the SDK helper as an item use named
		// "FightSoul_{id}" before the server request is sent.
		soulIds.ForEach (delegate(int soulId) {
			HttpWrapper http = HttpWrapper.instance;
			GenSDKHelper.instance.useItem (http.serverDbName, http.serverName, http.PlayerInfo.playerId, http.PlayerInfo.nickName, string.Empty, string.Format ("FightSoul_{0}", soulId));
		});
		HttpWrapper.instance.eatFightSoul (wuJiang.name, pos, soulIds, delegate(bool success, bool isLevelup) {
			if (isLevelup) {
				ShowSuccess (pos);
			}
			if (success) {
				expFx.Play (null);
			}
			// Unlike the exp paths, the views reload and onUpdate runs even when the eat failed.
			LoadDetail ();
			LoadFightSoulItems ();
			checkEatBtnStatus ();
			onUpdate();
		}, null);
	}
	
	/// <summary>
	/// Fills the level-up panel. The left side comes from fromSoul (the state before the action)
	/// and the right side from whatever wuJiang.fightSouls holds for pos when the callback runs.
	/// </summary>
	private void ShowSuccess (int pos)
	{
		successPanel.SetActive (true);
		// Moves the panel onto the effects layer so the fxCam camera renders it and receives its
		// clicks.
		LocalUtils.Utils.SetLayer (successPanel, LayerManager.UI3DFxLayer);
		
		Localization local = Localization.instance;
		FightSoulItem from = fromSoul.soulItem;
		successType.text = local.Get ("fightsoul_" + from.type);
		successType.color = FightSoulHelper.TypeColor (from.type);
		successAddAttr.text = local.Get ("fightSoulValTitle_" + from.type);
		fromLevel1.text = string.Empty + from.level;
		fromLevel2.text = StarHelper.LevelFormat(from.level);
		fromAddVal.text = string.Format (local.Get ("fightSoulVal_" + from.type), fromSoul.addVal);
		FightSoulHelper.PlayFightSoulFX (fromFx, from.type, from.star);
		fromFrame.spriteName = FightSoulHelper.fightSoulFrameSpriteName (from.star);
		
		FightSoul fightSoul = findFightSoul (wuJiang.fightSouls, pos);
		FightSoulItem to = fightSoul.soulItem;
		toLevel1.text = string.Empty + to.level;
		toLevel2.text = StarHelper.LevelFormat(to.level);
		toAddVal.text = string.Format (local.Get ("fightSoulVal_" + to.type), fightSoul.addVal);
		FightSoulHelper.PlayFightSoulFX (toFx, to.type, to.star);
		toFrame.spriteName = FightSoulHelper.fightSoulFrameSpriteName (to.star);
	}
	
	private void OnSuccessCloseClick (GameObject sender)
	{
		successPanel.SetActive (false);
	}
	
	/// <summary>
	/// Clicking the stretched backdrop closes the panel the same way as the close button.
	/// </summary>
	private void OnSuccessStretchClick (GameObject sender)
	{
		OnSuccessCloseClick (sender);
	}

    private void OnSelectBtnClick(GameObject sender) {
        FightSoul fightSoul = findFightSoul(wuJiang.fightSouls, pos);
        // Auto-select caps the star at 4. For example, an equipped soul of star 5 selects every
        // non-type-6 item of star 1 through 4, and a star-2 soul selects stars 1 and 2.
        int star = Mathf.Min(fightSoul.soulItem.star, 4);
        CheckedFightSoulItem[] items = soulList.Data;
        for (int i = 0; i < items.Length; i++) {
            if (items[i].soulItem != null && items[i].soulItem.type != 6 && items[i].soulItem.star <= star) {
                items[i].isChecked = true;
                soulList.UpdateValue(items[i]);
            }
        }
        checkEatBtnStatus();
        ShowEatExp();
    }

	/// <summary>
	/// Maps star 1–5 to the column names used in the zhanhun tables; any other star gives an empty
	/// string.
	/// </summary>
	public string fightSoulStar(int star)
	{
		switch (star) {
		case 1:
			return "white";
		case 2:
			return "green";
		case 3:
			return "blue";
		case 4:
			return "purple";	
		case 5:
			return "orange";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Previews the level and bonus the slot would reach after gaining eatExp more exp, without
	/// calling the server. The bar, level text and bonus are recomputed from the zhanhun tables.
	/// </summary>
	private void updateLevel (int eatExp) {
		
		FightSoul fightSoul = findFightSoul (wuJiang.fightSouls, pos);
		if (fightSoul == null) {
			return;
		}
		if (fightSoul.soulItem.level >= HttpWrapper.instance.SysInfo.fightSoulMaxLevel) {
			return;
		}
		string star = fightSoulStar (fightSoul.soulItem.star);
		IResTable tbl = ResTableContainer.LoadTable ("zhanhun");
		// One column per star from the zhanhun table. Entry curLevel - 1 is read as the exp needed
		// at the new level.
		string[] row = tbl.GetCol (star);
		int curLevel = fightSoul.soulItem.level;
		int curExp = fightSoul.curExp + eatExp;
		int maxExp = fightSoul.needExp;
		// Rolls exp over level by level. Example: curExp 80 + 50 = 130 against needExp 100 leaves
		// 30 and raises the level by one; maxExp then becomes the table value for that level. The
		// loop stops at the system max level, so the excess exp there is ignored.
		while (curExp >= maxExp && curLevel < HttpWrapper.instance.SysInfo.fightSoulMaxLevel) {
			curExp -= maxExp;
			curLevel++;
		    if (curLevel < HttpWrapper.instance.SysInfo.fightSoulMaxLevel) {
				maxExp = int.Parse (row [curLevel - 1]);
			}
		}
		if (curLevel == HttpWrapper.instance.SysInfo.fightSoulMaxLevel) {
			exp.value = 1;
			expVal.text = string.Empty;
		}
		else {
			exp.value = curExp / (float)maxExp;
			expVal.text = curExp + "/" + maxExp;
		}
		level2.text = StarHelper.LevelFormat(curLevel);
		IResTable tbl1 = ResTableContainer.LoadTable ("zhanhunadd");
		Localization local = Localization.instance;
		// The bonus text comes from the zhanhunadd table, keyed by "type_level" in the row and the
		// star column, rather than from the soul's current addVal.
		string addValText = tbl1.Get (fightSoul.soulItem.type + "_" + curLevel, star);
		string addValTitle = local.Get ("fightSoulValTitle_" + fightSoul.soulItem.type);
		string addVal1 = string.Format (local.Get ("fightSoulVal_" + fightSoul.soulItem.type), addValText);
		addVal.text = addValTitle + addVal1;
	}

	/// <summary>
	/// Sums totalExp over the checked rows for the preview label, then calls updateLevel. With no
	/// checks or a zero sum, it resets the preview to the current state through updateLevel(0).
	/// </summary>
	private void ShowEatExp () {
		FightSoul fightSoul = findFightSoul (wuJiang.fightSouls, pos);
		if (fightSoul == null || fightSoul.soulItem == null) {
			eatExp.text = Localization.instance.Get ("fightsoul_eatnotexistsoul");
		}
		else {
			bool hasChecked = Array.Exists (soulList.Data, item => item.isChecked);
			if (!hasChecked) {
				eatExp.text = string.Empty;
				updateLevel (0);
			}else if (fightSoul.soulItem.level >= maxLevel) {
				eatExp.text = Localization.instance.Get ("fightsoul_maxlevel");
	        }
			else {           					
				CheckedFightSoulItem[] items = soulList.Data;
				
				int exp = 0;
				foreach (CheckedFightSoulItem item in items) {
					if (item.soulItem != null && item.isChecked) {
						exp += item.soulItem.totalExp;
					}
				}
				if (exp > 0) {
					eatExp.text = string.Format (Localization.instance.Get ("fightsoul_eatexp"), exp);
					updateLevel (exp);
				}
				else {
					eatExp.text = string.Empty;
					updateLevel (0);
				}
			}
		}
	}
	
	private void OnCloseBtnClick (GameObject sender)
	{
        ReturnBack(gameObject);
    }
    
    /// <summary>
    /// A click on the shared background shadow closes the window through the same path as the close
    /// button.
    /// </summary>
    protected override void DoAfterEnable () {
        Shadow.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

}
