using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cross-server opponent window: the opponent of the other server with its three teams, the last
/// hideCount of them hidden, against the player's three teams. Fight starts the first battle; the
/// battle window plays the rest. pars: opponent id, shown name, head, own teams, own heroes, the
/// opponent's teams, the opponent's heroes and the hidden count.
/// </summary>
public sealed class CrossPvpOppUIManager : UIManager
{
	private UILabel oppName;
	private UISprite oppHead;
	private List<WangZheOneFormationOpp> oppFormations;
	private List<WangZheOneFormationOpp> myFormations;
	private string oppId;
	private string oppNick;
	private string oppHeadTexture;

	protected override void InitOther ()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		List<GameObject> pars = GetComponent<GameObjectContainer> ().pars;
		oppName = GetComponent<UILabelContainer> ().labels [0];
		oppHead = GetComponent<UISpriteContainer> ().sprites [0];
		oppFormations = new List<WangZheOneFormationOpp> () {
			pars [0].AddComponent<WangZheOneFormationOpp> (),
			pars [1].AddComponent<WangZheOneFormationOpp> (),
			pars [2].AddComponent<WangZheOneFormationOpp> ()
		};
		myFormations = new List<WangZheOneFormationOpp> () {
			pars [3].AddComponent<WangZheOneFormationOpp> (),
			pars [4].AddComponent<WangZheOneFormationOpp> (),
			pars [5].AddComponent<WangZheOneFormationOpp> ()
		};
	}

	protected override void DoInitShow (object[] pars, Action onFinished)
	{
		oppId = (string)pars [0];
		oppNick = (string)pars [1];
		oppHeadTexture = (string)pars [2];
		oppName.text = string.Format (Localization.instance.Get ("TongTianOppFormationTitle"), oppNick);
		AtlasHelper.BindDropSprite (oppHead, string.IsNullOrEmpty (oppHeadTexture) ? "ui_head_npc54" : oppHeadTexture, true);
		BindFormations (myFormations, (List<Formation>)pars [3], (List<WuJiangBase>)pars [4], 0, false);
		BindFormations (oppFormations, (List<Formation>)pars [5], (List<WuJiangBase>)pars [6], (int)pars [7], true);
		base.DoInitShow (pars, onFinished);
	}

	/// <summary>
	/// Teams bind in list order, which is the order they fight in; the last hideCount panels show
	/// no heroes and no strength.
	/// </summary>
	private void BindFormations (List<WangZheOneFormationOpp> panels, List<Formation> formations, List<WuJiangBase> wuJiangs, int hideCount, bool basicFight)
	{
		for (int i = 0; i < panels.Count; i++) {
			var formationEx = new FormationEx ();
			formationEx.formation = formations [i];
			formationEx.wuJiangs = wuJiangs;
			panels [i].BindValue (formationEx, null, i < panels.Count - hideCount, basicFight);
		}
	}

	private void OnFightBtnClick (GameObject sender)
	{
		ServerAccept accept = new ServerAccept ();
		accept.accStr = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.playerId;
		SingletonBehaviour<HttpWrapper>.instance.HttpRequest<ServerAccept, BattleResp> ("CrossPvpBattle", accept, (resp) => {
			SingletonBehaviour<BattleLoading>.instance.ResetShow (() => {
				// The window may be gone by the time loading shows; then the loading screen is
				// only hidden.
				if (this != null && gameObject != null) {
					ReturnBack (gameObject, 1, () => {
						// Two ints after the opponent mark a cross-server battle for the battle
						// window: the teams now fighting.
						TransTo (SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] {
							resp.levelInfo, oppId, oppNick, oppHeadTexture, resp.myFormationId, resp.oppFormationId
						});
					});
				} else if (SingletonBehaviour<BattleLoading>.instance != null) {
					SingletonBehaviour<BattleLoading>.instance.Hide ();
				}
			});
		}, null, true, true, true, true);
	}

	private void OnCloseBtnClick (GameObject sender)
	{
		ReturnBack (gameObject);
	}

	protected override void DoAfterEnable ()
	{
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction (OnCloseBtnClick);
	}

	protected override string groupName {
		get {
			return "CrossPvpOpp";
		}
	}
}
