/*
 * Carries login, payment and account-switch events from a platform SDK into the game. The static
 * Do* methods, which can run on another thread, drop the latest event into a one-slot field under
 * that slot's own lock. Update, on the main thread, takes and clears at most one event per frame,
 * with login checked before payment and payment before account change. The game starts each flow
 * through BeginLogin, Pay and EnterGame, which call static handlers the platform layer must have
 * assigned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Protocol Buffers message whose three string fields, numbered 1 to 3, are all marked required.
/// </summary>
[ProtoContract]
public sealed class AYYLoginReq
{
    [ProtoMember(1, IsRequired = true)]
    public string userId;
    [ProtoMember(2, IsRequired = true)]
    public string token;
    [ProtoMember(3, IsRequired = true)]
    public string loginTime;
}

public sealed class WPWrapper : SingletonBehaviour<WPWrapper>
{
    private sealed class AyyLoginRec
    {
        public string userId;
        public string token;
        public string loginTime;
    }

    public sealed class AyyPayResult
    {
        public int errCode;
        public string errMsg;
        public string gameId;
        public string goodId;
        public string goodName;
        public string goodPrice;
        public string orderId;
        public string playerId;
    }

    /// <summary>
    /// Each slot holds only the latest event; a second write before Update runs replaces the first.
    /// </summary>
    private static volatile AyyLoginRec ayyLogin = null;
    private static object ayyLoginLock = new object();
    private static volatile AyyPayResult ayyPay = null;
    private static object ayyPayLock = new object();
    private static volatile bool toChangeUser = false;
    private static object toChangeUserLock = new object();

    public static void DoAyyLogin(string userId, string token, string loginTime)
    {
        AyyLoginRec rec = new AyyLoginRec();
        rec.userId = userId;
        rec.token = token;
        rec.loginTime = loginTime;
        lock (ayyLoginLock)
        {
            ayyLogin = rec;
        }
    }

    public static void DoAyyPay(AyyPayResult rec)
    {
        lock (ayyPayLock)
        {
            ayyPay = rec;
        }
    }

    public static void DoChangeUser()
    {
        lock (toChangeUserLock)
        {
            toChangeUser = true;
        }
    }
    
    private System.Action<UserLoginResponse> afterLogin;
    private System.Action<AyyPayResult> afterPay;

    public static System.Action _DoLogin;
    public static System.Action<string, string, string> _DoPay;
    public static System.Action _DoEnterGame;

    void Update()
    {
        // The unlocked null check is only a quick test; the value is then read and cleared
        // together under the lock, so no write can fall between the read and the clear.
        if (ayyLogin != null)
        {
            AyyLoginRec tmpAyyLogin;
            lock (ayyLoginLock)
            {
                tmpAyyLogin = ayyLogin;
                ayyLogin = null;
            }
            this.AfterAyyLogin(tmpAyyLogin);
        }
        else if (ayyPay != null)
        {
            AyyPayResult tmpAyyPay;
            lock (ayyPayLock)
            {
                tmpAyyPay = ayyPay;
                ayyPay = null;
            }
            // Requires that Pay has already stored afterPay.
            afterPay(tmpAyyPay);
        }
        else if (toChangeUser)
        {
            lock (toChangeUserLock)
            {
                toChangeUser = false;
            }
            this._DoChangeUser();
        }
    }

    private void _DoChangeUser()
    {
        // Does nothing while the start screen's UI manager is active. Otherwise it broadcasts
        // OTHER_LOGIN, clears status, points HttpBehaviour back at the configured LoginURL and
        // resets the UI to the start window.
        if (SingletonBehaviour<UIController>.instance.uiManager is startUIManager)
        {
            return;
        }

        MsgCenterT<int>.instance.Broadcast((int)MsgCenterT<int>.MessageID.OTHER_LOGIN, null);
        SysDelegate.clearStatus();

        Dictionary<string, object> t_cfg = SingletonBehaviour<ResourceManager>.instance.LoadConfig();
        SingletonBehaviour<HttpBehaviour>.instance.serverURL = (string)t_cfg["LoginURL"];
        SingletonBehaviour<UIController>.instance.ResetMain("ui_win_start", true, null);
    }

    private void AfterAyyLogin(AyyLoginRec rec)
    {
        AYYLoginReq userdata = new AYYLoginReq();
        userdata.userId = rec.userId;
        userdata.token = rec.token;
        userdata.loginTime = rec.loginTime;
    }

    /// <summary>
    /// Stores the callback, then hands control to the platform's login handler, which must have
    /// been assigned.
    /// </summary>
    public void BeginLogin(System.Action<UserLoginResponse> afterLogin)
    {
        this.afterLogin = afterLogin;
        _DoLogin();
    }

    public void Pay(string gameZone, string userId, string goodId, System.Action<AyyPayResult> afterAyyPay)
    {
        this.afterPay = afterAyyPay;
        _DoPay(gameZone, userId, goodId);
    }

    public void EnterGame()
    {
        _DoEnterGame();
    }
}
