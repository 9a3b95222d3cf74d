/*
 * SendMailReq carries a sender, title, abs text, content and army id. SendMailResp returns only an
 * int status. SendMailStatus lists four codes for that status, 0 to 3.
 */
using ProtoBuf;

[ProtoBuf.ProtoContract]
public sealed class SendMailReq
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public string sender;
	[ProtoBuf.ProtoMember(2, IsRequired=true)]
	public string title;
	[ProtoBuf.ProtoMember(3, IsRequired=true)]
	public string abs;
	[ProtoBuf.ProtoMember(4, IsRequired=true)]
	public string content;
	[ProtoBuf.ProtoMember(5, IsRequired=true)]
	public int armyId;
	public SendMailReq() {}
}
/// <summary>
/// These constants are not part of the protobuf contract. Only the int in SendMailResp travels on
/// the wire.
/// </summary>
public sealed class SendMailStatus
{
	public const int status_success = 0;
	public const int status_NoAuth = 1;
	public const int status_NoArmy = 2;
	public const int status_hasSend = 3;
}
[ProtoBuf.ProtoContract]
public sealed class SendMailResp
{
	[ProtoBuf.ProtoMember(1, IsRequired=true)]
	public int status;
	public SendMailResp() {}
}
