/*
 * Shows one star-tier reward: up to four reward slots, a status label and a star hint. Awake
 * attaches a RewardItemProp to the first four pars objects, and BindValue fills them.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class PVEStarRewardProp : MonoBehaviour
{
	public List<RewardItemProp> rewardProps;
	public UILabel rewardStatus;
	public UILabel starHint;

	private void Awake()
	{
		var labels = GetComponent<UILabelContainer>().labels;
		var pars = GetComponent<GameObjectContainer>().pars;
		rewardProps = new List<RewardItemProp>( )
		{
			pars[0].AddComponent<RewardItemProp>(),
			pars[1].AddComponent<RewardItemProp>(),
			pars[2].AddComponent<RewardItemProp>(),
			pars[3].AddComponent<RewardItemProp>(),
		};

		rewardStatus = labels[0];
		starHint = labels[1];
	}

	public void BindValue(List<RewardItem> items, int star, int status)
	{
		for (var i = 0; i < rewardProps.Count; i++)
		{
			// Slot i shows only when items has an entry at i with a non-empty name; items past the
			// fourth are not shown.
			if (i < items.Count && !string.IsNullOrEmpty(items[i].itemName))
			{
				rewardProps[i].gameObject.SetActive(true);
				rewardProps[i].BindValue(items[i], true);
			}
			else
			{
				rewardProps[i].gameObject.SetActive(false);
			}
		}

		// Status 0 clears the text but keeps the last color. Values other than 0, 1 and 2 leave
		// both the label text and its color unchanged.
		if (status == 0)
		{
			rewardStatus.text = string.Empty;
		}
		else if (status == 1)
		{
			rewardStatus.text = Localization.instance.Get("daguanrewardcanreceive");
			rewardStatus.color = new Color32(64, 248, 190, 255);
		}
		else if (status == 2)
		{
			rewardStatus.text = Localization.instance.Get("daguanrewardreceived");
			rewardStatus.color = new Color32(234, 242, 68, 255);
		}

		// For example, star 3 reads the key "pve_hint_3".
		starHint.text = Localization.instance.Get("pve_hint_" + star);
	}
}
