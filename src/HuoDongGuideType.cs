/*
 * Row ids of the huodongguide table; huodongguideUIManager compares against them to pick each
 * row's status and click destination.
 */
using UnityEngine;


/// <summary> 战斗活动类型 </summary>
public sealed class HuoDongGuideType
{
    public const int Sign = 1;
    public const int levelup = 2;
    public const int login = 3;
    public const int caishen = 4;
    public const int fight = 5;
    public const int PVP = 6;
    public const int goal = 7;
    public const int PVEStar = 8;
    public const int PVE = 9;
    public const int task = 10;
}
