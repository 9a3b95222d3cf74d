/*
 * Detail popup for one escort slot. DoInitShow takes the HuBaoItem from pars[0], and LoadValue
 * shows its title, formation fight, hourly and total value, a countdown and up to five generals.
 * InitOther wires the widgets and the five WuJiangItem slots that LoadValue fills. Clicking the
 * shadow behind the popup closes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class hubaoitemdetailUIManager : UIManager
{
	private const string Key_Silver = "ui_com_yinbi1";
	private const string Key_Exp = "ui_com_jingyanyaoshui1";

	public UILabel title;
	public UILabel fight;
	public GameObject timeTitle;
	public UILabel time;
	public UILabel valPerHour;
	public UISprite iconPerHour;
	public UILabel totalVal;
	public UISprite iconTotal;
	public List<WuJiangItem> wuJiangs;

	private HuBaoItem currentItem;

	protected override void InitOther()
	{
		ShowWindowAni = true;
		BackWindowAni = true;
		ShowShadow = true;

		var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
        this.title = labels[0];
        this.fight = labels[1];
        this.timeTitle = pars[0];
        this.time = labels[2];
        this.valPerHour = labels[3];
        this.iconPerHour = sprites[0];
        this.totalVal = labels[4];
        this.iconTotal = sprites[1];
		this.wuJiangs = new List<WuJiangItem>(){ 
			pars[1].AddComponent<WuJiangItem>(),
			pars[2].AddComponent<WuJiangItem>(),
			pars[3].AddComponent<WuJiangItem>(),
			pars[4].AddComponent<WuJiangItem>(),
			pars[5].AddComponent<WuJiangItem>(),
		};
	}

	protected override void DoInitShow(object[] pars, Action onFinished)
	{
		currentItem = pars[0] as HuBaoItem;
		LoadValue();
		if(onFinished != null) onFinished();
	}

	private void LoadValue()
	{
		title.text = Localization.instance.Get(string.Format("hubaotitle_{0}", currentItem.type));
		fight.text = HttpWrapper.instance.GetFormationFight(currentItem.formation).ToString();
		// The hourly value is the total divided, as integers, by the escort hours for this type
		// and grade; for example, val 1000 over 3 hours shows 333.
		valPerHour.text = (currentItem.val / GetHour(currentItem.type, currentItem.grade)).ToString();
		totalVal.text = currentItem.val.ToString();
		var icon = HuBaoTbl.GetIcon(currentItem.type);
		this.iconTotal.spriteName = icon;
		this.iconPerHour.spriteName = icon;
		this.iconPerHour.MakePixelPerfect();
		this.iconTotal.MakePixelPerfect();
		StartCoroutine("ShowTime");

		for(var i = 0; i < wuJiangs.Count; i++)
		{
			// Slots past the formation's generals are blanked with break level -1, so a formation
			// of three fills slots 0 to 2 and blanks 3 and 4.
			if(i < currentItem.formation.wuJiangs.Count)
			{
				var wj = HttpWrapper.instance.GetWuJiang(currentItem.formation.wuJiangs[i]);
				wuJiangs[i].BindValue(wj.name, wj.star, wj.level, wj.breakLevel, true);
			}
			else
			{
				wuJiangs[i].BindValue(string.Empty, 0, 0, -1, true);
			}
		}
	}

	private int GetHour(int type, int grade)
    {
        var item = HttpWrapper.instance.GetHuSongItems();
        // Takes the hour count of the first HuSongItem matching both type and grade.
        return item.Find((HuSongItem obj) => obj.type == type && obj.grade == grade).hour;
    }

    IEnumerator ShowTime()
    {
        // Same countdown as the slot view, formatting the remaining milliseconds as HH:mm:ss each
        // second; when it ends, the time caption is hidden and the done text is shown.
        while(currentItem.leaveTime > 0)
        {
            var time = new TimeSpan(TimeSpan.FromMilliseconds(currentItem.leaveTime).Ticks);
			this.time.text = Convert.ToDateTime(time.ToString()).ToString("HH:mm:ss");
			yield return new WaitForSeconds(1f);
        }

        if (currentItem.leaveTime <= 0)
        {
			timeTitle.SetActive(false);
            this.time.text = Localization.instance.Get("hubaodone");
        }
    }

	private void OnCloseBtnClick(GameObject sender)
	{
		ReturnBack(gameObject, null);
	}

	protected override void DoAfterEnable()
	{
		// Binding the shadow's click to close lets a click outside the popup return from it.
		Shadow.instance.BindBackgroundClickAction(OnCloseBtnClick);
	}

	protected override string groupName
	{
		get{ return "HuBaoItemDetail"; }
	}
}
