/*
 * Fills one card slot with a character's icon, head frame, name, level, stars and talent icon, or
 * blanks all of them when no name is given. Awake takes its widgets by index from container
 * components on the same object, so the order of those container lists must match the indices used
 * here. BindValue then writes only to the widgets Awake stored.
 */
using System.Collections.Generic;
using UnityEngine;
public sealed class FreePowerWuJiangItem : MonoBehaviour
{
    public UISprite headFrame;

    public UISprite logo;

    public UISprite back;

    public UILabel wujiangName;

    public UILabel wujiangLevel;

    public GameObject starRoot;

    public GameObject wujiangInfo;

    public UISprite talent;

	private void Awake()
	{
		// Indices are fixed: sprites 0 to 3 are head frame, logo, talent and card back, and pars 0
		// and 1 are the star root and the info group that the shuffle hides.
		List<UILabel> labels = base.GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = base.GetComponent<UISpriteContainer>().sprites;
		List<GameObject> pars = base.GetComponent<GameObjectContainer>().pars;
		this.headFrame = sprites[0];
		this.logo = sprites[1];
		this.starRoot = pars[0];
		this.talent = sprites[2];
		this.back = sprites[3];
		this.wujiangInfo = pars[1];
		// A slot with a single label has no name label, so wujiangName stays null and BindValue
		// skips it.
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
			AtlasHelper.BindDropSprite(this.logo, name, true);
			// The break level picks the head frame style; the clearing branch passes -1 with false
			// instead.
			StarHelper.BindHeadFrame(this.headFrame, breakLevel, true);
			if (this.wujiangName != null)
			{
				this.wujiangName.text = DropHelper.DropTitle(name);
			}
			this.wujiangLevel.text = level.ToString();
            // Stars are drawn under starRoot using the level label's depth.
            StarHelper.ShowStar(this.starRoot, star, this.wujiangLevel.depth, UnityEngine.Vector3.zero, new UnityEngine.Vector3(9f, 0f, 0f), 11, true, true);
			this.talent.spriteName = AssetHelper.TalentIcon(name);
		}
		else
		{
			this.logo.spriteName = string.Empty;
			StarHelper.BindHeadFrame(this.headFrame, -1, false);
			if (this.wujiangName != null)
			{
				this.wujiangName.text = string.Empty;
			}
			this.wujiangLevel.text = string.Empty;
			StarHelper.ClearStar(this.starRoot);
			this.talent.spriteName = string.Empty;
		}
		// The head frame is moved to the same local offset whether the slot was bound or cleared.
		this.headFrame.transform.localPosition = new UnityEngine.Vector3(0f, -4f, 0f);
	}
}
