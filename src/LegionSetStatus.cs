public sealed class LegionSetStatus
{
    /// <summary>
    /// 成功
    /// </summary>
    public const int status_success = 0;


    //没有军团

    public const int status_NoArmy = 1;

    //没有权限
    public const int status_NoAuth = 2;
}
