/// <summary>
/// Integer constants named A through T; A to Q run consecutively from zero to sixteen.
/// </summary>
public static class Ani_Soldier
{
	public const int A = 0;
	
	public const int B = 1;
	
	public const int C = 2;
	
	public const int D = 3;
	
	public const int E = 4;
	
	public const int F = 5;
	
	public const int G = 6;
	
	public const int H = 7;
	
	public const int I = 8;
	
	public const int J = 9;
	
	public const int K = 10;
	
	public const int L = 11;
	
	public const int M = 12;
	
	public const int N = 13;
	
	public const int O = 14;
	
	public const int P = 15;
	
	public const int Q = 16;
	
	/// <summary>
	/// R holds the same value as Q, and after it the values jump to 20 and 30.
	/// </summary>
	public const int R = 16;
	
	public const int S = 20;
	
	public const int T = 30;
}
