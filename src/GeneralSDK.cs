/// <summary>
/// Accepts a before and after gold amount with a reason, and does nothing with them.
/// </summary>
public sealed class GeneralSDK
{
    public static void give(int beforeGold, int afterGold, string why)
    {
    }
}
