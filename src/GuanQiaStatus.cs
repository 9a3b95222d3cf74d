using UnityEngine;

//关卡状态
public sealed class GuanQiaStatus 
{
	/// <summary>
	/// Ordered so higher values mean more progress, from -1 to 4.
	/// </summary>
	public const int NoWayToGet	= -1;	//无法挑战
	public const int None		= 0;	//未知
	public const int Locked 	= 1; 	//锁定
	public const int Unlocked 	= 2;	//解锁
	public const int passed		= 3;	//通过
	public const int ThreeStar  = 4;	//三星
}
