/*
 * Table and column name constants for the huodongguide table; the id and gold columns are parsed
 * as integers.
 */
using UnityEngine;





/// <summary> 获取指引 </summary>
public sealed class HuoDongGuideTbl
{
    public const string tblName = "huodongguide";

    public const string id = "id";
    public const string title = "title";
    public const string detailed = "detailed";
    public const string gold = "gold";
}
