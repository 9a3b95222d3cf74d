
/// <summary>
/// One row of the card table: resources of a hero card.
/// </summary>
public sealed class CardResTable
{
	public string dialogSound;
}
