/*
 * Shows one legion-war fight record in a window. InitOther sets the window animations and shadow,
 * then gathers labels, sprites, five friendly and five enemy wuJiang slots, and two VIP objects by
 * container index. DoInitShow takes the record from its first argument and reports ready.
 * Bindrecordue then fills names, levels, heads, the win/loss sprite and each side's wuJiang slots.
 * A click on the background shadow closes the window.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class LegionwarRecordDetailUIManager : UIManager
{
    public GameObject friendVipObj, enemyVipObj;
    public UILabel friendNameLbl, friendLevelLbl, enemyNameLbl, enemyLevelLbl;
    public UISprite friendIcon, enemyIcon,friendVipLevelIcon,enemyVipLevelIcon,isWinIcon;
    public List<LegionWarBattleWuJiangProp> wuJiangs, enemyWuJiangs;
    LegionWarFightRecord record;
    
    protected override void InitOther()
    {
        
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        {
            var labels= GetComponent<UILabelContainer>().labels;
            var sprites = GetComponent<UISpriteContainer>().sprites;
            friendNameLbl = labels[0];
            friendLevelLbl = labels[1];
            enemyNameLbl = labels[2];
            enemyLevelLbl = labels[3];

            friendIcon = sprites[0];
            friendVipLevelIcon = sprites[1];
            enemyIcon = sprites[2];
            enemyVipLevelIcon = sprites[3];

            isWinIcon = sprites[4];
            }
        // Container objects 0 to 4 become the friendly slots and 5 to 9 the enemy slots, each
        // gaining a LegionWarBattleWuJiangProp; objects 10 and 11 are the VIP markers.
        wuJiangs = new List<LegionWarBattleWuJiangProp>
        {
                
                pars[0].AddComponent<LegionWarBattleWuJiangProp>(),
                pars[1].AddComponent<LegionWarBattleWuJiangProp>(),
                pars[2].AddComponent<LegionWarBattleWuJiangProp>(),
                pars[3].AddComponent<LegionWarBattleWuJiangProp>(),
                pars[4].AddComponent<LegionWarBattleWuJiangProp>(),
        };
       enemyWuJiangs = new List<LegionWarBattleWuJiangProp>
       {
               pars[5].AddComponent<LegionWarBattleWuJiangProp>(),
               pars[6].AddComponent<LegionWarBattleWuJiangProp>(),
               pars[7].AddComponent<LegionWarBattleWuJiangProp>(),
               pars[8].AddComponent<LegionWarBattleWuJiangProp>(),
               pars[9].AddComponent<LegionWarBattleWuJiangProp>(),
       };

        friendVipObj = pars[10];
        enemyVipObj = pars[11];

    }
    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        //pars:0 legionwarfightrecord
        record = pars[0] as LegionWarFightRecord;
        // The finish callback runs before the record is bound to the widgets.
        if (onFinished != null)
        {
            onFinished();
        }
        Bindrecordue();
    }

    void Bindrecordue()
    {
        Localization loc = Localization.instance;
        // Both VIP markers are hidden on every bind.
        friendVipObj.SetActive(false);
        enemyVipObj.SetActive(false);

        friendNameLbl.text = record.player.nickName;
        friendLevelLbl.text = record.player.level.ToString();
        enemyNameLbl.text = record.enemy.nickName;
        enemyLevelLbl.text = record.enemy.level.ToString();

        
        AtlasHelper.BindDropSprite(friendIcon, record.player.headTexture, true);
        AtlasHelper.BindDropSprite(enemyIcon, record.enemy.headTexture, true);

        // A false isWin selects the loss sprite; true selects the win sprite.
        isWinIcon.spriteName = (!(record.isWin)) ? "ui_com_hubao_icon_bai01" : "ui_com_hubao_icon_sheng01";

        // Each of the record's wuJiangs binds to the slot at the same index, so each side's list
        // must hold at most five entries.
        for (int i = 0; i < record.player.wuJiangs.Count; i++)
        {
            wuJiangs[i].BindValue(record.player.wuJiangs[i], true);
        }

        for (int i = 0; i < record.enemy.wuJiangs.Count; i++)
        {
            enemyWuJiangs[i].BindValue(record.enemy.wuJiangs[i], true);

        }
    }


    protected override void DoAfterEnable()
    {
        // Binding on every enable routes background clicks through OnCloseBtnClick to ReturnBack.
        SingletonBehaviour<Shadow>.instance.BindBackgroundClickAction(OnCloseBtnClick);
    }

    void OnCloseBtnClick(GameObject sender)
    {
        ReturnBack(sender, null);
    }
}
