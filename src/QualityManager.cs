/*
 * Picks a graphics level once per install and turns it into feature flags and Unity quality
 * settings. When no level is saved, a default is estimated from the hardware. DetectOnUpdate,
 * called each frame, then measures the frame rate and steps the level down until the target is
 * met. ClearDetectState applies the averaged result, saves it and ends detection. When a level is
 * saved, detection never starts.
 */
using LocalUtils;
using UnityEngine;

public static class QualityManager
{

    static int maxGraphicLevel;

    /// <summary>
    /// Read from config through an int cast, so each holds a whole number.
    /// </summary>
    static float DETECT_WAIT_SEC;
    static float DETECT_COUNT_SEC;
    static float DETECT_TARGET_FPS;

    /// <summary>
    /// Number of battles that must finish detection before ClearDetectState commits an average.
    /// </summary>
    const int DETECT_TOTAL_BAT_CNT = 1;
    static DetectState detectState = DetectState.Start;
    static float timeFlag = 0;
    static int gLevel = 0;
    /// <summary>
    /// Non-null only while detection is pending; while it is null, DetectOnUpdate and
    /// ClearDetectState do nothing.
    /// </summary>
    static PausableFPSDetector fps = null;
    static int detectedBattleCnt = 0;
    /// <summary>
    /// Running count and level sum that ClearDetectState averages.
    /// </summary>
    static int detectedSumGLevel = 0;

    static int defGLevel = 0;

    static bool hitFx = true;
    static bool soulFx = true;
    static bool starFx = true;
    static bool weaponFx = true;
    static bool hudText = true;
    static bool waterFx = true;
    static bool fogFx = true;
    static bool actorShadow = true;
    static bool actorRenderQueue = false;
    static bool fullQiFx = true;
    /// <summary>
    /// Stays false unless the table row has an eleventh column.
    /// </summary>
    static bool hasLightmap;

    static QualityManager()
    {
        var dict = SingletonBehaviour<ResourceManager>.instance.LoadConfig();
        maxGraphicLevel = (int)dict["maxGraphicLevel"];

        DETECT_WAIT_SEC = (int)dict["waitSec"];
        DETECT_COUNT_SEC = (int)dict["countSec"];
        DETECT_TARGET_FPS = (int)dict["targetFPS"];

        // -1 means no level has been saved yet, which is the only case in which the detector is
        // created and detection can run.
        gLevel = LocalPrefs.GetInt("QualityLevel", -1);
        if (gLevel == -1)
        {
            fps = new PausableFPSDetector();
            defGLevel = ComputeDefaultGLevel();
            gLevel = defGLevel;
        }
        else
        {
            UnityEngine.Debug.Log("loaded gLevel = " + gLevel);
        }

        // Shaders are warmed up before the first quality settings are applied.
        Shader.WarmupAllShaders();

        ReloadQualityVars(gLevel);
    }

    /// <summary>
    /// Inverts hasLightmap, so this reads true when the table row had no lightmap column.
    /// </summary>
    public static bool NoLightmap { get { return !hasLightmap; } }

    public static bool ActorRenderQueue { get { return actorRenderQueue; } }

    public static bool HitFx { get { return hitFx; } }
    public static bool SoulFx { get { return soulFx; } }
    public static bool StarFx { get { return starFx; } }
    public static bool WeaponFx { get { return weaponFx; } }
    public static bool HudText { get { return hudText; } }
    public static bool WaterFx { get { return waterFx; } }
    public static bool FogFx { get { return fogFx; } }
    public static bool ActorShadow { get { return actorShadow; } }
    public static bool FullQiFx { get { return fullQiFx; } }
    public static int GLevel { get { return gLevel; } }

    /// <summary>
    /// Reads one row of the graphicMatrix table into the feature flags; a cell turns its flag on
    /// only when its parsed value is above 0. Columns 0 to 9 are required, and column 10 sets
    /// hasLightmap only when present. Otherwise hasLightmap keeps its previous value.
    /// </summary>
    static void ReloadQualityVars(int gLevel)
    {
        var resTable = ResTableContainer.GetTable("graphicMatrix");
        // The parameter shadows the static field, and the row key is its text, so level 2 reads
        // row "2".
        var detailStrs = resTable.GetRowAll("" + gLevel);

        hitFx = Utils.TryParse(detailStrs[0], 0) > 0;
        soulFx = Utils.TryParse(detailStrs[1], 0) > 0;
        starFx = Utils.TryParse(detailStrs[2], 0) > 0;
        weaponFx = Utils.TryParse(detailStrs[3], 0) > 0;
        hudText = Utils.TryParse(detailStrs[4], 0) > 0;
        waterFx = Utils.TryParse(detailStrs[5], 0) > 0;
        fogFx = Utils.TryParse(detailStrs[6], 0) > 0;
        actorShadow = Utils.TryParse(detailStrs[7], 0) > 0;
        actorRenderQueue = Utils.TryParse(detailStrs[8], 0) > 0;
        fullQiFx = Utils.TryParse(detailStrs[9], 0) > 0;
        if (detailStrs.Length > 10)
            hasLightmap = Utils.TryParse(detailStrs[10], 0) > 0;

        // Resyncs the fog shader keywords with the fogFx value just loaded.
        ResetFog();
    }

    /// <summary>
    /// Editors and iPhone always get maxGraphicLevel. Other platforms compare the fill rate per
    /// megapixel of the current resolution. For example, at 1920x1080, m is about 2.07, and a fill
    /// rate of 5000 gives about 2411, which is above 2000, so the level is maxGraphicLevel.
    /// </summary>
    static int ComputeDefaultGLevel()
    {
        int r;
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            r = maxGraphicLevel;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            r = maxGraphicLevel;
        }
        else
        {
            var res = Screen.currentResolution;
            float m = (res.width * res.height) * 0.000001f;
            float pixel = SystemInfo.graphicsPixelFillrate / m;
            // && binds tighter than ||, so either a high fill rate alone, or at least 4 cores
            // together with more than 1500 of system memory, gives the top level.
            if (pixel > 2000 || SystemInfo.processorCount >= 4 && SystemInfo.systemMemorySize > 1500)
            {
                r = maxGraphicLevel;
            }
            else
            {
                // Clamped so that a maxGraphicLevel of 0 still yields 0.
                r = Mathf.Max(0, maxGraphicLevel - 1);
            }
        }
        UnityEngine.Debug.Log("SystemInfo = "
            + SystemInfo.graphicsDeviceName + ","
            + SystemInfo.graphicsPixelFillrate + ","
            + SystemInfo.graphicsMemorySize + ","
            + SystemInfo.processorCount + ","
            + SystemInfo.systemMemorySize + ","
            + r);

        return r;
    }

    static void ResetBattleGraphicLevel(int gLevel)
    {
        ReloadQualityVars(gLevel);
        SetBattleQuality();
    }

    /// <summary>
    /// Enables one keyword and disables the other, so FOG_ON and FOG_OFF are never both enabled.
    /// </summary>
    static void ResetFog()
    {
        if (!FogFx)
        {
            Shader.EnableKeyword("FOG_OFF");
            Shader.DisableKeyword("FOG_ON");
        }
        else
        {
            Shader.EnableKeyword("FOG_ON");
            Shader.DisableKeyword("FOG_OFF");
        }
    }

    /// <summary>
    /// Frame-driven state machine. Start stamps the time, Wait lets DETECT_WAIT_SEC pass, and
    /// Compute feeds the detector until more than DETECT_COUNT_SEC has been counted. If the FPS
    /// beats the target, detection ends. Otherwise the level drops by one, is applied, and the
    /// cycle restarts. For example, with target 30 and a measured 25 at level 3, the level becomes
    /// 2 and the state returns to Start.
    /// </summary>
    public static void DetectOnUpdate()
    {
        if (fps == null || detectState == DetectState.Detected)
            return;

        switch (detectState)
        {
            case DetectState.Start:
                {
                    timeFlag = Time.realtimeSinceStartup;
                    detectState = DetectState.Wait;
                }
                break;
            case DetectState.Wait:
                {
                    var curTime = Time.realtimeSinceStartup;
                    if(curTime - timeFlag > DETECT_WAIT_SEC) {
                        timeFlag = curTime;
                        detectState = DetectState.Compute;
                    }
                }
                break;
            case DetectState.Compute:
                {
                    fps.Update();
                    var curTime = Time.realtimeSinceStartup;
                    if (fps.AccSec > DETECT_COUNT_SEC)
                    {
                        if (fps.FPS > DETECT_TARGET_FPS)
                        {
                            detectState = DetectState.Detected;
                        }
                        else
                        {
                            if (gLevel > 0)
                            {
                                gLevel--;
                                Debug.Log("dec gLevel " + gLevel + "," + fps.FPS);
                                ResetBattleGraphicLevel(gLevel);
                                // Reaching level 0 ends detection, because there is no lower level
                                // left to try.
                                detectState = gLevel > 0 ? DetectState.Start : DetectState.Detected;
                                // Clears the measurement so the next cycle starts fresh at the new
                                // level.
                                fps.Clear();
                            }
                            else
                            {
                                detectState = DetectState.Detected;
                            }
                        }

                        // Each finished detection adds one battle and its final level to the
                        // totals.
                        if (detectState == DetectState.Detected)
                        {
                            Debug.Log("gLevel detected " + gLevel + "," + fps.FPS);
                            detectedBattleCnt++;
                            detectedSumGLevel += gLevel;
                        }
                    }
                }
                break;
            default:
                detectState = DetectState.Detected;
                break;
        }
    }

    /// <summary>
    /// Once enough battles have been detected, it applies the rounded average level, saves it under
    /// "QualityLevel" and drops the detector, so detection stops now and is skipped on later
    /// launches. Otherwise it resets to the default level and starts detection again.
    /// </summary>
    public static void ClearDetectState()
    {
        if (fps != null)
        {
            if (detectedBattleCnt >= DETECT_TOTAL_BAT_CNT)
            {
                // With DETECT_TOTAL_BAT_CNT at 1, a single battle's level is its own average;
                // Mathf.RoundToInt rounds exact halves to the even number.
                gLevel = Mathf.RoundToInt((detectedSumGLevel) / ((float)detectedBattleCnt));
                ResetBattleGraphicLevel(gLevel);
                Debug.Log("final gLevel = " + gLevel);
                fps = null;
                detectState = DetectState.Detected;

                LocalPrefs.SetInt("QualityLevel", gLevel);
            }
            else
            {
                fps.Clear();
                gLevel = defGLevel;

                detectState = DetectState.Start;
            }
        }
    }

    /// <summary>
    /// Levels 0 and 1 map to Unity quality index 0 and higher levels to index 1. Passing false
    /// skips expensive changes such as anti-aliasing.
    /// </summary>
    public static void SetBattleQuality()
    {
        if (gLevel <= 1)
        {
            QualitySettings.SetQualityLevel(0, false);
        }
        else
        {
            QualitySettings.SetQualityLevel(1, false);
        }
    }

    /// <summary>
    /// Level 0 maps to Unity quality index 2, and any other level to index 3.
    /// </summary>
    public static void SetShowQuality()
    {
        if (gLevel == 0)
        {
            QualitySettings.SetQualityLevel(2, false);
        }
        else
        {
            QualitySettings.SetQualityLevel(3, false);
        }
    }

    /// <summary>
    /// Ordered stages of DetectOnUpdate; Detected is the final state, after which updates return at
    /// once.
    /// </summary>
    enum DetectState
    {
        Start,
        Wait,
        Compute,
        Detected
    }
}
