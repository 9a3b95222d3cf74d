/// <summary>
/// Purchase kind with explicit values: silver is zero and power is one.
/// </summary>
public enum EBuyType
{
	
	silver = 0,
	
	power = 1,
}
