/// <summary>
/// Only GCBZ is explicit, at one. Each following member counts up from it, ending with
/// WuJiangInherit at nineteen.
/// </summary>
public enum ERuleType
{
	
	GCBZ = 1,
	
	MoWang,
	
	HuBao,
	
	HengSao,
	
	QunXiong,
	
	TongTian,
	
	WangZhe,
	
	RewardWuJiang,
	
	XianRen,
	
	Explore,
	
	JTGX,
	
	GGZJ,
	
	LimitBoss,
	
	CrossPvp,
	
	BigMillionaire,
	
	LegionWar,
	
	bookTech,
	
	exclusiveForge,
	
	WuJiangInherit,
}
