/*
 * Window for browsing legions and applying to them. DoInitShow reads an AddLegionResp from pars[0]
 * and an optional refresh callback from pars[1], then BindValue fills the applied counter, the
 * detail panel and the list. State is shared across the handlers. allLegions is the full list;
 * legions is what is shown, either allLegions or a search result. detail is the selected legion's
 * detail, info.appliedIds is the player's applications, and details caches fetched details by
 * legion id. Each server reply replaces appliedIds and rebinds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public sealed class addLegionUIManager : UIManager {
	UISprite icon;
	UILabel needLevel;
	UILabel declaration;
	UILabel appliedCount;
	UILabel cond;
	UILabel addTitle;
	UIInput legionId;
	GameObject addBtn;

	GameObject scrollView;
	GameObject noLegion;
	LegionList legionList;
	List<Legion> legions;
	List<Legion> allLegions;
	List<Legion> searchLegions;

	LegionDetail detail;
	AddLegionInfo info;

	Action updateAction;

	Dictionary<int, LegionDetail> details = new Dictionary<int, LegionDetail>();

	protected override void InitOther ()
	{
		var sprites = GetComponent<UISpriteContainer>().sprites;
		this.icon = sprites[0];


		var labels = GetComponent<UILabelContainer>().labels;
		this.needLevel = labels[0];
		this.declaration = labels[1];
		this.appliedCount = labels[2];
		this.cond = labels[3];
		this.addTitle = labels[4];

		var inputs = GetComponent<UIInputContainer>().inputs;
		this.legionId = inputs[0];
		
		// Bound to the handler by method name, so renaming OnSearchInputChanged silently breaks
		// the link.
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.methodName = "OnSearchInputChanged";
		eventDelegate.target = this;
		this.legionId.onChange.Add(eventDelegate);

		var pars = GetComponent<GameObjectContainer>().pars;
		this.addBtn = pars[0];
		this.scrollView = pars[1];
		this.legionList = scrollView.AddComponent<LegionList>();
		this.legionList.OnDetailClick = OnLegionDetail;
		this.noLegion = pars[2];

		this.ShowShadow = true;
		this.ShowWindowAni = true;
	}

	protected override string groupName {
		get {
			return "AddLegion";
		}
	}

	protected override void DoAfterEnable () {
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseClick);
	}

	protected override void DoInitShow (object[] pars, Action onFinished) {
		SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () => {
			var resp = pars[0] as AddLegionResp;
			if (pars.Length >= 2) {
				this.updateAction = pars[1] as Action;
			}
			this.allLegions = resp.legions;
			// legions starts as the same list object as allLegions, so removals through legions
			// also change allLegions until a search replaces it.
			this.legions = allLegions;
			this.detail = resp.detail;
			this.info = resp.legionInfo;
			BindValue();
			if (onFinished != null) {
				onFinished();
			}
		}, "ui_item_legion");
	}

	void BindInfo() {
		// NGUI color markup: 2 applied out of 5 gives "[f3a843]2[-][ace3b9]/5[-]".
		appliedCount.text = "[f3a843]" + info.appliedIds.Count + "[-][ace3b9]/" + info.maxApplyCount + "[-]";
	}


	void BindDetail() {
		var loc = Localization.instance;
		ButtonHelper.SetButtonEnabled(addBtn, detail != null, "ui_com_anniu1", "ui_com_anniu8", true);
		if (detail == null) {
			SingletonBehaviour<AtlasManager>.instance.LoadAtlas("ui_atlas_1", (UIAtlas atlas) => {
				icon.atlas = atlas;
				icon.spriteName = "ui_com_wupinbai2";
				icon.MakePixelPerfect();
			});
			declaration.text = loc.Get("Legion_NoDeclaration");
			// With no detail, the level shown is always 70.
			needLevel.text = string.Format(loc.Get("legionNeedLevel"), 70);
			cond.text = loc.Get("legioncond_0");
			addTitle.text = loc.Get("addLegion");
		} else {
			// Returns early and leaves the previous panel text when the list is empty or the
			// legion id is negative.
			if (legions.Count == 0 || detail.legion.id < 0) return;
			// Recomputing isApplied here decides whether the button reads cancel or add.
			detail.legion.checkIsApplied(info.appliedIds);
			SingletonBehaviour<AtlasManager>.instance.LoadAtlas("atlas_skill", (UIAtlas atlas) => {
				icon.atlas = atlas;
				icon.spriteName = detail.flag;
				icon.MakePixelPerfect();
			});
			if (string.IsNullOrEmpty(detail.declaration)) {
				declaration.text = loc.Get("Legion_NoDeclaration");
			} else {
				declaration.text = detail.declaration;
			}
			needLevel.text = string.Format(loc.Get("legionNeedLevel"), detail.needLevel);
			cond.text = loc.Get("legioncond_" + detail.cond);
			if(detail.legion.isApplied) {
				addTitle.text = loc.Get("cancelLegion");
			} else {
				addTitle.text = loc.Get("addLegion");
			}
		}
	}

	void BindList() {
		noLegion.SetActive(legions.Count == 0);
		legionList.UpdateList(legions, 0);
		legionList.Reposition();
		// Matches by id rather than by reference, because detail.legion is a separate object from
		// the list entries.
		if (detail != null) {
			Legion legion = null;
			for (int i = 0; i < legions.Count; i++) {
				if(legions[i].id == detail.legion.id) {
					legion = legions[i];
					break;
				}
			}
			if (legion != null) {
				legionList.CheckedValue = legion;
			}
		}
	}

	void BindValue() {
		for (int i = 0; i < legions.Count; i++) {
			legions[i].checkIsApplied(info.appliedIds);
		}
		BindInfo();
		BindDetail();
		BindList();
	}

	/// <summary>
	/// Refreshes the applied flags and redraws the existing items without rebuilding or
	/// reselecting.
	/// </summary>
	void UpdateList() {
		for (int i = 0; i < legions.Count; i++) {
			legions[i].checkIsApplied(info.appliedIds);
		}
		legionList.Refresh();
	}

	/// <summary>
	/// Only restores the full list when a search is active and the input goes blank; typing does
	/// not filter until OnSearchClick.
	/// </summary>
	void OnSearchInputChanged() {
		if (searchLegions != null && string.IsNullOrEmpty(legionId.value.Trim())) {
			searchLegions = null;
			legions = allLegions;
			BindList();
		}
	}

	void OnLegionDetail(Legion legion) {
		// A cache hit skips the request, and cached details are not refreshed afterward.
		if (details.ContainsKey(legion.id)) {
			this.detail = details[legion.id];
			BindDetail();
		} else {
			var reqData = new LegionDetailReq();
			reqData.legionId = legion.id;
			var loc = Localization.instance;
			HttpWrapper.instance.HttpRequest<LegionDetailReq, LegionDetailResp>("legionDetail", reqData, delegate(LegionDetailResp resp) {
				// A positive legionId means the player already belongs to a legion, so the window
				// closes after the warning.
				if (resp.info.legionId > 0) {
					ShowWarning(loc.Get("tip"), loc.Get("hasAddLegion"), loc.Get("sure"), delegate {
						OnCloseClick(gameObject);
					});
					return;
				}
				this.info.appliedIds.Clear();
				this.info.appliedIds.AddRange(resp.info.appliedIds);
				if (resp.detail != null) {
					this.detail = resp.detail;
					this.details.Add(detail.legion.id, detail);
					
					BindInfo();
					BindDetail();
					UpdateList();
				} else {
					// A null detail means the legion is gone, so it is dropped from the shown list
					// and the widget.
					this.legions.Remove(legion);
					this.legionList.Remove(legion);
				}
			}, null);
		}
	}

	void OnAddClick(GameObject sender) {
		// Rechecks against the current appliedIds so the branch below uses the latest state.
		if(detail != null) {
			detail.legion.checkIsApplied(info.appliedIds);
		}
		var loc = Localization.instance;
		if(detail == null) {
			ShowWarning(loc.Get("warning"), loc.Get("NoLegion"), loc.Get("sure"));
		} else if(detail.legion.isApplied) {
			var reqData = new LegionAddReq();
			reqData.legionId = detail.legion.id;
			HttpWrapper.instance.HttpRequest<LegionAddReq, AddLegionInfo>("cancelAddLegion", reqData, delegate(AddLegionInfo resp) {
				if (resp.legionId > 0) {
					ShowWarning(loc.Get("tip"), loc.Get("hasAddLegion"), loc.Get("sure"), delegate {
						OnCloseClick(gameObject);
					});
					return;
				}
				this.info.appliedIds.Clear();
				this.info.appliedIds.AddRange(resp.appliedIds);
				BindInfo();
				BindDetail();
				UpdateList();
			}, null);
		} else {
			var reqData = new LegionAddReq();
			reqData.legionId = detail.legion.id;
			HttpWrapper.instance.HttpRequest<LegionAddReq, LegionAddResp>("addLegion", reqData, delegate(LegionAddResp resp) {
				// isMember closes the window. success returns back and broadcasts
				// Notify_RestartLegion. Any other status refreshes appliedIds and shows
				// "addStatus_" plus the status, formatted with resp.level; for example, status 3
				// with level 40 fills 40 into that template.
				if (resp.status == AddLegionStatus.status_isMember) {
					ShowWarning(loc.Get("tip"), loc.Get("hasAddLegion"), loc.Get("sure"), delegate {
						OnCloseClick(gameObject);
					});
				} else if(resp.status == AddLegionStatus.status_success) {
					ShowWarning(loc.Get("tip"), loc.Get("addStatus_0"), loc.Get("sure"), delegate {
						ReturnBack(gameObject, delegate {
							MsgCenterT<int>.instance.Broadcast(WorkMsg.Notify_RestartLegion, null);
						});
					});
				} else {
					this.info.appliedIds.Clear();
					this.info.appliedIds.AddRange(resp.info.appliedIds);
					BindInfo();
					BindDetail();
					UpdateList();
					// The legion no longer exists, so the checked entry is removed from
					// allLegions, legions and the widget.
					if (resp.status == AddLegionStatus.status_noLegion) {
						this.allLegions.Remove(this.legionList.CheckedValue as Legion);
						this.legions.Remove(this.legionList.CheckedValue as Legion);
						this.legionList.Remove(this.legionList.CheckedValue as Legion);
					}
					ShowWarning(loc.Get("warning"), string.Format(loc.Get("addStatus_" + resp.status), resp.level), loc.Get("sure"));
				}
			}, null);
		}
	}

	void OnCreateClick(GameObject sender) {
		// Without enough gold, the player is offered payment through the third-party SDK or the
		// pay window. Otherwise the create window gets the cost and the refresh callback.
		if(HttpWrapper.instance.PlayerInfo.gold < info.createMoney) {
			var loc = Localization.instance;
			ShowAlertView(loc.Get("BuyTitle"), loc.Get("buy_gold"), loc.Get("cancel"), null, loc.Get("sure"), delegate {
				if (GenSDKHelper.instance.is3rdPay) {
					var wrapper = HttpWrapper.instance;
					GenSDKHelper.instance.pay(wrapper.serverDbName, wrapper.serverName, wrapper.PlayerInfo.playerId, wrapper.PlayerInfo.nickName, wrapper.PlayerInfo.Level, wrapper.PlayerInfo.VipLevel);
				} else {
					ShowWindow(gameObject, "ui_win_pay", new object[] {updateAction});
				}
			});
			return;
		}
		ShowWindow(gameObject, "ui_win_createLegion", new object[] {info.createMoney, updateAction});
	}

	void OnSearchClick(GameObject sender) {
		var key = legionId.value.Trim();
		if(string.IsNullOrEmpty(key)) {
			this.searchLegions = null;
			legions = allLegions;
			BindList();
			return;
		}
		List<Legion> buffLegions = new List<Legion>();
		for (int i = 0; i < allLegions.Count; i++) {
			// Case-sensitive substring match on the decimal id or the name; key "12" matches id
			// 312 and any name containing "12".
			if (allLegions[i].id.ToString().Contains(key) || allLegions[i].name.Contains(key)) {
				buffLegions.Add(allLegions[i]);
			}
		}
		this.searchLegions = buffLegions;
		legions = buffLegions;
		// Clears detail so the panel resets. With no results, BindDetail shows the empty state
		// with the add button disabled.
		detail = null;
		BindList();
		if (legions.Count > 0) {
			legionList.CheckedValue = legions[0];
		} else {
			BindDetail();
		}
	}

	void OnCloseClick(GameObject sender) {
		ReturnBack(gameObject);
	}
}
