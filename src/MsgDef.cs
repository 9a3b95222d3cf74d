/// <summary>
/// Integer message identifiers with letter names. Their values run from 100 to 139 with gaps: 107,
/// 120, 121, 127 and 128 are unused. MsgType is a nested enum, and WorkMsg holds a separate set of
/// identifiers from 1000 upward.
/// </summary>
public static class MsgDef
{
	public const int A = 100;
	public const int B = 101;
	public const int C = 102;
	public const int D = 103;
	public const int E = 104;
	public const int F = 105;
	public const int G = 106;
	public const int H = 108;
	public const int I = 109;
	public const int J = 110;
	public const int K = 111;
	public const int L = 112;
	public const int M = 113;
	public const int N = 114;
	public const int O = 115;
	public const int P = 116;
	public const int Q = 117;
	public const int R = 118;
	public const int S = 119;
	public const int T = 122;
	public const int U = 123;
	public const int V = 124;
	public const int W = 125;
	public const int X = 126;
	public const int Y = 129;
	public const int Z = 130;
	public const int AB = 131;
	public const int BB = 132;
	public const int CB = 133;
	public const int DB = 134;
	public const int EB = 135;
	public const int FB = 136;
	public const int GB = 137;
	public const int HB = 138;
	public const int IB = 139;

	public enum MsgType
	{
		ReconnectSuccess = 1,
		reConnect = 2,
	}
}

/// <summary>
/// Notify_Base is 1000 and each notification follows it, so these values do not overlap the 100 to
/// 139 range above.
/// </summary>
public static class WorkMsg
{
	public const int Notify_Base = 1000;
	public const int Notify_ResetZone = 1001;
	public const int Notify_RestartLegion = 1002;
}
