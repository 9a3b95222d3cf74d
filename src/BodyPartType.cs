
/// <summary>
/// Ids under which a model's actions are bound (ModelWrapper.BindState).
/// </summary>
public static class BodyPartType
{
	public const int CharacterBase = 2;
}
