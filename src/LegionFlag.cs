/// <summary>
/// Plain data holder with a single public name field.
/// </summary>
public sealed class LegionFlag
{
    public string name;
}
