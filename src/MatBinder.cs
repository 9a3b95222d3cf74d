/*
 * Looks up a cached object by name. If it is a Material, it becomes the shared material of the
 * object's own renderers, or of all descendants too, inactive ones included. Any other lookup
 * result leaves everything untouched.
 */
using UnityEngine;

/// <summary>
/// 给模型绑定 ObjectCache 中缓存的材质.
/// </summary>
public static class MatBinder
{
	public static void Decorate(GameObject go, string matFullName, bool withChildren)
	{
		Material mat = SingletonBehaviour<ObjectCache>.instance.SharedObject(matFullName) as Material;
		if (mat == null)
		{
			return;
		}
		Renderer[] renderers = withChildren ? go.GetComponentsInChildren<Renderer>(true) : go.GetComponents<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].sharedMaterial = mat;
		}
	}
}
