/*
 * Shows a pre-battle window comparing an opponent's and the player's first five characters and
 * fight values. DoInitShow takes both player infos and a battle callback from its parameters, plus
 * two optional count values. OnBattleClick shows the loading screen, closes the window and only
 * then runs the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;
public sealed class friendbattleUIManager : UIManager
{
	private UILabel title;

	private UILabel oppFight;

	private UILabel myFight;

	private List<GameObject> oppWuJiangObjs = new List<GameObject>();

	private List<GameObject> myWuJiangObjs = new List<GameObject>();

	private List<WuJiangItem> oppWuJiangs = new List<WuJiangItem>();

	private List<WuJiangItem> myWuJiangs = new List<WuJiangItem>();

	private PlayerBaseInfo myInfo;

	private PlayerBaseInfo oppInfo;

	private Action<PlayerBaseInfo, PlayerBaseInfo> doBattle;

	private int todayCount;

	private int maxCount;

	private GameObject hint;

	private UILabel countLabel;

	protected override void InitOther()
	{
		this.ShowWindowAni = true;
		this.BackWindowAni = true;
		this.ShowShadow = true;
		List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
		this.title = labels[0];
		this.oppFight = labels[1];
		this.myFight = labels[2];
		this.countLabel = labels[3];
		List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
		// Container entries 0 to 4 are opponent slots, 5 to 9 are the player's slots and 10 is the
		// hint object.
		for (int i = 0; i < 5; i++)
		{
			this.oppWuJiangs.Add(pars[i].AddComponent<WuJiangItem>());
			this.oppWuJiangObjs.Add(pars[i]);
		}
		for (int i = 5; i < 10; i++)
		{
			this.myWuJiangs.Add(pars[i].AddComponent<WuJiangItem>());
			this.myWuJiangObjs.Add(pars[i]);
		}
		this.hint = pars[10];
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		this.myInfo = (PlayerBaseInfo)pars[0];
		this.oppInfo = (PlayerBaseInfo)pars[1];
		this.doBattle = (Action<PlayerBaseInfo, PlayerBaseInfo>)pars[2];
		// Only a parameter array of exactly five entries shows the count line, with pars[3] and
		// pars[4] formatted into the LegionBattleCount text.
		if (pars.Length == 5)
		{
			this.hint.SetActive(true);
			this.countLabel.gameObject.SetActive(true);
			this.countLabel.text = string.Format(Localization.instance.Get("LegionBattleCount"), pars[3], pars[4]);
		}
		else
		{
			this.hint.SetActive(false);
			this.countLabel.gameObject.SetActive(false);
		}
		this.title.text = string.Format(Localization.instance.Get("TongTianOppFormationTitle"), this.oppInfo.playerName);
		this.oppFight.text = this.oppInfo.fight.ToString();
		this.myFight.text = this.myInfo.fight.ToString();
		// Slots past the end of a character list get an empty name, which clears that slot.
		for (int i = 0; i < 5; i++)
		{
			if (this.oppInfo.wuJiangs.Count <= i)
			{
				this.oppWuJiangs[i].BindValue(string.Empty, 0, 0, 0, true);
			}
			else
			{
				PlayerWuJiangInfo playerWuJiangInfo = this.oppInfo.wuJiangs[i];
				this.oppWuJiangs[i].BindValue(playerWuJiangInfo.wuJiangName, playerWuJiangInfo.star, playerWuJiangInfo.level, playerWuJiangInfo.breakLevel, true);
			}
		}
		for (int i = 0; i < 5; i++)
		{
			if (this.myInfo.wuJiangs.Count <= i)
			{
				this.myWuJiangs[i].BindValue(string.Empty, 0, 0, 0, true);
			}
			else
			{
				PlayerWuJiangInfo playerWuJiangInfo2 = this.myInfo.wuJiangs[i];
				this.myWuJiangs[i].BindValue(playerWuJiangInfo2.wuJiangName, playerWuJiangInfo2.star, playerWuJiangInfo2.level, playerWuJiangInfo2.breakLevel, true);
			}
		}
		if (onFinished != null)
		{
			onFinished();
		}
	}

	/// <summary>
	/// The loading screen's callback checks whether this window still exists by Unity's object
	/// check; if it is gone, the loading screen is hidden instead. doBattle runs only after
	/// ReturnBack has finished closing the window.
	/// </summary>
	private void OnBattleClick(GameObject sender)
	{
		SingletonBehaviour<BattleLoading>.instance.ResetShow(delegate
		{
			if (this != null && base.gameObject != null)
			{
				base.ReturnBack(base.gameObject, delegate
				{
					this.doBattle(this.myInfo, this.oppInfo);
				});
			}
			else if (SingletonBehaviour<BattleLoading>.instance != null)
			{
				SingletonBehaviour<BattleLoading>.instance.Hide();
			}
		});
	}

	private void OnCloseBtnClick(GameObject sender)
	{
		base.ReturnBack(base.gameObject, null);
	}

	protected override void DoAfterEnable()
	{
		// A click on the background shadow closes the window the same way the close button does.
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(new Action<GameObject>(this.OnCloseBtnClick));
	}
}
