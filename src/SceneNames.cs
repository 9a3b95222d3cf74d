/// <summary>
/// Scene name constants, so every comparison uses one spelling of the PVE scene name.
/// </summary>
public static class SceneNames
{
	public const string PVE = "PVE";
}
