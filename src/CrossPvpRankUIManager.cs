using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cross-server ranking window: the best of the servers in rank order, each named by its general's
/// title. pars[0] is the rank list; slots past its end stay hidden.
/// </summary>
public sealed class CrossPvpRankUIManager : UIManager
{
	private List<CrossPvpTitle> titles;

	protected override void InitOther()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		titles = new List<CrossPvpTitle>()
		{
			pars[0].AddComponent<CrossPvpTitle>(),
			pars[1].AddComponent<CrossPvpTitle>(),
			pars[2].AddComponent<CrossPvpTitle>()
		};
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		List<CrossRank> ranks = (List<CrossRank>)pars[0];
		for (int i = 0; i < titles.Count; i++)
		{
			titles[i].gameObject.SetActive(i < ranks.Count);
			if (i < ranks.Count)
			{
				titles[i].BindValue(ranks[i]);
			}
		}
		base.DoInitShow(pars, onFinished);
	}

	private void OnCloseBtnClick(GameObject sender)
	{
		ReturnBack(gameObject);
	}

	protected override void DoAfterEnable()
	{
		SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
	}

	protected override string groupName
	{
		get
		{
			return "CrossPvpRank";
		}
	}
}
