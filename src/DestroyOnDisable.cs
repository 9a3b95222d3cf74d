/*
 * The first time this component is disabled, it runs its callback and then frees its GameObject
 * through Utils.Free. Decorate reuses an existing component and replaces its callback.
 */
using System;
using LocalUtils;
using UnityEngine;

public sealed class DestroyOnDisable : MonoBehaviour
{
	private Action onFinish;

	private void OnDisable()
	{
		if (this.onFinish != null)
		{
			this.onFinish();
		}
		Utils.Free(base.gameObject);
	}

	public static DestroyOnDisable Decorate(GameObject gb, Action onFinish)
	{
		DestroyOnDisable orAddComponent = Utils.GetOrAddComponent<DestroyOnDisable>(gb);
		orAddComponent.onFinish = onFinish;
		return orAddComponent;
	}
}
