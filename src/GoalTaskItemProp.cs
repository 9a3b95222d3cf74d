/*
 * Shows one goal task row: its title, progress, time, claim button, and two reward slots. The
 * owning list sets CurrentDay before each bind, because both the button state and the reward
 * visibility depend on it. DoBindValue builds the title from the task type, sets the button icon
 * and state from the status, and then binds both reward slots. PlayeFx repeats only the
 * reward-slot part using the stored Value.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class GoalTaskItemProp : ListItemBase<GoalTaskItem>
{
	#region db property
	public UILabel title;
	public UILabel count;
	public UILabel time;
	
	public UIButton btn;
    public UISprite btnIcon;
    
    public GoalTaskItemRewardProp reward;
    public GoalTaskItemRewardProp limitReward;
	#endregion
	#region local property
	/// <summary>
	/// Must be assigned before DoBindValue runs. GoalTaskList.BindValue does this.
	/// </summary>
	public int CurrentDay { get; set; }
	#endregion
	
	private void Awake () {
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UIButton> buttons = GetComponent<UIButtonContainer>().buttons;
        List<OnClickWrapper> onClicks = GetComponent<OnClickContainer>().onClickWrappers;
        onBtnClick = onClicks[0];
        title = labels[0];
		count = labels [1];
        time = labels[2];
		
		btn = buttons [0];
        btnIcon = sprites[0];
		
        // The reward slots are created by adding components to two child objects. Each call to
        // Awake would add new components.
        reward = pars[0].AddComponent<GoalTaskItemRewardProp>();
        limitReward = pars[1].AddComponent<GoalTaskItemRewardProp>();        
	}
	#region method
	public void PlayeFx () {
        // Status 1 or 2 always shows the normal reward. Status 0 shows it only through day 7.
        bool showReward = Value.status == 1 || Value.status == 2 || ( Value.status == 0 && CurrentDay <= 7);
        // The limited reward shows for status 2, or for status 0 while the task's own day has not
        // passed. For example, a day-5 task at CurrentDay 6 with status 0 hides it.
        bool showLimitReward = (Value.status == 0 && CurrentDay <= Value.day) || Value.status == 2;

        reward.BindValue(Value.reward,showReward);
        limitReward.BindValue(Value.limitReward,showLimitReward);
    }
	#endregion
    protected override void DoBindValue(GoalTaskItem item)
	{
		string val = string.Empty;
        if (item.taskType == "pve")
        {
            // val encodes a stage as ten small stages per big stage. For example, val 23 gives i =
            // 22, big stage 3, small stage 3.
            int i = item.val - 1;
            int daguanval = i / 10 + 1;
            int xiaoguan = i % 10 + 1;

            string daguan = ResTableFullNameWrapper.GetItem("pve_daguan", PVEHelper.GetDaGuanKey(daguanval), "title");
            string xiaoguanOrder = ResTableFullNameWrapper.GetItem("pve_xiaoguan", PVEHelper.GetXiaoGuanKey(daguanval, xiaoguan), "title");
            string xiaoguanname = xiaoguanOrder;
            val = xiaoguanname;
        }
        else if (item.taskType == "alwaysattack" || item.taskType == "tongtianta")
        {
            // For these two types, the raw val is the number shown in the title.
            val = item.val.ToString();
        }
        else
        {
            val = item.needCount.ToString();
        }
        // The localized "goaltype_<taskType>" string must contain {0}, which receives val.
        title.text = string.Format(Localization.instance.Get ("goaltype_" + item.taskType), val);
        btnIcon.gameObject.SetActive(true);
        // Statuses 1 and 2 both enable the claim button with the same icon, whether or not the
        // task's day has come.
        if (item.status == 1 || item.status == 2)
        {
            count.text = string.Empty;

            if (item.day <= CurrentDay)
            {
                btn.isEnabled = true;
                btnIcon.spriteName = "ui_com_lingjiang1";                   
            }
            else
            {

                btn.isEnabled = true;
                btnIcon.spriteName = "ui_com_lingjiang1";
            }
        }
        else
        {
            // Otherwise the button is disabled. Status 3 shows the claimed icon, and after day 7
            // an expired icon. Otherwise the icon is hidden in favor of the progress text.
            btn.isEnabled = false;
            if (item.status == 3)
            {
                btnIcon.spriteName = "ui_com_lingjiang2";
                count.text = string.Empty;
            }
            else if (CurrentDay > 7)
            {
                btnIcon.spriteName = "ui_com_lingjiang3";
                count.text = string.Empty;
            }
            else
            {
                // This hides the icon; it is shown again at the start of each bind.
                btnIcon.gameObject.SetActive(false);
                // The text is wrapped in a white color tag. For example, 2 of 5 renders as "2/5".
                count.text = string.Format("[ffffff]{0}/{1}[-]", item.currentCount, item.needCount); 
            }
        }

        bool showReward = item.status == 1 || item.status == 2 || (item.status == 0 && CurrentDay <= 7);
        bool showLimitReward = (item.status == 0 && CurrentDay <= item.day) || item.status == 2;

        reward.BindValue(item.reward, showReward);
        limitReward.BindValue(item.limitReward, showLimitReward);
    }
}
