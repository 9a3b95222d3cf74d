/*
 * Draws one stage of a wuJiang's liezhuan list. DoBindValue looks up the stage's logo and name
 * using a key built from the wuJiang and stage id. It decides whether the stage is open from the
 * player's level and the previous stage, then sets the challenge/reset button, the sweep button
 * and the stars. SetButtonActive toggles a button's collider and swaps its sprite between the
 * enabled and disabled names.
 */
using UnityEngine;

public sealed class LieZhuanGuanQiaItem : ListItemBase<LieZhuanXiaoGuan>
{
    private UISprite icon;
    private UILabel title, leaveCount, totalCount, btnTitle, unlockLevel;
    private GameObject countRoot, tiaozhanBtn, saodangBtn;
    private GameObject star1, star2, star3;

    private void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var pars = GetComponent<GameObjectContainer>().pars;
        var onClicks=GetComponent<OnClickContainer>().onClickWrappers;
        onBtnClick = onClicks[0];
        onDetailClick = onClicks[1];
        title = labels[0];
        leaveCount=labels[1];
        totalCount=labels[2];
        btnTitle=labels[3];
        unlockLevel = labels[4];
        icon = sprites[0];
        countRoot=pars[0];
        tiaozhanBtn=pars[1];
        saodangBtn=pars[2];
        star1=pars[3];
        star2 = pars[4];
        star3 = pars[5];
    }

    protected override void DoBindValue(LieZhuanXiaoGuan val)
    {
        var key = PVEHelper.GetLieZhuanKey(val.wuJiang, val.xiaoguanId);
        icon.spriteName = ResTableFullNameWrapper.GetItem("pve_liezhuan", key, "logo");
        title.text = ResTableFullNameWrapper.GetItem("pve_liezhuan", key, "name");
        var loc = Localization.instance;
        var httpWrapper = SingletonBehaviour<HttpWrapper>.instance;
        var player = httpWrapper.PlayerInfo;
        // The previous stage is looked up as xiaoguanId - 1; when it is not found, only the level
        // requirement decides whether the stage is open.
        var lastXiaoGuan = httpWrapper.FindLieZhuanXiaoGuan(val.wuJiang, val.xiaoguanId - 1);
        var btnEnable = true;
        if (player.Level >= val.unlockLevel && (lastXiaoGuan == null || lastXiaoGuan.isPassed))
        {
            countRoot.SetActive(true);
            unlockLevel.gameObject.SetActive(false);

            leaveCount.text = val.leaveCount.ToString();
            totalCount.text = val.totalCount.ToString();
            // With attempts left the button challenges. At zero it becomes reset, enabled only
            // while buyCount is below the VIP limit, for example 1 bought against a limit of 2.
            if (val.leaveCount > 0)
            {
                btnTitle.text = loc.Get("tiaozhan");
            }
            else
            {
                btnTitle.text = loc.Get("reset");
                btnEnable = val.buyCount < httpWrapper.SysInfo.CurrentVIPBuyCount.liezhuanGuanQiaCount;
            }
        }
        else
        {
            countRoot.SetActive(false);
            unlockLevel.gameObject.SetActive(true);
            unlockLevel.text = string.Format(loc.Get("unlockLevel"), val.unlockLevel);
            btnTitle.text = loc.Get("tiaozhan");
            btnEnable = false;
        }
        SetButtonActive(tiaozhanBtn, btnEnable, "ui_com_anniu1", "ui_com_anniu8");
        // Sweeping needs the unlock level, at least one attempt left and at least three stars.
        var saodangEnable = player.Level >= val.unlockLevel && val.leaveCount > 0 && val.star >=3;
        SetButtonActive(saodangBtn, saodangEnable, "ui_com_anniu12", "ui_com_anniu8");

        // Stars show only on passed stages, one per star earned, up to three.
        star1.SetActive(val.isPassed && val.star >= 1);
        star2.SetActive(val.isPassed && val.star >= 2);
        star3.SetActive(val.isPassed && val.star >= 3);
    }

    private void SetButtonActive(GameObject button, bool enable, string enabledSprite, string disableSprite)
    {
        var boxCollider = button.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            boxCollider.enabled = enable;
        }
        // The sprite is set on the first UISprite found, including inactive children; the button
        // must own at least one, or indexing throws.
        var sprite = button.GetComponentsInChildren<UISprite>(true)[0];
        sprite.spriteName = enable ? enabledSprite : disableSprite;
    }
}
