/*
 * Displays one Destiny row: the name, up to five hero slots and a line built from its positive
 * bonuses. ListBase calls DoBindValue, which forwards to BindValue at small size.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class DestinyItem : ListItemBase< Destiny >
{
    public UILabel destinyName;
    public UILabel desc;

	public List< DestinyWuJiangItem > wuJiangs;

	/// <summary>
	/// The labels and the five slot parents come from container components in a fixed order: label
	/// 0 is the name, label 1 the description, and pars 0 to 4 are the slots.
	/// </summary>
	void Awake()
	{
		var lbs = GetComponent<UILabelContainer>().labels;
		var pars = GetComponent<GameObjectContainer>().pars;
	    destinyName = lbs[0];
        desc = lbs[1];
		wuJiangs = new List<DestinyWuJiangItem>{pars[0].AddComponent<DestinyWuJiangItem>(),
                                            pars[1].AddComponent<DestinyWuJiangItem>(),
                                            pars[2].AddComponent<DestinyWuJiangItem>(),
                                            pars[3].AddComponent<DestinyWuJiangItem>(),
                                            pars[4].AddComponent<DestinyWuJiangItem>()};
	}

	protected override void DoBindValue(Destiny destiny)
	{
		BindValue(destiny, false);
	}
    public void BindValue(Destiny destiny, bool normalSize = false)
    {
		// Slots past the destiny's hero count get null, which makes DestinyWuJiangItem hide them.
		for(int i = 0; i < wuJiangs.Count; i++)
		{
			wuJiangs[i].BindValue(i >= destiny.wuJiangs.Count ? null : destiny.wuJiangs[i], normalSize);
		}
		
        destinyName.text = destiny.name;
        var localization = Localization.instance;

        //规定为三行缘分
        int attrCount = 0;
        desc.text = string.Empty;
        desc.color = destiny.wuJiangs.TrueForAll(w=>
        {
            var wuJiang = HttpWrapper.instance.GetWuJiang(w);
            return wuJiang != null && wuJiang.isWuJiang;
        })
                             ? new Color((float) 0xFC/byte.MaxValue, (float) 0xAA/byte.MaxValue,
                                         (float) 0x08/byte.MaxValue)
                             : new Color((float) 0xFC/byte.MaxValue, (float) 0xAA/byte.MaxValue,
                                         (float) 0x08/byte.MaxValue);
        // Only bonuses above zero are shown. For example, hurt 10 and crit 5 give the localized
        // hurt name +10%, four spaces, then the crit name +5.
        if (destiny.hurt > 0)
        {
            attrCount++;
            desc.text += string.Format("{0}+{1}%  ", localization.Get("hurt"), destiny.hurt);
        }
        if(destiny.life > 0)
        {
            attrCount++;
            desc.text += string.Format("{0}+{1}%", localization.Get("life"), destiny.life);
        }
        if(destiny.crit > 0)
        {
            attrCount++;
            desc.text += string.Format((attrCount == 3 && !normalSize ? "  " : "  ") + "{0}+{1}", localization.Get("crit"), destiny.crit);
        }


    }
}
