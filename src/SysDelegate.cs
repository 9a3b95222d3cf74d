/*
 * Holds static delegate slots for UI, sound, effect, loading, network and signing functions that
 * other code assigns at runtime, plus integer message codes. Every field is null until assigned,
 * and invoking an unassigned one throws a NullReferenceException; the class keeps no other state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class SysDelegate
{
    /// <summary>
    /// 当有界面显示时隐藏浮动提示，引导过程中除外
    /// </summary>
    public static Action hideFloatHint;

    public static Action<string> playUISound;

    /// <summary>
    /// Implementations get an effect name, a parent Transform, a start callback given a GameObject
    /// and particle list, a halt predicate and a finish callback; needPs defaults to false.
    /// </summary>
    public delegate GameObject PlayFxLocal(string fxFullName,
                                           Transform parent,
                                           Action<GameObject, List<ParticleSystem>> onStart,
                                           Func<bool> userHalt,
                                           Action onFinish,
                                           bool needPs = false);

    public static PlayFxLocal playLocalFx;

    /// <summary>
    /// Loader signature taking a table name and a decode flag, stored in loadResRoot.
    /// </summary>
    public delegate ResTableContainer.ResRoot LoadResRoot(string tblName, bool decode);

    /// <summary>
    /// These UI hooks pass a GameObject and a string; OnSelect adds a bool, OnInput a second
    /// string, OnKey a KeyCode.
    /// </summary>
    public static Action<GameObject, string> OnHover;
    public static Action<GameObject, string> OnLeave;

    public static Action<GameObject, string> OnPress;
    public static Action<GameObject, string> OnRelease;

    public static Action<GameObject, string> OnClick;
    public static Action<GameObject, string> OnSubmit;
    public static Action<GameObject, string> OnDoubleClick;

    public static Action<GameObject, string, bool> OnSelect;

    public static Action<GameObject, string, string> OnInput;
    public static Action<GameObject, string, KeyCode> OnKey;

    /// <summary>
    /// Each button title is passed next to its callback; is3DFX may be omitted and defaults to
    /// false.
    /// </summary>
    public delegate void ShowAlertView(string title, string content, string canceltitle, Action OnCancelClickMethod, string suretitle, Action OnSureClickMethod, bool is3DFX = false);
    public static ShowAlertView showAlertView;
    public static Action showLoading;
    public static Action hideLoading;
    public static Action hideLoadAll;
    public static Action showLoadCollider;
    public static Action hideLoadCollider;
    public static Func<bool> isLoadShow;


    public static Action<bool, int> ShowTopWindowContent;
    public static Action HideTopWindow;
    public static Func<bool> hasTopWindow;

    public static Action<Single> onBattleLoading;
    public static Action hideBattleLoading;
    public static Action<bool> showMainScene;
    public static Action closeBattleCam;


    public static Action<bool, int> showShadow;
    public static Action hideShadow;

    public delegate void ShowWarning(string title, string content, string suretitle, Action OnSureClickMethod, bool is3DFX = false);
    public static ShowWarning showWarning;

    public static Func<string, string> getLocalStr;

    /// <summary>
    /// Like ShowAlertView with an added int cost; iconSpriteName has a default value, so it may be
    /// omitted.
    /// </summary>
    public delegate void ShowBuyCountAlertView(string title, string content, int cost, string canceltitle, Action OnCancelClickMethod, string suretitle, Action OnSureClickMethod, bool is3DFX = false, string iconSpriteName = "ui_com_yuanbao1");
    public static ShowBuyCountAlertView showBuyCountAlertView;

    public static Action BindValue;
	public static Func<bool> hasNewGuide;
	public static Action<UIManager> changeWindow;

    public static LoadResRoot loadResRoot;

    public static Action clearAtlas;
    public static Action clearStarResource;
    public static Action clearStatus;
    public static Action clearHudText;

    /// <summary>
    /// Takes a string, a byte array and a string-to-string dictionary and returns an
    /// AbstractWWWAdapter; wwwGet takes only the string.
    /// </summary>
    public static Func<string, byte[], Dictionary<string, string>, AbstractWWWAdapter> wwwPost;

    public static Func<string, AbstractWWWAdapter> wwwGet;
    public static Action ReportInstall;
    
    public static Func<string> playerId;
    public static Func<string> serverDbName;
    public static Func<string, string, string, string> calcSign;

}

/// <summary>
/// Message codes run consecutively from Notify_Base at 0, so a new code needs a value not used
/// here.
/// </summary>
public sealed class SysMsgDef
{
    public const Int32 Notify_Base = 0;
    public const Int32 Notify_FontTextureChanged = 1;
    public const Int32 Notify_SessionExpired = 2;
    public const Int32 Notify_Battle_Recyle = 3;
    // 重置游戏
    public const Int32 Notify_ResetStart = 4;
}
