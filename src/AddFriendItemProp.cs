/*
 * Renders one friend-search row from a PlayerRecord. Awake caches widgets and click wrappers by
 * index from container components, and DoBindValue fills in the name, formatted level, fight
 * value, login time, head icon and VIP badge.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

public sealed class AddFriendItemProp : ListItemBase<PlayerRecord>
{
	private UILabel title;
	private UILabel level;
	private UILabel fight;
	private UILabel lastLogin;
	private UISprite icon;
	private UISprite vip1;
	private GameObject vip;
	
	public OnClickWrapper onIconClick;
	
	void Awake()
	{
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
		List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
		List<OnClickWrapper> clicks = GetComponent<OnClickContainer>().onClickWrappers;
        // Each index must match the order of the entries in that container on the prefab.
        title = labels[0];
		level = labels[1];
		fight = labels[2];
		lastLogin = labels[3];
		icon = sprites[0];
		vip1 = sprites[1];
		vip = pars[0];
		onBtnClick = clicks[0];
		onDetailClick = clicks[1];
		onIconClick = clicks[2];
	}
	
	protected override void DoBindValue(PlayerRecord val)
	{
		title.text = val.nickName;
		level.text = StarHelper.LevelFormat(val.level);
		fight.text = val.fight.ToString();
		lastLogin.text = val.loginTime;
		
		AtlasHelper.BindDropSprite(icon, val.headTexture, true);
		if (val.vipLevel > 0)
		{
			vip.SetActive(true);
			// The badge sprite name is the prefix followed by the level, so level 3 gives
			// ui_com_vip_wenzi3, which is then resized to its native pixel size.
			vip1.spriteName = "ui_com_vip_wenzi" + val.vipLevel;
			vip1.MakePixelPerfect();
		}
		else
		{
			vip.SetActive(false);
		}
	}
}
