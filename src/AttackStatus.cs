/// <summary>
/// Integer codes, zero to five, that describe the outcome of an attack request against a boss.
/// </summary>
public sealed class AttackStatus
{
	public const int Attack = 0;

	public const int Kill = 1;

	public const int NotActive = 2;

	public const int NotInTheArmy = 3;

	public const int NoSuchBoss = 4;

	public const int NoCount = 5;
}
