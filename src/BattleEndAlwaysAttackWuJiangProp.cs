/*
 * Shows one hero on the battle-end screen, with portrait, frame, level, name, kill count, and
 * either a health bar or a dead marker, then animates the kills gained in this battle. DoBindValue
 * fills the static view with the count before this battle and "+0", and a null value hides the
 * item. PlayFx later counts both numbers up over two seconds and, if the unlock conditions pass,
 * shows the kill-level-up marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils.Animations;

public sealed class BattleEndAlwaysAttackWuJiangProp : ListItemBase<AlwaysAttackWuJiang>
{
    public UISprite logo;
    public UISprite spHeadFrame;
    public UILabel level;
    public UILabel wujiangName;
    public UILabel killNum;
    public UILabel addNum;
    public UISlider blood;
    public UISprite dead;
    public UI3DFX killFx;
    public UI3DFX killUpFx;
    public GameObject canKillLevelUpObj;

    /// <summary>
    /// Widget references are taken by fixed container index, so the prefab's container order must
    /// match.
    /// </summary>
    void Awake()
    {
        List<UILabel> labels = GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<UISlider> sliders = GetComponent<UISliderContainer>().sliders;
        List<UI3DFX> vFxRoots = GetComponent<UI3DFxContainer>().ui3dFx;
        List<GameObject> pars = GetComponent<GameObjectContainer>().pars;

        logo = sprites[0];
        spHeadFrame = sprites[1];
        level = labels[0];
        wujiangName = labels[1];
        killNum = labels[2];
        addNum = labels[3];
        blood = sliders[0];
        dead = sprites[2];
        killFx = vFxRoots[0];
        killUpFx = vFxRoots[1];
        canKillLevelUpObj = pars[0];
    }

    protected override void DoBindValue(AlwaysAttackWuJiang wuJiang)
    {
        if (wuJiang == null)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            gameObject.SetActive(true);

            canKillLevelUpObj.SetActive(false);

            WuJiangBase w = SingletonBehaviour<HttpWrapper>.instance.GetWuJiang(wuJiang.name);

            AtlasHelper.BindDropSprite(logo, wuJiang.name);
            StarHelper.BindHeadFrame(spHeadFrame, w.breakLevel);
            spHeadFrame.transform.localPosition = new Vector3(0, 16, 0);

            wujiangName.text = DropHelper.DropTitle(wuJiang.name);
            level.text = StarHelper.LevelFormat(w.level);
            // Shows the count before this battle; for example, killNum 12 and addNum 3 shows 9
            // until the animation runs.
            killNum.text = (wuJiang.killNum - wuJiang.addNum).ToString();

            addNum.text = "+0";
            if (wuJiang.isDead)
            {
                dead.gameObject.SetActive(true);
                blood.gameObject.SetActive(false);
            }
            else
            {
                dead.gameObject.SetActive(false);
                blood.gameObject.SetActive(true);
                // The bar is the hero's base life minus bloodLoss, as a fraction; for example,
                // life 1000 and loss 250 gives 0.75.
                int hp = w.life - wuJiang.bloodLoss;
                blood.value = (float)hp / (float)w.life;
            }
        }
    }

    public void PlayFx()
    {
        // An addNum of 0 still plays the effect; only negative values skip it.
        if (Value.addNum >= 0)
        {
            StartCoroutine(killAdd(Value.addNum, Value.killNum, Value.killLevel));
        }
    }

    private IEnumerator killAdd(int addVal, int finalVal, int killLevel)
    {
        killFx.Play();
        // Over two seconds the kill label rises from num to finalVal while the added label rises
        // from 0 to addVal; the floors keep either value from going below its start.
        int num = finalVal - addVal;

        yield return new WaitForSeconds(0.2f);
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < 2.0f)
        {
            float t = (Time.realtimeSinceStartup - startTime) / 2.0f;
            float addNum_ = MyTween.Linear(num, finalVal, Mathf.Clamp01(t));
            float killNum_ = MyTween.Linear(0, addVal, Mathf.Clamp01(t));
            if (addNum_ < num)
            {
                addNum_ = num;
            }
            if (killNum_ < 0)
            {
                killNum_ = 0;
            }
            this.killNum.text = ((long)addNum_).ToString();
            this.addNum.text = "+" + (long)killNum_;
            yield return null;
        }
        this.killNum.text = finalVal.ToString();
        this.addNum.text = "+" + addVal;

        PlayerInfo playerInfo = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        int levelId = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;

        // The level-up marker needs the player level and current level id at their unlock
        // thresholds, a kill level below the cap, and final kills that reach the next level's
        // requirement.
        if (playerInfo.Level >= sysInfo.unlockKillLevel && levelId >= sysInfo.unlockKillLevelId && killLevel < sysInfo.maxKillLevel && finalVal >= WuJiangKillTbl.getNeedCount(killLevel + 1))
        {
            killUpFx.Play();
            canKillLevelUpObj.SetActive(true);
        }
    }
}
