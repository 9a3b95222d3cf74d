/// <summary>
/// Names Soldier.CampType.A as LEFT, a compile-time constant usable in switch cases.
/// </summary>
public static class ECamp
{
	public const Soldier.CampType LEFT = Soldier.CampType.A;
}
