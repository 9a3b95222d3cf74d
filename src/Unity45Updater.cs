/*
 * Thin wrappers that fetch a component with GetComponent, read Camera.orthographic, or load a
 * named asset from an AssetBundle. GetRenderer(Component) and GetParticleSystem are extension
 * methods and can be written as c.GetRenderer(); the rest are called statically. A missing
 * component gives null.
 */
using UnityEngine;

/// <summary>
/// Unity 4 的 .renderer/.collider/.animation/.particleSystem/.camera 在 Unity 5 中去掉了, 这里换成 GetComponent.
/// </summary>
public static class Unity45Updater
{
	public static Renderer GetRenderer(GameObject go)
	{
		return go.GetComponent<Renderer>();
	}

	public static Renderer GetRenderer(this Component c)
	{
		return c.GetComponent<Renderer>();
	}

	public static Collider GetCollider(GameObject go)
	{
		return go.GetComponent<Collider>();
	}

	public static Collider GetCollider(Component c)
	{
		return c.GetComponent<Collider>();
	}

	public static Animation GetAnimation(GameObject go)
	{
		return go.GetComponent<Animation>();
	}

	public static ParticleSystem GetParticleSystem(this Component c)
	{
		return c.GetComponent<ParticleSystem>();
	}

	public static Camera GetCamera(Component c)
	{
		return c.GetComponent<Camera>();
	}

	public static bool OrthoGraphic(Camera cam)
	{
		return cam.orthographic;
	}

	public static T Read<T>(AssetBundle bundle, string name) where T : Object
	{
		return bundle.LoadAsset<T>(name);
	}
}
