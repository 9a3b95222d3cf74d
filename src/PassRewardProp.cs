/*
 * Shows one pass reward entry. Awake pulls its widgets out of container components by list
 * position. BindValue then fills them from table rows keyed by the reward's levelId and from the
 * player's progress held in HttpWrapper. A click handler and a playing effect are set only when
 * the entry is the next claimable level, the player's current level is past it, and not all
 * rewards are received. A click then passes the bound PassReward to the callback. Pressing and
 * holding the entry shows its detail panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class PassRewardProp : MonoBehaviour
{
	public UISprite frame;

	public UILabel desc;

	public GameObject starRoot;

	public List<RewardItemProp> items;

	public UIPanel detailPanel;

	public OnClickWrapper clickWrapper;

	public UI3DFX fx;

	public GameObject receivedObj;

	public UISprite icon;

	private Action<PassReward> clickAction;

	private PassReward myVal;

	private int depth = -1;

	private void Awake()
	{
		// The container lists are read by position, so the prefab's order matters. Sprites 0 and 1
		// are the frame and the icon. Pars 0 to 3 host the four reward slots, par 4 is the star
		// root and par 5 is the received marker.
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		List<UIPanel> panels = GetComponent<UIPanelContainer>().panels;
		List<OnClickWrapper> onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
		List<UI3DFX> ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
		frame = sprites[0];
		desc = labels[0];
		detailPanel = panels[0];
		clickWrapper = onClickWrappers[0];
		items = new List<RewardItemProp>
		{
			pars[0].AddComponent<RewardItemProp>(),
			pars[1].AddComponent<RewardItemProp>(),
			pars[2].AddComponent<RewardItemProp>(),
			pars[3].AddComponent<RewardItemProp>()
		};
		fx = ui3dFx[0];
		starRoot = pars[4];
		receivedObj = pars[5];
		icon = sprites[1];
		// The detail panel starts hidden, and only OnPress shows or hides it afterwards.
		detailPanel.gameObject.SetActive(false);
	}

	private void DoClick(GameObject sender)
	{
		// DoClick is wired to the click wrapper only in the claimable case of BindValue.
		if (clickAction != null)
		{
			clickAction(myVal);
		}
	}

	public void BindValue(int index, PassReward val, Action<PassReward> clickEvent)
	{
		myVal = val;
		clickAction = clickEvent;
		string itemId = PassRewardTbl.getItemId(val.levelId);
		AtlasHelper.BindDropSprite(icon, itemId);
		// Rewards whose item id has the "wujiang_" prefix get a head frame, and all others get an
		// item frame, both coloured by the table's color column.
		if (itemId.StartsWith("wujiang_"))
		{
			StarHelper.BindHeadFrame(frame, PassRewardTbl.getColor(val.levelId));
		}
		else
		{
			StarHelper.BindItemFrame(frame, PassRewardTbl.getColor(val.levelId));
		}
		Transform transform = icon.transform;
		// The frame and the icon share one reduced scale so that they stay aligned.
		Vector3 scale = new Vector3(0.6f, 0.6f);
		frame.transform.localScale = scale;
		transform.localScale = scale;
		int star = PassRewardTbl.getStar(val.levelId);
		if (star > 0)
		{
			// Stars are drawn one depth above the frame so they render on top of it.
			StarHelper.ShowStar(starRoot, star, frame.depth + 1, Vector3.zero, new Vector3(10f, 0f), 11);
		}
		desc.text = PassRewardTbl.getDesc(val.levelId);
		// The received marker shows for levels already passed by the claim pointer. For example,
		// with NextPassRewardLevelId 5, levels 1 to 4 show it and level 5 does not.
		receivedObj.SetActive(SingletonBehaviour<HttpWrapper>.instance.NextPassRewardLevelId > val.levelId);
		// For example, with CurrentLevelId 8, NextPassRewardLevelId 5 and PassRewardAllReceived
		// false, only the entry with levelId 5 becomes clickable.
		if (SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId > SingletonBehaviour<HttpWrapper>.instance.NextPassRewardLevelId && SingletonBehaviour<HttpWrapper>.instance.NextPassRewardLevelId == val.levelId && !SingletonBehaviour<HttpWrapper>.instance.SysInfo.PassRewardAllReceived)
		{
			clickWrapper.onClick = DoClick;
			if (!fx.IsPlaying)
			{
				fx.Play();
			}
		}
		else
		{
			// Clearing the handler and stopping the effect matter when a prop that was claimable
			// is bound again to another reward.
			clickWrapper.onClick = null;
			fx.Stop();
		}
		// There are four slots. Unused slots are hidden, and reward items beyond the fourth are
		// not shown.
		for (int i = 0; i < items.Count; i++)
		{
			if (i < val.rewardItems.Count)
			{
				items[i].gameObject.SetActive(true);
				items[i].BindValue(val.rewardItems[i]);
			}
			else
			{
				items[i].gameObject.SetActive(false);
			}
		}
	}

	private void OnPress(bool isDown)
	{
		// The depth is computed once, on the first press, and reused after that.
		if (depth < 0)
		{
			depth = SingletonBehaviour<UIController>.instance.CalcDepthOffset() + 1;
		}
		detailPanel.depth = depth;
		detailPanel.gameObject.SetActive(isDown);
	}
}
