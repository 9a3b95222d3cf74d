/// <summary>
/// Status codes; LegionWarOver takes its value from LegionWarBattleEndStatus.Success, so the two
/// match after a cast.
/// </summary>
public enum RetStatus
{
	LegionWarOver = LegionWarBattleEndStatus.Success,
	LegionWarCanBuyInspire = 5,
}
