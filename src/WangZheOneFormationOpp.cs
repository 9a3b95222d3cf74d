/*
 * Opponent-screen variant of the team card. It shows a fight value, up to five WangZheWuJiangItem
 * hero slots, and the label, arrow and shadow for swap mode, and it passes itself to the click
 * callback. Awake picks parts by the number of container objects. BindValue resets the swap
 * visuals and then fills or masks the content. The panel then drives IsChanging and IsChecked
 * during a swap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 王者 - 队伍
/// </summary>
public sealed class WangZheOneFormationOpp : MonoBehaviour
{
	public UILabel fight;
	public List<WangZheWuJiangItem> wuJiangs;
	public GameObject formationBtnLabel;
	public GameObject formationBtnArrow;
	public GameObject shadow;
	public OnClickWrapper onClick;
	private bool isChecked;
	private bool isChanging;
	/// <summary>
	/// Null until BindValue runs; the Formation property and click forwarding both read through it.
	/// </summary>
	private FormationEx formation;
	private Action<Formation, WangZheOneFormationOpp> onClickEvent;

	void Awake ()
	{
		List<UILabel> labels = GetComponent<UILabelContainer> ().labels;
		GameObjectContainer objContainer = GetComponent<GameObjectContainer> ();
		OnClickContainer clickContainer = GetComponent<OnClickContainer> ();
		this.fight = labels [0];
		if (objContainer != null) {
			var objs = objContainer.pars;
			// Parts are chosen by object count. With 5 or 8 objects, the first five become hero
			// slots. With 3, those three are the label, arrow and shadow. With 8, objects 5 to 7
			// are the label, arrow and shadow.
			if (objContainer.pars.Count == 5 || objContainer.pars.Count == 8) {
				this.wuJiangs = new List<WangZheWuJiangItem> () {
						objs [0].AddComponent<WangZheWuJiangItem> (),
				objs [1].AddComponent<WangZheWuJiangItem> (),
				objs [2].AddComponent<WangZheWuJiangItem> (),
				objs [3].AddComponent<WangZheWuJiangItem> (),
				objs [4].AddComponent<WangZheWuJiangItem> ()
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
			// A click is forwarded unless swap mode is on and this card is the marked one, so the
			// panel's second swap click always names another team.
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

	public void BindValue (FormationEx formation, Action<Formation, WangZheOneFormationOpp> onClickEvent, bool show, bool basicFight = false)
	{
		this.formation = formation;
		this.onClickEvent = onClickEvent;
		//注册点击事件
		if (this.onClick != null) {
			this.onClick.onClick = this.DoOnClick;
		}

		// Fields are set directly rather than through the setters; the three SetActive calls that
		// follow match them.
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
		// show is false for teams the panel locks by rank; then the values stay masked.
		if (show) {
			if (basicFight) {
				this.fight.text = formation.formationBasicFight ().ToString ();
			} else {
				this.fight.text = formation.formationFight ().ToString ();
			}
			if (this.wuJiangs != null && this.wuJiangs.Count > 0) {
				for (var i = 0; i < this.wuJiangs.Count; i++) {
					// Heroes are looked up by name in the bound hero list. An index past the
					// team's count, or a name with no match, gives an empty slot with breakLevel
					// -1.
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
			// Masked card: the label shows "???" and every slot is bound empty, with false as the
			// last argument.
			this.fight.text = "???";
			if (this.wuJiangs != null && this.wuJiangs.Count > 0) {
				for (var i = 0; i < this.wuJiangs.Count; i++) {
					this.wuJiangs [i].BindValue (string.Empty, 0, 0, -1, false);
				}
			}
		}
	}

	/// <summary>
	/// Write-only flag. Entering swap mode swaps the label for the arrow, and leaving it restores
	/// the label.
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
	/// The shadow follows this flag, marking the first card picked in a swap.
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
