/// <summary>
/// Two members with explicit values: Package is zero and Horse is one.
/// </summary>
public enum EPackageType
{
	Package = 0,
	
	Horse = 1,
	
}
