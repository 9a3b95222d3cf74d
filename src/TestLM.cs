/*
 * Sets up a lightmapped test scene: it picks global shader keyword variants, instantiates the
 * scene prefab, installs two lightmaps that have only far textures, activates the scene and
 * combines the meshes under its "combine" child.
 */
using System;
using UnityEngine;

public sealed class TestLM : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        // Each pair enables one keyword and disables its opposite, so only one side of each
        // variant is active globally.
        Shader.EnableKeyword("LM_ON");
        Shader.DisableKeyword("LM_OFF");
        Shader.EnableKeyword("OVEREXPOSE_OFF");
        Shader.DisableKeyword("OVEREXPOSE_ON");
        Shader.EnableKeyword("HIGHLIGHT_OFF");
        Shader.DisableKeyword("HIGHLIGHT_ON");
        Shader.EnableKeyword("SHOW_MODE_OFF");
        Shader.DisableKeyword("SHOW_MODE_ON");

        UnityEngine.Object defineObject = Resources.Load("art/scene_zc_def");
        GameObject defines = (GameObject)GameObject.Instantiate(defineObject);
        // The lightmaps are assigned before the scene is activated; renderers choose their entry
        // by lightmap index, here 0 or 1.
        LightmapData[] lightmaps = new LightmapData[2];
        lightmaps[0] = new LightmapData();
        lightmaps[0].lightmapNear = null;
        lightmaps[0].lightmapFar = Resources.Load("art/lm_day_scene_zc_atk_lm2_3") as Texture2D;
        lightmaps[1] = new LightmapData();
        lightmaps[1].lightmapNear = null;
        lightmaps[1].lightmapFar = Resources.Load("art/lm_day_scene_zc_atk_lm2_4") as Texture2D;
        LightmapSettings.lightmaps = lightmaps;
        defines.SetActive(true);

        Transform combinedRoot = LocalUtils.Utils.Find(defines.transform, "combine");
        LocalUtils.Utils.Combine(combinedRoot.gameObject);
	}
}
