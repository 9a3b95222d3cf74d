/*
 * Bridges the game to a platform layer in both directions. The platform side installs its handlers
 * once through SetCallback; the instance methods and properties forward to them and fall back to
 * fixed defaults where a handler is missing. Going the other way, SendMsgToUnity can be called
 * from any thread and queues a record under a lock. Update later takes one record per frame and
 * delivers it on the main thread with SendMessage, using the object and method names that InitWP
 * stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public sealed class WPAdaBehaviour : SingletonBehaviour<WPAdaBehaviour>
{
    public enum CallbackId
    {
        onLogin,
        onPayback,
        onLogout,
        onQuit,
    }

    /// <summary>
    /// Signature of the payment handler; Pay forwards its twelve arguments unchanged and in this
    /// order.
    /// </summary>
    public delegate void PayType(string serverid, string serverName, string playerId, string playerName, int level, int vipLevel, string order, string pid, string pName, string money, string point, string ip);
    public delegate void ServiceType(string playerId, string playerName, string serverId, int level, int vipLevel);

    /// <summary>
    /// One queued platform event; msg becomes the SendMessage argument, except for onQuit.
    /// </summary>
    private struct CallbackRec
    {
        public CallbackId id;
        public string msg;

        public CallbackRec(CallbackId id, string msg)
        {
            this.id = id;
            this.msg = msg;
        }
    }

    private GameObject gb;
    private string onLogin;
    private string onPayback;
    private string onLogout;
    private string onGameQuit;

    /// <summary>
    /// Handlers installed by SetCallback. They are static so the platform side can set them without
    /// the instance, and volatile so the main thread sees a write made on another thread.
    /// </summary>
    private static volatile System.Func<string> _GetChannel;
    private static volatile System.Func<string> _GetSubChannel;
    private static volatile System.Func<string> _GetPlatform;
    private static volatile System.Func<string> _GetUdid;
    private static volatile System.Func<string> _CheckOrderURL;
    private static volatile System.Func<string> _LoginURL;
    private static volatile System.Func<string> _ChooseZoneURL;

    private static volatile System.Action<string> _Login;
    private static volatile PayType _Pay;
    private static volatile System.Action<string, string, string, string> _ToGameCenter;
    private static volatile System.Action _GameQuit;
    private static volatile System.Action<string> _GameUpdate;

    /// <summary>
    /// When true, CheckOrderURL returns the Microsoft order check whatever handler is installed.
    /// </summary>
    public static bool isMSPay = false;

    private static volatile ServiceType _CustomerService;

    /// <summary>
    /// Shared by SendMsgToUnity and Update; every access happens inside lock (callbackQueue).
    /// </summary>
    private static Queue<CallbackRec> callbackQueue = new Queue<CallbackRec>();

    /// <summary>
    /// Replaces every handler at once. A null argument makes the matching member use its fallback,
    /// or, for Login, Pay and ContactCustomerService, means that member must not be called.
    /// </summary>
    public static void SetCallback(
        System.Action<string> _login,
        PayType _pay,
        System.Action<string, string, string, string> _toGameCenter,
        System.Action _gameQuit,
        System.Action<string> _gameUpdate,
        System.Func<string> _getChannel,
        System.Func<string> _getSubChannel,
        System.Func<string> _getPlatform,
        System.Func<string> _getUdid,
        System.Func<string> _checkOrderURL,
        System.Func<string> _loginURL,
        System.Func<string> _chooseZoneURL,
        ServiceType _customerService)
    {
       _Login = _login;
       _Pay = _pay;
       _ToGameCenter = _toGameCenter;
       _GameQuit = _gameQuit;
       _GameUpdate = _gameUpdate;
       _GetChannel = _getChannel;
       _GetSubChannel = _getSubChannel;
       _GetPlatform = _getPlatform;
       _GetUdid = _getUdid;
       _CheckOrderURL = _checkOrderURL;
       _LoginURL = _loginURL;
       _ChooseZoneURL = _chooseZoneURL;
       _CustomerService = _customerService;
    }

    /// <summary>
    /// Called without a null check, so SetCallback must have installed a login handler first.
    /// </summary>
    public void Login(string ip)
    {
        _Login(ip);
    }

    public void Pay(string serverid, string serverName, string playerId, string playerName, int level, int vipLevel,
                    string order, string pid, string pName, string money, string point, string ip)
    {
        _Pay(serverid,  serverName,  playerId,  playerName, level, vipLevel, order, pid, pName, money, point, ip);
    }

    public void ContactCustomerService(string playerId, string playerName, string serverId, int level, int vipLevel)
    {
        _CustomerService(playerId, playerName, serverId, level, vipLevel);
    }

    public void GameQuit()
    {
        // Without a handler, the quit request goes to the DoGameQuit method of the object set by
        // InitWP, so InitWP must have run.
        if (_GameQuit == null)
        {
            this.gb.SendMessage("DoGameQuit", "1");
        }
        else
        {
            _GameQuit();
        }
    }

    public void ToGameCenter(string serverid, string serverName, string playerId, string playerName)
    {
        if (_ToGameCenter != null)
        {
            _ToGameCenter(serverid, serverName, playerId, playerName);
        }
    }

    public void GameUpdate(string url)
    {
        if (_GameUpdate != null)
        {
            _GameUpdate(url);
        }
    }

    public string Channel
    {
        get { return _GetChannel == null ? "WP" : _GetChannel(); }
    }

    public string SubChannel
    {
        get { return _GetSubChannel == null ? string.Empty : _GetSubChannel(); }
    }
    
    public string Platform
    {
        get { return _GetPlatform == null ? string.Empty : _GetPlatform(); }
    }

    public string Udid
    {
        // Falls back to Unity's device identifier when the platform supplies none.
        get { return _GetUdid == null ? SystemInfo.deviceUniqueIdentifier : _GetUdid(); }
    }

    // 是否自有登录注册
    public bool IsSelfLogin
    {
        get { return false; }
    }

    // 是否显示联系客服按钮
    public bool IsShowContactCustomerService
    {
        get { return false; }
    }

    // 是否显示客服提示
    public bool IsShowServiceHint
    {
        get { return false; }
    }

    // 是否显示FaceBook登录按钮
    public bool IsShowFacebookLoginBtn
    {
        get { return false; }
    }

    // 检查订单的URL
    public string CheckOrderURL
    {
        // Precedence: isMSPay first, then the installed handler, then "checkWPOrder".
        get { return isMSPay ? "checkMicrosoftOrder" : _CheckOrderURL == null ? "checkWPOrder" : _CheckOrderURL(); }
    }

    // WP登录URL
    public string LoginURL
    {
        get { return _LoginURL == null ? "WPLogin" : _LoginURL(); }
    }

    // WP选区URL
    public string ChooseZoneURL
    {
        get { return _ChooseZoneURL == null ? "doChooseZone" : _ChooseZoneURL(); }
    }

    // WP支付方式
    public bool Is3rdPay
    {
        get { return false; }
    }

    /// <summary>
    /// Only enqueues. Nothing reaches the game until a later Update on the main thread, and records
    /// are delivered in arrival order.
    /// </summary>
    public static void SendMsgToUnity(CallbackId id, string msg)
    {
        lock (callbackQueue)
        {
            callbackQueue.Enqueue(new CallbackRec(id, msg));
        }
    }

    void Update()
    {
        // The record is taken under the lock but dispatched after the lock is released, so other
        // threads can enqueue while a handler runs. Only one record is handled per frame.
        bool hasRec = false;
        CallbackRec rec = default(CallbackRec);
        lock (callbackQueue)
        {
            if (callbackQueue.Count > 0)
            {
                rec = callbackQueue.Dequeue();
                hasRec = true;
            }
        }
        if (hasRec)
        {
            switch (rec.id)
            {
                case CallbackId.onLogin:
                    gb.SendMessage(onLogin, rec.msg);
                    break;
                case CallbackId.onPayback:
                    gb.SendMessage(onPayback, rec.msg);
                    break;
                case CallbackId.onLogout:
                    gb.SendMessage(onLogout, rec.msg);
                    break;
                case CallbackId.onQuit:
                    // The quit method always receives "1"; rec.msg is ignored here.
                    gb.SendMessage(onGameQuit, "1");
                    break;
            }
        }
    }

    /// <summary>
    /// Stores the receiver and the method names that Update dispatches to. It must run before any
    /// queued record is processed, because Update uses gb without a check.
    /// </summary>
    public void InitWP(GameObject gb, string onLogin, string onPayback, string onLogout, string onGameQuit)
    {
        this.gb = gb;
        this.onLogin = onLogin;
        this.onPayback = onPayback;
        this.onLogout = onLogout;
        this.onGameQuit = onGameQuit;
    }

    public bool IsTestMode
    {
        get;
        set;
    }

    public void DoFaceBookLogin()
    {
    }
}
