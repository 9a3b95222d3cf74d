using System.Collections.Generic;
using ProtoBuf;
using ProtoTest;

/// <summary>
/// The player's own mails and the mails sent to everyone.
/// </summary>
[ProtoContract]
public sealed class PlayerMails
{
	[ProtoMember(1, IsRequired = true)]
	public List<PlayerMailDetail> personalMails = new List<PlayerMailDetail>();
	[ProtoMember(2, IsRequired = true)]
	public List<PlayerMailDetail> globalMails = new List<PlayerMailDetail>();
}
