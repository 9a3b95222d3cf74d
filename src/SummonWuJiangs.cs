using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Names of the generals the player has summoned.
/// </summary>
[ProtoContract]
public sealed class SummonWuJiangs
{
	[ProtoMember(1, IsRequired = true)]
	public List<string> list = new List<string>();
}
