/// <summary>
/// String keys for twelve tech types: life, hurt, hit, dodge and crit, each in a front and a back
/// variant, plus hubao and xianren.
/// </summary>
public sealed class LegionTechType
{
    public const string FrontLife = "frontlife";
    public const string BackLife = "backlife";
    public const string FrontHurt = "fronthurt";
    public const string BackHurt = "backhurt";
    public const string FrontHit = "fronthit";
    public const string BackHit = "backhit";
    public const string FrontDodge = "frontdodge";
    public const string BackDodge = "backdodge";
    public const string FrontCrit = "frontcrit";
    public const string BackCrit = "backcrit";
    public const string HuBao = "hubao";
    public const string XianRen = "xianren";
}
