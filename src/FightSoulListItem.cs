/*
 * Binds one CheckedFightSoulItem to a grid cell. A null soulItem gives an empty cell with the
 * fallback frame, hidden labels and both effects stopped. Otherwise the frame follows the star,
 * the main effect follows type and star, the checked effect runs while isChecked is set, and the
 * labels show either a count or a level. showFx replays the main effect from the bound Value and
 * is what FightSoulList.playFx calls.
 */
using UnityEngine;

using LocalUtils;

public sealed class FightSoulListItem : ListItemBase<CheckedFightSoulItem>
{
    void Awake()
    {
        var labels = GetComponent<UILabelContainer> ().labels;
        var exts = GetComponent<UISpriteContainer> ().sprites;
        var pars = GetComponent<GameObjectContainer> ().pars;
        var dfxs = GetComponent<UI3DFxContainer> ().ui3dFx;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        this.onDetailClick = onClickWrappers [0];  
        frame = exts [0];
        fx = dfxs [0];
        checkedFx = dfxs [1];
        level = labels [0];
        levelBack = pars [0];
        addVal = labels [1];
    }

    /// <summary>
    /// Reads Value, so it only does something useful after a value has been bound.
    /// </summary>
    public void showFx()
    {
        if (Value.soulItem == null) {
            fx.Stop ();
        } else {
            Utils.SetLayer (fx.gameObject, LayerManager.UI3DFxLayer);
            FightSoulHelper.PlayFightSoulFX (fx, Value.soulItem.type, Value.soulItem.star);
        }
    }

    public UISprite frame;

    public UI3DFX fx;

    public UI3DFX checkedFx;

    public UILabel level;

    public GameObject levelBack;

    public UILabel addVal;

    protected override void DoBindValue (CheckedFightSoulItem val)
    {
        if (val.soulItem == null) {
            level.gameObject.SetActive(false);
            levelBack.SetActive (false);
            addVal.gameObject.SetActive (false);
            checkedFx.Stop ();
            // Passing 0 hits the fallback in fightSoulFrameSpriteName, which gives the star 1
            // frame.
            frame.spriteName = FightSoulHelper.fightSoulFrameSpriteName(0);
            fx.Stop ();
        } else {
            level.gameObject.SetActive(true);
            addVal.gameObject.SetActive(true);
            if (val.isChecked) {
                Utils.SetLayer (checkedFx.gameObject, LayerManager.UI3DFxLayer);
                // The checked effect is started only when it is not already playing, so binding
                // again does not restart it.
                if (!checkedFx.IsPlaying) {
                    checkedFx.Play (null);
                }
            } else {
                checkedFx.Stop ();
            }
            FightSoulItem soulItem = val.soulItem;
            frame.spriteName = FightSoulHelper.fightSoulFrameSpriteName (soulItem.star);
            fx.gameObject.layer = LayerManager.UI3DFxLayer;
            FightSoulHelper.PlayFightSoulFX (fx, soulItem.type, soulItem.star);
            // Type 6 hides the level backdrop, shows the count as, for example, "x3", and formats
            // totalExp. Every other type shows the level and formats addVal. The keys come from
            // the type, so type 2 uses "fightSoulValTitle_2" and "fightSoulVal_2".
            if (soulItem.type == 6) {
                levelBack.SetActive (false);
                level.text = "x" + soulItem.count;
                string title = Localization.instance.Get (string.Concat ("fightSoulValTitle_", soulItem.type));
                string tempaddValStr = string.Format(Localization.instance.Get(string.Concat("fightSoulVal_", soulItem.type)), soulItem.totalExp);
                addVal.text = title + tempaddValStr;
            } else {
                levelBack.SetActive (true);
                level.text = soulItem.level.ToString ();
                string title = Localization.instance.Get (string.Concat ("fightSoulValTitle_", soulItem.type));
                string tempaddValStr = string.Format(Localization.instance.Get(string.Concat("fightSoulVal_", soulItem.type)), soulItem.addVal);
                addVal.text = title + tempaddValStr;
            }
        }
    }
}
