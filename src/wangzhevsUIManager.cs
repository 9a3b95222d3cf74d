/*
 * Shows the pre-fight comparison between the player's formations and a chosen opponent, then
 * starts the WangZhe battle. DoInitShow takes the player snapshot, the opponent and a back-level
 * count from its parameters, and LoadValue binds both formation windows. The fight button sends
 * the battle request. Once the loading screen is ready, it returns backLevel levels and
 * transitions to the battle window with the returned level infos.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public sealed class wangzhevsUIManager : UIManager {
	public UILabel oppName;
	
	public WangZheBaseWindow oppWindow;
	public WangZheBaseWindow myWindow;

	public UI3DFX fx;
	
	private WangZhePB info;
	private WangZheOpp opp;
	
	private List<LevelInfo> levelInfos;
	
	private int backLevel;

	protected override void InitOther ()
	{
		List<UILabel> labels = GetComponent<UILabelContainer> ().labels;
		List<GameObject> pars = GetComponent<GameObjectContainer> ().pars;
		List<UI3DFX> uiFxs = GetComponent<UI3DFxContainer> ().ui3dFx;
		
		oppName = labels [0];
		oppWindow = pars [0].AddComponent <WangZheBaseWindow> ();
		myWindow = pars [1].AddComponent <WangZheBaseWindow> ();
		fx = uiFxs [0];
	}

	protected override void DoInitShow (object[] pars, Action onFinished)
	{
		// The parameters must come as WangZhePB, WangZheOpp and int, in that order; any other type
		// fails the cast.
		info = (WangZhePB)pars[0];
		opp = (WangZheOpp)pars[1];
		backLevel = (int)pars[2];

		LoadValue ();

		onFinished ();
	}

	private void LoadValue()
	{
		oppName.text = string.Format (Localization.instance.Get ("TongTianOppFormationTitle"), opp.nickName);

		oppWindow.BindValue (opp.formations, opp.wuJiangs, null, opp.rank, true);
		
		// LoadValue hands itself to the player's window as the callback, so each invocation
		// rebinds both windows.
		var del = new System.Action (LoadValue);
		
		List<WuJiangBase> wujiangs = HttpWrapper.instance.GetAllWuJiangs ();
		
		myWindow.BindValue (info.formations, wujiangs, del);
	}
	
	protected override void DoShowUI ()
	{
		base.DoShowUI ();

		fx.Play ();
	}
	
	private void OnOppDetailClick(GameObject sender) {
		// The detail object shares the opponent's lists rather than copying them.
		ShowWindow (gameObject, "ui_win_wangzheoppformation", new object[] { new WangZheRankPlayerInfo { nickName = opp.nickName, rank = opp.rank, formations = opp.formations, wuJiangs = opp.wuJiangs }, opp.formations, opp.wuJiangs});
	}
	
	private void OnCloseBtnClick(GameObject sender) {
		ReturnBack (gameObject);
	}
	
	private void OnFightBtnClick(GameObject sender) {
		// FormationChanged is read from the player's window, so edits made on this screen go with
		// the request.
		HttpWrapper.instance.StartWangZheBattle (opp.playerId, info.formations, myWindow.FormationChanged,  (WangZheBattleResp resp) => {
			levelInfos = resp.levelInfos;
			BattleLoading.instance.ResetShow (delegate() {
				// The this != null test uses Unity's destroyed-object check; if the screen is gone
				// by then, only the loading screen is hidden.
				if (this != null && gameObject != null) {
					ReturnBack (gameObject, backLevel, () => {
						// The battle starts from the first level info, so the response must hold
						// at least one.
						TransTo (UIController.instance.uiManager.gameObject, "ui_win_BattleTemp", new object[] { resp.levelInfos[0], opp.playerId, opp.nickName, opp.headTexture, true, resp.levelInfos});
					});
				} else if (BattleLoading.instance != null) {
					BattleLoading.instance.Hide ();
				}
			});
		}, null);
	}

	protected override string groupName {
		get {
			return "WangZheVs";
		}
	}
}
