/*
 * List row for one PlayerBaseInfo. Awake takes the head sprite, name label and click wrapper from
 * its containers by index, and DoBindValue fills in the name and head texture.
 */
using UnityEngine;

public sealed class ChatBlockPlayerItem : ListItemBase<PlayerBaseInfo> {
	
	public UISprite icon;
	public UILabel playerName;
	
	void Awake(){
		var labels = GetComponent<UILabelContainer>().labels;
		var ui2d = GetComponent<UISpriteContainer>().sprites;
		var clickWrappers = GetComponent<OnClickContainer> ().onClickWrappers;

		onBtnClick = clickWrappers [0];

		icon = ui2d[0];
		playerName = labels[0];	
	}
	
	protected override void DoBindValue (PlayerBaseInfo val){
		playerName.text = val.playerName;
		AtlasHelper.BindDropSprite (icon, val.headTexture, true);
	}

}
