/// <summary>
/// Holds the record of the scene loaded for battle; a sequence battle clears it before its next
/// level.
/// </summary>
public static class SceneController
{
	public static string sceneRecord;

	public static void ClearSceneRecord()
	{
		sceneRecord = null;
	}
}
