/*
 * Shows one enemy slot in the pass-through view: its portrait, frame, name, stars, talent icon,
 * and blood and anger bars, or a dead marker. Awake takes the widgets from the containers by fixed
 * index. BindValue either fills the slot from a GuoGuanEnemy or clears it when given null.
 */
using UnityEngine;

public sealed class GuoGuanEnemyInfo : MonoBehaviour
{
    UILabel wuJName;
    UISprite headFrame;
    UISprite logo;
    UISprite talent;
    UISlider blood;
    UISlider nuqi;
    GameObject starRoot;
    GameObject bloodRoot;
    GameObject deadObj;
    GuoGuanEnemy enemy;

    private void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        wuJName = labels[0];

        var sprites = GetComponent<UISpriteContainer>().sprites;
        headFrame = sprites[0];
        logo = sprites[1];
        talent = sprites[2];

        var sliders = GetComponent<UISliderContainer>().sliders;
        blood = sliders[0];
        nuqi = sliders[1];

        var pars = GetComponent<GameObjectContainer>().pars;
        starRoot = pars[0];
        bloodRoot = pars[1];
        deadObj = pars[2];
    }

    /// <summary>
    /// A null enemy clears the sprites and text and hides both the bars and the dead marker.
    /// </summary>
    public void BindValue(GuoGuanEnemy en)
    {
        enemy = en;
        if (enemy != null)
        {
            AtlasHelper.BindDropSprite(logo, enemy.name, false);
            StarHelper.BindHeadFrame(headFrame, enemy.breakLevel, false);
            wuJName.text = DropHelper.DropTitle(enemy.name);
            StarHelper.ShowStar(starRoot, enemy.star, headFrame.depth + 1, Vector3.zero, new Vector3(10, 0, 0), 13, true, true);
            talent.spriteName = AssetHelper.TalentIcon(enemy.name);

            bloodRoot.SetActive(true);
            // A dead enemy shows the marker, and both bars are set to zero.
            deadObj.SetActive(en.isDead);
            if (en.isDead)
            {
                blood.value = 0;
                nuqi.value = 0;
            }
            else
            {
                // For example, totalBlood 1000 with bloodLoss 250 gives 0.75. This is float
                // division, so a totalBlood or maxAnger of zero yields infinity or NaN instead of
                // throwing.
                blood.value = (float)(enemy.totalBlood - enemy.bloodLoss) / enemy.totalBlood;
                nuqi.value = (float)enemy.anger / enemy.maxAnger;
            }

        }
        else
        {
            // A frame level of -1 is used for an empty slot.
            StarHelper.BindHeadFrame(headFrame, -1, false);
            logo.spriteName = string.Empty;
            wuJName.text = string.Empty;
            StarHelper.ClearStar(starRoot);
            talent.spriteName = string.Empty;

            bloodRoot.SetActive(false);
            deadObj.SetActive(false);
        }
    }
}
