/*
 * Binds one day's SignReward into a list cell. The cell shows the reward icon, name, count or
 * stars and frame, plus a day label with an English ordinal suffix, an optional VIP badge and a
 * signed marker. Awake takes its widgets from container lists by position, so the prefab's order
 * must match. DoBindValue then lays out the cell according to the reward name's prefix.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public sealed class SignRewardProp : ListItemBase<SignReward>
{
    /// <summary>
    /// Status value meaning the day is already signed; it switches on the signed marker.
    /// </summary>
    private const int SIGN_REWARD_ACTIVE = 2;

    public UILabel day;
    public GameObject signed;
    public UILabel VipLabel;
    public GameObject vipObj;
	public UILabel labelCount;
	public UISprite logo;
    public UISprite spItemFrame;
    public GameObject soul;
    public UILabel lbName;
    public GameObject starRoot;
    public GameObject dayObj;
    public UISprite background;

    private void Awake()
    {
        List<UILabel> uilabels = GetComponent<UILabelContainer>().labels;
        List<GameObject> gameObjects = GetComponent<GameObjectContainer>().pars;
        List<UISprite> uiSprites = GetComponent<UISpriteContainer>().sprites;
        List<OnClickWrapper> onClicks = GetComponent<OnClickContainer>().onClickWrappers;

        onDetailClick = onClicks[0];

        day = uilabels[0];
        signed = gameObjects[0];
        VipLabel = uilabels[1];
        vipObj = gameObjects[1];
        labelCount = uilabels[2];
        logo = uiSprites[0];
    	spItemFrame = uiSprites[1];
    	soul = gameObjects[2];
    	lbName = uilabels[3];
    	starRoot = gameObjects[3];
        dayObj = gameObjects[4];
        background = uiSprites[2];
    }

    protected override void DoBindValue(SignReward reward)
    {
    	string name = reward.rewardItem.itemName;
    	lbName.text = DropHelper.DropTitle(name);
    	AtlasHelper.BindDropSprite(logo, name);
    	logo.height = logo.width = 63;
    	int color = DropHelper.DropColor(name);

        labelCount.text = "x" + reward.rewardItem.count;
		StarHelper.ClearStar(starRoot);
		// Character and soul rewards share the head-frame layout. For wujiang_ items the count is
		// drawn as stars instead of a number: a count of 3 shows three stars and no "x3" text.
		if (name.StartsWith("soul_")  || name.StartsWith("wujiang_"))
        {
			if (name.StartsWith("soul_"))	
			{
				soul.gameObject.SetActive(true);
			}
			else
			{
        		soul.gameObject.SetActive(false);
        		StarHelper.ShowStar(starRoot, reward.rewardItem.count, lbName.depth, Vector3.zero, new Vector3(12, 0, 0), 13, true, true);
    			labelCount.text = string.Empty;
			}
			StarHelper.BindHeadFrame(spItemFrame, 0);
			spItemFrame.width = 94;
        	spItemFrame.height = 70;
        	
        	logo.width = 92;
    		logo.height = 63;
    		spItemFrame.transform.localPosition = new Vector3(0,-3,0);
        }
        else
        {
            // Other items get a frame coloured by DropColor, and the soul marker is shown only for
            // chip_ names.
            soul.SetActive(name.StartsWith("chip_"));
            StarHelper.BindItemFrame(spItemFrame, color);
			spItemFrame.height = spItemFrame.width = 70;
			spItemFrame.transform.localPosition = new Vector3(0,0,0);
        }

		day.text = GetEnglishDayStr(reward.day);
        // A VIP-gated day shows the badge and moves the day label right to x = 3. Otherwise the
        // label sits at x = -18, filling the badge's space.
        if (reward.vipLevel>0)
        {
            vipObj.SetActive(true);
            VipLabel.text = reward.vipLevel.ToString();
            dayObj.transform.localPosition = new Vector3(3,0,0);
        }
        else
        {
            vipObj.SetActive(false);
            dayObj.transform.localPosition = new Vector3(-18,0,0);
        }

		signed.SetActive(reward.signStatus==SIGN_REWARD_ACTIVE);
    }

    string GetEnglishDayStr(int day)
    {
        // Numbers ending in 11, 12 or 13 map to 0 and take "th". Otherwise the last digit picks
        // the suffix: 1 gives "1st", 22 gives "22nd", 12 gives "12th" and 113 gives "113th".
        switch(day % 100 >= 11 && day % 100 <= 13 ? 0 : day % 10)
        {
            case 1:  return day + "st";
            case 2:  return day + "nd";
            case 3:  return day + "rd";
            default: return day + "th";
        }
    }
}
