/*
 * Shows one team card: a fight value, up to five hero slots, and the label, arrow and shadow used
 * by swap mode. Awake finds its child objects from how many the GameObject container holds.
 * BindValue stores the team and the click callback, resets the swap visuals, and fills the fight
 * label and slots, or masks them. The IsChanging and IsChecked setters are driven by the owning
 * panel and switch the swap visuals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 王者Script - 队伍
/// </summary>
public sealed class WangZheOneFormation : MonoBehaviour
{
	public UILabel fight;
	public List<WuJiangItem> wuJiangs;
	public GameObject formationBtnLabel;
	public GameObject formationBtnArrow;
	public GameObject shadow;
	public OnClickWrapper onClick;
	private bool isChecked;
	private bool isChanging;
	/// <summary>
	/// Team plus hero list; it stays null until BindValue is called, and the Formation property
	/// reads through it.
	/// </summary>
	private FormationEx formation;
	private Action<Formation, WangZheOneFormation> onClickEvent;

	void Awake ()
	{
		List<UILabel> labels = GetComponent<UILabelContainer> ().labels;
		GameObjectContainer objContainer = GetComponent<GameObjectContainer> ();
		OnClickContainer clickContainer = GetComponent<OnClickContainer> ();
		this.fight = labels [0];
		if (objContainer != null) {
			var objs = objContainer.pars;
			// Container layout decides the parts. With 5 or 8 objects, the first five become hero
			// slots. With 3, those three are the label, arrow and shadow. With 8, objects 5 to 7
			// are the label, arrow and shadow.
			if (objContainer.pars.Count == 5 || objContainer.pars.Count == 8) {
				this.wuJiangs = new List<WuJiangItem> () {
						objs [0].AddComponent<WuJiangItem> (),
				objs [1].AddComponent<WuJiangItem> (),
				objs [2].AddComponent<WuJiangItem> (),
				objs [3].AddComponent<WuJiangItem> (),
				objs [4].AddComponent<WuJiangItem> ()
				};
			}
			if (objContainer.pars.Count == 3) {
				this.formationBtnLabel = objs [0];
				this.formationBtnArrow = objs [1];
				this.shadow = objs [2];
			} else if (objContainer.pars.Count == 8) {
				this.formationBtnLabel = objs [5];
				this.formationBtnArrow = objs [6];
				this.shadow = objs [7];
			}
		}
		if (clickContainer != null) {
			this.onClick = clickContainer.onClickWrappers [0];
		}
	}

	private void DoOnClick (GameObject sender)
	{
		if (onClickEvent != null) {
			// While swap mode is on, clicks on the card that is already marked are dropped, so a
			// team cannot be swapped with itself.
			if (!this.isChanging || !this.isChecked) {
				this.onClickEvent (formation.formation, this);
			}
		}
	}

	public Formation Formation {
		get {
			return this.formation.formation;
		}
	}
	/// <summary>
	/// 绑定值
	/// </summary>
	/// <param name="formation">Formation.</param>
	/// <param name="onClickEvent">On click event.</param>
	/// <param name="show">战斗力是否可见</param>
	/// <param name="basicFight">基本战斗力（下阵的五将战斗力相加）</param>
	public void BindValue (FormationEx formation, Action<Formation, WangZheOneFormation> onClickEvent, bool show, bool basicFight = false)
	{
		this.formation = formation;
		this.onClickEvent = onClickEvent;
		//注册点击事件
		if (this.onClick != null) {
			this.onClick.onClick = this.DoOnClick;
		}

		// Resets the swap state without using the setters; the SetActive calls below put the
		// visuals in their matching state.
		this.isChecked = false;
		this.isChanging = false;

		if (this.formationBtnLabel != null) {
			this.formationBtnLabel.SetActive (true);
		}
		if (this.formationBtnArrow != null) {
			this.formationBtnArrow.SetActive (false);
		}
		if (this.shadow != null) {
			this.shadow.SetActive (false);
		}
		// When shown, the fight value is the basic value (the sum of the heroes' values) or the
		// full team value, as chosen by basicFight.
		if (show) {
			if (basicFight) {
				this.fight.text = formation.formationBasicFight ().ToString ();
			} else {
				this.fight.text = formation.formationFight ().ToString ();
			}
			if (this.wuJiangs != null && this.wuJiangs.Count > 0) {
				for (var i = 0; i < this.wuJiangs.Count; i++) {
					// Slots past the team's hero count, and names the lookup cannot resolve, are
					// bound as empty with breakLevel -1.
					if (i < formation.formation.wuJiangs.Count) {
						var wuJiang = formation.formationWuJiang (formation.formation.wuJiangs [i]);
						if (wuJiang == null) {
							this.wuJiangs [i].BindValue (string.Empty, 0, 0, -1, true);
						} else {
							this.wuJiangs [i].BindValue (wuJiang.name, wuJiang.star, wuJiang.level, wuJiang.breakLevel, true);
						}
					} else {
						this.wuJiangs [i].BindValue (string.Empty, 0, 0, -1, true);
					}
				}
			}
		} else {
			// Hidden cards show "???" and bind every slot as empty, passing false as the last
			// argument.
			this.fight.text = "???";
			if (this.wuJiangs != null && this.wuJiangs.Count > 0) {
				for (var i = 0; i < this.wuJiangs.Count; i++) {
					this.wuJiangs [i].BindValue (string.Empty, 0, 0, -1, false);
				}
			}
		}
	}

	/// <summary>
	/// Write-only. True shows the arrow and hides the label; false does the reverse.
	/// </summary>
	public bool IsChanging {
		set {
			this.isChanging = value;
			if (this.isChanging) {
				if (this.formationBtnLabel != null) {
					this.formationBtnLabel.SetActive (false);
				}
				if (this.formationBtnArrow != null) {
					this.formationBtnArrow.SetActive (true);
				}
			} else {
				if (this.formationBtnLabel != null) {
					this.formationBtnLabel.SetActive (true);
				}
				if (this.formationBtnArrow != null) {
					this.formationBtnArrow.SetActive (false);
				}
			}
		}
	}
	/// <summary>
	/// Setting this shows the shadow when true and hides it when false; the owning panel reads it
	/// to find the marked card.
	/// </summary>
	public bool IsChecked {
		get {
			return this.isChecked;
		}
		set {
			this.isChecked = value;
			if (this.isChecked) {
				if (this.shadow != null) {
					this.shadow.SetActive (true);
				}
			} else {
				if (this.shadow != null) {
					this.shadow.SetActive (false);
				}
			}
		}
	}
}
