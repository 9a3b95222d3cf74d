/*
 * Shows one fight-soul reward on the battle-end screen, decoding the soul id and star from fixed
 * character positions in the drop name.
 */
using UnityEngine;

public sealed class TongTianBattleendDropItemProp : MonoBehaviour 
{
    public UISprite frame;
    public UI3DFX fx;
    public UILabel soulName;
    public UILabel count;

    void Awake()
    {
        var labels = GetComponent<UILabelContainer>().labels;
        var sprites = GetComponent<UISpriteContainer>().sprites;
        var ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;

        frame = sprites[0];
        fx = ui3dFx[0];

        soulName = labels[0];
        count = labels[1];
    }

    public void BindValue(BattleDropItem item)
    {
        var dropName = item.name;
        // Reads the third-last and last characters: a name ending in 3_5 gives id 3 and z 5.
        // Shorter names or non-digits at those positions make Substring or int.Parse throw.
        var fightSoulId = int.Parse(dropName.Substring(dropName.Length - 3, 1));
        var z = int.Parse(dropName.Substring(dropName.Length - 1, 1));
        frame.spriteName = FightSoulHelper.fightSoulFrameSpriteName(z);

        FightSoulHelper.PlayFightSoulFX(fx, fightSoulId, z);

        soulName.text = Localization.instance.Get("fightsoul_" + fightSoulId);
        soulName.color = FightSoulHelper.StarColor(z);
        count.text = string.Concat("x", item.count);
    }
}
