/*
 * Protobuf reply describing the selected cross PvP opponent. It holds status and msg, the
 * opponent's id, zone, nickname, head texture and hide count, plus formations and wuJiangs lists.
 * Both lists are created empty in the constructor.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class SelectCrossPvpOppResp
{
	[ProtoMember(1, IsRequired = true)]
	public int status;
	[ProtoMember(2, IsRequired = true)]
	public string msg;
	[ProtoMember(3, IsRequired = true)]
	public string playerId;
	[ProtoMember(4, IsRequired = true)]
	public int zoneNum;
	[ProtoMember(5, IsRequired = true)]
	public string nickName;
	[ProtoMember(6, IsRequired = true)]
	public string headTexture;
	[ProtoMember(7, IsRequired = true)]
	public List<Formation> formations;
	[ProtoMember(8, IsRequired = true)]
	public List<WuJiangBase> wuJiangs;
	[ProtoMember(9, IsRequired = true)]
	public int hideCount;

	public SelectCrossPvpOppResp()
	{
		formations = new List<Formation>();
		wuJiangs = new List<WuJiangBase>();
	}
}
