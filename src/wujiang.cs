using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// 一键装备残魂.
/// </summary>
[ProtoContract]
public sealed class EquipFightSoulOneReq
{
	/// <summary>
	/// 武将名字.
	/// </summary>
    [ProtoMember(1, IsRequired = true)]
    public string wuJiang;
}

/// <summary>
/// 一键装备残魂.
/// </summary>
[ProtoContract]
public sealed class EquipFightSoulOneResp
{
	/// <summary>
	/// 返回成功或失败.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public bool success;
	/// <summary>
	///武将信息.
	/// </summary>
	[ProtoMember(2, IsRequired = true)]
	public WuJiang wuJiang;
	/// <summary>
	/// 被卸载的残魂id.
	/// </summary>
	[ProtoMember(3, IsRequired = true)]
	public List<int> removedSoulIds = new List<int>();
	/// <summary>
	/// 新的残魂对象
	/// </summary>
	[ProtoMember(4, IsRequired = true)]
	public List<FightSoulItem> addedSoulItems = new List<FightSoulItem>();
}
