/*
 * Fills the legion-war top bar from an InitLegionWarResp. Awake picks labels, sprites and objects
 * by container index. BindValue writes the player's own legion score, name, win count and icon,
 * then shows either a placeholder enemy or the real enemy with a score-ratio bar.
 */
using UnityEngine;

public sealed class LegionWarTopWindowProp : MonoBehaviour
{
    public UILabel myLegionIntegral, myLegionName, myLegionWinCount, enemyLegionIntegral, enemyLegionName;

    public UISprite myLegionIcon, enemyLegionIcon,legionInregralPregrassBar;
    public GameObject pregrassBarObj, enemyInregralObj;
    void Awake()
    {
        var labels = gameObject.GetComponent<UILabelContainer>().labels;
        var sprites = gameObject.GetComponent<UISpriteContainer>().sprites;
        var pars = gameObject.GetComponent<GameObjectContainer>().pars;
        myLegionIntegral = labels[0];
        myLegionName = labels[1];
        myLegionWinCount = labels[3];
        enemyLegionIntegral = labels[4];
        enemyLegionName = labels[5];

        myLegionIcon = sprites[0];
        enemyLegionIcon = sprites[1];
        legionInregralPregrassBar = sprites[2];
        pregrassBarObj = pars[0];
        enemyInregralObj = pars[1];
    }

    public void BindValue(InitLegionWarResp val)
    {
        myLegionIntegral.text = val.myLegionDetail.score.ToString();
        myLegionName.text = val.myLegionDetail.legionName;
        myLegionWinCount.text = val.winCount.ToString();
        myLegionIcon.spriteName = val.myLegionDetail.icon;

        // With no enemy yet, the enemy side shows a placeholder name, a score of 0 and a default
        // head icon, and the bar sits at the midpoint 0.5.
        if (val.enemyLegionDetail == null)
        {
            enemyLegionName.text = "???";
            enemyLegionIntegral.text = "0";
            AtlasHelper.BindSprite(enemyLegionIcon, "atlas_head", "ui_com_wupinbai0", true);
            legionInregralPregrassBar.fillAmount = 0.5f;
        }
        else
        {
            enemyLegionName.gameObject.SetActive(true);
            // The enemy name is the localized template filled with the enemy's zone and legion
            // name.
            enemyLegionName.text = string.Format(Localization.instance.Get("legionwar_enemyLegionNameFormat"), val.enemyLegionDetail.zone, val.enemyLegionDetail.legionName);
            enemyLegionIntegral.text = val.enemyLegionDetail.score.ToString();
            AtlasHelper.BindSprite(enemyLegionIcon,"atlas_skill", val.enemyLegionDetail.icon, true);
            pregrassBarObj.SetActive(true);
            enemyInregralObj.SetActive(true);
            float average=0;
            // When both scores are zero the ratio would be 0/0, so the bar is set to an even 0.5
            // instead.
            if(val.myLegionDetail.score.Equals(0)&&val.enemyLegionDetail.score.Equals(0))
            {
                average=0.5f;
            }
            else
            {
                // Fill is the player's share of the combined score: 300 against 100 gives 300/400
                // = 0.75. The float casts keep the division from being an integer division.
                average = val.myLegionDetail.score/((float)val.myLegionDetail.score+(float)val.enemyLegionDetail.score);
            }
            legionInregralPregrassBar.fillAmount = average;
        }
    }
}
