/*
 * Renders friend application rows and forwards their clicks. Each ApplyFriendItemProp fills its
 * labels and sprites from a PlayerRecord. ApplyFriendList wires each row's icon and refuse buttons
 * to handlers that find the owning row and raise onIconEvent or onRefuseEvent with its record.
 */
using UnityEngine;
using System;
using LocalUtils;

public sealed class ApplyFriendItemProp : ListItemBase<PlayerRecord>
{
  UILabel title;
  UILabel level;
  UILabel fight;
  UILabel lastLogin;
  UISprite icon;
  UISprite vip1;
  GameObject vip;

  public OnClickWrapper onIconClick;
  public OnClickWrapper onRefuseClick;

  void Awake()
  {
    // Fields are taken from the containers by index, so the prefab's label, sprite, object and
    // click orders must match these assignments.
    var labelContainer = base.GetComponent<UILabelContainer>();
    var gameObjectContainer = base.GetComponent<GameObjectContainer>();
    var spriteContainer = base.GetComponent<UISpriteContainer>();
    var click = base.GetComponent<OnClickContainer>();

    var labels = labelContainer.labels;
    var objs = gameObjectContainer.pars;
    var sprites = spriteContainer.sprites;
    var onClicks = click.onClickWrappers;

    title = labels[0];
    level = labels[1];
    fight = labels[2];
    lastLogin = labels[3];

    icon = sprites[0];
    vip1 = sprites[1];

    vip = objs[0];

    onBtnClick = onClicks[0];
    onDetailClick = onClicks[1];
    onIconClick = onClicks[2];
    onRefuseClick = onClicks[3];
  }

  protected override void DoBindValue(PlayerRecord val)
  {
    title.text = val.nickName;
    level.text = StarHelper.LevelFormat(val.level);
    fight.text = val.fight.ToString();
    lastLogin.text = val.loginTime;

    AtlasHelper.BindDropSprite(icon, val.headTexture, true);
    vip.SetActive(val.vipLevel > 0);
    // The VIP sprite name ends with the level number, so level 3 gives ui_com_vip_wenzi3.
    // MakePixelPerfect then resizes the sprite to its native size.
    if (val.vipLevel > 0)
    {
      vip1.spriteName = "ui_com_vip_wenzi" + val.vipLevel.ToString();
      vip1.MakePixelPerfect();
    }
  }
}

public sealed class ApplyFriendList : ListBase<PlayerRecord>
{
  protected override string PrefabName { get { return "ui_item_applyfriend"; } }
  protected override Type ItemType { get { return typeof(ApplyFriendItemProp); } }

  public Action<PlayerRecord> onIconEvent;
  void OnRefuseClickEvent(GameObject sender)
  {
    var item = Utils.FindInParents<ApplyFriendItemProp>(sender);
    // onRefuseEvent and onIconEvent must be assigned before any click, since invoking an unset
    // delegate throws.
    onRefuseEvent(item.Value);
  }

  public Action<PlayerRecord> onRefuseEvent;
  void OnIconClickEvent(GameObject sender)
  {
    var item = Utils.FindInParents<ApplyFriendItemProp>(sender);
    onIconEvent(item.Value);
  }

  protected override void BindValue(PlayerRecord val, GameObject obj)
  {
    base.BindValue(val, obj);
    ApplyFriendItemProp data = obj.GetComponent<ApplyFriendItemProp>();
    // Set after the base binding on every bind, replacing any handler already on the row's
    // wrappers.
    data.onIconClick.onClick = OnIconClickEvent;
    data.onRefuseClick.onClick = OnRefuseClickEvent;
  }
}
