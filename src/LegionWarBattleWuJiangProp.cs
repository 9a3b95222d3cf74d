/*
 * Shows one general's card in a legion war battle, or clears it to an empty slot when show is
 * false.
 */
using UnityEngine;

public sealed class LegionWarBattleWuJiangProp : MonoBehaviour
{
	public UISprite headFrame;
	public UISprite logo;
	public UISprite talent;
	public UISprite blood;
	public UILabel wujiangName;
	public UILabel level;
	public GameObject starRoot;
	public GameObject deadObj;

	/// <summary>
	/// The prefab container order must match: sprites 0 to 3, labels 0 to 1 and objects 0 to 1.
	/// </summary>
	private void Awake()
	{
		var labels = GetComponent<UILabelContainer>().labels;
		var sps = GetComponent<UISpriteContainer>().sprites;
		var pars = GetComponent<GameObjectContainer>().pars;

		headFrame = sps[0];
		logo = sps[1];
		talent = sps[2];
		blood = sps[3];
		wujiangName = labels[0];
		level = labels[1];
		starRoot = pars[0];
		deadObj = pars[1];
	}

	public void BindValue(LegionWarTeamWuJiang val, bool show = true)
	{
		if (show)
		{
			AtlasHelper.BindDropSprite(logo, val.name, false);
			wujiangName.text = ResTableFullNameWrapper.GetItem("actor", val.name, "title");
			level.text = val.level.ToString();
			StarHelper.ShowStar(starRoot, val.star, wujiangName.depth, Vector3.zero, new Vector3(10f, 0f, 0f), 13, true, true);
			talent.gameObject.SetActive(true);
			talent.spriteName = AssetHelper.TalentIcon(val.name);
			StarHelper.BindHeadFrame(headFrame, val.breakLevel, false);
			if (val.isDead)
			{
				deadObj.SetActive(true);
				blood.fillAmount = 0;
			}
			else
			{
				deadObj.SetActive(false);
				// Casting to float avoids integer division, so life 300 of 1200 gives a 0.25 fill.
				blood.fillAmount = (float)val.life / (float)val.totalLife;
			}
		}
		else
		{
			// The empty state clears the stars and text, hides the talent and death marker, fills
			// the bar and resets the frame sprite.
			StarHelper.ClearStar(starRoot);
			talent.gameObject.SetActive(false);
			deadObj.SetActive(false);
			wujiangName.text = string.Empty;
			level.text = string.Empty;
			blood.fillAmount = 1;
			headFrame.spriteName = "ui_com_wupinbai0";
		}
	}
}
