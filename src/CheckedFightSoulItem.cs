/// <summary>
/// Pairs a FightSoulItem with a flag telling whether it is ticked.
/// </summary>
public sealed class CheckedFightSoulItem {
	public bool isChecked;
	public FightSoulItem soulItem;
}
