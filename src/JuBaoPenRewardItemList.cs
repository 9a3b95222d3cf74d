/*
 * Protobuf wrapper for a JuBaoPenRewardItem list, which the constructor creates empty.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class JuBaoPenRewardItemList
{
	[ProtoMember(1, IsRequired = true)]
	public List<JuBaoPenRewardItem> items;

	public JuBaoPenRewardItemList()
	{
		items = new List<JuBaoPenRewardItem>();
	}
}
