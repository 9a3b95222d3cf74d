/// <summary>
/// Values of a skill's trigger (SkillData.OB) that the skill manager tells apart.
/// </summary>
public static class SkillState
{
	public const int B = 1;
	public const int C = 2;
	public const int D = 3;
}
