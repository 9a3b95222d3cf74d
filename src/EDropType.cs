
/// <summary>
/// Where an item drops (DropTableItem.type, set by the server).
/// </summary>
public enum EDropType
{
	pve,
	liezhuan,
	qunxiong,
	hengsao,
	jingjichang,
	gcbz,
	shangcheng,
	vipbuycoin,
}
