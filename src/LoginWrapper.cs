/*
 * Static helpers that build login-related request objects and send them through the HttpBehaviour
 * singleton. Each result is delivered to the supplied OnServerResponse callback.
 */
using System.Text;
using Pathfinding.Serialization.JsonFx;
using ProtoBuf;
using UnityEngine;

public static class LoginWrapper
{
    /// <summary>
    /// 登录
    /// </summary>
    public static void Login(string usr, string pwd, OnServerResponse<UserLoginResponse> onResponse)
    {
        // Unlike the other methods, login builds no request here and hands the raw credentials to
        // HttpBehaviour.Login.
        SingletonBehaviour<HttpBehaviour>.instance.Login(usr, pwd, onResponse);
    }

    public static void Register(string usr, string pwd, OnServerResponse<ServerAccept> onResponse)
    {
        var request = new RegisterRequest();
        request.account = usr;
        // The password is sent as the result of HttpBehaviour.A applied to its UTF-8 bytes, not as
        // the plain string.
        request.pwd = HttpBehaviour.A(UTF8Encoding.UTF8.GetBytes(pwd));
        SingletonBehaviour<HttpBehaviour>.instance.Request<RegisterRequest, ServerAccept>("register", request, onResponse);
    }

    public static void ChooseZone(string zone, OnServerResponse<LoginZoneResponse> onResponse)
    {
        var request = new LoginZoneRequest();
        request.zone = zone;
        SingletonBehaviour<HttpBehaviour>.instance.Request<LoginZoneRequest, LoginZoneResponse>("doChooseZone", request, onResponse);
    }

    /// <summary>
    /// Same request as ChooseZone, but sent to the URL supplied by GenSDKHelper.chooseZoneUrl
    /// instead of "doChooseZone".
    /// </summary>
    public static void ChooseGenZone(string zone, OnServerResponse<LoginZoneResponse> onResponse)
    {
        var url = SingletonBehaviour<GenSDKHelper>.instance.chooseZoneUrl;
        var request = new LoginZoneRequest();
        request.zone = zone;
        SingletonBehaviour<HttpBehaviour>.instance.Request<LoginZoneRequest, LoginZoneResponse>(url, request, onResponse);
    }

    /// <summary>
    /// Same request shape as ChooseZone, sent to a different fixed endpoint name.
    /// </summary>
    public static void ChoosePlay58Zone(string zone, OnServerResponse<LoginZoneResponse> onResponse)
    {
        var request = new LoginZoneRequest();
        request.zone = zone;
        SingletonBehaviour<HttpBehaviour>.instance.Request<LoginZoneRequest, LoginZoneResponse>("ChoosePlay58Zone", request, onResponse);
    }

    public static void SetNickName(string nickName, OnServerResponse<SetNicknameResponse> onResponse)
    {
        var request = new SetNicknameRequest();
        request.nickname = nickName;
        // The channel, platform and device identifier from GenSDKHelper are sent together with the
        // nickname.
        request.channel = SingletonBehaviour<GenSDKHelper>.instance.Channel;
        request.plat = SingletonBehaviour<GenSDKHelper>.instance.Platform;
        request.udid = SingletonBehaviour<GenSDKHelper>.instance.Udid;
        SingletonBehaviour<HttpBehaviour>.instance.Request<SetNicknameRequest, SetNicknameResponse>("confirmNickName", request, onResponse);
    }
}
