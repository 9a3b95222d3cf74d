/// <summary>
/// Four members with explicit values zero to three, with pve at zero.
/// </summary>
public enum ESaodangType
{
	
	pve = 0,
	
	liezhuan = 1,
	
	hengsao = 2,
	
	qunxiong = 3,
}
