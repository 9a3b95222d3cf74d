
/// <summary>
/// Where an item drops (DropTableItem.type, set by the server); the numbers are those dropGuideItem titles by.
/// </summary>
public enum EDropType
{
	pve = 1,
	liezhuan = 2,
	jingjichang = 3,
	gcbz = 4,
	vipbuycoin = 5,
	shangcheng = 6,
	hengsao = 7,
	qunxiong = 8,
}
