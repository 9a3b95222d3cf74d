/// <summary>
/// Formation wujiang entry extended with a flag recording whether it died.
/// </summary>
public sealed class TongTianWuJiangEx : FormationWuJiangEx
{
    public bool isDead;
}
