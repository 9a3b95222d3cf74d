/*
 * Shows PlayerRecord rows built from the ui_item_addfriend prefab and forwards each row's icon
 * click, with that row's record, to onIconEvent.
 */
using System;
using UnityEngine;
using LocalUtils;

public sealed class AddFriendList : ListBase<PlayerRecord>
{
	public Action<PlayerRecord> onIconEvent;
	
	//重写了父类的方法
	protected override string PrefabName 
	{
        get { return "ui_item_addfriend"; }
    }
	protected override Type ItemType 
	{
        get { return typeof(AddFriendItemProp); }
    }
	
	private void OnIconClickEvent(GameObject sender)
	{
		// The sender is a child object, so the row is found by searching its parents.
		AddFriendItemProp val = LocalUtils.Utils.FindInParents<AddFriendItemProp>(sender);
		onIconEvent(val.Value);
	}
	
	protected override void BindValue(PlayerRecord val, GameObject obj)
	{
		base.BindValue(val, obj);
		AddFriendItemProp prop = obj.GetComponent<AddFriendItemProp>();
		prop.onIconClick.onClick = OnIconClickEvent;
	}
}
