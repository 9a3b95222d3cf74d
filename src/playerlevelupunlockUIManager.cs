/*
 * Popup shown when the player levels up. It first reports the level-up through GenSDKHelper. It
 * then looks up the description, atlas and icon for the unlock id in the PlayerLevelUpInfo table.
 * The atlas loads asynchronously, and the caller's onFinished runs only after the icon has been
 * set. A click on the background closes the window. OnGotoClick can open or switch to a window
 * named in the same table row. Back waits two seconds and then closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class playerlevelupunlockUIManager : UIManager
{
    /// <summary>
    /// Column names of the PlayerLevelUpInfo table. Each lookup passes one of them to
    /// ResTableFullNameWrapper.GetItem, with the unlock id as the row key.
    /// </summary>
    public sealed class PlayerLevelUpTbl
    {
        public const string tblName = "PlayerLevelUpInfo";
        public const string id = "id";
        public const string desc = "desc";
        public const string atlas = "atlas";
        public const string icon = "icon";
        public const string windowName = "windowName";
        public const string showwindow = "showwindow";
        public const string before3d = "before3d";
    }
    
    public UILabel desc;
    public UISprite icon;
    public UI3DFX fx;

    /// <summary>
    /// Set in DoInitShow from the first show parameter. Every later table lookup in this window
    /// uses its unlockId as the row key.
    /// </summary>
    private LevelUpUnlock unlockInfo;

    /// <summary>
    /// References come from the container components by index, so the first label, sprite and
    /// effect in the prefab must be the description, the icon and the effect.
    /// </summary>
    protected override void InitOther ()
    {
        ShowWindowAni = true;
        BackWindowAni = true;
        ShowShadow = true;

        List<UILabel> labels = GetComponent<UILabelContainer> ().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer> ().sprites;
        List<UI3DFX> effects = GetComponent<UI3DFxContainer> ().ui3dFx;

        desc = labels [0];
        icon = sprites [0];
        fx = effects [0];
    }

    protected override void DoInitShow (object[] pars, Action onFinished)
    {
        GenSDKHelper.instance.levelUp (HttpWrapper.instance.serverDbName,
                                       HttpWrapper.instance.serverName,
                                       HttpWrapper.instance.PlayerInfo.playerId,
                                       HttpWrapper.instance.PlayerInfo.nickName,
                                       HttpWrapper.instance.PlayerInfo.Level,
                                       HttpWrapper.instance.PlayerInfo.VipLevel);

        // Because of the `as` cast, a first parameter that is not a LevelUpUnlock leaves
        // unlockInfo null, and the next lookup throws.
        unlockInfo = pars [0] as LevelUpUnlock;

        desc.text = ResTableFullNameWrapper.GetItem (PlayerLevelUpTbl.tblName,
                                                     unlockInfo.unlockId,
                                                     PlayerLevelUpTbl.desc);

        string atlasName = ResTableFullNameWrapper.GetItem (PlayerLevelUpTbl.tblName,
                                                            unlockInfo.unlockId,
                                                            PlayerLevelUpTbl.atlas);

        // onFinished runs inside the atlas callback, so the show does not complete until the atlas
        // is loaded. The atlas is assigned before the sprite name is set and the size is made
        // pixel-perfect.
        AtlasManager.instance.LoadAtlas (atlasName, (UIAtlas atlas) => {
            icon.atlas = atlas;
            icon.spriteName = ResTableFullNameWrapper.GetItem (PlayerLevelUpTbl.tblName,
                                                               unlockInfo.unlockId,
                                                               PlayerLevelUpTbl.icon);
            icon.MakePixelPerfect ();

            onFinished ();
        });
    }

    /// <summary>
    /// Coroutine that waits two seconds of scaled game time. It closes the window only if this
    /// component is still enabled, so a window already turned off is not returned a second time.
    /// </summary>
    IEnumerator Back ()
    {
        yield return new WaitForSeconds(2f);

        if (enabled)
        {
            OnStretchClick(gameObject);
        }
    }

    protected override void DoShowUI()
    {
        base.DoShowUI();
        // The unlock effect starts only after the base show step has run.
        fx.Play();
    }

    private void OnStretchClick (GameObject sender)
    {
        ReturnBack (sender);
    }

    /// <summary>
    /// Once the window is enabled, a click on the shadow background closes it through ReturnBack.
    /// </summary>
    protected override void DoAfterEnable ()
    {
        Shadow.instance.BindBackgroundClickAction (OnStretchClick);
    }

    /// <summary>
    /// A windowName that is blank after trimming means there is no target, so the handler does
    /// nothing. The showwindow and before3d columns count as true only when their trimmed text is
    /// exactly "1": " 1 " gives true, while "true" or "2" gives false.
    /// </summary>
    private void OnGotoClick (GameObject sender)
    {
        string windowName = ResTableFullNameWrapper.GetItem (PlayerLevelUpTbl.tblName,
                                                             unlockInfo.unlockId,
                                                             PlayerLevelUpTbl.windowName).Trim();

        if (string.IsNullOrEmpty (windowName)) {
            return;
        }

        bool showWindow = ResTableFullNameWrapper.GetItem (PlayerLevelUpTbl.tblName,
                                                             unlockInfo.unlockId,
                                                             PlayerLevelUpTbl.showwindow).Trim().Equals("1");

        bool before3d = ResTableFullNameWrapper.GetItem (PlayerLevelUpTbl.tblName,
                                                           unlockInfo.unlockId,
                                                           PlayerLevelUpTbl.before3d).Trim().Equals("1");

        // When showwindow is "1", the target opens through ShowWindow; otherwise ChangeWindow is
        // used. Both calls pass empty parameters and UIController's gameObject as the sender.
        if (showWindow) {
            ShowWindow(UIController.instance.gameObject, windowName, new object[0], before3d);
        }else {
            ChangeWindow(UIController.instance.gameObject, windowName, new object[0], before3d);
        }
    }

    protected override string groupName
    {
        get {
            return "playerLevelup";
        }
    }
}
