/*
 * Displays daily tasks as a list, with one row per TaskContent. The list class names the row
 * prefab and the row type, and each row's DoBindValue fills the title, description, icon and frame
 * from the DailyTask table, binds up to two rewards, and shows either a claim button, a disabled
 * claim sprite or a go-to button depending on progress.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LocalUtils;
using ProtoBuf;
using ProtoBuf.Meta;

public sealed class DailyTaskContentList : ListBase<TaskContent> {
    protected override string PrefabName{
		get{
			return "ui_win_dailyTask_content";
		}
	}

	protected override Type ItemType{
		get{
			return typeof(DailyTaskContentProp);
		}
	}
}

public sealed class DailyTaskContentProp : ListItemBase<TaskContent> {
	public UILabel title;
    public UILabel desc;
    public UISprite logo;
    public UISprite logoFrame;
	public UILabel time;
	public GameObject lingjiangObj;
	public GameObject gotoObj;
	public PayGiftItemRewardProp reward1;
	public PayGiftItemRewardProp reward2;

	/// <summary>
	/// Widgets are taken by index from the container components, so the prefab's ordering must
	/// match these positions.
	/// </summary>
	private void Awake(){
		List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
		List<GameObject> gos = GetComponent<GameObjectContainer>().pars;
		List<OnClickWrapper> ows = GetComponent<OnClickContainer>().onClickWrappers;

		onDetailClick = ows[0];
		onBtnClick = ows[1];
		title = labels[0];
        desc = labels[1];
        logo = sprites[0];
        logoFrame = sprites[1];
		time = labels[2];
		lingjiangObj = gos[0];
		gotoObj = gos[1];
		reward1 = gos[2].AddComponent<PayGiftItemRewardProp>();
		reward2 = gos[3].AddComponent<PayGiftItemRewardProp>();
	}
	
	protected override void DoBindValue(TaskContent content){
		title.text = ResTableFullNameWrapper.GetItem("DailyTask", content.taskId, "title");
		// The table's description is a format string whose {0} receives totalTime, and the result
		// is wrapped in a colour tag.
		desc.text = string.Format("[c0e3ad]{0}[-]", string.Format(ResTableFullNameWrapper.GetItem("DailyTask", content.taskId, "desc"), content.totalTime));
        string uiStr = ResTableFullNameWrapper.GetItem("DailyTask", content.taskId, "uiStr");
        string icon = ResTableFullNameWrapper.GetItem("DailyTask", content.taskId, "icon");
        // A task that opens ui_win_liezhuan and has no icon uses the drop sprite named in param1
        // with a head frame shifted down 4 units; every other task loads its icon from atlas_renwu
        // and uses a table-driven item frame at the origin.
        if("ui_win_liezhuan".Equals(uiStr) && String.IsNullOrEmpty(icon)) {
            AtlasHelper.BindDropSprite(logo, ResTableFullNameWrapper.GetItem("DailyTask", content.taskId, "param1"));
            StarHelper.BindHeadFrame(logoFrame, 0);
            logoFrame.transform.localPosition = new Vector3(0, -4, 0);
        }else{
            SingletonBehaviour<AtlasManager>.instance.LoadAtlas("atlas_renwu", delegate(UIAtlas atlas) {
                logo.atlas = atlas;
                logo.spriteName = icon;
                logo.MakePixelPerfect();
            });
            StarHelper.BindItemFrame(logoFrame, ResTableFullNameWrapper.GetIntItem("DailyTask", content.taskId, "frame"));
            logoFrame.transform.localPosition = new Vector3(0, 0, 0);
        }
		

		// rewards[0] is read before the count is checked, so a task needs at least one reward; a
		// count other than 1 or 2 leaves both reward slots as they were.
		RewardItem reward1Info = new RewardItem();
		reward1Info.itemName = content.rewards[0].id;
		reward1Info.count = content.rewards[0].count;
		if(content.rewards.Count == 2){
			reward2.gameObject.SetActive(true);
			RewardItem reward2Info = new RewardItem();
			reward2Info.itemName = content.rewards[1].id;
			reward2Info.count = content.rewards[1].count;
			reward1.BindValue(reward1Info, 77);
			reward2.BindValue(reward2Info, 77);
		}else if(content.rewards.Count == 1){
			reward2.gameObject.SetActive(false);
			reward1.BindValue(reward1Info, 77);
		}
		
		// A finished task shows the enabled claim button; otherwise progress is shown, and a task
		// without a target UI gets a disabled claim sprite in place of the go-to button.
		if(content.curTime >= content.totalTime){
			gotoObj.SetActive(false);
			lingjiangObj.SetActive(true);
			time.gameObject.SetActive(false);
			lingjiangObj.GetComponent<UISprite>().spriteName = "ui_com_lingjiang1";
			ButtonHelper.SetButtonEnabled(lingjiangObj, true);
		}else{
			time.gameObject.SetActive(true);
			time.text = string.Format(Localization.instance.Get("leavecountformat"), content.curTime, content.totalTime);
            if(string.IsNullOrEmpty(uiStr)) {
                gotoObj.gameObject.SetActive(false);
                lingjiangObj.SetActive(true);
                lingjiangObj.GetComponent<UISprite>().spriteName = "ui_com_lingjiang4";
                ButtonHelper.SetButtonEnabled(lingjiangObj, false);
            }else{
                gotoObj.gameObject.SetActive(true);
                lingjiangObj.SetActive(false);
            }
		}
	}
}
