/*
 * Shows a wujiang's three skills, one active and two auto, read from the wujiangskill and skill
 * tables, with one skill selected at a time and a grade the player can cycle. Selecting a skill or
 * a grade calls LevelBehaviour.GetGradeProperties with the name, skill id and grade, and grade
 * changes also arrive as GradeUp and GradeClear messages. loadValue runs as a coroutine and calls
 * onFinished only after a LevelLoaded message sets loaded. While active, the window listens for
 * AddPerson and DecreaseBlood to draw hit text and blood bars over soldiers; DeActive stops
 * listening and clears the HUDs, battle camera and level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LocalUtils;
using System;

public sealed class showskillUIManager : UIManager {

    /// <summary>
    /// Selection markers for the three skill tabs; selectSkill leaves exactly one of them active.
    /// </summary>
    private GameObject activeSkillSelected;

    private GameObject autoSkill1Selected;

    private GameObject autoSkill2Selected;

    /// <summary>
    /// Detail panels, switched on and off together with the matching selection marker.
    /// </summary>
    private GameObject activeSkillDetail;

    private GameObject autoSkill1Detail;

    private GameObject autoSkill2Detail;

    private UISprite activeSkillIcon;

    private UISprite activeSkillFrame;

    private UISprite autoSkill1Icon;

    private UISprite autoSkill1Frame;

    private UISprite autoSkill2Icon;

    private UISprite autoSkill2Frame;

    private UILabel activeSkillName;

    private UILabel activeSkillEffect;

    private UILabel activeSkillDetailName;

    private UILabel activeSkillDetailDesp;

    private UILabel activeSKillDetailEffect;

    private UILabel autoSkill1Name;

    private UILabel autoSkill1Effect;

    private UILabel autoSkill1DetailName;

    private UILabel autoSkill1DetailDesp;

    private UILabel autoSkill1DetailEffect;

    private UILabel autoSkill2Name;

    private UILabel autoSkill2Effect;

    private UILabel autoSkill2DetailName;

    private UILabel autoSkill2DetailDesp;

    private UILabel autoSkill2DetailEffect;

    /// <summary>
    /// Set from the optional second show parameter; when true, closing also triggers the login
    /// click on the main window.
    /// </summary>
    private bool isMainWindow = false;

    /// <summary>
    /// Row key for the wujiangskill table and the name sent to LevelBehaviour.
    /// </summary>
    private string wuJiangName = string.Empty;

    /// <summary>
    /// Polled by loadValue; loadValue clears it and LevelLoaded sets it.
    /// </summary>
    private bool loaded = false;

    /// <summary>
    /// Currently selected tab; the click handlers compare against it, so clicking the selected tab
    /// again does nothing.
    /// </summary>
    private SkillType curType = SkillType.Skill_Active;

    /// <summary>
    /// Camera that HUD texts and titles are created against; set in DoActive before the AddPerson
    /// subscription that uses it.
    /// </summary>
    private Camera battleCamera;

    /// <summary>
    /// Binds widgets by index, so container order must match. Objects are the three selected
    /// markers and then the three detail panels. Sprites are icon then frame for each skill. Labels
    /// are five per skill: name, effect, detail name, detail description, detail effect. The three
    /// level messages stay subscribed until OnDestroy, even while the window is inactive.
    /// </summary>
    protected override void InitOther(){
        List<GameObject> objs = GetComponent<GameObjectContainer>().pars;
        activeSkillSelected = objs[0];
        autoSkill1Selected = objs[1];
        autoSkill2Selected = objs[2];

        activeSkillDetail = objs[3];
        autoSkill1Detail = objs[4];
        autoSkill2Detail = objs[5];

        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        activeSkillIcon = sprites[0];
        activeSkillFrame = sprites[1];

        autoSkill1Icon = sprites[2];
        autoSkill1Frame = sprites[3];

        autoSkill2Icon = sprites[4];
        autoSkill2Frame = sprites[5];

        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        activeSkillName = labels[0];
        activeSkillEffect = labels[1];
        activeSkillDetailName = labels[2];
        activeSkillDetailDesp = labels[3];
        activeSKillDetailEffect = labels[4];

        autoSkill1Name = labels[5];
        autoSkill1Effect = labels[6];
        autoSkill1DetailName = labels[7];
        autoSkill1DetailDesp = labels[8];
        autoSkill1DetailEffect = labels[9];

        autoSkill2Name = labels[10];
        autoSkill2Effect = labels[11];
        autoSkill2DetailName = labels[12];
        autoSkill2DetailDesp = labels[13];
        autoSkill2DetailEffect = labels[14];

        hideTopWindow = true;


        MsgCenterT<int>.instance.Subscribe(LevelMsgType.LevelLoaded, LevelLoaded);

        MsgCenterT<int>.instance.Subscribe(LevelMsgType.GradeUp, GradeUp);

        MsgCenterT<int>.instance.Subscribe(LevelMsgType.GradeClear, GradeClear);
    }

    /// <summary>
    /// Current grade, counted from 0; ShowSkill displays it as nowGrade + 1.
    /// </summary>
    private int nowGrade = 0;

    /// <summary>
    /// Highest grade from LevelBehaviour; 0 hides the grade button and makes ShowSkill skip the
    /// grade label.
    /// </summary>
    private int maxGrade = 0;

    /// <summary>
    /// The message carries the new grade as a boxed int, and the current skill is shown again at
    /// that grade.
    /// </summary>
    private void GradeUp(object msg){
        nowGrade = (int)msg;

        ShowSkill(wuJiangName, nowSkillId, nowGrade);
    }

    /// <summary>
    /// Resets to grade 0 and shows the current skill again.
    /// </summary>
    private void GradeClear(object msg){

        nowGrade = 0;

        ShowSkill(wuJiangName, nowSkillId, nowGrade);

    }

    protected override string groupName { get { return "showskill"; } }

    /// <summary>
    /// pars[0] is the name; pars[1], if present, must be a boxed bool.
    /// </summary>
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        wuJiangName = (string)pars[0];

        if(pars.Length >1){
            isMainWindow = (bool)pars[1];
        }

        List<string> preloadAssets = new List<string>();

        AddAsset(preloadAssets, "ui_item_decreasebloodtext");
        AddAsset(preloadAssets, "ui_item_hudblood");


        ObjectCache cache = SingletonBehaviour<ObjectCache>.instance;
        

        // Warms up 30 blood bars and 50 hit texts once the two prefabs are cached. This runs
        // independently of loadValue, which is started right after without waiting for it.
        cache.CacheAssets(false, groupName, null, () =>{
            cache.WarmupGameObject("ui_item_hudblood", 30); 
            cache.WarmupGameObject("ui_item_decreasebloodtext", 50); 
        }, preloadAssets.ToArray());

        StartCoroutine(loadValue(onFinished));
       
    }

    /// <summary>
    /// The camera is fetched before subscribing, so AddPerson always has it.
    /// </summary>
    protected override void DoActive()
    {
        battleCamera = SingletonBehaviour<BattleCamera>.instance.gameObject.GetComponent<Camera>();

        MsgCenterT<int>.instance.Subscribe(LevelMsgType.AddPerson, AddPerson);

        MsgCenterT<int>.instance.Subscribe(LevelMsgType.DecreaseBlood, DecreaseBlood);
    }

    /// <summary>
    /// Unsubscribes first, then clears the HUD text and title managers, ends the battle camera and
    /// clears the level.
    /// </summary>
    protected override void DeActive(){
        MsgCenterT<int>.instance.Unsubscribe(LevelMsgType.AddPerson, AddPerson);
        MsgCenterT<int>.instance.Unsubscribe(LevelMsgType.DecreaseBlood, DecreaseBlood);
        SingletonBehaviour<HUDTextManager>.instance.Clear();
        SingletonBehaviour<HudTitleManager>.instance.Clear();
        SingletonBehaviour<BattleCamera>.instance.EndGame();
        SingletonBehaviour<LevelBehaviour>.instance.ClearLevel();
    }

    /// <summary>
    /// Resets the grade so the next show starts from 0; loadValue also resets it.
    /// </summary>
    protected override void DoDisable()
    {
        base.DoDisable();
        nowGrade = 0;
    }


    /// <summary>
    /// obj must be a Soldier. Every soldier gets a hit-text anchor 0.3 above its height. Only
    /// soldiers with needShowHP also get a blood bar, built from maxHP, camp type as int and
    /// current hp.
    /// </summary>
    protected void AddPerson(object obj)
    {
        Soldier soldier = (Soldier)obj;
        SingletonBehaviour<HUDTextManager>.instance.CreateHudText(
    battleCamera,
    soldier.gameObject,
    "ui_item_decreasebloodtext",
    soldier.height + 0.3f,
    16);

        if (soldier.needShowHP)
        {
            //给武将血条
                   SingletonBehaviour<HudTitleManager>.instance.CreateHudTitle(
        battleCamera,
        soldier.gameObject,
        "ui_item_hudblood",
        new object[] { soldier.maxHP, (int)soldier.campType, soldier.hp },
        soldier.height + 0.3f, typeof(HudBloodTitle));
        }
 
    }


    /// <summary>
    /// obj is an object array holding the soldier at index 0 and the damage as a boxed int at index
    /// 2; index 1 is not read here. The blood bar is updated only for needShowHP soldiers, the same
    /// ones AddPerson gave one.
    /// </summary>
    protected void DecreaseBlood(object obj)
    {
        Soldier soldier = (Soldier)((object[])obj)[0];

        int hurt = (int)((object[])obj)[2];

        if (soldier.needShowHP)
        {
            SingletonBehaviour<HudTitleManager>.instance.UpdateValue(soldier.gameObject,
 new object[] { hurt });
        }
    }

   

    /// <summary>
    /// Activates the marker and detail panel of the chosen tab and deactivates the other two. Any
    /// type other than Skill_Active and Skill_Auto1 falls into the Auto2 branch. activeSelf is
    /// checked before each SetActive, so objects already in the wanted state are left alone.
    /// </summary>
    private void selectSkill(SkillType skillType){
        if(skillType == SkillType.Skill_Active){
            if(autoSkill1Selected.activeSelf){
                autoSkill1Selected.SetActive(false);
            }
            if(autoSkill1Detail.activeSelf){
                autoSkill1Detail.SetActive(false);
            }


            if(autoSkill2Selected.activeSelf){
                autoSkill2Selected.SetActive(false);               
            }

            if(autoSkill2Detail.activeSelf){
                autoSkill2Detail.SetActive(false);

            }

            if(!activeSkillSelected.activeSelf){
                activeSkillSelected.SetActive(true);
            }

            if(!activeSkillDetail.activeSelf){
                activeSkillDetail.SetActive(true);
            }

        }else if(skillType == SkillType.Skill_Auto1){
            if(!autoSkill1Selected.activeSelf){
                autoSkill1Selected.SetActive(true);
            }
            if(!autoSkill1Detail.activeSelf){
                autoSkill1Detail.SetActive(true);
            }


            if(autoSkill2Selected.activeSelf){
                autoSkill2Selected.SetActive(false);               
            }

            if(autoSkill2Detail.activeSelf){
                autoSkill2Detail.SetActive(false);

            }

            if(activeSkillSelected.activeSelf){
                activeSkillSelected.SetActive(false);
            }
            if(activeSkillDetail.activeSelf){
                activeSkillDetail.SetActive(false);
            }
        }else{
            if (autoSkill1Selected.activeSelf) {
                autoSkill1Selected.SetActive(false);
            }
            if (autoSkill1Detail.activeSelf) {
                autoSkill1Detail.SetActive(false);
            }

            if (!autoSkill2Selected.activeSelf) {
                autoSkill2Selected.SetActive(true);
            }

            if (!autoSkill2Detail.activeSelf) {
                autoSkill2Detail.SetActive(true);

            }

            if (activeSkillSelected.activeSelf) {
                activeSkillSelected.SetActive(false);
            }
            if (activeSkillDetail.activeSelf) {
                activeSkillDetail.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills one skill's widgets from the skill table row keyed by skillName. The title goes to
    /// both name labels, the effect to both effect labels, and desp1 only to the detail
    /// description.
    /// </summary>
    private void loadSkill(
        string skillName, 
        UISprite icon, 
        UISprite frame, 
        UILabel nameLabel, 
        UILabel effctLabel,
        UILabel detailNameLabel,
        UILabel detailDespLabel,
        UILabel detailEffectLabel
    ){
        AtlasHelper.BindSkillSprite(icon, skillName, true);
        StarHelper.BindItemFrame(frame, 5, true);

        IResTable skillTbl = ResTableContainer.GetTable("skill");
        // Values come back in column order: 0 title, 1 desp1, 2 effect.
        string[] vals = skillTbl.GetRow(skillName, "title", "desp1", "effect");
        nameLabel.text = vals[0];
        effctLabel.text = vals[2];

        detailNameLabel.text = vals[0];
        detailDespLabel.text = vals[1];
        detailEffectLabel.text = vals[2];
    }

    /// <summary>
    /// Reads the wujiang's three skill names and fills each tab. It then selects the active tab,
    /// resets grade and skill id to 0, and waits for the level.
    /// </summary>
    IEnumerator loadValue(Action onFinished)
    {
        IResTable skillTbl = ResTableContainer.GetTable(WuJiangSkillTbl.tblName);
        // vals follows column order: 0 active, 1 auto1, 2 auto2.
        string[] vals = skillTbl.GetRow(wuJiangName,
                                              WuJiangSkillTbl.activeSkill,
                                              WuJiangSkillTbl.autoSkill1,
                                              WuJiangSkillTbl.autoSkill2);


        loadSkill(vals[0], activeSkillIcon, activeSkillFrame, activeSkillName, activeSkillEffect, activeSkillDetailName, activeSkillDetailDesp, activeSKillDetailEffect);
        loadSkill(vals[1], autoSkill1Icon, autoSkill1Frame, autoSkill1Name, autoSkill1Effect, autoSkill1DetailName, autoSkill1DetailDesp, autoSkill1DetailEffect);
        loadSkill(vals[2], autoSkill2Icon, autoSkill2Frame, autoSkill2Name, autoSkill2Effect, autoSkill2DetailName, autoSkill2DetailDesp, autoSkill2DetailEffect);
        selectSkill(SkillType.Skill_Active);
        // Cleared before the level request below, so the wait only ends on a LevelLoaded that
        // arrives after this point.
        loaded = false;

        maxGrade = SingletonBehaviour<LevelBehaviour>.instance.GetMaxGrade(wuJiangName);
        nowGrade = 0;

        nowSkillId = 0;

        var gradeBtn = LocalUtils.Utils.Find(transform, "GradeBtn");

        // With no grades the button is hidden; gradeLabel is still searched for, but ShowSkill
        // does not touch it.
        if (maxGrade == 0)
        {
            LocalUtils.Utils.SetActive(gradeBtn.gameObject, false);
        }

        gradeLabel = null;

        // The delegate stores each visited transform's UILabel in gradeLabel and returns true once
        // one is found, so gradeLabel ends null if no label turns up.
        LocalUtils.Utils.Traverse(gradeBtn, delegate(Transform trans)
        {
            gradeLabel = trans.GetComponent<UILabel>();
            if (gradeLabel != null)
            {
                return true;
            }
            return false;
        });


        // Requests skill 0 at grade 0.
        SingletonBehaviour<LevelBehaviour>.instance.GetGradeProperties(wuJiangName, 0, nowGrade);
        // Yields one frame at a time; if LevelLoaded never arrives, onFinished is never called.
        while (!loaded)
        {
            yield return null;
        }

        if (onFinished != null)
        {
            onFinished();
        }
    }


    /// <summary>
    /// After returning, if the window was opened as the main window, casts the now current window
    /// to mainUIManager and calls its login click.
    /// </summary>
    private void OnCloseBtnClick(GameObject sender){
        ReturnBack(gameObject ,() =>
        {
            if(isMainWindow){
                mainUIManager mUIManager = SingletonBehaviour<UIController>.instance.uiManager as mainUIManager;
                mUIManager.OnLoginClick(mUIManager.gameObject);
            }
        });
    }

    private UILabel gradeLabel;

    /// <summary>
    /// The parameters shadow the fields of the same names. With grades, the label shows the
    /// localized show_grade format with nowGrade + 1, so grade 0 reads as 1.
    /// </summary>
    private void ShowSkill(string wuJiangName, int nowSkillId, int nowGrade)
    {

        if (maxGrade > 0)
        {
            gradeLabel.text = string.Format(LocalizationWrapper.getLocalStr("show_grade"), nowGrade + 1);
        }

        SingletonBehaviour<LevelBehaviour>.instance.GetGradeProperties(wuJiangName,nowSkillId, nowGrade);
 
    }

    /// <summary>
    /// Cycles through maxGrade + 1 grades: with maxGrade 2, clicks starting from 0 give 1, 2, 0, 1.
    /// </summary>
    public void OnGradeBtnClick(GameObject sender)
    {
        if (nowGrade < maxGrade)
        {
            nowGrade++;
        }
        else
        {
            nowGrade = 0;
        }

        ShowSkill(wuJiangName, nowSkillId, nowGrade);

    }

    /// <summary>
    /// Maps the type to its wujiangskill column, using autoskill2 for anything not active or auto1.
    /// It reads the skill name and returns that skill's title through ResTableFullNameWrapper.
    /// </summary>
    private string skillName(
        string wuJiangName,
        SkillType skillType
        ){

        IResTable wuJiangSkillTbl = ResTableContainer.GetTable(WuJiangSkillTbl.tblName);
        string skilltype = string.Empty;
        if (skillType == SkillType.Skill_Active)
        {
            skilltype = WuJiangSkillTbl.activeSkill;
        }
        else if(skillType == SkillType.Skill_Auto1){
            skilltype = WuJiangSkillTbl.autoSkill1;
        }else{
            skilltype = WuJiangSkillTbl.autoSkill2;
        }

        string skillName = wuJiangSkillTbl.Get(wuJiangName,skilltype);

        return ResTableFullNameWrapper.GetItem("skill", skillName, "title");
    }

    /// <summary>
    /// Id of the selected tab: 0 active, 1 auto1, 2 auto2. GradeUp, GradeClear and the grade button
    /// pass it on.
    /// </summary>
    private int nowSkillId = 0;

    /// <summary>
    /// ShowSkill gets the id as a literal, so setting nowSkillId after it does not change this
    /// call.
    /// </summary>
    private void OnActiveSkillClick(GameObject sender){
        if(curType != SkillType.Skill_Active){
            curType = SkillType.Skill_Active;
            selectSkill(curType);
            ShowSkill(wuJiangName, 0, nowGrade);

            nowSkillId = 0;
        }
    }

    private void OnAutoSkill1Click(GameObject sender){
        if(curType != SkillType.Skill_Auto1){
            curType = SkillType.Skill_Auto1;
            selectSkill(curType);
            ShowSkill(wuJiangName, 1, nowGrade);
            nowSkillId = 1;
        }
    }

    private void OnAutoSkill2Click(GameObject sender){
        if(curType != SkillType.Skill_Auto2){
            curType = SkillType.Skill_Auto2;
            selectSkill(curType);
            ShowSkill(wuJiangName, 2, nowGrade);
            nowSkillId = 2;
        }
    }

    /// <summary>
    /// Removes the three subscriptions made in InitOther.
    /// </summary>
    void OnDestroy()
    {
        MsgCenterT<int>.instance.Unsubscribe(LevelMsgType.LevelLoaded, LevelLoaded);

        MsgCenterT<int>.instance.Unsubscribe(LevelMsgType.GradeUp, GradeUp);

        MsgCenterT<int>.instance.Unsubscribe(LevelMsgType.GradeClear, GradeClear);
    }

    /// <summary>
    /// obj must be an object array with a non-null Action at index 1; it is invoked after loaded is
    /// set and the battle camera is disabled.
    /// </summary>
    private void LevelLoaded(object obj)
    {
        loaded = true;
        SingletonBehaviour<BattleCamera>.instance.SetCameraEnabled(false);
        Action endCallBack = (Action)((object[])obj)[1];
        endCallBack();
    }
}
