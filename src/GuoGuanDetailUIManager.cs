/*
 * Shows the current stage of a pass-through challenge: a title from the "guoguanzhanjiang" table,
 * up to four reward slots, and up to five enemy slots. DoInitShow stores a fight callback and the
 * stage info, then binds. The reset button asks for confirmation, asks the server to reset, and
 * rebinds with the returned info. The challenge button opens the formation window and forwards the
 * fight callback. A background click closes the window.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public sealed class GuoGuanDetailUIManager : UIManager
{
    UILabel title;
    List<GuoGuanRewardItem> rewards;
    List<GuoGuanEnemyInfo> enemies;
    GuoGuanInfo info;
    Action<object[]> onFight;

    /// <summary>
    /// pars[0] to pars[3] become reward slots and pars[4] to pars[8] become enemy slots, so at
    /// least nine entries are needed.
    /// </summary>
    protected override void InitOther()
    {
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        title = labels[0];

        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        rewards = new List<GuoGuanRewardItem>();
        for (int i = 0; i < 4; ++i)
        {
            var item = pars[i].AddComponent<GuoGuanRewardItem>();
            rewards.Add(item);
        }

        enemies = new List<GuoGuanEnemyInfo>();
        for (int i = 4; i < 9; ++i)
        {
            var item = pars[i].AddComponent<GuoGuanEnemyInfo>();
            enemies.Add(item);
        }
        ShowShadow = true;
        hideTopWindow = true;
    }

    /// <summary>
    /// Returns null when no stage in the list matches info.current.
    /// </summary>
    GuoGuanGuanQiaInfo checkCurrentGuanQia()
    {
        for (int i = 0; i < info.guanQias.Count; ++i)
        {
            if (info.guanQias[i].GuanQia == info.current)
                return info.guanQias[i];
        }
        return null;
    }

    /// <summary>
    /// Requires info.current to match a stage, because guoguan is dereferenced without a check.
    /// </summary>
    void BindValue()
    {
        IResTable tableGuoGuan = ResTableContainer.jgv("guoguanzhanjiang");

        title.text = tableGuoGuan.Get(info.current.ToString(), "title");

        GuoGuanGuanQiaInfo guoguan = checkCurrentGuanQia();
        for (int i = 0; i < rewards.Count; ++i)
        {
            if (i < guoguan.drops.Count)
            {
                rewards[i].BindValue(guoguan.drops[i]);
            }
            else
            {
                // Slots beyond the stage's drop or enemy count receive null, so each slot can
                // clear itself.
                rewards[i].BindValue(null);
            }
        }

        for (int i = 0; i < enemies.Count; ++i)
        {
            if (i < guoguan.enemies.Count)
            {
                enemies[i].BindValue(guoguan.enemies[i]);
            }
            else
            {
                enemies[i].BindValue(null);
            }
        }
    }

    /// <summary>
    /// pars[0] is the fight callback and pars[1] the GuoGuanInfo. onFinished is called right after
    /// binding.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        onFight = (Action<object[]>)pars[0];
        info = (GuoGuanInfo)pars[1];
        BindValue();
        onFinished();
    }

    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(gameObject, null);
    }

    /// <summary>
    /// Each time the window is enabled, a click on the shadow is bound to close it.
    /// </summary>
    protected override void DoAfterEnable()
    {
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    /// <summary>
    /// The server reset runs only after the user confirms. Its response replaces info and rebinds
    /// the whole view.
    /// </summary>
    void OnResetClick(GameObject sender)
    {
        Localization loc = Localization.instance;
        ShowAlertView(loc.Get("Hint"), loc.Get("GuoGuan_resetHint"), loc.Get("cancel"), null, loc.Get("sure"),
              () =>
              {
                  SingletonBehaviour<HttpWrapper>.instance.ResetGuoGuan((GuoGuanInfo resp) =>
                  {
                      info = resp;
                      BindValue();
                  });
              }, false);
    }

    void OnTiaoZhanClick(GameObject sender)
    {
        // Passes the stored fight callback and the value 2 on to the formation window.
        ShowWindow(gameObject, "ui_win_GuoGuanFormation", new object[] { onFight, 2 }, true, null);
    }
}
