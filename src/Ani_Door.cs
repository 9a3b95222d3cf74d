/// <summary>
/// Six integer constants, idle1 to idle3 then hit1 to hit3, valued zero to five.
/// </summary>
public static class Ani_Door
{
	public const int idle1 = 0;
	
	public const int idle2 = 1;
	
	public const int idle3 = 2;
	
	public const int hit1 = 3;
	
	public const int hit2 = 4;
	
	public const int hit3 = 5;
}
