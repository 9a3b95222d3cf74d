/// <summary>
/// Three kinds, Silver, Exp and Item, numbered zero to two by default.
/// </summary>
public enum EHuBaoType
{
	
	Silver,
	
	Exp,
	
	Item,
}
