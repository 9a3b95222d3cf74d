using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 场景光照贴图: 把 ObjectCache 中缓存的光照贴图按顺序绑定到 LightmapSettings (渲染器按序号取用).
/// </summary>
public static class LightmapWrapper
{
	public static void Clear()
	{
		LightmapSettings.lightmaps = new LightmapData[0];
	}

	public static void Bind(List<string> lightmapNames)
	{
		LightmapData[] lightmaps = new LightmapData[lightmapNames.Count];
		for (int i = 0; i < lightmaps.Length; i++)
		{
			lightmaps[i] = new LightmapData();
			lightmaps[i].lightmapFar = SingletonBehaviour<ObjectCache>.instance.SharedObject(lightmapNames[i]) as Texture2D;
		}
		LightmapSettings.lightmaps = lightmaps;
	}

	/// <summary>
	/// Binds the day or night lightmap named after the scene object (lm_day_scene_x, lm_night_scene_x).
	/// </summary>
	public static void Bind(GameObject scene, LightmapTime time)
	{
		Bind(new List<string> { ResTableFullNameWrapper.GetLightmapFullName(scene.name, time) });
	}
}
