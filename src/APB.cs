/*
 * Protobuf-net message contracts for the login steps: a general login request, zone choice,
 * anonymous login, name check and auto login. Every field has a fixed tag number and IsRequired.
 * The tag numbers identify fields on the wire, so they must stay unchanged and unreused unless the
 * other side changes with them.
 */
using ProtoBuf;

[ProtoContract]
public sealed class GenLoginReq
{
	[ProtoMember(1, IsRequired = true)]
	public string msg;

	[ProtoMember(2, IsRequired = true)]
	public string udid;

	[ProtoMember(3, IsRequired = true)]
	public string channel;

	[ProtoMember(4, IsRequired = true)]
	public string subChannel;

	[ProtoMember(5, IsRequired = true)]
	public string platform;
}

[ProtoContract()]
public sealed class LoginZoneRequest
{
	[ProtoMember(1, IsRequired = true)]
	public string zone;
}

[ProtoContract()]
public sealed class LoginZoneResponse
{
	[ProtoMember(1, IsRequired = true)]
	public bool needNickName;

	[ProtoMember(2, IsRequired = true)]
	public string url;
}

[ProtoContract]
public sealed class AnonLoginReq
{
	[ProtoMember(1, IsRequired = true)]
	public string udid;
}

[ProtoContract()]
public sealed class AnonLoginResp
{
	/// <summary>
	/// Embedded as a nested message under tag 1 of this response.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public UserLoginResponse resp;

	[ProtoMember(2, IsRequired = true)]
	public string userId;

	/// <summary>
	/// Sent as raw bytes rather than a string, so no text encoding is applied to it.
	/// </summary>
	[ProtoMember(3, IsRequired = true)]
	public byte[] pwd;

	[ProtoMember(4, IsRequired = true)]
	public bool isAnnoLogin;
}

[ProtoContract]
public sealed class CheckNameReq
{
	[ProtoMember(1, IsRequired = true)]
	public string mail;
}

[ProtoContract]
public sealed class CheckNameResp
{
	[ProtoMember(1, IsRequired = true)]
	public bool valid;
}

[ProtoContract]
public sealed class AutoLoginReq
{
	[ProtoMember(1, IsRequired = true)]
	public string playerId;

	[ProtoMember(2, IsRequired = true)]
	public bool isSelfLogin;
}
