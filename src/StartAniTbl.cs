/// <summary>
/// Holds the table name "startAni" and its column keys as string constants so callers share one
/// spelling; each column constant's value equals its own identifier.
/// </summary>
public sealed class StartAniTbl
{
    public const string tblName= "startAni";
    public const string actorName= "actorName";//演员id
    public const string job= "job";//绝招系别
    public const string weaponHandType= "weaponHandType";//绝招武器
    public const string weapon= "weapon";//武器
    public const string assistWeapon = "assistWeapon";//副武器
    public const string stand= "stand";//待机动作
    public const string win1= "win1";//胜利动作1
    public const string win2= "win2";//胜利动作2
    public const string startShow= "startShow";//开始招式
}
