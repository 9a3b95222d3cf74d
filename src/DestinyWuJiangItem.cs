/*
 * Shows one hero slot of a destiny. BindValue either hides the slot when the name is empty, or
 * fills in the icon, title and biography. Unowned heroes are tinted grey, while owned ones get a
 * head frame by break level and white colors. The colors are set again on each bind because the
 * same slot may be rebound to another hero.
 */
using UnityEngine;

public sealed class DestinyWuJiangItem : ItemBase
{
	public UISprite		logo;
	public UISprite		frame;
	public GameObject	hei;

	protected override void Awake()
	{
		base.Awake();
		var sps 	= GetComponent<UISpriteContainer>().sprites;
		var pars 	= GetComponent<GameObjectContainer>().pars;
		logo 		= sps[0];
		frame 		= sps[1];
		hei	= pars[0];
	}

	public void BindValue(string wujiangName, bool normalSize = false)
	{
		// The detail panel is hidden on every bind, whatever the name.
		detailPanel.gameObject.SetActive(false);
		
        if (!string.IsNullOrEmpty(wujiangName))
        {
			isNull = false;
			gameObject.SetActive(true);

			AtlasHelper.BindDropSprite(logo, wujiangName, normalSize);

			lbName.text = DropHelper.DropTitle(wujiangName);
			lbDesc.text = ResTableFullNameWrapper.GetItem("actor", wujiangName, "biographies");
			
			var wuJiang = HttpWrapper.instance.GetWuJiang(wujiangName);
			if(wuJiang == null || !wuJiang.isWuJiang)
			{
				frame.color 	= new Color((float)0x80/byte.MaxValue,
											(float)0x80/byte.MaxValue,
											(float)0x80/byte.MaxValue);
				logo.color 	= new Color((float)0x80/byte.MaxValue,
										(float)0x80/byte.MaxValue,
										(float)0x80/byte.MaxValue);
			}
			else
			{
				StarHelper.BindHeadFrame(frame, wuJiang.breakLevel);
                // Moves the frame 2 units down, and only for owned heroes; the grey branch leaves
                // its position as it was.
                frame.transform.localPosition = new Vector3(0, -2f, 0);
				frame.color 	= Color.white;
				logo.color 	= Color.white;
			}
		}
		else
		{
			isNull = true;
			gameObject.SetActive(false);
		}            
	}
}
