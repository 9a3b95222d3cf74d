/*
 * Runs the client's HTTP calls through one persistent singleton component. Each public entry point
 * checks the callback, records the call in lastRec so Retry can replay it, and starts a coroutine.
 * The coroutines build a protobuf request and wait on DoRequest, passing the shared keyIV and
 * keyEncode arrays. Afterwards they read the result from the responses table by request id and
 * hand the error code and payload to the callback. The protobuf contract types below define the
 * payloads for connecting, logging in and registering.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using LocalUtils;
using System.Security.Cryptography;
using UnityEngine;

public sealed partial class HttpBehaviour : SingletonBehaviour<HttpBehaviour>
{
    /// <summary>
    /// Error codes kept as named integer constants, all in the 900s.
    /// </summary>
    private sealed class ExceptionConst
    {
        public const int TIME_OUT_SER = 900;
        public const int CODE_901 = 901;
        public const int TIME_OUT_REQ = 902;
        public const int CODE_903 = 903;
        public const int CODE_904 = 904;
        public const int CODE_905 = 905;
        public const int CODE_906 = 906;
        public const int CODE_907 = 907;
        public const int TIME_OUT_DL = 908;
        public const int CODE_909 = 909;
        public const int CODE_910 = 910;
        public const int CONNECT_FAIL = 911;
        public const int CODE_912 = 912;
        public const int CODE_915 = 915;
        public const int NO_PROTOBUF = 922;
        public const int GET_VERIFY_ERROR = 921;
        public const int NO_FILE = 923;
        public const int NO_DL = 924;
        public const int OUT_MEMORIES = 925;
        public const int DEC_ERROR = 926;
        public const int DATA_VERIFY_ERROR = 927;
        public const int CODE_928 = 928;
        public const int UNKNOWN_EXCEPTION = 929;
        public const int CODE_930 = 930;
        public const int CODE_931 = 931;
        public const int NO_ROLE_2 = 932;
        public const int ACCEPT_NEW_VERSION_2 = 933;
        public const int ERR_CODE_2 = 934;
        public const int SERVERR_ERROR_2 = 935;
        public const int HTTP_ERROR = 946;
    }

    /// <summary>
    /// These are public fields, so Unity serializes them and the inspector can override these
    /// defaults.
    /// </summary>
    public string EntryURL = "http://localhost:8080/zhmjServer/";
    public string VersionURL = string.Empty;

    /// <summary>
    /// Shared by all instances and filled once by the static constructor.
    /// </summary>
    static float timeout;

    /// <summary>
    /// Command names; cFirstConnect and cLogin also tell Retry which replay path to take.
    /// </summary>
    const string nClick = "null";
    const string cFirstConnect = "firstConnect";
    const string cLogin = "login";
    const string cRegister = "register";
    const string cSession = "session";

    string curConn = nClick;
    string openUrl;

    bool loaded = false;
    /// <summary>
    /// Both start null, and every request passes this same pair for the outgoing request and again
    /// for the response.
    /// </summary>
    byte[] keyIV = null;
    byte[] keyEncode = null;
    /// <summary>
    /// Results are parked here by request id until GetResponse takes them; the table is created in
    /// Awake, so it cannot be used earlier.
    /// </summary>
    Dictionary<int, HttpResponse> responses;
    int genReqiD;

    /// <summary>
    /// Runs once before the type is first used and reads the timeout from the config; the cast to
    /// int means timeout always holds a whole number.
    /// </summary>
    static HttpBehaviour()
    {
        var dict = ResourceManager.instance.LoadConfig();
        timeout = (int)dict["timeout"];
    }

    protected override void Awake()
    {
        base.Awake();
        responses = new Dictionary<int, HttpResponse>();
        // Keeps this object alive across scene loads, so coroutines it has started and the lastRec
        // record survive a scene change.
        DontDestroyOnLoad(this.gameObject);
    }

    /// <summary>
    /// Pairs the error code string, later handed out as errCode, with the untyped payload that
    /// GetResponse casts back to the caller's type.
    /// </summary>
    struct HttpResponse
    {
        public string cmd;
        public object response;

        public HttpResponse(string cmd, object response)
        {
            this.cmd = cmd;
            this.response = response;
        }
    }

    /// <summary>
    /// Returns the UTF-8 bytes of the Base64 text, which are plain ASCII, so n input bytes give
    /// 4*ceil(n/3) output bytes; for example, 5 bytes become 8.
    /// </summary>
    public static byte[] Base64Encode(byte[] orgData)
    {
        string str = System.Convert.ToBase64String(orgData);
        Char[] enChar = str.ToCharArray();
        byte[] enByte = Encoding.UTF8.GetBytes(enChar);
        return enByte;
    }

    /// <summary>
    /// Returns the first run of consecutive digits in cmd and drops everything before and after it.
    /// If cmd has no digit, it comes back unchanged. Trace for "abc12de3": sepIndex is 3, so '1' is
    /// appended; the next character '2' is a digit, so the loop continues and appends it; then 'd'
    /// stops the loop, giving "12".
    /// </summary>
    private string RemovePrefix(string cmd)
    {
        char[] seperator = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
        int sepIndex = cmd.IndexOfAny(seperator);
        if(sepIndex >= 0)
        {
            string tempStr = string.Empty;
            for(int i = sepIndex;i < cmd.Length;i++)
            {
                tempStr += cmd[i];
                if (i < cmd.Length - 1 && Char.IsDigit(cmd[i + 1]))
                    continue;
                else
                    break;
            }
            return tempStr;
        }
        return cmd;
    }

    /// <summary>
    /// Hashes the UTF-8 bytes of str with a fixed suffix appended, followed by data. Changing the
    /// suffix or the concatenation order changes every digest.
    /// </summary>
    byte[] Md5(string str, byte[] data)
    {
        string new_str = str + "REQUEST_SALT_PLACEHOLDER";
        MD5 md5 = MD5.Create();
        return md5.ComputeHash(Utils.Concat(Encoding.UTF8.GetBytes(new_str), data));
    }


    #region network functions
    /// <summary>
    /// Builds the first-connect LoginRequest with verifyMode 1. It serializes an empty
    /// LoginRequestEncode with protobuf and stores those bytes in encode.
    /// </summary>
    IEnumerator DoConnectServer(OnServerResponse<ConnectServer> onResponse)
    {
        LoginRequestEncode loginReqEncode = new LoginRequestEncode();
        LoginRequest loginReq = new LoginRequest();
        loginReq.verifyMode = 1;

        MD5 md5 = MD5.Create();

        MemoryStream m = new MemoryStream();
        ProtoBuf.Serializer.Serialize(m, loginReqEncode);
        byte[] data = m.ToArray();
        // reqEncode carries the 16-byte MD5 digest of exactly the bytes stored in encode.
        byte[] reqData = md5.ComputeHash(data);
        loginReq.encode = data;
        loginReq.reqEncode = reqData;
        m.Dispose();

        // The id is read before the request so that the lookup afterward uses the same key.
        int id = GenRequestID();
        // yield return on the started coroutine suspends this one until DoRequest finishes, so the
        // response is read only after that.
        yield return StartCoroutine(DoRequest<LoginRequest, LoginResponse>(cFirstConnect, loginReq, true, keyIV, keyEncode, true, keyIV, keyEncode, null));
        LoginResponse response;
        string errCode;
        GetResponse(id, out errCode, out response);
        // Only the config part of the response reaches the callback, or null when no response was
        // stored.
        onResponse(errCode, response == null ? null : response.config);
    }

    IEnumerator DoLogin(string usr, string pwd, OnServerResponse<UserLoginResponse> onResponse)
    {
        UserLoginRequest loginReq = new UserLoginRequest();
        loginReq.usr = usr;
        // The password is sent as the Base64 text of its UTF-8 bytes; for example, "abc" is sent
        // as the bytes of "YWJj".
        loginReq.pwd = Base64Encode(Encoding.UTF8.GetBytes(pwd));
        int id = GenRequestID();
        yield return StartCoroutine(DoRequest<UserLoginRequest, UserLoginResponse>(cLogin, loginReq, true, keyIV, keyEncode, true, keyIV, keyEncode, null, null, true, false, false, false));
        UserLoginResponse response;
        string errCode;
        GetResponse(id, out errCode, out response);
        onResponse(errCode, response);
    }

    /// <summary>
    /// Replays the call recorded in lastRec and does nothing if no call was recorded. Connect and
    /// login calls go back through their public entry points, which record them again. Any other
    /// url is treated as a generic Request.
    /// </summary>
    public void Retry()
    {
        if (lastRec != null)
        {
            if (lastRec.url == cFirstConnect)
            {
                ConnectServer(lastRec.onResponse as OnServerResponse<ConnectServer>);
            }
            else if (lastRec.url == cLogin)
            {
                Login(lastRec.usr, lastRec.pwd, lastRec.onResponse as OnServerResponse<UserLoginResponse>);
            }
            else
            {
                // GetMethod looks up the method by name alone, so adding a second public overload
                // named Request would make this lookup throw AmbiguousMatchException.
                var method = GetType().GetMethod("Request");
                // The arguments follow Request's parameter order and end with isRetrying set to
                // true.
                method.MakeGenericMethod(lastRec.requestType, lastRec.responseType).Invoke(this,
                new object[] { lastRec.url, lastRec.request, lastRec.onResponse, lastRec.er, lastRec.dr, lastRec.showLoading, lastRec.retry, lastRec.includeOther, true });
            }
        }

    }

    /// <summary>
    /// Snapshot of the most recent call: usr and pwd are set only by Login, and the type and flag
    /// fields only by Request.
    /// </summary>
    private sealed class LastRec
    {
        public Type requestType;
        public Type responseType;
        public string url;
        public string usr;
        public string pwd;
        public object request;
        public object onResponse;
        public bool showLoading;
        public bool er;
        public bool dr;
        public bool retry;
        public bool includeOther;

        public override string ToString()
        {
            return string.Format("LastRec: \nrequestPBType{0}\nresponsePBType{1}\nurl{2}\n",
                requestType, responseType, url);
        }
    }

    LastRec lastRec;

    /// <summary>
    /// Logs an error and starts nothing when onResponse is null. Otherwise it starts DoRequest with
    /// the shared key arrays and passes all the flags through unchanged.
    /// </summary>
    public void Request<RequestT, ResponseT>(string url, RequestT request, OnServerResponse<ResponseT> onResponse,
        bool er = true, bool dr = true, bool showLoading = true, bool retry = true, bool includeOther = false, bool isRetrying = false)
    {
        if (onResponse == null)
        {
            Debug.LogError("Delegate 'onResponse' can't be null");
            return;
        }
        // lastRec is replaced only when retry is true, so a call with retry false leaves the
        // previous record in place for Retry.
        if (retry)
        {
            lastRec = new LastRec();
            lastRec.url = url;
            lastRec.request = request;
            lastRec.onResponse = onResponse;
            lastRec.requestType = typeof(RequestT);
            lastRec.responseType = typeof(ResponseT);
            lastRec.showLoading = showLoading;
            lastRec.er = er;
            lastRec.dr = dr;
            lastRec.retry = retry;
            lastRec.includeOther = includeOther;
        }
        StartCoroutine(DoRequest(url, request, er, (byte[])keyIV, (byte[])keyEncode, dr, (byte[])keyIV, (byte[])keyEncode, onResponse, null, showLoading, retry, includeOther, isRetrying));
            
    }


    /// <summary>
    /// Always overwrites lastRec, so a later Retry reconnects.
    /// </summary>
    public void ConnectServer(OnServerResponse<ConnectServer> onResponse)
    {
        if (onResponse == null)
        {
            Debug.LogError("Delegate 'onResponse' can't be null");
            return;
        }
        lastRec = new LastRec();
        lastRec.url = cFirstConnect;
        lastRec.onResponse = onResponse;
        StartCoroutine(DoConnectServer(onResponse));      
    }

    /// <summary>
    /// Keeps the plain-text usr and pwd in lastRec so that Retry can call Login again with them.
    /// </summary>
    public void Login(string usr, string pwd, OnServerResponse<UserLoginResponse> onResponse)
    {
        if (onResponse == null)
        {
            Debug.LogError("Delegate 'onResponse' can't be null");
            return;
        }
        lastRec = new LastRec();
        lastRec.url = cLogin;
        lastRec.usr = usr;
        lastRec.pwd = pwd;
        lastRec.onResponse = onResponse;
        StartCoroutine(DoLogin(usr, pwd, onResponse));
    }
    #endregion


    /// <summary>
    /// Returns the current genReqiD value without changing it.
    /// </summary>
    int GenRequestID()
    {
        return genReqiD;
    }

    /// <summary>
    /// Looks up the stored result for id. If nothing is stored, it logs an error and returns a null
    /// errCode and default(T).
    /// </summary>
    void GetResponse<T>(int id, out string errCode, out T response)
    {
        HttpResponse httpResponse;
        if (!responses.TryGetValue(id, out httpResponse))
        {
            Debug.LogError("no response of type " + typeof(T).Name + ", ID " + id);
            errCode = null;
            response = default(T);
            return;
        }
        // Removing the entry means each result is handed out only once; a second lookup with the
        // same id takes the not-found path.
        responses.Remove(id);
        errCode = httpResponse.cmd;
        // The cast throws InvalidCastException if the stored payload is of another type; a null
        // payload passes through as null for reference types.
        response = (T)httpResponse.response;
    }

    public bool IsLoaded
    {
        get
        {
            return loaded;
        }
    }
}

public sealed class NoPBRequest
{
    public NoPBRequest()
    {

    }
}

/// <summary>
/// Wraps raw bytes as field 1 so they can travel as a protobuf message.
/// </summary>
[ProtoBuf.ProtoContract]
public sealed class ByteRequest
{
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public byte[] bytes;
    public ByteRequest(byte[] bytes)
    {
        this.bytes = bytes;
    }
}

/// <summary>
/// The ProtoMember numbers are the wire tags, so renumbering a field breaks reading data that was
/// written with the old tags.
/// </summary>
[ProtoBuf.ProtoContract]
public sealed class ServerAccept
{
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public string accStr;
}

[ProtoBuf.ProtoContract]
public sealed class ServerAccept2
{
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public string accStr1;
    [ProtoBuf.ProtoMember(2, IsRequired = true)]
    public string accStr2;
}

[ProtoBuf.ProtoContract]
public sealed class ServerAccept3
{
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public string accStr1;
    [ProtoBuf.ProtoMember(2, IsRequired = true)]
    public string accStr2;
    [ProtoBuf.ProtoMember(3, IsRequired = true)]
    public string accStr3;
}

/// <summary>
/// config is the part that DoConnectServer hands on to its caller.
/// </summary>
[ProtoBuf.ProtoContract]
public sealed class LoginResponse
{
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public string sessionId;
    [ProtoBuf.ProtoMember(2, IsRequired = true)]
    public byte[] randomBytes;
    [ProtoBuf.ProtoMember(3, IsRequired = true)]
    public ConnectServer config;
}

[ProtoBuf.ProtoContract]
public sealed class UserLoginRequest
{
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public string usr;
    /// <summary>
    /// Holds the Base64 text bytes produced in DoLogin, not the raw password bytes.
    /// </summary>
    [ProtoBuf.ProtoMember(2, IsRequired = true)]
    public byte[] pwd;
}

[ProtoBuf.ProtoContract]
public sealed class ZoneStatus
{
    public const int ZoneStatus_Good = 0;
    public const int ZoneStatus_Busy = 1;
    public const int ZoneStatus_Full = 2;
    public const int ZoneStatus_Closed = 3;
    public const int ZoneStatus_New = 4;
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public string name;
    [ProtoBuf.ProtoMember(2, IsRequired = true)]
    public string chName;
    /// <summary>
    /// Takes one of the ZoneStatus_ constants above.
    /// </summary>
    [ProtoBuf.ProtoMember(3, IsRequired = true)]
    public int status;
    [ProtoBuf.ProtoMember(4, IsRequired = true)]
    public int zoneId;
}

[ProtoBuf.ProtoContract]
public sealed class UserLoginResponse
{
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public System.Collections.Generic.List<ZoneStatus> zones = new System.Collections.Generic.List<ZoneStatus>();

    [ProtoBuf.ProtoMember(2, IsRequired = true)]
    public string playerId;

    [ProtoBuf.ProtoMember(3, IsRequired = true)]
    public string ip;

    [ProtoBuf.ProtoMember(4, IsRequired = true)] public bool success;
    [ProtoBuf.ProtoMember(5, IsRequired = true)] public string userId;
    [ProtoBuf.ProtoMember(6, IsRequired = true)] public string dbName;
    [ProtoBuf.ProtoMember(7, IsRequired = true)] public string serverName;
    [ProtoBuf.ProtoMember(8, IsRequired = true)] public string serverHost;
}

[ProtoBuf.ProtoContract]
public sealed class RegisterRequest
{
    public RegisterRequest()
    {

    }

    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public string account { get; set; }

    [ProtoBuf.ProtoMember(2, IsRequired = true)]
    public byte[] pwd { get; set; }
}

/// <summary>
/// Boolean and bool are the same type, so the mixed spelling has no effect on serialization.
/// </summary>
[ProtoBuf.ProtoContract]
public sealed class ConnectServer
{
    [ProtoBuf.ProtoMember(1, IsRequired = true)]
    public string notice;
    [ProtoBuf.ProtoMember(2, IsRequired = true)]
    public string activity;
    [ProtoBuf.ProtoMember(3, IsRequired = true)]
    public Boolean isTest;
    [ProtoBuf.ProtoMember(4, IsRequired = true)]
    public Boolean hasPrologue;
    [ProtoBuf.ProtoMember(5, IsRequired = true)]
    public bool hasNewGuide;
}
