/*
 * Fills one row of the rob record list from a RobRecord: the win or loss sprite and panel, the
 * loss amounts, the opponent's name and level, a localized description and a revenge button. The
 * row's click wrapper and revengeObj are that same button.
 */
using UnityEngine;

public sealed class HuBaoRobRecordItem : ListItemBase<RobRecord> 
{
    public UISprite battleResult;
    public UILabel nickName;
    public UILabel level;
    public UILabel desp;
    public GameObject winObj;
    public GameObject loseObj;
    public UILabel val;
    public UISprite valIcon;
    public UILabel gold;
    public GameObject revengeObj;

    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;

        this.battleResult = sprites[0];
        this.nickName = labels[0];
        this.level = labels[1];
        this.desp = labels[2];
        this.winObj = pars[0];
        this.loseObj = pars[1];
        this.val = labels[3];
        this.valIcon = sprites[1];
        this.gold = labels[4];
        // onBtnClick and revengeObj both come from the first click wrapper, so the click handler
        // and the button hidden after revenge are one object.
        this.onBtnClick = onClickWrappers[0];
        this.revengeObj = onClickWrappers[0].gameObject;
    }

    protected override void DoBindValue(RobRecord record)
    {
        if(record.isWin)
        {
            battleResult.spriteName = "ui_com_hubao_icon_sheng01";
            winObj.SetActive(true);
            loseObj.SetActive(false);     
        }
        else
        {
            battleResult.spriteName = "ui_com_hubao_icon_bai01";
            winObj.SetActive(false);
            loseObj.SetActive(true);
            // Gold, value and the value icon are written only for a lost fight.
            gold.text = record.gold.ToString();
            val.text = record.val.ToString();
            valIcon.spriteName = HuBaoTbl.GetIcon(record.type);
            valIcon.MakePixelPerfect();
        }
        battleResult.MakePixelPerfect();
        nickName.text = record.nickName;
        level.text = StarHelper.LevelFormat(record.level);
        var item = ResTableFullNameWrapper.GetItem("hubao", HuBaoTbl.GetKey(record.type, record.grade), "name");
        desp.text = string.Format(Localization.instance.Get("hubaorobdesp"), record.time, item);

        // The revenge button is hidden once the record has been revenged.
        revengeObj.SetActive(!record.revenged);
    }
}
