/*
 * Shows the current TongTian floor before a fight: floor and guard labels, the guard's five
 * wujiang with dead markers, and the player's formation. DoInitShow reads everything from
 * HttpWrapper without waiting on a request and calls onFinished before returning. The caller's
 * fight action from pars[0] is kept in onFight. It is then passed on to the formation window or
 * invoked directly by the challenge button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class tongtiandetailUIManager : UIManager 
{
	public UILabel floor;
	public UILabel guarder;
    public UILabel guarderTitle;
    public UILabel guarderFight;
	public List<WuJiangItem> oppWuJiangs;
    public List<GameObject> oppWuJiangDeads;
	public UILabel myFight;
	public List<WuJiangItem> wuJiangs;
    public GameObject formationBtn;
    public GameObject fightBtn;

	protected override void InitOther ()
	{
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;

        var pars = GetComponent<GameObjectContainer>().pars;
        var labels = GetComponent<UILabelContainer>().labels;

        floor = labels[0];
        guarder = labels[1];

        guarderTitle = labels[2];
        guarderFight = labels[3];

        // Objects 0 to 4 are guard slots, 5 to 9 their dead markers at matching positions, 10 to
        // 14 the player's slots, and 15 and 16 the buttons.
        oppWuJiangs = new List<WuJiangItem>
        {
            pars[0].AddComponent<WuJiangItem>(),
            pars[1].AddComponent<WuJiangItem>(),
            pars[2].AddComponent<WuJiangItem>(),
            pars[3].AddComponent<WuJiangItem>(),
            pars[4].AddComponent<WuJiangItem>(),
        };

        oppWuJiangDeads = new List<GameObject>
        {
            pars[5],
            pars[6],
            pars[7],
            pars[8],
            pars[9],
        };

        myFight = labels[4];

        wuJiangs = new List<WuJiangItem>
		{
            pars[10].AddComponent<WuJiangItem>(),
            pars[11].AddComponent<WuJiangItem>(),
            pars[12].AddComponent<WuJiangItem>(),
            pars[13].AddComponent<WuJiangItem>(),
            pars[14].AddComponent<WuJiangItem>(),
		};

        formationBtn = pars[15];
        fightBtn = pars[16];
	}

    Action <object[]> onFight;

	protected override void DoInitShow (object[] pars, Action onFinished)
	{
        // pars[0] must hold the fight action; it is stored for both buttons.
        onFight = (Action<object[]>)pars[0];

        var localization = Localization.instance;

        var tongTianInfo = SingletonBehaviour<HttpWrapper>.instance.GetTongTianInfo();
        var floorItem = SingletonBehaviour<HttpWrapper>.instance.GetTongTianFloorItem(tongTianInfo.currentFloor);

        floor.text = localization.Get("TongTianFloor_" + tongTianInfo.currentFloor);
		guarder.text = floorItem.guarderNickName;
        guarderTitle.text = string.Format(localization.Get("TongTianOppFormationTitle"), floorItem.guarderNickName);
        guarderFight.text = floorItem.fight.ToString();


		for (int i = 0; i < oppWuJiangs.Count; i++) 
		{		
			// Slots past the floor's guard list get a blank binding: empty name, zero star and
			// level, and break level -1.
			if (i < floorItem.wuJiangs.Count) 
			{
                var wuJiang = floorItem.wuJiangs[i];
                oppWuJiangs[i].BindValue(wuJiang.wuJiangName, wuJiang.star, wuJiang.level, wuJiang.breakLevel, true);
			} 
			else 
			{
				oppWuJiangs[i].BindValue(string.Empty, 0, 0, -1, true);
			}
		}

        for (int i = 0; i < oppWuJiangDeads.Count; i++)
        {
            if (i < floorItem.wuJiangs.Count)
            {
                var wuJiang = floorItem.wuJiangs[i];
                // A marker shows only for a named guard flagged dead; blank guard names never show
                // one.
                oppWuJiangDeads[i].SetActive(!string.IsNullOrEmpty(wuJiang.wuJiangName) && wuJiang.isDead);
            }
            else
            {
                oppWuJiangDeads[i].SetActive(false);
            }
        }

        myFight.text = SingletonBehaviour<HttpWrapper>.instance.GetFormationFight(tongTianInfo.formation).ToString();

        BindWuJiangs(tongTianInfo);
        onFinished();
	}

    void BindWuJiangs(TongTianInfo info)
    {
        for (var i = 0; i < wuJiangs.Count ; i++)
        {
            var item = wuJiangs[i];
            if (i < info.formation.wuJiangs.Count)
            {
                var wuJiangName = info.formation.wuJiangs[i];
                // Unlike guards, a dead or empty own slot is bound blank rather than marked, so
                // dead wujiang vanish from the formation row.
                if (string.IsNullOrEmpty(wuJiangName) || info.isDead(wuJiangName))
                {
                    item.BindValue(string.Empty, 0, 0, -1, true);
                }
                else
                {
                    var wuJiang = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(wuJiangName);
                    item.BindValue(wuJiang.name, wuJiang.star, wuJiang.level, wuJiang.breakLevel, true);
                }
            }
            else
            {
                item.BindValue(string.Empty, 0, 0, -1, true);
            }
        }
    }

    void OnFormationClick(GameObject sender)
    {
        // Passes the same fight action on with 2, whereas the challenge button and the battle-end
        // screen pass 1.
        ShowWindow (gameObject, "ui_win_tongtianformation", new object[]{ onFight, 2 }, true);
    }

    void OnTiaoZhanClick(GameObject sender)
    {
        var tongTianInfo = SingletonBehaviour<HttpWrapper>.instance.GetTongTianInfo();

        // Fires the stored action with the formation's names and 1. When the battle-end screen is
        // the caller, that action returns to the main UI and starts the level.
        onFight (new object[]{ tongTianInfo.formation.wuJiangs, 1 });
    }

    void OnCloseBtnClick(GameObject sender)
    {
        base.ReturnBack(gameObject);
    }

    protected override void DoAfterEnable ()
    {
        // Clicking the shadow background closes the window the same way as the close button.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    protected override string groupName
    {
        get { return "TongTianDetail"; }
    }
}
