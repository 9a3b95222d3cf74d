/// <summary>
/// Gift item status codes; only CanGet, valued 1, is declared.
/// </summary>
public enum VIPLevelGiftItemStatus
{
	CanGet = 1,
}
