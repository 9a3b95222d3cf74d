/// <summary>
/// Holds a horse and its row's check state; a null horse marks an empty row.
/// </summary>
public sealed class HorseItemVal
{
    public bool isChecked;

    public HorseBase horse;
}
