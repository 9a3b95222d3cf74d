public static class CalAttrType
{
	public const int RewardWuJiang = 77;
}
