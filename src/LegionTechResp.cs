/*
 * Reply holding a list of legion techs; UpdateTech merges one tech into it, matched by techType.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

//进行科技研究
//服务器发给客户端
[ProtoContract]
public sealed class LegionTechResp
{
	[ProtoMember(1, IsRequired = true)]
	public List<LegionTech> techs;
	
	public LegionTechResp()
	{
		techs = new List<LegionTech>();
	}
	
	public void UpdateTech(LegionTech val)
	{
		if(val == null)
			return;
		// A matching entry is overwritten in place; with no match the given object is appended,
		// and null input is ignored.
		LegionTech old = techs.Find(t => t.techType.Equals(val.techType));
		if(old == null)
			techs.Add(val);
		else
			old.CopyFrom(val);
	}
}
