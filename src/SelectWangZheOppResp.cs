/*
 * Protobuf response that carries the list of ladder opponents to choose from.
 */
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// 选择王者对手返回数据
/// </summary>
[ProtoContract]
public sealed class SelectWangZheOppResp
{
	public SelectWangZheOppResp ()
	{
		// The list is created here so the field is never null, even before deserialization fills
		// it.
		this.opps = new List<WangZheOpp> ();
	}
	[ProtoMember (1, IsRequired = true)]
	public List<WangZheOpp> opps;
}
