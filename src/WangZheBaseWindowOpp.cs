/*
 * Drives one three-team panel of the opponent screen: it binds three team cards, lets the player
 * swap two teams' places, and lets the player edit one team's heroes. BindValue sorts the given
 * formation list by name and hands its first three entries, with the shared hero list, to the
 * cards. Card clicks come back through OnFormationClick. In swap mode the first click marks a card
 * and the second swaps names with it. Otherwise the click opens a roster window whose result
 * returns through onFormationChecked, and both kinds of edit end by calling the refresh callback
 * and setting the changed flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 王者Script - 队伍选择界面
/// </summary>
public sealed class WangZheBaseWindowOpp : MonoBehaviour
{
	public UISprite formationBtnSprite;
	public List<WangZheOneFormationOpp> formations;
	public OnClickWrapper onChangeFormation;
	private List<Formation> oneFormations;
	private List<WuJiangBase> list;
	/// <summary>
	/// isChanging is true while swap mode is on; selectCount counts the cards marked in that mode
	/// and is only ever 0 or 1.
	/// </summary>
	private bool isChanging;
	/// <summary>
	/// Name of the team sent to the roster window, kept so onFormationChecked can find that team
	/// again when the window returns.
	/// </summary>
	private string changingIndex = string.Empty;
	private int selectCount;
	private Action onRefresh;
	/// <summary>
	/// Set by a swap or a roster edit; nothing in this class sets it back to false.
	/// </summary>
	private bool changed;

	void Awake ()
	{
		// The sprite and click containers are optional, but the GameObject container must hold at
		// least three objects, one per card.
		UISpriteContainer spContainer = GetComponent<UISpriteContainer> ();
		List<GameObject> objContainer = GetComponent<GameObjectContainer> ().pars;
		OnClickContainer clickContainer = GetComponent<OnClickContainer> ();
		if (spContainer != null) {
			this.formationBtnSprite = spContainer.sprites [0];
		}
		this.formations = new List<WangZheOneFormationOpp> () {
						objContainer [0].AddComponent<WangZheOneFormationOpp> (),
				objContainer [1].AddComponent<WangZheOneFormationOpp> (),
				objContainer [2].AddComponent<WangZheOneFormationOpp> ()
				};
		if (clickContainer != null) {
			this.onChangeFormation = clickContainer.onClickWrappers [0];
		}
	}

	/// <summary>
	/// 队伍是否变化了
	/// </summary>
	/// <value><c>true</c> if formation changed; otherwise, <c>false</c>.</value>
	public bool FormationChanged {
		get {
			return this.changed;
		}
	}

	/// <summary>
	/// 绑定数据
	/// </summary>
	/// <param name="oneFormations">One formations.</param>
	/// <param name="list">List.</param>
	/// <param name="onRefresh">On refresh.</param>
	/// <param name="rank">排名，防守方的排名</param>
	/// <param name="basicFight">If set to <c>true</c> basic fight.</param>
	public void BindValue (List<Formation> oneFormations, List<WuJiangBase> list, Action onRefresh, int rank = -1, bool basicFight = false)
	{
		this.oneFormations = oneFormations;
		this.list = list;
		this.onRefresh = onRefresh;
		if (this.onChangeFormation != null) {
			this.onChangeFormation.onClick = this.DoOnChangeFormationClick;
		}
		Func<Formation, Formation, int> func = (Formation x, Formation y) => {
			return x.name.CompareTo (y.name);
		};
		// List.Sort works in place, so the caller's list is reordered as well; card i always shows
		// the i-th team by name.
		this.oneFormations.Sort (Sort<Formation>.By (func));
		if (this.formationBtnSprite != null) {
			this.formationBtnSprite.spriteName = "ui_com_icon_jiaohuanduiwu1";
		}
		Action<Formation, WangZheOneFormationOpp> action = this.OnFormationClick;
		// Number of cards, counted from the last, whose content is hidden. For example, rank 1
		// gives 3, so no card passes lockCount <= 2 - i. Rank 2–50 gives 2, so only card 0 shows.
		// Rank 51–300 gives 1, so cards 0 and 1 show. Rank -1 or any rank above 300 gives 0, so
		// all three show.
		int lockCount = 0;
		if (rank == 1) {
			lockCount = 3;
		} else if (rank >= 2 && rank <= 50) {
			lockCount = 2;
		} else if (rank >= 51 && rank <= 300) {
			lockCount = 1;
		}
		// The loop reads oneFormations with the card's index, so the list needs at least three
		// entries.
		for (var i = 0; i < this.formations.Count; i++) {
			var formationEx = new FormationEx ();
			formationEx.formation = this.oneFormations [i];
			formationEx.wuJiangs = this.list;
			this.formations [i].BindValue (formationEx, action, lockCount <= (2 - i), basicFight);
		}
	}


	private void DoOnChangeFormationClick (GameObject sender)
	{
		// Toggling the mode either way drops any pending mark, so a swap always starts from zero
		// marked cards.
		this.selectCount = 0;
		if (this.isChanging) {
			for (int i = 0; i < this.formations.Count; i++) {
				this.formations [i].IsChanging = false;
				this.formations [i].IsChecked = false;
			}
			this.isChanging = false;
			this.formationBtnSprite.spriteName = "ui_com_icon_jiaohuanduiwu1";
		} else {
			for (int i = 0; i < this.formations.Count; i++) {
				this.formations [i].IsChanging = true;
			}
			this.isChanging = true;
			this.formationBtnSprite.spriteName = "ui_com_icon_jiaohuanduiwu2";
		}
	}

	/// <summary>
	/// Fight value of one team against the shared hero list, or 0 when no hero list is bound.
	/// </summary>
	private int formationFight (Formation formation)
	{
		if (this.list != null) {
			var formationEx = new FormationEx ();
			formationEx.formation = formation;
			formationEx.wuJiangs = this.list;
			return formationEx.formationFight ();
		}
		return 0;
	}

	private void onFormationChecked (object[] obj)
	{
		this.changed = true;
		Formation formation = null;
		for (int i = 0; i < this.oneFormations.Count; i++) {
			if (this.oneFormations [i].name.Equals (this.changingIndex)) {
				formation = this.oneFormations [i];
				break;
			}
		}
		// The roster window returns the chosen hero names as a List<string> in obj[0], and they
		// replace this team's heroes.
		formation.wuJiangs = (List<string>)obj [0];
		if (onRefresh != null) {
			this.onRefresh ();
		}
		// Closes the roster window; once it is closed, the current manager is told to update if it
		// is a wangzheUIManager.
		SingletonBehaviour<UIController>.instance.ReturnBack (SingletonBehaviour<UIController>.instance.uiManager.gameObject, () => {
			var manager = SingletonBehaviour<UIController>.instance.uiManager as wangzheUIManager;
			if (manager != null) {
				manager.ChangeFormation ();
			}
		});
	}

	private void OnFormationClick (Formation formation, WangZheOneFormationOpp formationScript)
	{
		var lang = Localization.instance;
		if (this.isChanging) {
			if (this.selectCount == 0) {
				formationScript.IsChecked = true;
				this.selectCount++;
			} else {
				// The marked card is the other half of the swap; the card ignores clicks on itself
				// while marked, so formation here is a different team.
				Formation oldFormation = null;
				for (int i = 0; i < this.formations.Count; i++) {
					if (this.formations [i].IsChecked) {
						oldFormation = this.formations [i].Formation;
						break;
					}
				}
				// Swapping names swaps the teams' places, because the next bind sorts by name.
				var name = oldFormation.name;
				oldFormation.name = formation.name;
				formation.name = name;
				for (int i = 0; i < this.formations.Count; i++) {
					this.formations [i].IsChanging = false;
					this.formations [i].IsChecked = false;
				}
				this.selectCount = 0;
				this.isChanging = false;
				this.changed = true;
				if (onRefresh != null) {
					this.onRefresh ();
				}
				var manager = SingletonBehaviour<UIController>.instance.uiManager as wangzheUIManager;
				if (manager != null) {
					manager.ChangeFormation ();
				}
			}
		} else {
			this.changingIndex = formation.name;
			// Filter for the roster window. A hero can be picked only if no other team already
			// fields it and its isWuJiang flag is set; heroes in the team being edited stay
			// pickable.
			Func<WuJiangBase, bool> func = (WuJiangBase wuj) => {
				for (int i = 0; i < oneFormations.Count; i++) {
					if (!formation.name.Equals (this.oneFormations [i].name) && this.oneFormations [i].IsBattled (wuj.name)) {
						return false;
					}
				}
				return wuj.isWuJiang;
			};
			Action<object[]> act = this.onFormationChecked;
			// The window receives the team, the callback for the result, the localized confirm
			// label and the filter, in that order.
			SingletonBehaviour<UIController>.instance.ShowWindow (SingletonBehaviour<UIController>.instance.uiManager.gameObject, "ui_win_pveformation", new object[] {
				formation,
				act,
				lang.Get ("sure"),
				func,
			});
		}
	}

}
