/*
 * Protobuf reply to a level change, echoing the level id with one weeklyWuJiang string and a list
 * of dailyWuJiangs.
 */
using ProtoBuf;

[ProtoContract]
public sealed class ChangeExploreLevelIdResp
{
	[ProtoMember(1, IsRequired = true)]
	public int levelId;
	[ProtoMember(2, IsRequired = true)]
	public string weeklyWuJiang;
	[ProtoMember(3, IsRequired = true)]
	public System.Collections.Generic.List<string> dailyWuJiangs = new System.Collections.Generic.List<string>();
}
