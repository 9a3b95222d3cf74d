/*
 * Fills one hunt-result entry: a frame sprite and effect chosen by star, a localized name chosen
 * by type, and a count label.
 */
using UnityEngine;

public sealed class HuntSoulItemProp : MonoBehaviour
{
    public UISprite frame;

    public UI3DFX fx;

    public UILabel soulName;

    public UILabel count;

    void Awake()
    {
        var labels = this.GetComponent<UILabelContainer>().labels;
        var sprites = this.GetComponent<UISpriteContainer>().sprites;
        var sfx = this.GetComponent<UI3DFxContainer>().ui3dFx;
        frame = sprites[0];
        fx = sfx[0];
        soulName = labels[0];
        count = labels[1];
    }

    public void BindValue(HuntSoulRespItem item)
    {
        var str = item.name;
        // Type is the third-from-last character and star is the last, for example a name ending
        // "3a5" gives type 3 and star 5. Non-digit characters or names under three characters
        // throw.
        int type = int.Parse(str.Substring(str.Length - 3, 1));
        int star = int.Parse(str.Substring(str.Length - 1, 1));

        frame.spriteName = FightSoulHelper.fightSoulFrameSpriteName(star);
        FightSoulHelper.PlayFightSoulFX(fx, type, star);
        soulName.text = Localization.instance.Get("fightsoul_" + type);
        soulName.color = FightSoulHelper.StarColor(star, false);
        // A count of 7 shows "x7".
        count.text = "x" + item.count;
    }
}
