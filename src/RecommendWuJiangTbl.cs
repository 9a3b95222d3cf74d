using UnityEngine;

/// <summary>
/// 新手推荐武将的表格管理类
/// </summary>
public sealed class RecommendWuJiangTbl
{
    /// <summary>
    /// 表格名
    /// </summary>
    public const string tblName = "recommendwujiang";

    // 对应表格中的type值

    /// <summary>
    /// 推荐横扫天下的武将
    /// </summary>
    public const string Type_HengSao = "hengsao";

    /// <summary>
    /// 推荐群雄巾帼的武将
    /// </summary>
    public const string Type_QunXiong = "qunxiong";

    /// <summary>
    /// 推荐仙人之威的武将
    /// </summary>
    public const string Type_XianRen = "xianren";

    /// <summary>
    /// 推荐魔王降世的武将
    /// </summary>
    public const string Type_MoWang = "mowang";

    /// <summary>
    /// 获取推荐武将的名单
    /// </summary>
    public static string[] GetWuJiangNames(string type)
    {
        // Each type constant names a row in the table; the result is every value in that row.
        var tbl = ResTableContainer.jgv(tblName);
        return tbl.GetRowAll(type);
    }
}
