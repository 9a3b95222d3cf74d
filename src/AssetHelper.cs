/*
 * Static helpers that look up asset full names in the scene, actor, skill and equip resource
 * tables and collect them into a caller's preload list. The Add* methods go through AddAsset,
 * which skips null or empty names and names already present, so one list can be built from many
 * sources without repeats.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public sealed class AssetHelper
{
  public static string AddScene(List<string> assets, string sceneName, LightmapTime ltime)
  {
    // Returns the scene's full name after adding it. Unless QualityManager.NoLightmap is set, it
    // also adds up to two lightmap names from the scene table row, and these are added directly
    // without AddAsset's duplicate check.
    string fullName = ResTableFullNameWrapper.GetSceneFullName(sceneName);
    AddAsset(assets, fullName);
    if(!QualityManager.NoLightmap)
    {
        IResTable resTable = ResTableContainer.GetTable("scene");
        string oneLightmap = resTable.Get(fullName, "lightmap1FullName");
        if (!string.IsNullOrEmpty(oneLightmap))
        {
            assets.Add(oneLightmap);
        }
        oneLightmap = resTable.Get(fullName, "lightmap2FullName");
        if (!string.IsNullOrEmpty(oneLightmap))
        {
            assets.Add(oneLightmap);
        }
    }
    return fullName;
  }

  public static void AddAsset(List<string> assets, string asset)
  {
    if (string.IsNullOrEmpty(asset))
      return;

    if (!assets.Contains(asset))
      assets.Add(asset);
  }

  public static string WuJiangIcon(string wuJiangName)
  {
    IResTable resTable = ResTableContainer.GetTable("actor");

    return resTable.Get(wuJiangName, "headFullName");
  }

  public static string WuJiangIcon(WuJiang wuJiang)
  {
    IResTable resTable = ResTableContainer.GetTable("actor");

    return resTable.Get(wuJiang.name, "headFullName");
  }

  public static string TalentIcon(string wuJiangName)
  {
    IResTable resTable = ResTableContainer.GetTable("actor");

    // Appends the actor's actorType value to a fixed prefix; for example, actorType 2 yields
    // ui_com_biaozhi2.
    return string.Format("ui_com_biaozhi{0}",resTable.Get(wuJiangName,"actorType"));
  }

  public static int FreePowerCount(WuJiangBase wuJiang)
  {
    int powerBase = ResTableFullNameWrapper.GetIntItem("actor", wuJiang.name, "freePower");
    int extra = ResTableFullNameWrapper.GetIntItem("actor", wuJiang.name, "starExtraPower");

    // Power grows linearly with star: freePower 2, starExtraPower 1 and star 3 give 2 + 3*1 = 5.
    return powerBase + wuJiang.star * extra;
  }

  public static void AddWuJiangAssets(WuJiang wuJiang, List<string> assets)
  {
    var icon = WuJiangIcon(wuJiang);
    AddAsset(assets, icon);
  }

  public static void AddWuJiangAssets(string wuJiangName, List<string> assets)
  {
    var icon = WuJiangIcon(wuJiangName);
    AddAsset(assets, icon);
  }

  public static string SkillTypeIcon(int skillType)
  {
    return "ui_skill2";
  }

  public static string EquipTypeIcon(int equipType)
  {
    // Type 1 maps to ui_equip2, and every other value, including 0 and negatives, maps to
    // ui_equip3.
    if (equipType == 1)
    {
      return "ui_equip2";
    }
    else
    {
      return "ui_equip3";
    }
  }

  public static string SkillIcon(string skillName)
  {
    IResTable resTable = ResTableContainer.GetTable("skill");

    return resTable.Get(skillName, "iconFullName");
  }

  public static void AddSkillAssets(string skillName, List<string> assets)
  {
    var icon = SkillIcon(skillName);
    AddAsset(assets, icon);
  }

  public static string EquipmentIcon(string equipName)
  {
    IResTable resTable = ResTableContainer.GetTable("equip");

    return resTable.Get(equipName, "iconFullName");
  }

  public static void AddEquipmentAssets(string equipName, List<string> assets)
  {
    var icon = EquipmentIcon(equipName);
    AddAsset(assets, icon);
  }
}
