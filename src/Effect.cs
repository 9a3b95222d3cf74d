/// <summary>
/// Three members, None, Outline and Shadow, implicitly numbered zero to two.
/// </summary>
public enum Effect
{
	
	None,
	
	Outline,
	
	Shadow,
}
