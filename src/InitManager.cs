using UnityEngine;

/// <summary>
/// The component that the first scene holds. It sets up what the scene would carry and drives
/// InitScene: Init at start, then afterUpdate and ClearStatus on the same instance.
/// </summary>
public sealed class InitManager : SingletonBehaviour<InitManager>
{
	public string mainWindow = "ui_win_start";

	private InitScene initScene;

	protected override void Awake()
	{
		base.Awake();
		gameObject.AddComponent<CodeHelper>();
		gameObject.AddComponent<AtlasManager>();
		gameObject.AddComponent<ReachWrapper>();
	}

	void Start()
	{
		initScene = new InitScene();
		Logger.Info("InitScene.Init");
		initScene.Init(gameObject);
	}

	public void afterUpdate(bool updated, bool updateCode)
	{
		initScene.afterUpdate(gameObject, updated, updateCode);
	}

	public void ClearStatus()
	{
		initScene.ClearStatus(gameObject);
	}
}
