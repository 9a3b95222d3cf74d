/// <summary>
/// Integer state codes for an exclusive weapon, running in order from NotOpen at -2 up to
/// MaxForgeLevel at 3.
/// </summary>
public sealed class WeaponState
{
    public const int NotOpen = -2;

    public const int NotGet = -1;

    public const int Forge = 0;

    public const int Forging = 1;

    public const int ForgeComplete = 2;

    public const int MaxForgeLevel = 3;
}
