/*
 * Shows one LookForRespItem entry and rebinds every time RespWuJiang is assigned. The name prefix
 * picks the layout. wujiang_ entries show stars and a talent icon, soul_ entries show a count in a
 * head frame, and any other item shows a count in a frame chosen by DropColor. Each branch decides
 * whether the 3D effect plays.
 */
using UnityEngine;

public sealed class TitleScript : MonoBehaviour 
{
    public UILabel wuJiangName;
    public GameObject soul ;
    public UISprite icon;
    public UISprite frame;
    public GameObject starParent;
    public UILabel count;
    public UISprite talent;
    public UI3DFX fx;

    LookForRespItem wuJiang;
    public LookForRespItem RespWuJiang
    {
        get { return wuJiang; }
        // Binding relies on the widget fields that Awake assigns.
        set { wuJiang = value; BindValue(wuJiang); }
    }

    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var pars = GetComponent<GameObjectContainer>().pars;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;

        wuJiangName = labels[0];
        soul = pars[0];
        icon = sprites[0];
        frame = sprites[1];
        starParent = pars[1];
        count = labels[1];
        talent = sprites[2];
        fx = ui3dFx[0];
    }

    void BindValue(LookForRespItem item) 
    {
        wuJiangName.text = DropHelper.DropTitle(item.name);
        AtlasHelper.BindDropSprite(icon, item.name);
        // The soul marker shows for soul_ and chip_ names; chip_ items still take the generic
        // item-frame branch below.
        soul.SetActive(item.name.StartsWith("soul_") || item.name.StartsWith("chip_"));

        bool hasFx = false;

        if (item.name.StartsWith("wujiang_")) 
        {
            count.text = string.Empty;
            // For wujiang_ entries, count is drawn as stars rather than as a number.
            StarHelper.ShowStar(starParent, item.count, wuJiangName.depth, Vector3.zero, new Vector3(12, 0, 0), 13, true, true);
            StarHelper.BindHeadFrame(frame);
            frame.transform.localPosition = new Vector3(0, -4, 0);
            talent.spriteName = AssetHelper.TalentIcon(item.name);
            talent.MakePixelPerfect();
            hasFx = true;
        }
        else 
        {
            count.text = item.count.ToString();
            StarHelper.ClearStar(starParent);
            talent.spriteName = string.Empty;
            var star = DropHelper.DropColor(item.name);
            if (item.name.StartsWith("soul_")) 
            {
                StarHelper.BindHeadFrame(frame);
                frame.transform.localPosition = new Vector3(0, -4, 0);

                // Soul stacks of 30 or more get the effect; 29 does not.
                if (item.count >= 30)
                {
                    hasFx = true;
                }
            }
            else
            {
                StarHelper.BindItemFrame(frame, star);
                frame.transform.localPosition = new Vector3(0, 0, 0);

                // Only drop colours 4 and 5 get the effect.
                if (star == 4 || star == 5)
                {
                    hasFx = true;
                }
            }
        }

        // Play is skipped while the effect already runs, so rebinding does not restart it; nothing
        // here stops it.
        if (hasFx && !fx.IsPlaying)
        {
            fx.Play();
        }
    }
}
