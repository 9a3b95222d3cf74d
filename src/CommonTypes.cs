/*
 * Protocol Buffers contracts for login and zone data, plus formation position constants and an
 * internal enum. Every member of the three structs is a required field keyed by an explicit tag
 * number. Those numbers must stay unchanged for serialized data to keep matching.
 */
using ProtoBuf;

[ProtoContract]
public struct LoginRequest
{
	[ProtoMember(1, IsRequired = true)]
	public string uniqueIdentifier;
	
	[ProtoMember(2, IsRequired = true)]
	public byte[] randomBytes;
	
	[ProtoMember(3, IsRequired = true)]
	public byte[] encodeBytes;

	[ProtoMember(4, IsRequired = true)]
	public int verifyMode;

	[ProtoMember(5, IsRequired = true)]
	public byte[] encode;

	[ProtoMember(6, IsRequired = true)]
	public byte[] reqEncode;
}

/// <summary>
/// Four required fields; on the wire each is identified by its tag number, not by field order.
/// </summary>
[ProtoContract]
public struct ZoneInfo
{		
	[ProtoMember(1, IsRequired = true)]
	public int zoneId;
	
	[ProtoMember(2, IsRequired = true)]
	public string zoneDbName;
	
	[ProtoMember(3, IsRequired = true)]
	public string zoneChName;
	
	[ProtoMember(4, IsRequired = true)]
	public int zoneStatus;
}

[ProtoContract]
public static class LegionWarFormationPos
{
	public const int None = 0;
	public const int Up = 1;
	public const int Middle = 2;
	public const int Down = 3;
}

internal enum LegionWarStatuHight
{
	NotStart = 40,
	Start = 350,
	End = 140
}

/// <summary>
/// Tags 1 and 2 here are independent of the tags in LoginRequest.
/// </summary>
[ProtoContract]
public struct LoginRequestEncode
{
	[ProtoMember(1, IsRequired = true)]
	public byte[] certificate;
	
	[ProtoMember(2, IsRequired = true)]
	public byte[] randomBytes;
}
