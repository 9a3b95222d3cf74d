public static class WorldEntry
{
	public static class Category
	{
		/// <summary>
		/// The player's army in the campaign.
		/// </summary>
		public const Soldier.CampType PVE_MAIN = Soldier.CampType.A;
	}
}
