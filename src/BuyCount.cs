/*
 * Protobuf message of purchase counters: a vip value plus one int each for pveGuanQia,
 * liezhuanGuanQia, pvp, wangZhe, pve, silver and bookTech; IsRequired makes protobuf-net write
 * every one, zeros included.
 */
using ProtoBuf;

[ProtoContract]
public sealed class BuyCount
{
	[ProtoMember(1, IsRequired = true)]
	public int vip;
	[ProtoMember(2, IsRequired = true)]
	public int pveGuanQiaCount;
	[ProtoMember(3, IsRequired = true)]
	public int liezhuanGuanQiaCount;
	[ProtoMember(4, IsRequired = true)]
	public int pvpCount;
	[ProtoMember(5, IsRequired = true)]
	public int wangZheCount;
	[ProtoMember(6, IsRequired = true)]
	public int pveCount;
	[ProtoMember(7, IsRequired = true)]
	public int silverCount;
	[ProtoMember(8, IsRequired = true)]
	public int bookTechCount;
}
