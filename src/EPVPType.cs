/// <summary>
/// Implicit values from 0.
/// </summary>
public enum EPVPType
{
	
	PVP,
	
	WangZhe,
	
	HuangCheng,
}
