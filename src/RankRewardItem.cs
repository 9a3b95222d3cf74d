/*
 * Row widget for one RewardRecord rank band with four reward slots. Awake gathers widgets by
 * container index and adds a RankRewardItemProp to four child objects. DoBindValue picks either a
 * sprite layout or a localized text title, then fills the slots with silver, gold and the record
 * items in that order. It marks the row when CurrentRank falls inside the band. RankLabel and
 * RankHint are localization keys pushed in by RankRewardList, with defaults used when they are
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class RankRewardItem : ListItemBase<RewardRecord>
{
    GameObject firstRankObj, rankObj, myRankObj;
    List<RankRewardItemProp> items;
    UILabel rankTitle;
    UISprite rankTitleSprite;
    UISprite rankSprite;
    int currentRank;

    string rankHint = string.Empty;
    /// <summary>
    /// An empty value falls back to "ranklabel", so a list passing an empty string still yields a
    /// usable key.
    /// </summary>
    public string RankLabel
    {
        get
        {
            if (string.IsNullOrEmpty(rankLabel))
                return "ranklabel";
            return rankLabel;
        }
        set
        {
            rankLabel = value;
        }
    }
    /// <summary>
    /// Same fallback rule as RankLabel, with the default "PVPRank".
    /// </summary>
    public string RankHint
    {
        get
        {
            if (string.IsNullOrEmpty(rankHint))
                return "PVPRank";
            return rankHint;
        }
        set
        {
            rankHint = value;
        }
    }
    string rankLabel = string.Empty;

    private void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;

        rankTitle = labels[0];

        rankTitleSprite = sprites[0];
        rankSprite = sprites[1];

        firstRankObj = pars[0];
        rankObj = pars[1];
        myRankObj = pars[2];

        items = new List<RankRewardItemProp>();
        items.Add(pars[3].AddComponent<RankRewardItemProp>());
        items.Add(pars[4].AddComponent<RankRewardItemProp>());
        items.Add(pars[5].AddComponent<RankRewardItemProp>());
        items.Add(pars[6].AddComponent<RankRewardItemProp>());
    }

    public int CurrentRank
    {
        set
        {
            currentRank = value;
        }

        get
        {
            return currentRank;
        }
    }

    protected override void DoBindValue(RewardRecord val)
    {
        // Only bands of exactly rank 1, 2 or 3 use the sprite layout. A band of 1 to 3 falls
        // through to the text title.
        if ((val.minRank == 1 && val.maxRank == 1) || 
            (val.minRank == 2 && val.maxRank == 2) || 
            (val.minRank == 3 && val.maxRank == 3))
        {
            firstRankObj.SetActive(true);
            rankObj.SetActive(false);

            rankTitleSprite.spriteName = string.Format("ui_com_paiming{0}", val.minRank);
            rankTitleSprite.MakePixelPerfect();

            rankSprite.spriteName = string.Format("ui_com_pvp{0}_ziti01", val.minRank);
            rankSprite.MakePixelPerfect();
        }
        else
        {
            firstRankObj.SetActive(false);
            rankObj.SetActive(true);

            var loc = Localization.instance;
            // A single-rank band such as 5..5 formats the RankLabel text with one argument. A
            // range such as 4..10 formats the RankHint text with min and max.
            if (val.minRank == val.maxRank)
            {
                rankTitle.text = string.Format(loc.Get(RankLabel), val.minRank);
            }
            else
            {
                rankTitle.text = string.Format(loc.Get(RankHint), val.minRank, val.maxRank);
            }
        }

        // currentNum counts the slots taken by currency. Positive silver takes slot 0, and
        // positive gold takes the next free slot.
        int currentNum = 0;
        if (val.silver > 0)
        {
            RewardItem silverTem = new RewardItem();
            silverTem.itemName = "money_silver";
            silverTem.count = val.silver;

            items[currentNum].BindValue(silverTem);
            currentNum++;
        }
        if (val.gold > 0)
        {
            RewardItem goldItem = new RewardItem();
            goldItem.itemName = "money_gold";
            goldItem.count = val.gold;

            items[currentNum].BindValue(goldItem);
            currentNum++;
        }
		 
        // The remaining slots take record items in order and get null after the items run out. For
        // example, with silver, no gold and 2 items, count is 3: slots 1 and 2 get items 0 and 1,
        // and slot 3 gets null. Items past the fourth slot are not shown.
        int count =  val.items.Count + currentNum;
        for (int i = currentNum; i < items.Count; ++i)
        {
            items[i].BindValue(i >= count ? null : val.items[i - currentNum]);
        }

        // The check is inclusive on both ends, so rank 10 marks the 4..10 band.
        if (currentRank >= val.minRank && currentRank <= val.maxRank)
        {
            myRankObj.SetActive(true);
        }
        else
        {
            myRankObj.SetActive(false);
        }
    }
}
