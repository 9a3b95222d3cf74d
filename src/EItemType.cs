/// <summary>
/// Seven item categories with explicit values zero to six, with BOX at zero.
/// </summary>
public enum EItemType
{
	
	BOX = 0,
	
	CANNOTUSE = 1,
	
	TILI = 2,
	
	JINGYAN = 3,
	
	CAILIAO = 4,
	
	JIANGHUN = 5,
	
	LOOKFOR = 6,
}
