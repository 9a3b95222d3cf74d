/*
 * Protobuf request reporting isWin plus CrossPvpBattleWuJiang lists for both sides; the
 * constructor creates myWuJs and oppWuJs so they can be filled before sending.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class CrossPvpBattleEndReq
{
	[ProtoMember(1, IsRequired = true)]
	public bool isWin;
	[ProtoMember(2, IsRequired = true)]
	public List<CrossPvpBattleWuJiang> myWuJs;
	[ProtoMember(3, IsRequired = true)]
	public List<CrossPvpBattleWuJiang> oppWuJs;

	public CrossPvpBattleEndReq()
	{
		myWuJs = new List<CrossPvpBattleWuJiang>();
		oppWuJs = new List<CrossPvpBattleWuJiang>();
	}
}
