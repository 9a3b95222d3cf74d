/*
 * Protobuf reply giving a success flag, the updated WuJiang and a list of FightSoulItem entries,
 * which starts empty.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract()]
public sealed class EquipFightSoulResp {
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public WuJiang wuJiang;
    [ProtoMember(3, IsRequired = true)]
    public List<FightSoulItem> soulItems;
	
	public EquipFightSoulResp ()
	{		
		soulItems = new List<FightSoulItem>();	
	}
}
