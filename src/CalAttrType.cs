
/// <summary>
/// Skill icon sizes by window (the logoSize SummonSkillProp.BindValue takes).
/// </summary>
public static class CalAttrType
{
	public const int RewardWuJiang = 77;
}
