/*
 * Drives one research option panel: a count title, a cost label and two buttons. Both buttons look
 * enabled only if the player can afford the cost and the tech can still be raised.
 * GetIsMoneyEnough picks the resource by researchType, and setTenBtnEnable restyles the second
 * button directly while the first goes through ButtonHelper.
 */
using UnityEngine;

public sealed class LegionTechResearch : MonoBehaviour
{
    public UILabel needVal;
    public UILabel title;
    public UILabel title1;
    public GameObject btn;
    public GameObject tenbtn;
    private void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var pars = GetComponent<GameObjectContainer>().pars;
        needVal = labels[0];
        title = labels[1];
        btn = pars[0];
        tenbtn = pars[1];
        title1 = labels[2];
    }

    public void BindValue(LegionResearch research, LegionTech tech, int legionLevel)
    {
        var localization = Localization.instance;
        var str = localization.Get("legiontech_researchbtn_" + research.researchType);
        // When totalCount is -1, the title shows how many item_xiaohao_lingpaiyanjiu the player
        // holds (0 if none) instead of leaveCount. Type 2 always shows "+" in title1.
        if (research.totalCount == -1)
        {
            var item = HttpWrapper.instance.GetPackageItem("item_xiaohao_lingpaiyanjiu");
            var c = item == null ? 0 : item.count;
            title.text = string.Format(str, c);
            title1.text = "X" + c;
            if (research.researchType == 2)
            {
                title1.text = "+";
            }
        }
        else
        {
            title.text = string.Format(str, research.leaveCount);
            title1.text = "X" + research.leaveCount;
            if (research.researchType == 2)
            {
                title1.text = "+";
            }
        }

        needVal.text = research.needVal.ToString();

        var isMoneyEnough = GetIsMoneyEnough(research);
        // Every condition must hold: affordable, leaveCount above 0, legion level at least
        // needLegionLevel, and tech level below both currentLegionMaxTechLevel and maxLevel. For
        // example, type 1 costing 100 with 80 gold disables both buttons.
        ButtonHelper.SetButtonEnabledOrange(btn, (isMoneyEnough && research.leaveCount > 0) && legionLevel >= tech.needLegionLevel && tech.level < tech.currentLegionMaxTechLevel && tech.level < tech.maxLevel, true);
        setTenBtnEnable(tenbtn, (isMoneyEnough && research.leaveCount > 0) && legionLevel >= tech.needLegionLevel && tech.level < tech.currentLegionMaxTechLevel && tech.level < tech.maxLevel);
    }
    /// <summary>
    /// Type 0 compares PlayerInfo.jt, type 1 compares gold, and type 2 compares the held count of
    /// the research item. A missing item or any other type yields false.
    /// </summary>
    public static bool GetIsMoneyEnough(LegionResearch research)
    {
        if (research.researchType == 0)
            return HttpWrapper.instance.PlayerInfo.jt >= research.needVal;
        if (research.researchType == 1)
            return HttpWrapper.instance.PlayerInfo.gold >= research.needVal;
        if (research.researchType == 2)
        {
            var item = HttpWrapper.instance.GetPackageItem("item_xiaohao_lingpaiyanjiu");
            if (item == null)
                return false;
            return item.count >= research.needVal;
        }
        return false;
    }

    private void setTenBtnEnable(GameObject btn, bool isenable)
    {
        var enableBtn = "ui_com_tishi3";
        var disableBtn = "ui_com_moshui3";

        var textColorEnable = new Color(31f / 255f, 60f / 255f, 59f / 255f);
        var textColorDisable = new Color(172f / 255f, 227f / 255f, 185f / 255f);

        // The true argument includes inactive children, and only the first sprite and first label
        // found are changed.
        var sps = btn.GetComponentsInChildren<UISprite>(true);
        if (sps.Length > 0)
        {
            sps[0].spriteName = isenable ? enableBtn : disableBtn;
        }
        var labels = btn.GetComponentsInChildren<UILabel>(true);
        if (labels.Length > 0)
        {
            labels[0].color = isenable ? textColorEnable : textColorDisable;
        }
    }

}
