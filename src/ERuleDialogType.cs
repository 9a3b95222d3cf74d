/// <summary>
/// Twelve members with explicit values one to twelve; zero names none of them.
/// </summary>
public enum ERuleDialogType
{
	
	GCBZ = 1,
	
	MoWang = 2,
	
	HuBao = 3,
	
	HengSao = 4,
	
	QunXiong = 5,
	
	TongTian = 6,
	
	WangZhe = 7,
	
	XianRen = 8,
	
	PVE_GongCheng = 9,
	
	PVE_ShouCheng = 10,
	
	Explore = 11,
	
	GGZJ = 12,
}
