/*
 * Tells the generic list to build ChatBlockPlayerItem rows from the ui_item_chatblockplayer
 * prefab.
 */
using UnityEngine;

public sealed class ChatBlockPlayerList : ListBase<PlayerBaseInfo> {
	
	protected override string PrefabName {
		get {
			return "ui_item_chatblockplayer";
		}
	}
	
	protected override System.Type ItemType {
		get {
			return typeof(ChatBlockPlayerItem);
		}
	}
}
