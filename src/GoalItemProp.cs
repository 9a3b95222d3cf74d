/*
 * Represents one selectable day tab in a goal list. Its Value is a day number. When bound, it
 * shows a localized title. After each check change, it recolors the title. LoadHint scans a
 * goal-task response to decide whether the tab shows a claim hint and a finished mark.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public sealed class GoalItemProp : CheckedItemBase<int>
{
    public UILabel title;
    public GameObject hint;
    public GameObject finished;

    private void Awake()
    {
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<OnClickWrapper> onClicks = GetComponent<OnClickContainer>().onClickWrappers;
        onDetailClick = onClicks[0];     
        checkObj = pars[0];
        title = labels[0];
        hint = pars[1];
        finished = pars[2];
    }

    /// <summary>
    /// When checked, the title uses a dark teal; otherwise it uses a pale green. The two colors
    /// keep the selected tab readable against its background.
    /// </summary>
    protected override void afterCheck(bool isChecked)
    {
        if (isChecked)
        {
            title.color = new Color(0.1215686f, 0.2352941f, 0.2313726f);
        }
        else
        {
            title.color = new Color(0.6745098f, 0.8901961f, 0.7254902f);
        }
    }

    protected override void DoBindValue(int day)
    {
        // Day 3 reads the localization key "goaltitle_3".
        title.text = Localization.instance.Get("goaltitle_" + day);
    }
		
	/// <summary>
	/// The hint appears only once the current day has reached this tab's day and one of its tasks
	/// has status 1 or 2. TrueForAll is true for an empty list, so a day with no tasks shows as
	/// finished.
	/// </summary>
	public void LoadHint (GoalTaskResp resp)
	{
        List<GoalTaskItem> list = resp.tasks.FindAll(new Predicate<GoalTaskItem>((task) => { return task.day == Value; }));
        if (resp.currentDay >= Value)
        {
            hint.SetActive(list.Exists(new System.Predicate<GoalTaskItem>((task) => { return task.status == 1 || task.status == 2; })));
        }else{
            hint.SetActive(false);
        }
		finished.SetActive (list.TrueForAll (new Predicate<GoalTaskItem>((task) => { return task.status == 3; })));
	}
}
