/*
 * Shows one reward of a goal task in either of two layouts. The normal item layout has an icon, a
 * frame, a soul or skill-book marker, and a dark cover. The fight-soul layout has a frame and a
 * small 3D effect. Awake fetches the widgets from the containers by fixed index. BindValue
 * switches between the two layouts by the item-name prefix, and both layouts write the same
 * localized description format.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class GoalTaskItemRewardProp : MonoBehaviour
{
    public UILabel desp;

    public UISprite logo;
    public UISprite spItemFrame;
    public GameObject soul;
    public UISprite jinengshu;

    public GameObject itemObj;
    public GameObject fightsoulObj;
    public UISprite fightsoulFrame;
    public UI3DFX fightsoulFx;
    public GameObject hei;

    #region unity
    private void Awake()
    {
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        List<UI3DFX> ui3dfx = GetComponent<UI3DFxContainer>().ui3dFx;

        desp = labels[0];
        logo = sprites[0];
        spItemFrame = sprites[1];
        itemObj = pars[0];
        fightsoulObj = pars[1];
        soul = pars[2];
        jinengshu = sprites[2];

        fightsoulFrame = sprites[3];
        fightsoulFx = ui3dfx[0];

        hei = pars[3];
    }
    #endregion

    /// <summary>
    /// item and item.itemName must be non-null, because the prefix check is called before any other
    /// test.
    /// </summary>
    public void BindValue(RewardItem item,bool showReward)
    {
        if (!item.itemName.StartsWith("fightsoul_"))
        {
            itemObj.SetActive(true);
            fightsoulObj.SetActive(false);
            AtlasHelper.BindDropSprite(logo, item.itemName, true);
            // Sizes are fixed at 58 for the logo and 65 for the frame, regardless of what the
            // prefab held before.
            logo.height = 58;
            logo.width = 58;
            int color = DropHelper.DropColor(item.itemName);

            if (item.itemName.StartsWith("soul_"))
            {
                soul.SetActive(true);
                StarHelper.BindHeadFrame(spItemFrame, 0, true);
            }
            else
            {
                soul.SetActive(item.itemName.StartsWith("chip_"));
                StarHelper.BindItemFrame(spItemFrame, color, true);
            }

            spItemFrame.height = 65;
            spItemFrame.width = 65;
            // Skill items get an overlay sprite chosen from their name. The overlay is hidden for
            // every other item, so a reused slot does not keep it.
            if (item.itemName.StartsWith("skill_"))
            {
                jinengshu.gameObject.SetActive(true);
                jinengshu.spriteName = DropHelper.jinengshuIcon(item.itemName);
            }
            else
            {
                jinengshu.gameObject.SetActive(false);
            }

            desp.text = string.Format(Localization.instance.Get("goaltaskitemdesp"), item.count, DropHelper.DropTitle(item.itemName));

            // The dark cover marks a reward that is not to be shown. The fight-soul layout always
            // turns the cover off and ignores showReward.
            hei.SetActive(!showReward);
        }
        else
        {
            itemObj.SetActive(false);
            fightsoulObj.SetActive(true);
            hei.SetActive(false);

            // Stops any running effect before the new one starts, so a rebound slot does not play
            // two effects.
            fightsoulFx.Stop();
            string name = item.itemName;
            // Reads single digits at fixed positions from the end. A name ending "4_2" gives n = 4
            // and stage = 2. A non-digit there makes int.Parse throw.
            int n = int.Parse(name.Substring(name.Length - 3, 1));
            int stage = int.Parse(name.Substring(name.Length - 1, 1));
            fightsoulFrame.spriteName = FightSoulHelper.fightSoulFrameSpriteName(stage);
            FightSoulHelper.PlayFightSoulSmallFX(fightsoulFx, n, stage);

            desp.text = string.Format(Localization.instance.Get("goaltaskitemdesp"), item.count, Localization.instance.Get("fightsoul_" + n));
        }


    }
}
