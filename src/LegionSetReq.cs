/*
 * Client request to change legion settings: the acting player, the legion id, the flag sprite
 * name, the join condition and the required level, filled from legionsetUIManager's edited copy.
 */
using ProtoBuf;

//军团设置
//客户端发给服务器
[ProtoContract]
public sealed class LegionSetReq
{
	[ProtoMember(1, IsRequired = true)]
	public string playerId;
	[ProtoMember(2, IsRequired = true)]
	public int armyId;
    //军团旗帜
	[ProtoMember(3, IsRequired = true)]
	public string flag;
    //军团入会条件 0不限，1需审核，2禁止加入
	[ProtoMember(4, IsRequired = true)]
	public int addCond;
    //军团等级条件
	[ProtoMember(5, IsRequired = true)]
	public int needLevel;
}
