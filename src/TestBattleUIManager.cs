/*
 * Drives the battle HUD in a test scene: Start sets up shared managers, subscribes handlers to
 * effect messages and preloads the HUD prefabs, and the handlers then react as soldiers are added,
 * hit, killed or removed. AddPerson gives every soldier a damage text and a blood bar, and for
 * camp A heroes adds a card under wuJiangParent to fightWuJiangs. DecreaseBlood routes damage to
 * the matching card and bar, and battleEnd clears them. Hits on camp B raise comboCount and
 * refresh lastTime, which the DoCombo coroutine polls each frame to hide the combo display after
 * three quiet seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class TestBattleUIManager : MonoBehaviour
{
    public MyUILabel comboCountLabel;
    public GameObject comboRoot;

    public GameObject ComboHint;

    public GameObject wuJiangParent;
    Camera battleCamera;
    List<FightWuJiang> fightWuJiangs = new List<FightWuJiang>();
    /// <summary>
    /// X of the first hero card; each later card is placed 120 units further left.
    /// </summary>
    float startX = 0f;
    /// <summary>
    /// Number of hero cards placed since the last battleEnd; it picks the slot for the next card.
    /// </summary>
    int cnt = 0;

	int comboCount = 0;
	/// <summary>
	/// Time.time of the latest hit on a camp B soldier.
	/// </summary>
	float lastTime = 0;

    float startShowTime = 0;

	void Start ()
    {
        SingletonBehaviour<ScaleManager>.instance.Init();
        transform.parent.gameObject.AddComponent<MyUIRoot>();
        SingletonScriptable<DialogManager>.instance.InitDialog();
        ResTableContainer.Init();
        SingletonBehaviour<AudioManager>.instance.InitAudios();
        battleCamera = SingletonBehaviour<BattleCamera>.instance.gameObject.GetComponent<Camera>();

        // Handlers receive the payload as object: a Soldier for every message here except
        // EffectSingleCalcHp, which carries an object array.
        MsgCenterT<int>.instance.Subscribe((int)EffectMessageType.EffectAfterCalcHp, AddPerson);
        MsgCenterT<int>.instance.Subscribe((int)EffectMessageType.EffectAfterCalcDie, PersonDead);
        MsgCenterT<int>.instance.Subscribe((int)EffectMessageType.EffectAfterDisappear, PersonVanish);
        MsgCenterT<int>.instance.Subscribe((int)EffectMessageType.EffectSingleCalcHp, DecreaseBlood);
        MsgCenterT<int>.instance.Subscribe((int)EffectMessageType.EffectBeginBattle, battleEnd);

        List<string> testAssets = new List<string>();
        AssetHelper.AddAsset(testAssets, "ui_item_decreasebloodtext");
        AssetHelper.AddAsset(testAssets, "ui_item_hudblood");
        AssetHelper.AddAsset(testAssets, "ui_item_battlewujiang");
		AssetHelper.AddAsset(testAssets, "ui_item_hudtext");
        AssetHelper.AddAsset(testAssets, "ui_item_hudtitle");
        ObjectCache cache = SingletonBehaviour<ObjectCache>.instance;
        // After the five assets are cached, the callback asks the cache to warm up 20 blood bars
        // and 40 damage texts.
        cache.CacheAssets(false, "test", null, () =>
        {
            cache.WarmupGameObject("ui_item_hudblood", 20);
            cache.WarmupGameObject("ui_item_decreasebloodtext", 40);
        }, testAssets.ToArray());
		// The combo display starts hidden, and DoCombo keeps polling for as long as the component
		// is enabled.
		comboRoot.SetActive (false);
        StartCoroutine (DoCombo());
	}

    void OnDisable()
    {
        MsgCenterT<int>.instance.Unsubscribe((int)EffectMessageType.EffectAfterCalcHp, AddPerson);
        MsgCenterT<int>.instance.Unsubscribe((int)EffectMessageType.EffectAfterCalcDie, PersonDead);
        MsgCenterT<int>.instance.Unsubscribe((int)EffectMessageType.EffectAfterDisappear, PersonVanish);
        MsgCenterT<int>.instance.Unsubscribe((int)EffectMessageType.EffectSingleCalcHp, DecreaseBlood);
        MsgCenterT<int>.instance.Unsubscribe((int)EffectMessageType.EffectBeginBattle, battleEnd);
    }

    /// <summary>
    /// Runs on EffectBeginBattle: drops the HUD text of every camp A army and skill soldier through
    /// PersonVanish, destroys each hero card, empties fightWuJiangs and resets cnt so the row
    /// restarts at startX.
    /// </summary>
    void battleEnd(object o)
    {
        List<Soldier> blood = SingletonBehaviour<LevelBehaviour>.instance.GetArmySoldiers(Soldier.CampType.A);
        blood.ForEach(s => PersonVanish(s));

        List<Soldier> energy = SingletonBehaviour<LevelBehaviour>.instance.GetSkillSoldiers(Soldier.CampType.A);
        energy.ForEach(s => PersonVanish(s));

		for (int i = wuJiangParent.transform.childCount - 1; i >= 0; --i) {
			GameObject.Destroy (wuJiangParent.transform.GetChild (i).gameObject);
		}
		fightWuJiangs.Clear ();
		cnt = 0;
    }

    void AddPerson(object obj)
    {
        Soldier person = (Soldier)obj;
        // HUD elements sit 0.2 above the soldier's cached radius, so a radius of 1 places them at
        // 1.2.
        float offset_y = person.CachedRadius + 0.2f;
        SingletonBehaviour<HUDTextManager>.instance.CreateHudText(battleCamera, person.gameObject, "ui_item_decreasebloodtext", offset_y, 16f);
        // The blood bar is given max HP first, then current HP twice, as its starting values.
        SingletonBehaviour<HudTitleManager>.instance.CreateHudTitle(battleCamera, person.gameObject, "ui_item_hudblood", new object[] { person.MaxHP, person.HP, person.HP }, offset_y, typeof(HudBloodTitle));

        if (person.Camp == Soldier.CampType.A && person.IsHero) {
            ObjectCache cache = SingletonBehaviour<ObjectCache>.instance;
            IResTable resTable1 = ResTableContainer.Instance("actor");
            string headFullName = resTable1.Get(person.name, "headFullName");
            // Card setup runs in the callback once the card prefab is cached, and only for camp A
            // heroes.
            cache.CacheAssets(null, () =>
            {
                GameObject obj1 = cache.CreateObject("ui_item_battlewujiang") as GameObject;
                LocalUtils.Utils.MakeRelation(obj1,wuJiangParent,true);
                obj1.SetActive(true);
                FightWuJiang fightWuJiang = obj1.GetComponent<FightWuJiang>();
                // Adds FightWuJiang when the prefab lacks it, so every card in fightWuJiangs has
                // one.
                if (fightWuJiang == null)
                {
                    fightWuJiang = obj1.AddComponent<FightWuJiang>();
                }
                fightWuJiang.wujiangId = person.name;
                fightWuJiang.Init(person);
                Vector3 pos = Vector3.zero;
                // With startX 0, the third hero (cnt 2) is placed at x = -240.
                pos.x = startX - cnt * 120;
                fightWuJiang.transform.localPosition = pos;
                fightWuJiang.gameObject.SetActive(true);
                cnt++;
                fightWuJiang.Reset();
                fightWuJiangs.Add(fightWuJiang);
            },"ui_item_battlewujiang");
        }
    }

    void PersonVanish(object obj)
    {
        Soldier person = (Soldier)obj;
        SingletonBehaviour<HUDTextManager>.instance.DestroyHudText(person.gameObject);
    }

    void PersonDead(object obj)
    {
        Soldier person = (Soldier)obj;
        SingletonBehaviour<HudTitleManager>.instance.DestroyHudTitle(person.gameObject);
    }

	void DisableCombo() {
		if (comboRoot.activeSelf) {
			comboRoot.SetActive (false);
		}
	}

	IEnumerator DoCombo() {
		while (enabled) {
			float curTime = Time.time;
			// A hit at Time.time 10 keeps the count until 13; the first frame after 13 sets
			// comboCount to 0 and hides comboRoot.
			if (curTime - lastTime > 3) {
				comboCount = 0;
				DisableCombo ();
			}
			yield return null;
		}
	}

    /// <summary>
    /// Pops the label and hint over 0.4 seconds: until about 0.267 s the label grows and the hint
    /// shrinks, after that both tween back, and the last two lines fix them at 1.5 and 1.0.
    /// </summary>
    IEnumerator DoShowCombo()
    {
        Transform t = comboCountLabel.transform;
        Transform t1 = ComboHint.transform;
        startShowTime = Time.time;
        float curTime = startShowTime;
        while (curTime - startShowTime < 0.4f)
        {
            float scaleX = 1.0f;
            float scaleX1 = 1.0f;
            if (curTime - startShowTime < 0.4f * 2 / 3)
            {
                // Both phases pass the elapsed time over the full 0.4 s as progress, so at 0.2 s
                // the value is 0.5.
                scaleX = LocalUtils.Animations.MyTween.Linear(1.0f, 2.5f, (curTime - startShowTime) / 0.4f);
                scaleX1 = LocalUtils.Animations.MyTween.Linear(1.5f, 0.8f, (curTime - startShowTime) / 0.4f);
            }
            else
            {
                scaleX = LocalUtils.Animations.MyTween.Linear(2.5f, 1.5f, (curTime - startShowTime) / 0.4f);
                scaleX1 = LocalUtils.Animations.MyTween.Linear(0.8f, 1.0f, (curTime - startShowTime) / 0.4f);
            }
            t.localScale = new Vector3(scaleX, scaleX, scaleX);
            t1.localScale = new Vector3(scaleX1, scaleX1, scaleX1);
            curTime = Time.time;
            yield return null;
        }
        t.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        t1.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    void ShowCombo()
    {
        
    }

    void DecreaseBlood(object obj)
    {
        // The payload is an object array with the soldier at index 0 and the damage value at index
        // 2.
        Soldier person = (Soldier)((object[])obj)[0];
        int val = (int)((object[])obj)[2];

		// Only the first card bound to this soldier is updated; a soldier without a card goes
		// straight to the bar update.
		for (int i = 0; i < fightWuJiangs.Count; ++i) {
			if (fightWuJiangs [i].BindSoldier == person) {
				fightWuJiangs [i].DecreaseBlood (val);
				break;
			}
		}

        SingletonBehaviour<HudTitleManager>.instance.UpdateValue(person.gameObject, new object[] { val });

        // Only hits on camp B soldiers count toward the combo.
        if (person.Camp == Soldier.CampType.B)
        {
            comboCount++;
			lastTime = Time.time;
            ShowCombo();
        }
    }
}
