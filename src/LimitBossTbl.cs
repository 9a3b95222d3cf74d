/*
 * Static lookups into the "limitboss" resource table, keyed by boss name. Each getter reads one
 * column through ResTableFullNameWrapper.GetItem. It then returns the value raw, maps it to a
 * LightmapTime, or parses it into floats for Unity positions, rotations, camera settings and
 * scale.
 */
using UnityEngine;

public sealed class LimitBossTbl 
{
    public const string tblName = "limitboss";  

    public static string getIcon(string bossName)
    {
        return ResTableFullNameWrapper.GetItem(tblName, bossName, "icon"); 
    }

    public static string getAtlas(string bossName)
    {
        return ResTableFullNameWrapper.GetItem(tblName, bossName, "atlas"); 
    } 
    
    public static string getScene(string bossName)
    {
        return ResTableFullNameWrapper.GetItem(tblName, bossName, "scene"); 
    }

    /// <summary>
    /// Matching is exact and case-sensitive: "day" gives Day, "night" gives Night, and any other
    /// value, including an empty cell, gives None.
    /// </summary>
    public static LightmapTime getLightMap(string bossName)
    {
        var light = ResTableFullNameWrapper.GetItem(tblName, bossName, "lightmap");

        if (light == "day")
        {
            return LightmapTime.Day;
        }
        else if (light == "night")
        {
            return LightmapTime.Night;
        }
        else
        {
            return LightmapTime.None;
        }
    }

    public static string getFxName(string bossName)
    {
        return ResTableFullNameWrapper.GetItem(tblName, bossName, "fx"); 
    }

    /// <summary>
    /// float.Parse throws FormatException on a non-numeric cell and ArgumentNullException on null.
    /// These three parses use the current culture, so whether a cell like "1.5" parses depends on
    /// that culture's decimal separator.
    /// </summary>
    public static Vector3 getPos(string bossName)
    {
        float posX = float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "posX"));
        float posY = float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "posY"));
        float posZ = float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "posZ"));

        return new Vector3(posX, posY, posZ);
    }

    /// <summary>
    /// Returns the three rot columns as a raw Euler-angle Vector3; unlike getCamRotation, the
    /// result is not turned into a Quaternion.
    /// </summary>
    public static Vector3 getRotation(string bossName)
    {
        float posX = float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "rotX"));
        float posY = float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "rotY"));
        float posZ = float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "rotZ"));

        return new Vector3(posX, posY, posZ);
    }

    public static Vector3 getCamPos(string bossName)
    {
        float posX = float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "camPosX"));
        float posY = float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "camPosY"));
        float posZ = float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "camPosZ"));

        return new Vector3(posX, posY, posZ);
    }

    /// <summary>
    /// Quaternion.Euler reads the three columns as degrees. For example, 30, 0, 0 tilts the camera
    /// 30 degrees about the x axis.
    /// </summary>
    public static Quaternion getCamRotation(string bossName)
    {
        float posX = float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "camRotX"));
        float posY = float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "camRotY"));
        float posZ = float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "camRotZ"));

        return Quaternion.Euler(posX, posY, posZ);
    }

    public static float getFOV(string bossName)
    {
        return float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "fov"));
    }

    /// <summary>
    /// One size cell gives a uniform scale, so "1.5" gives (1.5, 1.5, 1.5). Only this parse uses
    /// InvariantCulture, so the cell must use a dot as the decimal separator whatever the device's
    /// locale.
    /// </summary>
    public static Vector3 getSize(string bossName)
    {
        float size = float.Parse(ResTableFullNameWrapper.GetItem(tblName, bossName, "size"), System.Globalization.CultureInfo.InvariantCulture);

        return new Vector3(size, size, size);
    }
}
