/// <summary>
/// CanGo starts at one, so Locked is two and End is three.
/// </summary>
public enum HuoDongGuideStatus
{
	
	CanGo = 1,
	
	Locked,
	
	End
}
