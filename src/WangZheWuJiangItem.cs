/*
 * Unity component that fills one head-icon slot from lists on sibling container components, then
 * shows either a filled or an empty state. Awake must run before BindValue, because it assigns the
 * sprite, label and star fields that BindValue reads.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class WangZheWuJiangItem : MonoBehaviour
{
	public UISprite headFrame;
	public UISprite logo;
	public UILabel wujiangName;
	public UILabel wujiangLevel;
	public GameObject starRoot;
	public UISprite talent;
	private void Awake()
	{
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
		List<GameObject> gameObjects = GetComponent<GameObjectContainer>().pars;
		// The sprite list needs at least two entries; a third, when present, becomes the talent
		// icon.
		headFrame = sprites[0];
		logo = sprites[1];
		if (gameObjects.Count > 0)
		{
			starRoot = gameObjects[0];
		}
		if (sprites.Count > 2)
		{
			talent = sprites[2];
		}
		// Two or more labels give name then level; exactly one label is used as the level only.
		if (labels.Count > 1)
		{
			wujiangName = labels[0];
			wujiangLevel = labels[1];
		}
		else if (labels.Count > 0)
		{
			wujiangLevel = labels[0];
		}
	}
	public void BindValue(string name, int star, int level, int breakLevel, bool show = true)
	{
		if (show && !string.IsNullOrEmpty(name))
		{
			AtlasHelper.BindDropSprite(logo, name, true);
			StarHelper.BindHeadFrame(headFrame, breakLevel, true);
			if (wujiangName != null)
			{
				wujiangName.text = DropHelper.DropTitle(name);
			}
			if (wujiangLevel != null)
			{
				wujiangLevel.text = level.ToString();
			}
			if (starRoot != null)
			{
				// Star depth is taken from the level label's depth.
				StarHelper.ShowStar(starRoot, star, wujiangLevel.depth, Vector3.zero, new Vector3(9f, 0f, 0f), 11, true, true);
			}
			if (talent != null)
			{
				talent.spriteName = AssetHelper.TalentIcon(name);
			}
			// The filled state uses an 80x60 frame moved down 2 units; the empty branch restores
			// 74x54 at the origin.
			headFrame.width = 80;
			headFrame.height = 60;
			logo.width = 78;
			logo.height = 52;
			headFrame.transform.localPosition = new Vector3(0f, -2f, 0f);
		}
		else
		{
			// An empty name with show true resets the frame through BindHeadFrame with -1; show
			// false loads the atlas asynchronously and sets a fixed sprite in the callback.
			if (show)
			{
				StarHelper.BindHeadFrame(headFrame, -1, true);
			}
			else
			{
				SingletonBehaviour<AtlasManager>.instance.LoadAtlas("atlas_head", delegate(UIAtlas atlas)
				{
					headFrame.atlas = atlas;
					headFrame.spriteName = "ui_com_wupinbai0";
				});
			}
			logo.spriteName = string.Empty;
			if (wujiangName != null)
			{
				wujiangName.text = string.Empty;
			}
			if (wujiangLevel != null)
			{
				wujiangLevel.text = string.Empty;
			}
			if (starRoot != null)
			{
				StarHelper.ClearStar(starRoot);
			}
			if (talent != null)
			{
				talent.spriteName = string.Empty;
			}
			headFrame.width = 74;
			headFrame.height = 54;
			headFrame.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
	}
}
