/*
 * Shows one hero slot of a PVP formation. Awake takes the frame, icon, talent sprites, star root
 * and labels from container components on the same object. BindValue then either fills these
 * widgets for a named hero or blanks every one of them when the name is null or empty. Callers
 * clear a slot by passing an empty name with breakLevel -1.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class PVPWuJiangItem : MonoBehaviour
{
	public UISprite headFrame;
	
	public UISprite logo;
	
	public UILabel wujiangName;
	
	public UILabel wujiangLevel;
	
	public GameObject starRoot;
	
	public UISprite talent;
	
	private void Awake()
	{
		List<UILabel> labels = this.GetComponent<UILabelContainer>().labels;
		List<UISprite> sps = this.GetComponent<UISpriteContainer>().sprites;
		List<GameObject> pars = this.GetComponent<GameObjectContainer>().pars;
		this.headFrame = sps[0];
		this.logo = sps[1];
		this.starRoot = pars[0];
		this.talent = sps[2];
		// The label container may hold one or two labels; with only one, wujiangName stays null
		// and only the level is shown, which is why BindValue null-checks it.
		if (labels.Count > 1)
		{
			this.wujiangName = labels[0];
			this.wujiangLevel = labels[1];
		}
		else
		{
			this.wujiangLevel = labels[0];
		}
	}
	
	public void BindValue(string name, int star, int level, int breakLevel)
	{
		if (!string.IsNullOrEmpty(name))
		{
			AtlasHelper.BindDropSprite(logo, name, true);

			// The head frame is moved to (0,-4,0) here and back to the origin in the empty branch,
			// so a reused slot never keeps the offset of a previous hero.
			StarHelper.BindHeadFrame(this.headFrame, breakLevel, true);
			if (this.wujiangName != null)
			{
				this.wujiangName.text = DropHelper.DropTitle(name);
			}
			this.wujiangLevel.text = level.ToString();
			// Stars are drawn at the level label's depth, starting at the origin and stepping 9
			// units along x per star.
			StarHelper.ShowStar(this.starRoot, star, this.wujiangLevel.depth, Vector3.zero, new Vector3(9, 0, 0), 11, true, true);
			this.talent.spriteName = AssetHelper.TalentIcon(name);
			this.headFrame.transform.localPosition = new Vector3(0,-4,0);
		}
		else
		{
			this.logo.spriteName = string.Empty;
			StarHelper.BindHeadFrame(this.headFrame, -1, true);
			if (this.wujiangName != null)
			{
				this.wujiangName.text = string.Empty;
			}
			this.wujiangLevel.text = string.Empty;
			StarHelper.ClearStar(this.starRoot);
			this.talent.spriteName = string.Empty;
			this.headFrame.transform.localPosition = new Vector3(0,0,0);
		}
	}
}
