/*
 * Loads floating combat-text styles from the hudInfo table and uses them to emit text over
 * soldiers. InitHudInfo must run before ShowText. It sorts rows by campType into two arrays, with
 * campType "1" going to blackInfo and any other value to redInfo, and indexes each array by
 * FightHUDInfoType. ShowText uses the red set for Enemy targets and the black set for all others.
 * It maps the track to a fly direction and passes the style to HUDTextManager as
 * HudDecreaseBloodText.
 */
using System.Collections.Generic;
using UnityEngine;


public sealed class FightHUDInfo : SingletonBehaviour<FightHUDInfo> {
    /// <summary>
    /// Holds styles from rows whose campType is not "1". ShowText uses them for Enemy targets.
    /// </summary>
    private InfoRec[] redInfo;

    private InfoRec[] blackInfo;

    /// <summary>
    /// Maps each type to its position in redInfo. blackIndex does the same for blackInfo, and both
    /// are filled by InitHudInfo.
    /// </summary>
    private Dictionary<FightHUDInfoType, int> redIndex = new Dictionary<FightHUDInfoType, int>();

    private Dictionary<FightHUDInfoType, int> blackIndex = new Dictionary<FightHUDInfoType, int>();

    public sealed class InfoRec {
        public FightHUDInfoType type;

        public FightHUDTrackType track;

        public string textTemp;

        public bool zoomEffect;

        public string fontName;

        public int fontSize;

        public Effect effect;

        public Color bottomColor;

        public Color topColor;

        public Color shadowColor;

        /// <summary>
        /// Dumps the style fields one per line for logging.
        /// </summary>
        public override string ToString() {
            return string.Format("type {0}\ntrack {1}\ntextTemp {2}\nzoom {3}\nfontName {4}\neffect {5}\nbottomColor {6}\ntopColor {7}\nshadowColor {8}\n",
                type, track, textTemp, zoomEffect, fontName, effect, bottomColor, topColor, shadowColor);
        }
    }

    protected override void Awake() {
        base.Awake();
    }

    /// <summary>
    /// Call this only once. The index dictionaries are never cleared, and Dictionary.Add throws
    /// ArgumentException on a repeated type. A second call, or two rows with the same camp and
    /// type, therefore throws.
    /// </summary>
    public void InitHudInfo() {
        List<InfoRec> rec = new List<InfoRec>();
        List<InfoRec> rec2 = new List<InfoRec>();
        var tbl = ResTableContainer.jgv( HudInfoTbl.TblName ) ;
        string[] keys = tbl.GetCol(HudInfoTbl.id);
        for (int i = 0; i < keys.Length; ++i) {
            var info = new InfoRec();
            string key = tbl.Get(keys[i], HudInfoTbl.campType);
            // The record is added to its list before it is filled in. It is the same object, so
            // the later assignments show up in the list.
            if (key == "1") {
                rec2.Add(info);
            } else {
                rec.Add(info);
            }
            // int.Parse and float.Parse throw on a blank or non-numeric cell, which stops the
            // whole load.
            info.type = (FightHUDInfoType)int.Parse(tbl.Get(keys[i], HudInfoTbl.infoType));
            info.track = (FightHUDTrackType)int.Parse(tbl.Get(keys[i], HudInfoTbl.trackType));
            info.textTemp = tbl.Get(keys[i], HudInfoTbl.textTemp);
            info.zoomEffect = tbl.Get(keys[i], HudInfoTbl.zoomEffect) == "1";
            info.fontName = tbl.Get(keys[i], HudInfoTbl.fontName);
            info.fontSize = int.Parse(tbl.Get(keys[i], HudInfoTbl.fontSize));
            info.effect = (Effect)int.Parse(tbl.Get(keys[i], HudInfoTbl.effect));
            // Table channels are 0 to 255 and are scaled to Unity's 0 to 1 range. For example, 255
            // gives 1.0 and 128 gives about 0.502.
            float r = float.Parse(tbl.Get(keys[i], HudInfoTbl.bottomColorR))/255;
            float g = float.Parse(tbl.Get(keys[i], HudInfoTbl.bottomColorG))/255;
            float b = float.Parse(tbl.Get(keys[i], HudInfoTbl.bottomColorB))/255;
            float a = float.Parse(tbl.Get(keys[i], HudInfoTbl.bottomColorA))/255;
            info.bottomColor = new Color(r, g, b, a);
            r = float.Parse(tbl.Get(keys[i], HudInfoTbl.topColorR))/255;
            g = float.Parse(tbl.Get(keys[i], HudInfoTbl.topColorG))/255;
            b = float.Parse(tbl.Get(keys[i], HudInfoTbl.topColorB))/255;
            a = float.Parse(tbl.Get(keys[i], HudInfoTbl.topColorA))/255;
            info.topColor = new Color(r, g, b, a);
            r = float.Parse(tbl.Get(keys[i], HudInfoTbl.shadowColorR))/255;
            g = float.Parse(tbl.Get(keys[i], HudInfoTbl.shadowColorG))/255;
            b = float.Parse(tbl.Get(keys[i], HudInfoTbl.shadowColorB))/255;
            a = float.Parse(tbl.Get(keys[i], HudInfoTbl.shadowColorA))/255;
            info.shadowColor = new Color(r, g, b, a);
        }
        redInfo = rec.ToArray();
        blackInfo = rec2.ToArray();
        for (int i = 0; i < redInfo.Length; ++i) {
            redIndex.Add(redInfo[i].type, i);
        }

        for (int i = 0; i < blackInfo.Length; ++i) {
            blackIndex.Add(blackInfo[i].type, i);
        }
    }

    public void ShowText(Soldier target, bool fromLeftToRight, FightHUDInfoType type, int val) {
        // When target.P is false and the level's A mode is not PVE_SHOWSKILL, Enbuff and Debuff
        // text is dropped. In that case all text is dropped while QualityManager.HudText is off.
        if (!target.P && SingletonBehaviour<LevelBehaviour>.instance.A != LevelBehaviour.Mode.PVE_SHOWSKILL) {
            if (type == FightHUDInfoType.Enbuff || type == FightHUDInfoType.Debuff || !QualityManager.HudText) {
                return;
            }
        }

        var camp = target.camp;
        // The dictionary indexer throws KeyNotFoundException if the chosen camp set has no row for
        // this type.
        var info = camp == Soldier.CampType.Enemy ? redInfo[redIndex[type]] : blackInfo[blackIndex[type]];
        // A Parabola track falls down to the right when fromLeftToRight is true and down to the
        // left otherwise. Every other track flies up.
        FlyType track = info.track == FightHUDTrackType.Parabola ?
            (fromLeftToRight ? FlyType.flyDownRight : FlyType.flyDownLeft) : FlyType.flyUp;
        SingletonBehaviour<HUDTextManager>.instance.AddText(target.gameObject, new object[]
            {
                type,
                track,
                info.zoomEffect,
                info.effect,
                val,
                info.bottomColor,
                info.topColor,
                info.shadowColor,
                target.camp,
                fromLeftToRight
            }, typeof(HudDecreaseBloodText));
    }
}
