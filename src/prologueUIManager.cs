using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The prologue of a new player who must still take a nickname, opened instead of the nickname
/// window when the server offers it. Opened with no parameters it leads to the first general's pick
/// (ui_win_choosefirstwujiang), which comes back with the nickname it suggests and the general
/// chosen; the nickname is then set as the nickname window sets it, and the game goes on to the
/// main screen.
/// </summary>
public sealed class prologueUIManager : UIManager
{
	private string nickName;

	protected override void DoInitShow(object[] pars, Action onFinished) {
		nickName = pars.Length > 0 ? (string)pars[0] : null;
		base.DoInitShow(pars, onFinished);
	}

	protected override void DoAfterEnable() {
		StartCoroutine(LeadOn());
	}

	/// <summary>
	/// UIController drops a window asked for while this one is still opening, so this waits.
	/// </summary>
	private IEnumerator LeadOn() {
		while (SingletonBehaviour<UIController>.instance.IsShowingWindow) {
			yield return null;
		}
		if (nickName == null) {
			TransTo(gameObject, "ui_win_choosefirstwujiang", new object[] { }, false);
		} else {
			SetNickName();
		}
	}

	private void SetNickName() {
		LoginWrapper.SetNickName(nickName, delegate(string error, SetNicknameResponse resp) {
			if (error != null) {
				Debug.LogError(error);
				return;
			}
			if (resp.nicknameUsed) {
				this.ShowWarning(Localization.instance.Get("tip"), Localization.instance.Get("warning_nick_name_is_used"), Localization.instance.Get("sure"), null, false);
				return;
			}
			SingletonBehaviour<GenSDKHelper>.instance.createRole(SingletonBehaviour<HttpWrapper>.instance.serverDbName, SingletonBehaviour<HttpWrapper>.instance.serverName, SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId, nickName);
			// As the nickname window: the guide decides between the main screen and going back to
			// the start screen with message 1001.
			if (SingletonBehaviour<NewGuideController>.instance != null) {
				SingletonBehaviour<NewGuideController>.instance.CheckGuide(ToMain, delegate() {
					this.ReturnHome(this.gameObject, delegate() {
						MsgCenterT<int>.instance.Broadcast(WorkMsg.Notify_ResetZone, null);
					});
				});
			} else {
				ToMain();
			}
		});
	}

	private void ToMain() {
		SingletonBehaviour<UIController>.instance.ResetMain("ui_win_main", false, null);
	}
}
