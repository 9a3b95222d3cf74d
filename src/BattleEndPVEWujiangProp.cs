/*
 * Shows one wujiang's PVE battle-end result: portrait, frame, name, level, experience bar and kill
 * count. DoBindValue fills in the static parts. When experience was gained below the max level, it
 * also starts expMoving. The kill counter stays at its pre-battle value until the list calls
 * PlayFx, which runs killAdd, or StopFx, which jumps to the final numbers. After counting, killAdd
 * checks the unlock rules before lighting the kill-level-up marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils.Animations;

public sealed class BattleEndPVEWujiangProp : ListItemBase<BattleEndWuJiang>
{
    public UISprite logo;

    public UISprite spHeadFrame;

    public UISprite levelUp;

    public UILabel expAdd;

    public UISprite expBar;

    public UISprite maxExpBar;

    public UILabel level;

    public UILabel wujiangName;

    public UILabel killNum;

    public UILabel addNum;

    public GameObject addNumObj;
    public UI3DFX killFx;
    //杀敌数上升特效
    public UI3DFX killUpFx;
    public GameObject canKillLevelUpObj;
    void Awake()
    {
        // The indexes must match the widget order in the prefab's containers.
        List<UILabel> labels = this.GetComponent<UILabelContainer>().labels;
        List<UISprite> sprites = this.GetComponent<UISpriteContainer>().sprites;
        List<GameObject> pars = this.GetComponent<GameObjectContainer>().pars;
        List<UI3DFX> ui3dFx = this.GetComponent<UI3DFxContainer>().ui3dFx;

        this.logo = sprites[0];
        this.spHeadFrame = sprites[1];

        levelUp = sprites[2];

        expAdd = labels[0];
        expBar = sprites[3];
        maxExpBar = sprites[4];

        level = labels[1];
        wujiangName = labels[2];
        killNum = labels[3];
        addNum = labels[4];

        addNumObj = pars[0];

        killFx = ui3dFx[0];
        killUpFx = ui3dFx[1];

        canKillLevelUpObj = pars[1];
    }

    protected override void DoBindValue(BattleEndWuJiang wuJiang)
    {
        if (wuJiang == null)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
            AtlasHelper.BindDropSprite(logo, wuJiang.name, true);
            StarHelper.BindHeadFrame(spHeadFrame, wuJiang.breakLevel, true);

            this.wujiangName.text = DropHelper.DropTitle(wuJiang.name);
            this.level.text = StarHelper.LevelFormat(wuJiang.oldLevel);

            this.levelUp.gameObject.SetActive(false);
            this.canKillLevelUpObj.SetActive(false);

            //反正没有升级
            if (wuJiang.expAdd <= 0 || wuJiang.oldLevel == SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangLevel)
            {
                // At max level the bar is shown full; otherwise no experience was gained and the
                // bar is hidden. In both cases no gain text is shown.
                if (wuJiang.oldLevel == SingletonBehaviour<HttpWrapper>.instance.SysInfo.maxWuJiangLevel)
                {
                    expBar.gameObject.SetActive(true);
                    (maxExpBar).gameObject.SetActive(true);
                    this.expBar.fillAmount = 1;

                }
                else
                {
                    expBar.gameObject.SetActive(false);
                    (maxExpBar).gameObject.SetActive(false);
                }
                this.expAdd.text = string.Empty;
            }
            else
            {
                // Experience was gained below max level, so the bar is shown, the gain is printed
                // and the fill is animated.
                expBar.gameObject.SetActive(true);
                (maxExpBar).gameObject.SetActive(true);
                this.expAdd.text = "+" + wuJiang.expAdd;

                StartCoroutine(expMoving(wuJiang));
            }

            // A negative addNum means there is no kill increase to show. Otherwise the row starts
            // at the pre-battle count with "+0" for PlayFx to count up: killNum 50 and addNum 5
            // show 45 and +0.
            if (wuJiang.addNum < 0)
            {
                this.addNumObj.SetActive(false);
                this.killNum.text = wuJiang.killNum.ToString();
            }
            else
            {
                this.addNumObj.SetActive(true);
                this.killNum.text = (wuJiang.killNum - wuJiang.addNum).ToString();
                this.addNum.text = "+0";
            }
        }
    }

    public void PlayFx()
    {
        // Rows with a negative addNum have nothing to animate.
        if (Value.addNum >= 0)
        {
            StartCoroutine(killAdd(Value.addNum, Value.killNum, Value.killLevel));
        }
    }
    public void StopFx() {
        // Shows the final values directly, e.g. 50 and +5.
        killFx.Stop();
        this.killNum.text = Value.killNum.ToString();
        this.addNum.text = "+" + Value.addNum;
    }

    IEnumerator expMoving(BattleEndWuJiang wuJiang)
    {
        #region 经验增加动画
        float expAdd = 0f;
        // The gain is measured in whole bar lengths, one per level gained. From level 3 at 0.6 to
        // level 5 at 0.2, the gain is 2 - 0.6 + 0.2 = 1.6.
        if (wuJiang.newLevel > wuJiang.oldLevel)
        {
            expAdd = (wuJiang.newLevel - wuJiang.oldLevel) * 1f - wuJiang.oldExpRate + wuJiang.newExpRate;
        }
        else
        {
            expAdd = wuJiang.newExpRate - wuJiang.oldExpRate;
        }

        float curRate = wuJiang.oldExpRate;
        expBar.fillAmount = curRate;

        // The gain is spread over 10 frames. Passing 1 wraps the fill by subtracting 1, so the bar
        // refills once per level. From 0.6 with steps of 0.16: 0.76, 0.92, 0.08, and so on, ending
        // near 0.2.
        float rate = expAdd / 10;
        for (int i = 0; i < 10; i++)
        {
            curRate += rate;
            expBar.fillAmount = curRate;

            if (curRate > 1.0)
            {
                curRate -= 1;
                expBar.fillAmount = curRate;
            }

            yield return null;
        }
        #endregion

        // The level label switches to newLevel only after the bar finishes. The levelUp sprite
        // appears only if the level rose.
        level.text = StarHelper.LevelFormat(wuJiang.newLevel);
        if (wuJiang.newLevel > wuJiang.oldLevel && !levelUp.gameObject.activeSelf)
        {
            NGUITools.SetActive(levelUp.gameObject, true);
        }
    }

    IEnumerator killAdd(int addVal, int finalVal, int killLevel)
    {
        // Plays the effect and waits 0.2 seconds. It then counts for 2 real seconds: kills from
        // finalVal - addVal up to finalVal, and the bonus from 0 up to addVal.
        killFx.Play();
        int val = finalVal - addVal;

        yield return new WaitForSeconds(0.2f);
        float cur1 = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - cur1 < 2f)
        {
            float curKillCount = MyTween.Linear((float)val, (float)finalVal, Mathf.Clamp01((Time.realtimeSinceStartup - cur1) / 2f));
            float curAddCount = MyTween.Linear(0f, (float)addVal, Mathf.Clamp01((Time.realtimeSinceStartup - cur1) / 2f));

            if (curKillCount < val) curKillCount = val;
            if (curAddCount < 0) curAddCount = 0;

            killNum.text = ((long)curKillCount).ToString();
            addNum.text = "+" + (long)curAddCount;

            yield return null;
        }
        // Sets the exact values, since the loop can stop short of them.
        killNum.text = finalVal.ToString();
        addNum.text = "+" + addVal;

        PlayerInfo player = SingletonBehaviour<HttpWrapper>.instance.PlayerInfo;
        SysInfo sysInfo = SingletonBehaviour<HttpWrapper>.instance.SysInfo;
        int curLevelID = SingletonBehaviour<HttpWrapper>.instance.CurrentLevelId;
        // The marker needs all of these: player level and current level id at the unlock
        // thresholds, killLevel below the max, and finalVal at least the count WuJiangKillTbl
        // gives for killLevel + 1.
        if(player.Level>=sysInfo.unlockKillLevel&&curLevelID>= sysInfo.unlockKillLevelId&& killLevel < sysInfo.maxKillLevel && finalVal >= WuJiangKillTbl.getNeedCount(killLevel + 1))
        {
            killUpFx.Play();
            canKillLevelUpObj.SetActive(true);
        }
    }
}
