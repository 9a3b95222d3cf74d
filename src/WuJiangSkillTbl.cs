/// <summary>
/// Name of the wujiangskill table and its column keys for one active skill and two auto skills.
/// </summary>
public sealed class WuJiangSkillTbl{
    public const string tblName = "wujiangskill";

    public const string wuJiang = "wujiang";

    public const string activeSkill = "activeskill";

    public const string autoSkill1 = "autoskill1";

    public const string autoSkill2 = "autoskill2";
}
