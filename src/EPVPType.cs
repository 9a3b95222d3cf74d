/// <summary>
/// PVP_LADDER aliases PVP at zero, so WangZhe is one and HuangCheng is two.
/// </summary>
public enum EPVPType
{
	
	PVP,
	PVP_LADDER = PVP,
	
	WangZhe,
	
	HuangCheng,
}
