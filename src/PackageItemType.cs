/// <summary>
/// Package item categories; only soul, with the explicit value 5, is declared.
/// </summary>
public enum PackageItemType
{
	soul = 5,
}
