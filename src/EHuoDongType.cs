/// <summary>
/// Eight members with explicit values zero to seven, one per activity name.
/// </summary>
public enum EHuoDongType
{
	
	HengSao = 0,
	
	AlwaysAttack = 1,
	
	QunXiong = 2,
	
	MoWang = 3,
	
	HuBao = 4,
	
	TongTian = 5,
	
	XianRen = 6,
	
	GuoGuan = 7,
}
