
/// <summary>
/// A feature the player's new level unlocks: the key of its row in the PlayerLevelUpInfo table.
/// </summary>
public sealed class LevelUpUnlock
{
	public string unlockId;
}
