/*
 * Opponent selection screen. On show, it asks HttpWrapper for opponents, fills three opponent
 * cards and selects the third. Each selection rebinds two team panels: the opponent's, masked by
 * rank and showing basic fight values, and the player's, which is editable. Edits to the player's
 * panel call LoadFormation again. The fight button sends the chosen opponent, the player's
 * formations and the panel's changed flag, then moves to the battle window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 天梯选择对手界面
/// </summary>
public sealed class wangzheoppUIManager : UIManager
{
	public List<WangZheOneOppScript> opps;
	public UILabel oppName;
	public WangZheBaseWindowOpp oppWindow;
	public WangZheBaseWindowOpp myWindow;
	public UI3DFX fx;
	/// <summary>
	/// Data passed in on show; its formations list is bound into myWindow, which sorts it and
	/// renames teams in it.
	/// </summary>
	private WangZhePB info;
	private WangZheOpp opp;
	private List<LevelInfo> levelInfos;
	private bool isChanged;

	protected override void InitOther ()
	{
		this.ShowWindowAni = true;
		this.BackWindowAni = true;
		this.ShowShadow = true;
		List<UILabel> labels = GetComponent<UILabelContainer> ().labels;
		var objs = GetComponent<GameObjectContainer> ().pars;
		var fxes = GetComponent<UI3DFxContainer> ().ui3dFx;
		// The GameObject container must hold at least five objects: three opponent cards, then the
		// opponent panel, then the player's panel.
		this.opps = new List<WangZheOneOppScript> () {
			objs [0].AddComponent<WangZheOneOppScript> (),
				objs [1].AddComponent<WangZheOneOppScript> (),
				objs [2].AddComponent<WangZheOneOppScript> ()
				};
		this.oppName = labels [0];
		this.oppWindow = objs [3].AddComponent<WangZheBaseWindowOpp> ();
		this.myWindow = objs [4].AddComponent<WangZheBaseWindowOpp> ();
		this.fx = fxes [0];
	}

	protected override void DoInitShow (object[] pars, Action onFinished)
	{
		// pars[0] is the player's ladder data and pars[1] the formation-changed flag for the first
		// opponent request.
		info = (WangZhePB)pars [0];
		isChanged = (bool)pars [1];
		DoLoadValue (onFinished);
	}

	private void DoLoadValue (Action onFinished = null)
	{
		// The changed flag goes out only with this request; it is cleared in the response handler
		// so later reloads send false.
		SingletonBehaviour<HttpWrapper>.instance.LoadOpp (this.info.formations, isChanged, (SelectWangZheOppResp resp) => {
			this.isChanged = false;
			Action<int, WangZheOpp> onClick = this.OnSelectClick;
			for (var i = 0; i < this.opps.Count; i++) {
				// The response must hold at least three opponents, one per card.
				this.opps [i].BindValue (i, resp.opps [i], onClick);
				this.opps [i].CheckValue (2);
			}
			// The third opponent starts selected, which also binds both team panels before
			// onFinished runs.
			this.OnSelectClick (2, resp.opps [2]);
			if (onFinished != null) {
				onFinished ();
			}
		}, null);

	}

	protected override void DoShowUI ()
	{
		base.DoShowUI ();
		this.fx.Play ();
	}

	private void LoadFormation ()
	{
		this.oppName.text = string.Format (Localization.instance.Get ("TongTianOppFormationTitle"), this.opp.nickName);
		// The opponent's rank sets how many of their cards are masked, and true shows basic fight
		// values.
		this.oppWindow.BindValue (this.opp.formations, this.opp.wuJiangs, null, this.opp.rank, true);
		Action act = this.LoadFormation;
		var hero = SingletonBehaviour<HttpWrapper>.instance.GetAllWuJiangs ();
		// Rank -1 leaves all of the player's cards visible; passing LoadFormation as the refresh
		// callback rebinds both panels after each edit.
		this.myWindow.BindValue (info.formations, hero, act, -1, false);
	}

	// 打探按钮点击
	private void OnResearchClick (GameObject sender)
	{
		//重新加载对手
		this.DoLoadValue ();
	}

	// 关闭按钮
	private void OnCloseBtnClick (GameObject sender)
	{
		//返回
		this.ReturnBack (gameObject);
	}

	// 详情按钮
	private void OnOppDetailClick (GameObject sender)
	{
		//查看对手详细
		this.ShowWindow (gameObject, "ui_win_wangzheoppformation", new object[] {
			new WangZheRankPlayerInfo { nickName = this.opp.nickName, rank = this.opp.rank,
				formations = this.opp.formations, wuJiangs = this.opp.wuJiangs },
			this.opp.formations,
			this.opp.wuJiangs
		});
	}

	// 点击遮罩关闭
	protected override void DoAfterEnable ()
	{
		// A click on the background shadow closes this screen, like the close button.
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction (this.OnCloseBtnClick);
	}

	/// <summary>
	/// 选择按钮点击
	/// </summary>
	/// <param name="index"> 索引</param>
	/// <param name="oppObj">对手. Opp.</param>
	private void OnSelectClick (int index, WangZheOpp oppObj)
	{
		// The selected opponent is read later by the detail, title and fight actions.
		this.opp = oppObj;
		for (int i = 0; i < this.opps.Count; i++) {
			this.opps [i].CheckValue (index);
		}
		this.LoadFormation ();
	}

	// 开战
	private void OnFightBtnClick (GameObject sender)
	{
		// myWindow.FormationChanged tells the server whether the player's teams were edited on
		// this screen.
		SingletonBehaviour<HttpWrapper>.instance.StartWangZheBattle (this.opp.playerId, info.formations, myWindow.FormationChanged, (WangZheBattleResp resp) => {
			this.levelInfos = resp.levelInfos;
			SingletonBehaviour<BattleLoading>.instance.ResetShow (() => {
				// Unity's == reports a destroyed object as null, so if the screen is gone by the
				// time loading finishes, the loading overlay is just hidden.
				if (this != null && this.gameObject != null) {
					this.ReturnBack (gameObject, 1, () => {
						// The battle window receives the first level info, the opponent's id, name
						// and head texture, true, and the full level list.
						this.TransTo (SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] {
							resp.levelInfos [0],
							this.opp.playerId, 
							this.opp.nickName, 
							this.opp.headTexture,
							true, 
							resp.levelInfos 
						});
					});
				} else if (SingletonBehaviour<BattleLoading>.instance != null) {
					SingletonBehaviour<BattleLoading>.instance.Hide ();
				}
			});
		}, null);
	}

	protected override string groupName {
		get {
			return "WangZheOpp";
		}
	}
}
