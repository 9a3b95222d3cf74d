
/// <summary>
/// State of a drop source for the player (DropTableItem.status, set by the server).
/// </summary>
public enum EDropStatusType
{
	invalid,
	lock_before,
	lock_require,
	lock_over3,
	unlock_over3,
	unlock_nopower,
}
