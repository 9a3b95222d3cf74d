/*
 * Shows a popup for one wujiang. The portrait texture and the positions of a gain button and three
 * skill panels come from the showwujiang table row keyed by the name, and each panel is bound to a
 * skill id built from that name. DoInitShow stores the name and a type number. LoadValue then
 * reads the row, caches the icon asset under the window's group, and applies everything in the
 * cache callback before calling onFinished. The type number decides, through ShowHuoDong, whether
 * the gain button is shown and which window or reward entry OngainbtnClick opens after this popup
 * returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;

public sealed class showlimitwujiangUIManager : UIManager {

    /// <summary>
    /// Gain button, pars[0]; its position comes from the gainBtnx/gainBtny columns and its
    /// visibility from ShowHuoDong.
    /// </summary>
    private GameObject limtwujianggain;
    /// <summary>
    /// Skill panels pars[1] to pars[3], positioned from the skill1x/skill1y through skill3x/skill3y
    /// columns.
    /// </summary>
    private GameObject limitwujiangskill1;
    private GameObject limitwujiangskill2;
    private GameObject limitwujiangskill3;

    #region 技能技能描述

    /// <summary>
    /// LimitWuJiangSkillShow components added to the three skill panels in panel order, so index i
    /// pairs with skill panel i+1 and with the suffix i in LoadValue.
    /// </summary>
    private List<LimitWuJiangSkillShow> limtwujiangskills;

    #endregion

    /// <summary>
    /// Portrait texture, set to the cached icon asset once it is loaded.
    /// </summary>
    private UITexture tex;

	/// <summary>
	/// The GameObjectContainer must list the gain button first and then the three skill panels, and
	/// the UITextureContainer must list the portrait texture first. Otherwise indexing binds the
	/// wrong objects or throws when the list is too short.
	/// </summary>
	protected override void InitOther(){
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UITexture> uitextures = GetComponent<UITextureContainer>().textures;

        limtwujianggain = pars[0];
        limitwujiangskill1 = pars[1];
        limitwujiangskill2 = pars[2];
        limitwujiangskill3 = pars[3];

        limtwujiangskills = new List<LimitWuJiangSkillShow>()
        {
            pars[1].AddComponent<LimitWuJiangSkillShow>(),
            pars[2].AddComponent<LimitWuJiangSkillShow>(),
            pars[3].AddComponent<LimitWuJiangSkillShow>()
        };
      
        tex = uitextures[0];
    }

    /// <summary>
    /// Type number passed by the opener. Values 0 to 10 select the ShowHuoDong check and the
    /// gain-button target; any other value hides the button and makes the gain click do nothing
    /// beyond closing.
    /// </summary>
    private int curType;

    /// <summary>
    /// Expects pars[0] as the wujiang name string and pars[1] as a boxed int, and the casts throw
    /// on other types. onFinished is passed on, so the show only completes after the asset load.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        wujiangname = (string)pars[0];

        curType = (int)pars[1];

        LoadValue(onFinished);
    }

    /// <summary>
    /// Row key into showwujiang; LoadValue also takes the text after its first eight characters as
    /// the skill id prefix.
    /// </summary>
    private string wujiangname;

    /// <summary>
    /// All table values are read up front into locals, which the cache callback captures and uses
    /// once the load finishes.
    /// </summary>
    private void LoadValue(Action onFinished){
        IResTable limitTbl = ResTableContainer.GetTable("showwujiang");

		string icon1 = limitTbl.Get(wujiangname, "icon");


        // Convert.ToSingle parses with the current culture, returns 0 for a null string and throws
        // FormatException on text that is not a number.
        float gainBtnx = System.Convert.ToSingle(limitTbl.Get(wujiangname, "gainBtnx"));
        float gainBtny = System.Convert.ToSingle(limitTbl.Get(wujiangname, "gainBtny"));



        float skill1x = System.Convert.ToSingle(limitTbl.Get(wujiangname, "skill1x"));
        float skill1y = System.Convert.ToSingle(limitTbl.Get(wujiangname, "skill1y"));


        float skill2x = System.Convert.ToSingle(limitTbl.Get(wujiangname, "skill2x"));
        float skill2y = System.Convert.ToSingle(limitTbl.Get(wujiangname, "skill2y"));

        float skill3x = System.Convert.ToSingle(limitTbl.Get(wujiangname, "skill3x"));
        float skill3y = System.Convert.ToSingle(limitTbl.Get(wujiangname, "skill3y"));

        // Loads icon1 into the showlimitwujiang cache group; every visual change is applied only
        // in the callback, after the asset is available.
        SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
        {

            // The as cast yields null if the shared object is not a Texture.
            tex.mainTexture = SingletonBehaviour<ObjectCache>.instance.SharedObject(icon1) as Texture;

            // A Vector2 converts to a Vector3 with z set to 0, so any z offset on these objects is
            // replaced.
            limtwujianggain.gameObject.transform.localPosition = new Vector2(gainBtnx, gainBtny);

            limitwujiangskill1.gameObject.transform.localPosition = new Vector2(skill1x, skill1y);
            limitwujiangskill2.gameObject.transform.localPosition = new Vector2(skill2x, skill2y);
            limitwujiangskill3.gameObject.transform.localPosition = new Vector2(skill3x, skill3y);


            // The name must be at least eight characters or Substring throws. For a name of
            // "abcdefgh12" the id is "12", and the loop binds the panels to "120", "121" and
            // "122".
            string id = wujiangname.Substring(8);
           
            for (int i = 0; i < 3; i++){
                limtwujiangskills[i].BindValue(id + i);       
            }

            // Hidden when the type's activity check is false, so the gain click is not offered.
            limtwujianggain.SetActive(ShowHuoDong);

            if (onFinished != null)
            {
                onFinished();
            }

        }, icon1);


    }

    /// <summary>
    /// Bound to the background shadow in DoAfterEnable; it returns to the previous window.
    /// </summary>
    private void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject);
    }


    /// <summary>
    /// Returns to the previous window first, then routes by curType in the callback. Types 0, 8, 9
    /// and 10 call a handler on the now current window cast to mainUIManager, so that window must
    /// be one. Types 1 to 7 switch to ui_win_jiangli and, once it is shown, select the matching
    /// JiangLiType entry on it.
    /// </summary>
    private void OngainbtnClick(GameObject sender){
        ReturnBack(gameObject, () =>
        {
            // Evaluated again after returning, so a check that has turned false by then opens
            // nothing.
            if (ShowHuoDong)
            {
                if (curType == 0)
                {
                    (SingletonBehaviour<UIController>.instance.uiManager as mainUIManager).OnLimitWuJiangClick(SingletonBehaviour<UIController>.instance.uiManager.gameObject);
                }
                else if (curType == 1)
                {
                    ChangeWindow(sender, "ui_win_jiangli", null, true, () =>
                    {
                        (SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(JiangLiType.PayFirstGift);
                    });
                }
                else if (curType == 2)
                {
                    ChangeWindow(sender, "ui_win_jiangli", null, true, () =>
                    {
                        (SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(JiangLiType.PayHighGift);
                    });
                }
                else if (curType == 3)
                {
                    ChangeWindow(sender, "ui_win_jiangli", null, true, () =>
                    {
                        (SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(JiangLiType.LookForFreeGift);
                    });
                }
                else if (curType == 4)
                {
                    ChangeWindow(sender, "ui_win_jiangli", null, true, () =>
                    {
                        (SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(JiangLiType.FindHouse);
                    });
                }
                else if (curType == 5)
                {
                    ChangeWindow(sender, "ui_win_jiangli", null, true, () =>
                    {
                        (SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(JiangLiType.PayDayGift);
                    });

                }
                else if (curType == 6)
                {
                    ChangeWindow(sender, "ui_win_jiangli", null, true, () =>
                    {
                        (SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(JiangLiType.FightReward);
                    });
                }
                else if (curType == 7)
                {
                    ChangeWindow(sender, "ui_win_jiangli", null, true, () =>
                    {
                        (SingletonBehaviour<UIController>.instance.uiManager as jiangliUIManager).OnJiangLiItemClick(JiangLiType.DailyPayGift);
                    });
                }
                else if (curType == 8)
                {
                    (SingletonBehaviour<UIController>.instance.uiManager as mainUIManager).OnmonthcardgiftClick(SingletonBehaviour<UIController>.instance.uiManager.gameObject);
                }
                else if (curType == 9)
                {
                    (SingletonBehaviour<UIController>.instance.uiManager as mainUIManager).OnRouletteClick(SingletonBehaviour<UIController>.instance.uiManager.gameObject);
                }
                else if (curType == 10)
                {
                    (SingletonBehaviour<UIController>.instance.uiManager as mainUIManager).OnaddgoldClick(SingletonBehaviour<UIController>.instance.uiManager.gameObject);
                }
            }

        
        });
    }

    //0 限时武将  1 首冲硬币  2 充值  3 免费寻将
    private bool ShowHuoDong{
        // Maps curType to whether the related activity is shown. Types 1, 2 and 10 always give
        // true, the others ask HttpWrapper, and values outside 0 to 10 give false.
        get{
            switch (curType)
            {
                case 0:
                    return SingletonBehaviour<HttpWrapper>.instance.ShowLimitWuJiangActivity;
                case 1:
                    return true;
                case 2:
                    return true;
                case 3:
                    return SingletonBehaviour<HttpWrapper>.instance.ShowPayGift();
                case 4:
                    return SingletonBehaviour<HttpWrapper>.instance.ShowLookForGift();
                case 5:
                    return SingletonBehaviour<HttpWrapper>.instance.ShowPayDayGift();
                case 6:
                    return SingletonBehaviour<HttpWrapper>.instance.ShowFightReward();
                case 7:
                    return SingletonBehaviour<HttpWrapper>.instance.ShowDailyPayGift();
                case 8:
                    return SingletonBehaviour<HttpWrapper>.instance.ShowMonthCardGift();
                case 9:
                    return SingletonBehaviour<HttpWrapper>.instance.ShowRouletteActivity;
                case 10: //天降金币楼销

                  return true;
                default:
                    return false;
            }
        }
    }


   

    /// <summary>
    /// Rebinds the background click to close every time the window is enabled.
    /// </summary>
    protected override void DoAfterEnable() {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }


    /// <summary>
    /// Cache group name that LoadValue passes to CacheAssets.
    /// </summary>
    protected override string groupName { get { return "showlimitwujiang"; } }
}
