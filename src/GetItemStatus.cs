/// <summary>
/// Holds the HasGet status value, 2, as a compile-time constant.
/// </summary>
public static class GetItemStatus
{
	public const int HasGet = 2;
}
