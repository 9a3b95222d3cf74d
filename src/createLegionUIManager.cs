/*
 * Window for founding a legion. The caller passes the gold cost and a refresh action. The player
 * enters a name and can swap the flag icon through a flag-picker window that calls back
 * UpdateFlag. On confirm, the name is checked locally for length, blanks and the word filter. Then
 * either a gold purchase is offered or, after a second confirmation, a CreateLegion request is
 * sent. Its status decides whether the input is cleared or the window closes, with a restart
 * broadcast only on success.
 */
using System;
using UnityEngine;
using LocalUtils;

public sealed class createLegionUIManager : UIManager {
	UILabel gold;
	UIInput nameInput;
	UISprite icon;

	int goldCount;
	System.Action updateAction;

	protected override void InitOther() {
        var labels = GetComponent<UILabelContainer>().labels;
        gold = labels[0];
        var inputs = GetComponent<UIInputContainer>().inputs;
        nameInput = inputs[0];
        var sprites = GetComponent<UISpriteContainer>().sprites;
	    icon = sprites[0];

		ShowShadow = true;
		ShowWindowAni = true;
	}

	protected override void DoAfterEnable() {
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseClick);
	}

	/// <summary>
	/// pars[0] must be the gold cost as an int and pars[1] the refresh action, passed on to the pay
	/// window if the player is short of gold.
	/// </summary>
	protected override void DoInitShow(object[] pars, System.Action onFinished) {
		goldCount = (int)pars[0];
		updateAction = (System.Action)pars[1];

		gold.text = goldCount.ToString();
		// Default flag. Its sprite name is what gets sent as the flag unless the picker changes
		// it.
		icon.spriteName = "ui_skill_sunjian0";

		if (onFinished != null) {
			onFinished();
		}
	}

    protected override string groupName {
		get { return "CreateLegion"; }
	}

	void OnCloseClick(GameObject sender) {
		ReturnBack(gameObject);
	}

	void UpdateFlag(string name) {
		icon.spriteName = name;
        icon.MakePixelPerfect();
	}

	void OnchangeflagClick(GameObject sender) {
		var callback = new System.Action<string>(UpdateFlag);
		// The picker receives UpdateFlag, so the chosen sprite name lands on icon and later
		// becomes the request's flag.
		ShowWindow(gameObject, "ui_win_ChooseLegionFlag", new object[]{callback});
	}

	void OncreatelegionClick(GameObject sender) {
		var loc = Localization.instance;

		var name = nameInput.value;
		var chars = name.ToCharArray();
		var nameLength = 0;
		// Characters above code 255 count twice. For example, "ab" plus two CJK characters gives 2
		// + 4 = 6, so the 4–16 limit allows 2 to 8 CJK characters.
		for (int i = 0; i < chars.Length; i++) {
			if (System.Convert.ToInt32(chars[i]) > 255) {
				nameLength++;
			}
			nameLength++;
		}
		// Checks run in order: length, then spaces or tabs, then the word filter. Only the first
		// failure is reported.
		if (nameLength < 4) {
			ShowWarning(loc.Get("tip"), loc.Get("warning_LegionNameTooShort"), loc.Get("sure"));
		} else if (nameLength > 16) {
			ShowWarning(loc.Get("tip"), loc.Get("warning_LegionNameTooLong"), loc.Get("sure"));
		} else if (name.Contains(" ") || name.Contains("\t")) {
			ShowWarning(loc.Get("tip"), loc.Get("warning_LegionName_no_blank"), loc.Get("sure"));
		} else if (!WordFilter.IsValid(name)) {
			ShowWarning(loc.Get("tip"), loc.Get("warning_legionName_invalid"), loc.Get("sure"));
		} else {
			// Too little gold opens a purchase prompt instead of sending the request.
			if (SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.gold < goldCount) {
				ShowAlertView(loc.Get("BuyTitle"), loc.Get("buy_gold"), loc.Get("cancel"), null, loc.Get("sure"), delegate {
                    // Pays through the SDK when third-party payment is on; otherwise opens the
                    // in-game pay window with the refresh action.
                    if (SingletonBehaviour<GenSDKHelper>.instance.is3rdPay) {
                        var info = SingletonBehaviour<HttpWrapper>.instance;
                        SingletonBehaviour<GenSDKHelper>.instance.pay(info.serverDbName, info.serverName, 
                            info.PlayerInfo.playerId, info.PlayerInfo.nickName, info.PlayerInfo.Level, info.PlayerInfo.VipLevel);
                    } else {
                        ShowWindow(gameObject, "ui_win_pay", new object[] { this.updateAction }, false);
                    }
				});
			} else {
				ShowAlertView(loc.Get("tip"), loc.Get("Create_hint"), loc.Get("cancel"), null, loc.Get("sure"), delegate {
					var info = new CreateLegionReq();
					info.name = name;
					// Sends whatever sprite the icon currently shows, either the default or the
					// one picked.
					info.flag = icon.spriteName;
					SingletonBehaviour<HttpWrapper>.instance.HttpRequest<CreateLegionReq, CreateLegionResp>("CreateLegion", info, delegate(CreateLegionResp resp) {
						// A duplicate name keeps the window open with the input cleared so the
						// player can retry.
						if (resp.status == CreateLegionStatus.status_sameName) {
							// 名字已存在的情况
							nameInput.value = string.Empty;
							ShowWarning(loc.Get("tip"), loc.Get("warning_samelegionName"), loc.Get("sure"), null, false);
						} else {
							// Other statuses show a localized message keyed "createLegionStatus_"
							// plus the status number. For example, status 1 reads
							// "createLegionStatus_1".
							SingletonBehaviour<FloatView>.instance.Show(loc.Get("createLegionStatus_" + resp.status), 2f, 0.5f);
							if (resp.status == CreateLegionStatus.status_success) {
								// Only on success is Notify_RestartLegion broadcast after closing.
								ReturnBack(gameObject, 2, () => MsgCenterT<int>.instance.Broadcast(WorkMsg.Notify_RestartLegion, null));
							} else {
								ReturnBack(gameObject, 2, null);
							}
						}
					}, null, true, true, true, true);
				});
			}
		}
	}
}
