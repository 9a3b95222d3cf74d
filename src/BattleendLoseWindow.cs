/*
 * Drives the defeat screen. BindValue gathers the distinct generals named in each hurt record's
 * myHurts, then shows one progress panel for each upgrade path the player has unlocked. Each panel
 * has a slider and a percentage comparing the generals' progress to a cap, and the shown panels
 * are then laid out. DoShowUI plays the effect and flips the defeat logo. The percentage functions
 * all read the shared wuJiangs list, so it must be filled before BindUpgrade runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public sealed class BattleendLoseWindow : MonoBehaviour
{
    public GameObject loseLogo;
    public UI3DFX loseFx;

    public GameObject goLevelUp;
    public GameObject goEquipUp;
    public GameObject goWeaponUp;
    public GameObject goStarUp;
    public GameObject goSkillUp;
    public GameObject goFightSoul;

    List<WuJiangBase> wuJiangs = new List<WuJiangBase>();

    void Awake()
    {
        var objs = GetComponent<GameObjectContainer>().pars;
        var fxs = GetComponent<UI3DFxContainer>().ui3dFx;
        // The public fields are overwritten here by index from the containers, replacing any
        // values assigned beforehand.
        loseLogo = objs[0];
        goLevelUp = objs[1];
        goEquipUp = objs[2];
        goWeaponUp = objs[3];
        goStarUp = objs[4];
        goSkillUp = objs[5];
        goFightSoul = objs[6];

        loseFx = fxs[0];
    }

    public bool TwoLine { get; set; }

    int PlayerLevel { get { return SingletonBehaviour<HttpWrapper>.instance.PlayerInfo.Level; } }

    public void BindValue(List<HurtRecord> hurtRecords, bool twoLine)
    {
        SetWuJiangs(hurtRecords);
        TwoLine = twoLine;

        BindUpgrade();
    }

    void SetWuJiangs(List<HurtRecord> hurtRecords)
    {
        foreach (var item in hurtRecords)
        {
            foreach (var hurtInfo in item.myHurts)
            {
                // Generals are matched by name, so one that appears in several records or hurt
                // entries is fetched from HttpWrapper only once.
                if (!wuJiangs.Exists(w => w.name.Equals(hurtInfo.wuJiangName)))
                    wuJiangs.Add(SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(hurtInfo.wuJiangName));
            }
        }
    }

    public void DoShowUI()
    {
        LoseEffect();
        loseFx.Play();
    }

    void LoseEffect()
    {
        StartCoroutine(loseLogoEffect());
    }

    System.Collections.IEnumerator loseLogoEffect()
    {
        // Swings the logo about its X axis from 0 to 90 degrees and back, twice, then sets the
        // rotation to identity because the last eased frame may stop short of 0.
        loseLogo.SetActive(true);
        yield return StartCoroutine(loseLogoEffect(0, 90));
        yield return StartCoroutine(loseLogoEffect(90, 0));
        yield return StartCoroutine(loseLogoEffect(0, 90));
        yield return StartCoroutine(loseLogoEffect(90, 0));
        loseLogo.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    System.Collections.IEnumerator loseLogoEffect(float from, float to)
    {
        // Each swing lasts 0.2 seconds of real time, so it runs at the same speed whatever
        // Time.timeScale is, and it ends early if the component is disabled.
        var duration = 0.2f;
        var startTime = Time.realtimeSinceStartup;
        var per = 0f;
        var val = 0f;
        while (Time.realtimeSinceStartup < startTime + duration && enabled)
        {
            per = (Time.realtimeSinceStartup - startTime) / duration;
            val = LocalUtils.Animations.MyTween.EaseInQuint(from, to, per);
            loseLogo.transform.localRotation = Quaternion.Euler(val, 0, 0);
            yield return null;
        }
    }

    void BindUpgrade()
    {
        SysInfo sys = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        List<GameObject> objs = new List<GameObject>();

#region 显示部分内容, 紧凑靠中
        BindObject(objs, goLevelUp, sys.levelupLevel, sys.levelupLevelId, LevelUpValue);
        BindObject(objs, goEquipUp, sys.equipupLevel, sys.equipupLevelId, EquipUpValue);
        BindObject(objs, goWeaponUp, sys.weaponupLevel,sys.weaponupLevelId, WeaponUpValue);
        BindObject(objs, goStarUp, sys.starupLevel,sys.starupLevelId,StarUpValue);
        BindObject(objs, goSkillUp, sys.skillupLevel,sys.skillupLevelId,SkillUpValue);
        BindObject(objs, goFightSoul, sys.unlockFightSoulLevel, sys.unlockFightSoulLevelId, FightSoulValue);

        // With TwoLine, all panels sit in one centred row 140 apart: for 3 panels, (1-3)*140/2
        // gives x = -140, 0, 140. Otherwise panels sit 200 apart starting at x = -250, the first
        // three at y 0 and the rest at y -100, e.g. the fifth at (-50, -100).
        for (int i = 0; i < objs.Count; i++)
        {
            if (TwoLine)
            {
                objs[i].transform.localPosition = new Vector2((1 - objs.Count) * 140 / 2 + 140 * i, 0);
            }
            else
            {
                objs[i].transform.localPosition = i >= 3 ? new Vector2(-250 + 200 * (i - 3), -100) : new Vector2(-250 + 200 * i, 0);
            }
        }
#endregion
    }

    void BindObject(List<GameObject> objs, GameObject go, int unlockLevel, int unlockLevelId, Func<float> getSliderValue)
    {
        // A panel needs both the player level and the current level id to reach the system
        // thresholds; hidden panels stay out of objs, so the layout packs only the visible ones.
        if (PlayerLevel >= unlockLevel && SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId >= unlockLevelId)
        {
            go.SetActive(true);
            objs.Add(go);
            UISlider slider = go.GetComponentInChildren<UISlider>();
            UILabel label = go.GetComponentInChildren<UILabel>();
            // The ratio is clamped to 0..1 before display, and Math.Round rounds half to even, so
            // the label shows a whole percent.
            slider.value = Mathf.Clamp01(getSliderValue());
            label.text = Math.Round((double)(slider.value * 100)) + "%";
        }
        else
        {
            go.SetActive(false);
        }
    }

    #region 计算百分比数值
    /// <summary>
    /// Average general level against the player level: generals at 20 and 30 with player level 50
    /// give 50 / (50*2) = 0.5, shown as 50%.
    /// </summary>
    float LevelUpValue()
    {
        var total = 0;
        foreach (WuJiangBase wuJiang in wuJiangs)
            total += wuJiang.level;
        return (float)total / (PlayerLevel * wuJiangs.Count);
    }

    /// <summary>
    /// Weapon, armour and accessory levels of all generals, measured against three slots per
    /// general at the player level each.
    /// </summary>
    float EquipUpValue()
    {
        var total = 0;
        foreach (WuJiangBase wuJiang in wuJiangs)
            total += wuJiang.weaponLevel + wuJiang.armLevel + wuJiang.accLevel;
        return (float)total / (PlayerLevel * wuJiangs.Count * 3);
    }

    /// <summary>
    /// Break levels are measured against the highest break level unlocked at the player's level;
    /// when none is unlocked the value is 0 rather than a division by zero.
    /// </summary>
    float WeaponUpValue()
    {
        var total = 0;
        foreach (WuJiangBase wuJiang in wuJiangs)
            total += wuJiang.weaponBreakLevel + wuJiang.armBreakLevel + wuJiang.accBreakLevel;
        int openLevel = BreakUpUnlockLevelTbl.getCurrentMaxBreakLevel(PlayerLevel);
        return openLevel > 0 ? (float)total / (openLevel * wuJiangs.Count * 3) : 0;
    }

    float StarUpValue()
    {
        var total = 0;
        foreach (WuJiangBase wuJiang in wuJiangs)
            total += wuJiang.star;
        // Stars measured against 5 per general: two generals with 3 and 4 stars give 7 / 10 = 0.7.
        return (float)total / (5 * wuJiangs.Count);
    }

    float SkillUpValue()
    {
        var total = 0;
        foreach (WuJiangBase wuJiang in wuJiangs)
            total += wuJiang.skill0Level + wuJiang.skill1Level + wuJiang.skill2Level;
        return (float)total / (PlayerLevel * wuJiangs.Count * 3);
    }

    float FightSoulValue()
    {
        PlayerInfo pInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        SysInfo sInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        // Thresholds are checked from the highest, so the tier is 5 once fightSoul4Level is
        // reached and 1 at fightSoul0Level; below that it stays 0.
        int fightSoulLv = 0;
        if (pInfo.Level >= sInfo.fightSoul4Level)
            fightSoulLv = 5;
        else if (pInfo.Level >= sInfo.fightSoul3Level)
            fightSoulLv = 4;
        else if (pInfo.Level >= sInfo.fightSoul2Level)
            fightSoulLv = 3;
        else if (pInfo.Level >= sInfo.fightSoul1Level)
            fightSoulLv = 2;
        else if (pInfo.Level >= sInfo.fightSoul0Level)
            fightSoulLv = 1;

        int total = 0;
        foreach (WuJiangBase wuJiang in wuJiangs)
            total += wuJiang.fightSoulNeedTotalExp;
        // The summed fightSoulNeedTotalExp is divided by the general count times the tier times
        // the fixed 61440.
        return (float)total / (wuJiangs.Count * fightSoulLv * 61440);
    }
    #endregion
}
