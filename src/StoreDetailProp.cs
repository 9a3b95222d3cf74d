/*
 * Fills the store's item detail popup for one StoreItem: item art, name, owned count, description,
 * total and unit price, and a currency icon. BindValue chooses one of four layouts by itemId
 * prefix: fight souls, hero souls, chips, and other items. The chip branch fetches its owned count
 * from the server asynchronously, while the other branches read cached data. Awake must run first,
 * because it binds every widget by index from the container components. The protobuf pair carries
 * the chip count request and reply.
 */
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf;

/// <summary>
/// Body of the "checkHorseSoulCount" request; only horseName is sent.
/// </summary>
[ProtoContract]
public sealed class HorseSoulCountReq
{
    [ProtoMember(1, IsRequired = true)]
    public string horseName;
}

[ProtoContract]
public sealed class HorseSoulCountResp
{
    [ProtoMember(1, IsRequired = true)]
    public int count;
}

public sealed class StoreDetailProp : MonoBehaviour
{
    public GameObject itemObj;
    public UILabel nameL;
    public UILabel haveCount;
    public UILabel desc;
    public UILabel price;
    public UISprite priceIcon;
    public UILabel buyCount;
    private UILabel buyPrice;
    private UISprite buyPriceIcon;
    public List<SummonSkillProp> skillProps;
	public GameObject contentObj, skillObj, closeObj;
    public GameObject fightSoulObj;
    void Awake()
    {
        // Widgets are read by fixed index. contentObj, skillObj, closeObj and the three skill
        // props are assigned only when pars has more than one entry, and each of pars[4] to
        // pars[6] gets a new SummonSkillProp.
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        itemObj = pars[0];
        nameL = labels[0];
        haveCount = labels[1];
        desc = labels[2];
        price = labels[3];
        priceIcon = sprites[0];
        buyCount = labels[4];
        buyPrice = labels[5];
        buyPriceIcon = sprites[1];
        skillProps = new List<SummonSkillProp>();
        if (pars.Count > 1)
        {
            contentObj = pars[1];
            skillObj = pars[2];
            closeObj = pars[3];
            skillProps.Add(pars[4].AddComponent<SummonSkillProp>());
            skillProps.Add(pars[5].AddComponent<SummonSkillProp>());
            skillProps.Add(pars[6].AddComponent<SummonSkillProp>());
        }
        fightSoulObj = pars[7];
    }
    public void BindValue(StoreItem item)
    {
        Localization local = Localization.instance;
        int iHaveCount = 0;
        if (item.itemId.StartsWith("fightsoul_"))
        {
            // Fight souls show their own frame and effect instead of the item icon, and the skill
            // column stays hidden.
            itemObj.SetActive(false);
            fightSoulObj.SetActive(true);
            UISprite frame = fightSoulObj.transform.GetChild(0).GetComponent<UISprite>();
            UI3DFX fx = fightSoulObj.transform.GetChild(1).GetComponent<UI3DFX>();
            // Id and level are single digits at fixed positions: the third-to-last and last
            // characters. An id ending in "4_2" gives id 4 and level 2; a non-digit in either spot
            // makes int.Parse throw.
            int fightSoulId = int.Parse(item.itemId.Substring(item.itemId.Length - 3, 1));
            int fightSoulLevel = int.Parse(item.itemId.Substring(item.itemId.Length - 1, 1));
            frame.spriteName = FightSoulHelper.fightSoulFrameSpriteName(fightSoulLevel);
            FightSoulHelper.PlayFightSoulFX(fx, fightSoulId, fightSoulLevel);
            nameL.text = local.Get("fightsoul_" + fightSoulId);
            string fightSoulKey = FightSoulTbl.GetKey(fightSoulId, fightSoulLevel);
            // The description has three parts: the formatted addVal bonus, a localized title, and
            // eatAddVal. Both values come from the fightsoul table by the id-and-level key.
            desc.text = string.Format(local.Get("storefightsouldesp")
                , string.Format(local.Get("fightSoulVal_" + fightSoulId), ResTableFullNameWrapper.GetItem("fightsoul", fightSoulKey, "addVal"))
                , local.Get("fightSoulValTitle_" + fightSoulId), ResTableFullNameWrapper.GetItem("fightsoul", fightSoulKey, "eatAddVal"));

            iHaveCount = HttpWrapper.instance.FightSoulCount(fightSoulId, fightSoulLevel);
            haveCount.text = string.Format(Localization.instance.Get("storehavecount"), iHaveCount);
            SetPositionX(contentObj, 0.0f);
            skillObj.SetActive(false);
        }
        else
        {
            itemObj.SetActive(true);
            fightSoulObj.SetActive(false);
            UISprite icon, frame;
            GameObject countObj;
            icon = itemObj.transform.GetChild(0).GetComponent<UISprite>();
            frame = itemObj.transform.GetChild(1).GetComponent<UISprite>();
            countObj = itemObj.transform.GetChild(2).gameObject;

            int frameColor = DropHelper.DropColor(item.itemId);
            if (item.itemId.StartsWith("soul_"))
            {
                //  武将碎片
				StarHelper.BindHeadFrame(frame, 0, true);
				frame.transform.localPosition = new Vector3(0.0f, -4.0f, 0.0f);
                countObj.SetActive(true);
                // The text after "soul_" is the hero name. A hero missing from the player's list
                // counts as 0 owned.
                string wuJiangName = item.itemId.Substring("soul_".Length);
                WuJiangBase wuJiangBase = HttpWrapper.instance.GetWuJiang(wuJiangName);
                iHaveCount = wuJiangBase != null ? wuJiangBase.soulCount : 0;
                haveCount.text = string.Format(Localization.instance.Get("storehavecount"), iHaveCount);

                // Skill keys are the hero name from its ninth character onward plus 0, 1 or 2. The
                // Count check skips props that Awake did not create.
                string skcond = wuJiangName.Substring(8);
                for (int i = 0; i < 3; i++)
                {
                    if (i < skillProps.Count)
                    {
                        skillProps[i].BindValue(skcond + i, 77);
                    }
                }
				// Hero souls shift the content right to make room for the skill column.
				SetPositionX(contentObj, 30.0f);
				SetPositionX(skillObj, -230.0f);
				skillObj.SetActive(true);
            }
            else
            {
                if (item.itemId.StartsWith("chip_"))
                {
                    StarHelper.BindItemFrame(frame, frameColor, true);
                    countObj.SetActive(true);
                    HorseSoulCountReq req = new HorseSoulCountReq();
                    req.horseName = item.itemId.Substring("chip_".Length);
                    // Asynchronous. Until the reply arrives, haveCount keeps its previous text;
                    // the later write to iHaveCount only feeds that label, because BindValue has
                    // already returned.
                    HttpWrapper.instance.HttpRequest<HorseSoulCountReq, HorseSoulCountResp>("checkHorseSoulCount", req, delegate(HorseSoulCountResp resp)
                    {
                        iHaveCount = resp.count;
                        haveCount.text = string.Format(Localization.instance.Get("storehavecount"), iHaveCount);
                    }, null, true, true, true, true);
                }
                else
                {
                    StarHelper.BindItemFrame(frame, frameColor, true);
                    countObj.SetActive(false);
                    // Other items are counted from the cached package, and a missing entry counts
                    // as 0.
                    PackageItemInfo info = HttpWrapper.instance.GetPackageItem(item.itemId);
                    iHaveCount = info != null ? info.count : 0;
                    haveCount.text = string.Format(Localization.instance.Get("storehavecount"), iHaveCount);
                }
                SetPositionX(contentObj, 0.0f);
                skillObj.SetActive(false);
                frame.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            }

            nameL.text = DropHelper.DropTitle(item.itemId);
            AtlasHelper.BindDropSprite(icon, item.itemId, true);
            desc.text = DropHelper.DropDescription(item.itemId);
        }

        // The top label shows the total; for example, price 20 and count 5 show 100, while
        // buyPrice shows the unit price of 20.
        price.text = (item.price * item.count).ToString();
        buyCount.text = item.count.ToString();
        buyPrice.text = item.price.ToString();

        // Both price icons get the same sprite for each currency typeId. Any type not listed falls
        // through to the last branch.
        if (item.typeId.Equals("yuanbao"))
        {
            priceIcon.spriteName = buyPriceIcon.spriteName = "ui_com_yuanbao1";
        }
        else if (item.typeId.Equals("jjc"))
        {
            priceIcon.spriteName = buyPriceIcon.spriteName = "ui_com_rongyu1";
        }
        else if (item.typeId.Equals("gcbz"))
        {
            priceIcon.spriteName = buyPriceIcon.spriteName = "ui_com_shengwang1";
        }
        else if (item.typeId.Equals("wz"))
        {
            priceIcon.spriteName = buyPriceIcon.spriteName = "ui_com_wangzhe0";
        }
        else if (item.typeId.Equals("hb"))
        {
            priceIcon.spriteName = buyPriceIcon.spriteName = "ui_com_cailiao77";
        }
        else if (item.typeId.Equals("shenmi"))
        {
            priceIcon.spriteName = buyPriceIcon.spriteName = storeUIManager.ICON_SM;
        }
        else if (item.typeId.Equals("jg"))
        {
            priceIcon.spriteName = buyPriceIcon.spriteName = "ui_com_jungong";
        }
        else
        {
            priceIcon.spriteName = buyPriceIcon.spriteName = "ui_com_gongxian";
        }

        priceIcon.MakePixelPerfect();
        buyPriceIcon.MakePixelPerfect();
    }

    /// <summary>
    /// Changes only x and keeps the local y and z.
    /// </summary>
    private void SetPositionX(GameObject obj, float x)
    {
        Vector3 vec = obj.transform.localPosition;
        obj.transform.localPosition = new Vector3(x, vec.y, vec.z);
    }
}
