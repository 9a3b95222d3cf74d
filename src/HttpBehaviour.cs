using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The transport of HttpBehaviour: a request is posted to F + cmd with the header "cmd"; body
/// and reply are protobuf, AES-encrypted when er / dr ask for it (CryptAES's key and IV unless
/// others are given).
/// </summary>
public sealed partial class HttpBehaviour
{
	/// <summary>
	/// The server requests go to: the login server from the config, then the chosen zone's.
	/// </summary>
	public string F;

	/// <summary>
	/// "zoneTag,platform".
	/// </summary>
	public string G;

	public string serverURL
	{
		get
		{
			return F;
		}
		set
		{
			F = value;
		}
	}

	/// <summary>
	/// Encodes a password for the wire.
	/// </summary>
	public static byte[] A(byte[] data)
	{
		return Base64Encode(data);
	}

	/// <summary>
	/// Calls onResponse(error, reply) with error null on success, else an ExceptionConst code. With
	/// no onResponse the result is kept in responses under the id taken at the start.
	/// </summary>
	IEnumerator DoRequest<RequestT, ResponseT>(string cmd, RequestT request, bool er, byte[] iv, byte[] key, bool dr, byte[] iv2, byte[] key2,
		OnServerResponse<ResponseT> onResponse, Dictionary<string, string> headers = null, bool showLoading = true, bool retry = true, bool includeOther = false, bool isRetrying = false)
	{
		int id = genReqiD++;
		Logger.Debug("request cmd:" + cmd + " object:" + request.GetType());
		if (showLoading)
		{
			SysDelegate.showLoading();
		}
		byte[] data;
		using (MemoryStream ms = new MemoryStream())
		{
			ProtoBuf.Serializer.Serialize(ms, request);
			data = ms.ToArray();
		}
		if (er)
		{
			data = CryptAES.AESEncrypt(data, key ?? CryptAES.Key, iv ?? CryptAES.IV);
		}
		Dictionary<string, string> requestHeaders = headers ?? new Dictionary<string, string>();
		requestHeaders["cmd"] = cmd;
		AbstractWWWAdapter www = SysDelegate.wwwPost(F + cmd, data, requestHeaders);
		float startTime = Time.realtimeSinceStartup;
		while (!www.isDone && Time.realtimeSinceStartup - startTime < timeout)
		{
			yield return null;
		}
		string error = null;
		ResponseT response = default(ResponseT);
		if (!www.isDone)
		{
			error = ExceptionConst.TIME_OUT_REQ.ToString();
		}
		else if (!string.IsNullOrEmpty(www.error))
		{
			error = ExceptionConst.CONNECT_FAIL.ToString();
		}
		else
		{
			byte[] reply = www.bytes;
			if (dr)
			{
				reply = CryptAES.AESDecrypt(reply, key2 ?? CryptAES.Key, iv2 ?? CryptAES.IV);
			}
			using (MemoryStream ms = new MemoryStream(reply))
			{
				response = (ResponseT)ProtoBuf.Serializer.NonGeneric.Deserialize(typeof(ResponseT), ms);
			}
		}
		www.Dispose();
		if (showLoading)
		{
			SysDelegate.hideLoading();
		}
		if (onResponse != null)
		{
			onResponse(error, response);
		}
		else
		{
			responses[id] = new HttpResponse(error, response);
		}
	}
}
