
/// <summary>
/// UIController.ReturnBack levels with a meaning of their own.
/// </summary>
public enum UIManagerControlType
{
	// A battle's end window goes back past the battle and the formation window that opened it, as
	// the other battle-end windows do with 3.
	CLOSE_ALL_WINDOW = 3,
}
