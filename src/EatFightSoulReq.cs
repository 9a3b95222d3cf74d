/*
 * Protobuf request naming a wuJiang, a position and the ids of the souls to be eaten.
 */
using ProtoBuf;
using System.Collections.Generic;

[ProtoContract()]
public sealed class EatFightSoulReq {
    [ProtoMember(1, IsRequired = true)]
    public string wuJiang;
    [ProtoMember(2, IsRequired = true)]
    public int pos;
    [ProtoMember(3, IsRequired = true)]
    public List<int> eatSoulIds;
	
	/// <summary>
	/// Starts eatSoulIds as an empty list, so callers can Add ids without creating it first.
	/// </summary>
	public EatFightSoulReq ()
	{		
		eatSoulIds = new List<int> ();		
	} 
}
