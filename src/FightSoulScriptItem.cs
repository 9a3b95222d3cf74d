/*
 * Drives one fight soul slot on the equip page. BindValue stores the slot state and hooks the
 * click, clears leftover effect objects, then picks one of three displays. A slot is locked when
 * the player level is below unlockLevel, empty when fightSoul is null or its type is 0, and filled
 * otherwise. DoClick passes the stored soul, position and unlock level back to the callback, so
 * the owner decides how to handle locked slots.
 */
using UnityEngine;
using System;

public sealed class FightSoulScriptItem : MonoBehaviour
{
    private int pos;

    private int unlockLevel;

    private FightSoul fightSoul;

    private Action<FightSoul, int, int> onClickEvent;

    void Awake()
    {
        var labels = GetComponent<UILabelContainer> ().labels;
        var exts = GetComponent<UISpriteContainer> ().sprites;
        var pars = GetComponent<GameObjectContainer> ().pars;
        var dfxs = GetComponent<UI3DFxContainer> ().ui3dFx;
        var onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
        fx = dfxs [0];
        icon = exts [1];
        hint = labels [0];
        backObj = pars [0];
        valObj = pars [1];
        type = labels [1];
        level = labels [2];
        addVal = labels [3];
        this.onClick = onClickWrappers[0];
    }

    /// <summary>
    /// Must follow Awake, which fills the widget fields used here.
    /// </summary>
    public void BindValue(Action<FightSoul, int, int> onClick, FightSoul fightSoul, int pos, int unlockLevel)
    {
        this.pos = pos;
        this.fightSoul = fightSoul;
        this.unlockLevel = unlockLevel;
        this.onClickEvent = onClick;
        // The handler is assigned rather than added, so binding the slot again replaces the
        // handler instead of stacking a second one.
        this.onClick.onClick = DoClick;

        int curLevel = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level;
        fx.Stop ();
        for (int i = fx.transform.childCount - 1; i >= 0; i--) {
            UnityEngine.Object.Destroy (fx.transform.GetChild (i).gameObject);
        }
        // The lock test comes first. With player level 20 and unlockLevel 30, the slot shows the
        // lock hint even if it holds a soul. The null test short-circuits before soulItem.type is
        // read.
        if (curLevel < unlockLevel || fightSoul == null || fightSoul.soulItem.type == 0) {
            valObj.SetActive (false);
            if (curLevel < unlockLevel) {
                hint.gameObject.SetActive(true);
                backObj.SetActive (true);
                icon.gameObject.SetActive (true);
                hint.text = string.Format (Localization.instance.Get ("UnLockLevel"), unlockLevel);
                hint.color = new Color (255f / 255f, 255f / 255f, 153f / 255f);
            } else {
                hint.gameObject.SetActive(true);
                backObj.SetActive (true);
                icon.gameObject.SetActive (false);
                fx.Play ("fx_ui_jiahao01", null);
                hint.text = Localization.instance.Get("fightsoulclick");
                hint.color = new Color (255f / 255f, 255f / 255f, 153f / 255f);
            }
        } else {
            valObj.SetActive (true);
            backObj.SetActive (true);
            icon.gameObject.SetActive (false);
            hint.gameObject.SetActive(false);
            FightSoulItem soulItem = fightSoul.soulItem;
            level.text = StarHelper.LevelFormat(soulItem.level);
            addVal.text = string.Format (Localization.instance.Get (string.Concat ("fightSoulVal_", soulItem.type)), fightSoul.addVal);
            string title = Localization.instance.Get (string.Concat ("fightSoulValTitle_", soulItem.type));
            string tempaddValStr = string.Format(Localization.instance.Get(string.Concat("fightSoulVal_", soulItem.type)), soulItem.addVal);
            // Uses NGUI color tags. The title is drawn in ffffcc, the value in 66ff33, and each
            // [-] ends a color.
            addVal.text = string.Format("[ffffcc]{0}[-][66ff33]{1}[-]", title, tempaddValStr);
            FightSoulHelper.PlayFightSoulFX (fx, soulItem.type, soulItem.star);
            type.text = Localization.instance.Get (string.Concat ("fightsoul_", fightSoul.soulItem.type));
            // TypeColor is called with its default black setting.
            type.color = FightSoulHelper.TypeColor(fightSoul.soulItem.type);

        }
    }

    /// <summary>
    /// Runs for every slot state, including locked ones.
    /// </summary>
    private void DoClick(GameObject sender)
    {
        if (onClickEvent != null) {
            onClickEvent (fightSoul, pos, unlockLevel);
        }
    }

    public UI3DFX fx;

    public UISprite icon;

    public UILabel hint;

    public GameObject backObj;

    public GameObject valObj;

    public UILabel type;

    public UILabel level;

    public UILabel addVal;

    public OnClickWrapper onClick;
}
