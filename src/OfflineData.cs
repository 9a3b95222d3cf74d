
/// <summary>
/// Values the server reports outside a full player refresh, kept until the next one.
/// </summary>
public sealed class OfflineData
{
	private static readonly OfflineData instance = new OfflineData();

	public static OfflineData Instance
	{
		get { return instance; }
	}

	private int power;

	public int Power
	{
		get { return power; }
	}

	public void SetPowerValue(int value)
	{
		power = value;
	}
}
