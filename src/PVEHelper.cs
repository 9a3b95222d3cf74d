/// <summary>
/// Builds table keys, zero-padding ids below 10 to two digits. GetDaGuanKey(3) gives "PVE_03",
/// GetXiaoGuanKey(3, 12) gives "PVE_03_12", and GetLieZhuanKey("x", 5) gives "L_x_05". An id of 100
/// or more keeps all its digits, as in "PVE_100".
/// </summary>
public sealed class PVEHelper
{
	public static string GetDaGuanKey(int daguanID)
	{
		string daguanStr = "PVE_";
		if (daguanID < 10)
		{
			daguanStr += "0" + daguanID.ToString();
		}
		else
		{
			daguanStr += daguanID.ToString();
		}

		return daguanStr;
	}

	public static string GetXiaoGuanKey(int daguanID, int xiaoguanID)
	{
		string xiaoguanStr = "PVE_";
		if (daguanID < 10)
		{
			xiaoguanStr += "0" + daguanID.ToString();
		}
		else
		{
			xiaoguanStr += daguanID.ToString();
		}
		xiaoguanStr += "_";
		if (xiaoguanID < 10)
		{
			xiaoguanStr += "0" + xiaoguanID.ToString();
		}
		else
		{
			xiaoguanStr += xiaoguanID.ToString();
		}
		return xiaoguanStr;

	}

	public static string GetLieZhuanKey(string wuJiang, int xiaoguanID)
	{
		string lieZhuanStr = "L_" + wuJiang + "_";
		if (xiaoguanID < 10)
		{
			lieZhuanStr += "0" + xiaoguanID.ToString();
		}
		else
		{
			lieZhuanStr += xiaoguanID.ToString();
		}
		return lieZhuanStr;

	}
}
