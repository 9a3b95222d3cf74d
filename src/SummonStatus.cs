/// <summary>
/// Integer codes returned when activating a boss; the UI looks up a localized message by appending
/// this number to a key.
/// </summary>
public sealed class SummonStatus
{
	public const int Success = 0;

	public const int IsActive = 1;

	public const int NotEnoughCooldownTime = 2;

	public const int NoSuchArmy = 3;

	public const int NotEnoughArmyLevel = 4;

	public const int NoAuthority = 5;
}
