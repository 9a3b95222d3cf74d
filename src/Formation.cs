/*
 * Protobuf-serializable formation holding a name, a list of strings and an int-keyed map of
 * FightSoulItem entries, with a membership check and an in-place copy.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class Formation
{
	[ProtoMember(1, IsRequired = true)]
	public List<string> wuJiangs;
	[ProtoMember(2, IsRequired = true)]
	public string name;
	[ProtoMember(3, IsRequired = true)]
	public Dictionary<int, FightSoulItem> fightSouls;

	public Formation()
	{
		wuJiangs = new List<string>();
		fightSouls = new Dictionary<int, FightSoulItem>();
	}

	public bool IsBattled(string wuJiang)
	{
		return wuJiangs.Contains(wuJiang);
	}

	public void CopyFrom(Formation sou)
	{
		// Both collections are copied before anything is cleared, so calling CopyFrom with this
		// instance itself does not erase the data it is about to read.
		List<string> names = new List<string>(sou.wuJiangs);
		Dictionary<int, FightSoulItem> souls = new Dictionary<int, FightSoulItem>(sou.fightSouls);
		wuJiangs.Clear();
		wuJiangs.AddRange(names);
		name = sou.name;
		fightSouls.Clear();
		foreach (KeyValuePair<int, FightSoulItem> soul in souls)
		{
			fightSouls[soul.Key] = soul.Value;
		}
	}
}
