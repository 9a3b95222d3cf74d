/// <summary>
/// 开始战斗的状态
/// </summary>
public sealed class StartLegionWarStatus
{
    /// <summary>
    /// 成功的军团
    /// </summary>
    public const int Success = 0;

    /// <summary>
    /// 没有相匹配的军团
    /// </summary>
    public const int NoMatchLegion = 1;

    /// <summary>
    /// 阵型被锁定
    /// </summary>
    public const int Locked = 2;

    /// <summary>
    /// 阵型武将全部死亡
    /// </summary>
    public const int AllDead = 3;

    /// <summary>
    /// 日期错误，进入的时候是7,8,9，出去的时候死亡时间已经推到成10,11,12，战斗结束时无法验证锁
    /// </summary>
    public const int WrongDate = 4;
}
