/*
 * Unity component for one head slot. Awake pulls its widgets by index from sibling container
 * components. BindValue then either fills them from a name, star count, level and break level, or
 * blanks them. The name label, level label, star root and talent sprite are assigned only when the
 * containers hold enough entries, so BindValue null-checks each of those before use.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class WuJiangItem : MonoBehaviour
{
    private void Awake(){
        List<UILabel> lbs = GetComponent<UILabelContainer>().labels;
        List<UISprite> sps = GetComponent<UISpriteContainer>().sprites;
        List<GameObject> gos = GetComponent<GameObjectContainer>().pars;

        // headFrame and logo always come from the first two sprites, so the sprite container must
        // hold at least two.
        headFrame = sps[0];
        logo = sps[1];
        if(gos.Count > 0)
            starRoot = gos[0];

        if (sps.Count > 2)
            talent = sps[2];

        // With two or more labels the first is the name and the second the level; with exactly
        // one, that label is the level and wujiangName stays null.
        if (lbs.Count > 1) {
            wujiangName = lbs[0];
            wujiangLevel = lbs[1];
        }else if(lbs.Count > 0){
            wujiangLevel = lbs[0];
        }
    }
	
    public UISprite headFrame;
    public UISprite logo;
    public UILabel wujiangName;
    public UILabel wujiangLevel;
    public GameObject starRoot;
    public UISprite talent;

    public void BindValue(string name, int star, int level, int breakLevel, bool show = true)
    {
        if (show && !string.IsNullOrEmpty(name)) {
            AtlasHelper.BindDropSprite(logo, name, false);
            StarHelper.BindHeadFrame(headFrame, breakLevel, false);
            if (wujiangName != null) wujiangName.text = DropHelper.DropTitle(name);
            if (wujiangLevel != null) wujiangLevel.text = level.ToString();
            if (starRoot != null) {
                StarHelper.ShowStar(starRoot, star, wujiangLevel.depth, Vector3.zero, new Vector3(9, 0, 0), 11, true, true);
            }
            if (talent != null) {
                talent.spriteName = AssetHelper.TalentIcon(name);
            }
            // The frame sits 4 units lower when filled; the empty branch moves it back to the
            // origin.
            headFrame.transform.localPosition = new Vector3(0, -4, 0);
        }else{
            // An empty name or show == false lands here. With show true the frame is reset through
            // BindHeadFrame with -1; otherwise a fixed sprite is applied only once the head atlas
            // callback runs.
            if (show) {
                StarHelper.BindHeadFrame(headFrame, -1, false);
            } else {
                SingletonBehaviour<AtlasManager>.instance.LoadAtlas("atlas_head", (atlas) => {
                    headFrame.atlas = atlas;
                    headFrame.spriteName = "ui_com_wupinbai0";
                });
            }
            logo.spriteName = string.Empty;
            if (wujiangName != null) wujiangName.text = string.Empty;
            if (wujiangLevel != null) wujiangLevel.text = string.Empty;
            if (starRoot != null) {
                StarHelper.ClearStar(starRoot);
            }
            if (talent != null) {
                talent.spriteName = string.Empty;
            }
            headFrame.transform.localPosition = new Vector3(0, 0, 0);
        }
    }
}
