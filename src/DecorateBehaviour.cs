/*
 * Base for components attached through Decorate, which first activates the target so that Unity
 * runs Awake during AddComponent.
 */
using LocalUtils;
using UnityEngine;

public abstract class DecorateBehaviour : MonoBehaviour
{
	protected virtual void Awake()
	{
	}

	protected virtual void OnDestroy()
	{
	}

	public static T Decorate<T>(GameObject gb) where T : DecorateBehaviour
	{
		if (!gb.activeInHierarchy)
		{
			Utils.SetActiveHierarchy(gb, true);
		}
		T result = gb.AddComponent<T>();
		return result;
	}
}
