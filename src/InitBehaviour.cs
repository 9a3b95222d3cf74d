using UnityEngine;

public sealed class InitBehaviour : SingletonBehaviour<InitBehaviour>
{
	/// <summary>
	/// Set on the scene object for low-memory devices: cached UI groups and atlases are then
	/// dropped on every window change.
	/// </summary>
	public bool NeedSaveMem;

	private float initFixedDeltaTime;

	public float InitFixedDeltaTime
	{
		get
		{
			return this.initFixedDeltaTime;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		this.initFixedDeltaTime = Time.fixedDeltaTime;
	}
}
