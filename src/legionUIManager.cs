/*
 * Drives a guild window: InitOther wires the prefab's containers to fields and list callbacks,
 * then DoInitShow stores the guild, self and member data passed in and binds them once the member
 * item asset is cached. The guild info, self info and member list are shared state that every
 * handler edits in place and then re-binds, so the header, permission buttons and lists follow
 * each server reply. The log and application pages load lazily the first time their tab is shown.
 * Child windows get delegates such as DoBattle, DoUpdateInfo or UpdateLegionInfo so their results
 * flow back here. The optional updateAction is invoked after changes and on close so the opener
 * can refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public sealed class legionUIManager : UIManager {
	/// <summary>
	/// Reads widgets by fixed positions in each container, so the order of entries in the prefab's
	/// containers must match these indexes. Changing the prefab order silently binds the wrong
	/// widgets.
	/// </summary>
	protected override void InitOther () {
		List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
		this.icon = sprites[0];
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		this.legionName = labels[0];
		this.legionId = labels[1];
		this.member = labels[2];
		this.level = labels[4];
		this.exp = labels[5];
		this.declaration = labels[6];
		this.countLabel = labels[7];  //公会邮件字数
		List<UISlider> sliders = GetComponent<UISliderContainer>().sliders;
		this.expSlider = sliders[0];
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		this.legionBossBtn = pars[0];
		this.legionBattleBtn = pars[1];
		this.legionStoreBtn = pars[2];
		this.donateBtn = pars[3];
		this.legionTechBtn = pars[4];
		this.mailBtn = pars[5];
		this.appliedBtn = pars[6];        //公会申请
		this.memberHint = pars[7];
		this.applyHint = pars[8];
		//成员列表
		this.memberScrollView = pars[9];
		// The list components are added at runtime to the scroll view objects, and their click
		// callbacks are routed back to this manager's handlers.
		this.memberList = this.memberScrollView.AddComponent<LegionMemberList>();
		this.memberList.OnBtnClick = OnMemberBtnClick;
		this.memberList.OnDetailClick = OnMemberDetailClick;
		this.memberList.OnPacketClick = OnMemberPacketClick;
		//公会记录
		this.logScrollView = pars[10];
		this.logList = this.logScrollView.AddComponent<LegionLogList>();
		//公会申请
		this.applyScrollView = pars[11];
		this.applyList = this.applyScrollView.AddComponent<LegionApplyList>();
		this.applyList.OnDetailClick = OnApplyAcceptClick;
		this.applyList.OnBtnClick = OnApplyRefuseClick;
		//一系列按钮
		this.changeDecBtn = pars[12];
		this.legionSetBtn = pars[13];
		this.sendMailBtn = pars[14];

		List<UIInput> inputs = GetComponent<UIInputContainer>().inputs;

		UIPageTable table = GetComponent<UIPageTableContainer>().pageTables[0] as UIPageTable;
		// The delegate is resolved by method name, so renaming OnInputChange breaks the live
		// character counter without a compile error.
		EventDelegate ed = new EventDelegate();
		ed.target = this;
		ed.methodName = "OnInputChange";

		this.mailInput = inputs[0];
		this.mailInput.onChange.Add(ed);
		this.pageTable = table;
		this.pageTable.doOnShow = DoOnPageShow;

		this.ShowShadow = true;
		this.ShowWindowAni = true;
	}

	/// <summary>
	/// Shows the mail length against the 60 limit that OnSendMailClick enforces; typing 12
	/// characters gives "12/60". Length counts UTF-16 chars.
	/// </summary>
	void OnInputChange () {

		string newStr = mailInput.value;
		this.countLabel.text = newStr.Length.ToString() + "/60";
	}

	protected override string groupName {
		get {
			// Used as the asset group name in every CacheAssets call here.
			return "Legion";
		}
	}

	protected override void DoAfterEnable () {
		// Clicking the dimmed background behind the window closes it the same way as the close
		// button, including the updateAction callback.
		Shadow.instance.BindBackgroundClickAction(OnCloseClick);
	}

	private void BindLegionInfo () {
		//公会图标和名称
		this.icon.spriteName = this.legionInfo.flag;
		this.legionName.text = this.legionInfo.name;
		this.legionId.text = this.legionInfo.id.ToString();
		//公会成员
		this.member.text = "[f3a843]" + this.legionInfo.member + "[-][c0e3ad]/" + this.legionInfo.maxMember + "[-]";
		//公会等级与经验
		this.level.text = StarHelper.LevelFormat(this.legionInfo.level);
		// At or above max level the exp text is hidden and the bar shown full. Otherwise the bar
		// is the ratio, e.g. currentExp 30 and nextExp 120 give "30/120" and 0.25.
		if (this.legionInfo.level >= this.legionInfo.maxLevel) {
			this.exp.gameObject.SetActive(false);
			this.expSlider.value = 1.0f;
		} else {
			this.exp.text = this.legionInfo.currentExp + "/" + this.legionInfo.nextExp;
			this.expSlider.value = (float)this.legionInfo.currentExp / (float)this.legionInfo.nextExp;
		}
		//公会宣言
		if (String.IsNullOrEmpty(this.legionInfo.declaration))
		{
			this.declaration.text = Localization.instance.Get("Legion_NoDeclaration");
		}
		else
		{
			this.declaration.text = this.legionInfo.declaration;
		}
	}

	private void BindSelfInfo () {
		//宣言与设置权限
		if (selfInfo.memberType == "Chief" || selfInfo.memberType == "SubChief") {
			changeDecBtn.SetActive(true);
			legionSetBtn.SetActive(true);
			appliedBtn.SetActive(true);
			applyHint.SetActive(legionInfo.hasApply);
		}
		else {
			changeDecBtn.SetActive(false);
			legionSetBtn.SetActive(false);
			appliedBtn.SetActive(false);
		}
		//邮件权限
		if (selfInfo.memberType == "Chief") {
			mailBtn.SetActive(true);
			ButtonHelper.SetButtonEnabled(sendMailBtn, !legionInfo.hasSendMail);
		}
		else {
			mailBtn.SetActive(false);
		}
		ButtonHelper.SetButtonEnabled(legionBossBtn, selfInfo.enableBoss);
		ButtonHelper.SetButtonEnabled(legionBattleBtn, selfInfo.enableBattle);
		ButtonHelper.SetButtonEnabled(legionStoreBtn, selfInfo.enableStore);
		// Donating needs the feature enabled and no donation made yet today by this player.
		ButtonHelper.SetButtonEnabled(donateBtn, selfInfo.enableDonate && !selfInfo.hasDonate);
		ButtonHelper.SetButtonEnabled(legionTechBtn, selfInfo.enableTech);
	}

	/// <summary>
	/// Lights the member tab hint when any member still holds at least one red packet, stopping at
	/// the first one found.
	/// </summary>
	private void UpdateMemberHint () {
		bool hasPacket = false;
		for (int i = 0; i < this.members.Count; i++) {
			if (this.members[i].packets.Count > 0) {
				hasPacket = true;
				break;
			}
		}
		this.memberHint.SetActive(hasPacket);
	}

	private void BindMembers () {
		// Every member gets the same flag, because it depends only on the player's own battle
		// count against the daily maximum.
		for (int i = 0; i < this.members.Count; i++) {
			this.members[i].hasBattleCount = selfInfo.todayBattleCount < selfInfo.maxBattleCount;
		}
		// Rebuilds the list items from the data, unlike RefreshMembers which only redraws the
		// existing items.
		this.memberList.UpdateList(this.members);
		this.memberList.Reposition();
		this.memberList.ShowRedPacket();
		UpdateMemberHint();
	}

	protected override void DoInitShow(object[] pars, Action onFinished) {
		//进入页面的时候将 公会、成员、自己三份数据缓存 
		InitLegionInfo initInfo = pars[0] as InitLegionInfo;
		if (pars.Length > 1) {
			this.updateAction = pars[1] as Action;
		}
		this.legionInfo = initInfo.legionInfo;    //公会数据
		this.selfInfo = initInfo.selfInfo;     //自己
		this.members = initInfo.members;       //成员
		this.myInfo = initInfo.myInfo;
		//速度原因，提前缓存成员，然后移动就会快。
		ObjectCache oc = SingletonBehaviour<ObjectCache>.instance;
		// Binding waits until the member item prefab is cached. onFinished runs after the header
		// and permissions are bound but before the member list, so the window can appear before
		// the slower list build.
		oc.CacheAssets(false, this.groupName, null, delegate() {
			// Selects page 1, the member page, which DoOnPageShow handles by re-showing red
			// packets.
			this.pageTable.Check(1);
			//优先绑定信息
			this.BindLegionInfo();
			this.BindSelfInfo();
			if (onFinished != null) {
				onFinished();
			}
			//后绑定 成员列表
			BindMembers();
		}, "ui_item_legionmember");

		// Runs right away rather than inside the cache callback, resetting the counter for the
		// empty mail input.
		countLabel.text = "0/60";
	}

	public override void doUnhide() {
		AudioManager.instance.PlayBg("music_main");
	}

	/// <summary>
	/// Used after a battle changes the daily count, so each member's battle flag is recomputed and
	/// the existing items are redrawn without rebuilding the list.
	/// </summary>
	private void RefreshMembers () {
		for (int i = 0; i < this.members.Count; i++) {
			this.members[i].hasBattleCount = selfInfo.todayBattleCount < selfInfo.maxBattleCount;
		}
		this.memberList.Refresh();
		this.memberList.ShowRedPacket();
	}

	/// <summary>
	/// Passed as a callback to the friend battle window, which calls it with both players. Status 0
	/// updates self and player info from the reply, opens the battle window with the opponent's id,
	/// name and head, then refreshes members because the battle count changed. Status 1 reuses the
	/// out-of-battles message. Any other status closes this window after the warning.
	/// </summary>
	private void DoBattle (PlayerBaseInfo myInfo, PlayerBaseInfo oppInfo) {
		LegionBattleReq req = new LegionBattleReq();
		req.oppId = oppInfo.playerID;
		HttpWrapper.instance.HttpRequest<LegionBattleReq, LegionBattleResp>("LegionBattle", req, delegate(LegionBattleResp resp) {
			Localization loc = Localization.instance;
			if (resp.status == 0) {
				selfInfo.CopyFrom(resp.selfInfo);
				HttpWrapper.instance.PlayerInfo.CopyFrom(resp.playerInfo);
				LevelBehaviour.instance.Clear();
				// OpenBattleLoading
				ShowWindowWithOthersHide(UIController.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[]{resp.levelInfo,
					oppInfo.playerID,
					oppInfo.playerName,
					oppInfo.headTexture}, true);
				RefreshMembers();
				if (this.updateAction != null) {
					this.updateAction();
				}
			} else if (resp.status == 1) {
				ShowWarning(loc.Get("tip"), loc.Get("LegionBattle_1"), loc.Get("sure"), delegate() {
					BattleLoading.instance.Hide();
				});
			} else {
				ShowWarning(loc.Get("tip"), loc.Get("LegionBattle_2"), loc.Get("sure"), delegate() {
					BattleLoading.instance.Hide();
					OnCloseClick(this.gameObject);
				});
			}
		}, null);
	}

	private void OnMemberBtnClick (LegionMember member) {
		// The flag comes from BindMembers or RefreshMembers. Without remaining battles no request
		// is made.
		if (!member.hasBattleCount) {
			Localization loc = Localization.instance;
			ShowWarning(loc.Get("tip"), loc.Get("LegionBattle_1"), loc.Get("sure"), null);
			return;
		}
		// players caches FriendDetail replies by player id. The first click on a member fetches
		// and stores the reply, and later clicks reuse it.
		if (this.players.ContainsKey(member.playerId)) {
			this.oppInfo = this.players[member.playerId];
			Action<PlayerBaseInfo, PlayerBaseInfo> act = DoBattle;
			ShowWindow(this.gameObject, "ui_win_friendbattle", new object[]{
				this.myInfo,
				this.players[member.playerId],
				act,
				this.selfInfo.todayBattleCount,
				this.selfInfo.maxBattleCount
			});
		} else {
			SingleReq req = new SingleReq();
			req.playerId = member.playerId;
			HttpWrapper.instance.HttpRequest<SingleReq, PlayerBaseInfo>("FriendDetail", req, delegate(PlayerBaseInfo resp) {
				players[member.playerId] = resp;
				this.oppInfo = this.players[member.playerId];
				Action<PlayerBaseInfo, PlayerBaseInfo> act = DoBattle;
				ShowWindow(this.gameObject, "ui_win_friendbattle", new object[]{
					this.myInfo,
					this.players[member.playerId],
					act,
					this.selfInfo.todayBattleCount,
					this.selfInfo.maxBattleCount
				});
			}, null);
		}
	}

	private void DoUpdateMember (LegionMember member) {
		//这个方法的出发点是系统后台窗口的解雇或职位变化操作
		this.memberList.UpdateValue(member);
	}

	/// <summary>
	/// Removes the member from both the data and the list, then decrements the count so the header
	/// shows e.g. "9/30" instead of "10/30".
	/// </summary>
	private void DoDeleteMember (LegionMember member) {
		this.members.Remove(member);
		this.memberList.Remove(member);
		this.legionInfo.member--;
		BindLegionInfo();
	}

	/// <summary>
	/// Changing the player's own duty re-runs BindSelfInfo so the permission buttons match the new
	/// role.
	/// </summary>
	private void DoUpdateDuty (string duty) {
		this.selfInfo.memberType = duty;
		BindLegionInfo();
		BindSelfInfo();
	}

	private void OnMemberDetailClick (LegionMember member) {
		// The detail window reports back through these delegates: member changes, removal, and a
		// change to the player's own duty.
		Action<LegionMember> updateAction = DoUpdateMember;
		Action<LegionMember> deleteAction = DoDeleteMember;
		Action<string> dutyAction = DoUpdateDuty;
		ShowWindow(this.gameObject, "ui_win_legionmemberdetail", new object[]{
			member,
			this.selfInfo.memberType,
			this.legionInfo.id,
			updateAction,
			dutyAction,
			deleteAction,
			members.Count == 1 && members[0].playerId == HttpWrapper.instance.PlayerInfo.playerId
		});
	}

	/// <summary>
	/// Always claims the first packet of the clicked member. A reply with no member removes that
	/// member from the list; otherwise the member's data is updated from the reply.
	/// </summary>
	private void OnMemberPacketClick (LegionMember member) {
		Localization loc = Localization.instance;
		if (member.packets.Count > 0) {
			LegionPacketReq req = new LegionPacketReq();
			req.playerId = HttpWrapper.instance.PlayerInfo.playerId;
			req.armyId = this.legionInfo.id;
			req.memberId = member.playerId;
			req.packetId = member.packets[0].id;
			HttpWrapper wrapper = HttpWrapper.instance;
			// Gold is read before the request so the gain can be measured after the player info is
			// replaced.
			int beforeGold = wrapper.PlayerInfo.gold;
			HttpWrapper.instance.HttpRequest<LegionPacketReq, LegionPacketResp>("pickPacket", req, delegate (LegionPacketResp resp) {
				if (resp.member == null) {
					this.members.Remove(member);
					this.memberList.Remove(member);
				} else {
					member.CopyFrom(resp.member);
					this.memberList.UpdateValue(member);
				}
				if (resp.status == LegionPacketStatus.Status_Success) {
					this.ShowWindow(this.gameObject, "ui_win_legionpacket", new object[]{
						member.nickName,
						resp.gold,
						resp.pickedCount,
						resp.allCount,
						resp.logs,
						resp.totalGold
					});
					HttpWrapper.instance.PlayerInfo.CopyFrom(resp.playerInfo);
					int afterGold = wrapper.PlayerInfo.gold;
					// Only a gain is reported, e.g. 100 before and 150 after reports 50 with the
					// new total 150.
					if (afterGold > beforeGold) {
						GenSDKHelper.instance.give(
							wrapper.serverDbName,
							wrapper.serverName,
							wrapper.PlayerInfo.playerId,
							wrapper.PlayerInfo.nickName,
							afterGold-beforeGold,
							"PickPacket",
							wrapper.PlayerInfo.gold);
					}
					if (this.updateAction != null) {
						this.updateAction();
					}
					// Re-checked because the claimed packet may have been the last one on any
					// member.
					this.UpdateMemberHint();
				} else if (resp.status == LegionPacketStatus.Status_PacketIsEmpty) {
					ShowWarning(loc.Get("tip"), loc.Get("pickPacket_1"), loc.Get("sure"), null);
				} else if (resp.status == LegionPacketStatus.Status_NotInArmy) {
					ShowWarning(loc.Get("tip"), loc.Get("pickPacket_2"), loc.Get("sure"), delegate() {
						this.OnCloseClick(this.gameObject);
					});
				} else {
					// Other statuses map to a localization key built from the status value.
					ShowWarning(loc.Get("tip"), loc.Get("pickPacket_" + resp.status), loc.Get("sure"), null);
				}
			}, null);
		} else {
			ShowWarning(loc.Get("tip"), loc.Get("NoPacket"), loc.Get("sure"), null);
		}
	}

	private void OnApplyAcceptClick (ApplyRecord apply) {
		DoApply(apply, true);
	}

	private void OnApplyRefuseClick (ApplyRecord apply) {
		DoApply(apply, false);
	}

	/// <summary>
	/// Shared by accept and refuse. Whatever the status, the record is removed from the data and
	/// the list, and the hint tracks whether any applications remain.
	/// </summary>
	private void DoApply (ApplyRecord apply, bool accept) {
		ApprovalApplyReq req = new ApprovalApplyReq();
		req.cheifId = HttpWrapper.instance.PlayerInfo.playerId;
		req.playerId = apply.playerId;
		req.armyId = this.legionInfo.id;
		req.accept = accept;
		HttpWrapper.instance.HttpRequest<ApprovalApplyReq, ApprovalApplyResp>("ApprovalApply", req, delegate(ApprovalApplyResp resp) {
			this.applies.Remove(apply);
			this.applyList.Remove(apply);
			this.applyHint.SetActive(this.applies.Count > 0);
			// A returned member means the player joined, so the member count rises and the list is
			// rebuilt.
			if (resp.member != null) {
				this.members.Add(resp.member);
				this.legionInfo.member++;
				BindLegionInfo();
				this.memberList.UpdateList(this.members);
				this.memberList.Reposition();
				this.memberList.ShowRedPacket();
			}
			// No message for a successful accept. On refuse, a Deny status shows nothing; any
			// other refuse status, and any non-zero accept status, shows its message.
			if (resp.status != 0 || !accept) {
				if (resp.status != ApplyStatus.Deny || accept) {
					Localization loc = Localization.instance;
					// These two statuses close the window after the warning; others show a short
					// floating message.
					if (resp.status == ApplyStatus.NoAuthority || resp.status == ApplyStatus.NoSuchArmy) {
						// 该公会已解散，关闭页面。
						ShowWarning(loc.Get("tip"), loc.Get("LegionApplyStatus_" + resp.status), loc.Get("sure"), delegate() {
							this.OnCloseClick(this.gameObject);
						});
					} else {
						FloatView.instance.Show(loc.Get("LegionApplyStatus_" + resp.status), 2, 0.5f);
					}
				}
			}
		}, null);
	}

	private void UpdateLegionInfo (LegionInfo info) {
		// Copies into the held guild object with CopyFrom instead of swapping the reference, then
		// refreshes the header.
		this.legionInfo.CopyFrom(info);
		BindLegionInfo();
	}

	private void OnLegionSetClick (GameObject sender) {
		Action<LegionInfo> action = UpdateLegionInfo;
		ShowWindow(this.gameObject, "ui_win_legionset", new object[] {
			this.legionInfo,
			action
		});
	}

	private void OnChangeDecClick (GameObject sender) {
		Action<LegionInfo> action = UpdateLegionInfo;
		ShowWindow(this.gameObject, "ui_win_legiondec", new object[]{
			this.legionInfo,
			action
		});
	}

	public void OnLegionPVEClick (GameObject sender) {
		// Below the unlock level no request is sent, and the required level is formatted into the
		// message.
		if (this.legionInfo.level >= HttpWrapper.instance.SysInfo.unlockLegionBossLevel) {
			ServerAccept req = new ServerAccept();
			HttpWrapper.instance.HttpRequest<ServerAccept, LegionBoss>("InitLegionBoss", req, delegate(LegionBoss resp) {
				ShowWindowWithOthersHide(this.gameObject, "ui_win_legionboss", new object[]{
					resp,
					legionInfo,
					selfInfo});
			}, null);
		} else {
			FloatView.instance.Show(string.Format(Localization.instance.Get("legionboss_leveltoolow"), HttpWrapper.instance.SysInfo.unlockLegionBossLevel), 2.0f, 0.5f);
		}
	}

	private void OnLegionPVPClick (GameObject sender) {
		if (selfInfo.enableBattle) {
			LegionWarReq req = new LegionWarReq();
			req.legionId = this.legionInfo.id;
			HttpWrapper.instance.HttpRequest<LegionWarReq, InitLegionWarResp>("InitLegionWar", req, delegate(InitLegionWarResp resp) {
				// Unlike most windows here, the war window is opened with the clicked button as
				// the parent object.
				ShowWindow(sender, "ui_win_legionWar", new object[]{
					this.legionInfo,
					this.selfInfo,
					resp
				});
			}, null);
		} else {
			FloatView.instance.Show(Localization.instance.Get("lockedLegionFunc"), 2.0f, 0.5f);
		}
	}

	private void OnStoreClick (GameObject sender) {
		ShowWindowWithOthersHide(sender, "ui_win_store", new object[]{"jt"});
	}

	/// <summary>
	/// Linear search by player id; returns null when no member matches.
	/// </summary>
	private LegionMember findMember (string playerId) {
		for (int i = 0; i < members.Count; i++) {
			if (members[i].playerId == playerId) {
				return members[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Callback from the donate window. Unlike UpdateLegionInfo, it replaces the held guild and
	/// self objects with the ones passed in, then re-binds both.
	/// </summary>
	private void DoUpdateInfo (LegionInfo legion, SelfInfo info, LegionMember member) {
		this.legionInfo = legion;
		this.selfInfo = info;
		BindLegionInfo();
		BindSelfInfo();
		// 公会捐献之后需要更新成员信息。
		if (member != null) {
			// A donation changes the donor's member entry, so its list item is updated from the
			// passed member.
			LegionMember m = findMember(member.playerId);
			m.CopyFrom(member);
			this.memberList.UpdateValue(m);
		}
	}

	private void OnDonateBtnClick (GameObject sender) {
		// Checks the local flag first so no window opens after today's donation.
		if (this.selfInfo.hasDonate) {
			Localization loc = Localization.instance;
			ShowWarning(loc.Get("tip"), loc.Get("DonateStatus_1"), loc.Get("sure"), null);
			return;
		}
		Action<LegionInfo, SelfInfo, LegionMember> act = DoUpdateInfo;
		ShowWindow(this.gameObject, "ui_win_donate", new object[]{
			this.legionInfo,
			act,
			this.updateAction
		});
	}

	private void OnTechBtnClick (GameObject sender) {
		ServerAccept req = new ServerAccept();
		HttpWrapper.instance.HttpRequest<ServerAccept, LegionTechResp>("InitLegionTech", req, delegate(LegionTechResp resp) {
			ShowWindow(this.gameObject, "ui_win_legiontech", new object[] {
				this.updateAction,
				resp,
				this.legionInfo});
		}, null);
	}

	/// <summary>
	/// Page 1 is members, 2 is the guild log and 4 is applications. Logs and applies stay null
	/// until first fetched, so each tab requests its data once per window instance.
	/// </summary>
	private void DoOnPageShow (int index, GameObject sender) {
		Localization loc = Localization.instance;
		if (index == 1) {
			memberList.ShowRedPacket();
		}
		if (index == 2) {
			if (logs == null) {
				LegionLogReq req = new LegionLogReq();
				req.playerId = HttpWrapper.instance.PlayerInfo.playerId;
				req.armyId = legionInfo.id;
				HttpWrapper.instance.HttpRequest<LegionLogReq, LegionLogResp>("CheckLegionLog", req, delegate(LegionLogResp resp) {
					// The log reply reports success with a flag while the application reply uses
					// status 0. A failure on either means the player is no longer in the guild,
					// and the window closes.
					if (resp.success) {
						logs = resp.logs;
						ObjectCache oc = SingletonBehaviour<ObjectCache>.instance;
						oc.CacheAssets(false, groupName, null, delegate() {
							this.logList.UpdateList(this.logs);
							this.logList.Reposition();
						}, "ui_item_legionlog");
					} else {
						ShowWarning(loc.Get("tip"), loc.Get("hasLogoutLegion"), loc.Get("sure"), delegate() {
							OnCloseClick(this.gameObject);
						});
					}
				}, null);
			}
		} else if (index == 4) {
			if (applies == null) {
				LegionApplyReq req = new LegionApplyReq();
				req.playerId = HttpWrapper.instance.PlayerInfo.playerId;
				req.armyId = legionInfo.id;
				HttpWrapper.instance.HttpRequest<LegionApplyReq, LegionApplyResp>("CheckLegionApply", req, delegate(LegionApplyResp resp) {
					if (resp.status == 0) {
						applies = resp.records;
						ObjectCache oc = SingletonBehaviour<ObjectCache>.instance;
						oc.CacheAssets(false, groupName, null, delegate() {
							this.applyList.UpdateList(this.applies);
							this.applyList.Reposition();
							// Set only after the items are built, so the hint matches the fetched
							// records.
							this.applyHint.SetActive(this.applies.Count > 0);
						}, "ui_item_legionapply");
					} else {
						ShowWarning(loc.Get("tip"), loc.Get("hasLogoutLegion"), loc.Get("sure"), delegate() {
							OnCloseClick(this.gameObject);
						});
					}
				}, null);
			}
		}
	}

	//取消发送信件的操作
	private void OnCancelMailClick (GameObject sender) {
		Localization loc = Localization.instance;
		// The input is cleared only when the player confirms with the second button.
		ShowAlertView(loc.Get("tip"), loc.Get("Legion_cancelMail"), loc.Get("cancel"), null, loc.Get("sure"), delegate() {
			mailInput.value = string.Empty;
		});
	}

	//发送信件
	private void OnSendMailClick (GameObject sender) {
		Localization loc = Localization.instance;
		string text = mailInput.value;
		int strlen = text.Length;
		// Checks run in order: mail already sent today, then length limits. With 5 characters the
		// minimum warning shows; 8 to 60 characters inclusive are sent.
		if (legionInfo.hasSendMail) {
			ShowWarning(loc.Get("tip"), loc.Get("SendMailStatus_3"), loc.Get("sure"), null);
		} else if (strlen < 8) {
			ShowWarning(loc.Get("tip"), loc.Get("Legion_mailMin"), loc.Get("sure"), null);
		}
		else if (strlen > 60) {
			ShowWarning(loc.Get("tip"), loc.Get("Legion_mailMax"), loc.Get("sure"), null);
		}
		else {
			SendMailReq req = new SendMailReq();
			req.armyId = legionInfo.id;
			req.sender = this.myInfo.playerName;
			req.title = loc.Get("Legion_mailTitle");
			// The summary is formatted from the localized name of the sender's role and the
			// sender's name.
			req.abs = string.Format(loc.Get("Legion_mailabstract"),loc.Get("legionMemberType_"+selfInfo.memberType),myInfo.playerName);
			// Text is passed through WordFilter before sending.
			req.content = WordFilter.FilterInvalid(mailInput.value);
			HttpWrapper.instance.HttpRequest<SendMailReq, SendMailResp>("SendLegionMail", req, delegate(SendMailResp resp) {
				// Set on any reply, so the send button is disabled whether or not sending
				// succeeded.
				this.legionInfo.hasSendMail = true;
				ButtonHelper.SetButtonEnabled(sendMailBtn, !legionInfo.hasSendMail);
				if (resp.status == 0) {
					FloatView.instance.Show(loc.Get("SendMailStatus_0"), 2, 0.5f);
				}
				else if (resp.status == 3) {
					FloatView.instance.Show(loc.Get("SendMailStatus_3"), 2, 0.5f);
				}
				else {
					// Statuses other than 0 and 3 close the window after the warning.
					ShowWarning(loc.Get("tip"), loc.Get("SendMailStatus_" + resp.status), loc.Get("sure"), delegate() {
						OnCloseClick(this.gameObject);
					});
				}
			}, null);
		}
	}

	private void OnLegionRuleClick (GameObject sender) {
		// The rule view created on first use is stored in ruleObj through the callback and passed
		// back on later clicks.
		RuleView.ShowRuleView(this.gameObject, ruleObj, ERuleType.JTGX, delegate(GameObject o) {
			ruleObj = o;
		});
	}

	private void OnExpClick (GameObject sender) {
		Localization loc = Localization.instance;
		// The rule text is formatted with today's donation amount.
		ShowWarning(loc.Get("tip"), string.Format(loc.Get("LegionExpGZ"), this.selfInfo.todayDonate), loc.Get("sure"), null);
	}

	private void OnCloseClick (GameObject sender) {
		// The opener's callback runs before leaving so it can refresh with changes made here.
		if (this.updateAction != null) {
			this.updateAction();
		}
		ReturnBack(this.gameObject);
	}

	private UISprite icon;
	private UILabel legionName;
	private UILabel legionId;
	private UILabel member;
	private UILabel level;
	private UILabel exp;
	private UILabel declaration;
	private UILabel countLabel;
	private UISlider expSlider;

	private GameObject legionBossBtn;
	private GameObject legionBattleBtn;
	private GameObject legionStoreBtn;
	private GameObject donateBtn;
	private GameObject legionTechBtn;
	private GameObject mailBtn;
	private GameObject appliedBtn;

	private GameObject memberHint, applyHint;
	private GameObject memberScrollView, logScrollView, applyScrollView;
	private GameObject changeDecBtn, legionSetBtn, sendMailBtn;

	private UIInput mailInput;

	private UIPageTable pageTable;

	private LegionInfo legionInfo;
	private SelfInfo selfInfo;
	private List<LegionMember> members;
	/// <summary>
	/// Null until the log page is first shown; see DoOnPageShow.
	/// </summary>
	private List<LegionLogVal> logs;
	/// <summary>
	/// Null until the application page is first shown. DoApply removes entries as they are handled.
	/// </summary>
	private List<ApplyRecord> applies;
	private LegionMemberList memberList;
	private LegionLogList logList;
	private LegionApplyList applyList;
	private GameObject ruleObj;
	/// <summary>
	/// The current player, passed to the battle window and used as the mail sender name.
	/// </summary>
	private PlayerBaseInfo myInfo;
	private PlayerBaseInfo oppInfo;
	/// <summary>
	/// Player details keyed by player id, filled by FriendDetail requests in OnMemberBtnClick.
	/// </summary>
	private Dictionary<string, PlayerBaseInfo> players = new Dictionary<string, PlayerBaseInfo>();
	/// <summary>
	/// Optional callback from the opener. Battles, packet claims and closing the window call it;
	/// the donate and tech windows get it too.
	/// </summary>
	private Action updateAction;

}
