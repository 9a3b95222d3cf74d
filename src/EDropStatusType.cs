
/// <summary>
/// State of a drop source for the player (DropTableItem.status, set by the server); dropGuideItem shows 0 and 1 as
/// locked and 2 to 4 as open, and the guide's own empty row has -1.
/// </summary>
public enum EDropStatusType
{
	invalid = -1,
	lock_before = 0,
	lock_require = 1,
	lock_over3 = 2,
	unlock_over3 = 3,
	unlock_nopower = 4,
}
