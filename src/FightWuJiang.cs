/*
 * Drives one battle portrait for a bound Soldier. Init fills the icon, the frame, and the health
 * and nuqi sliders. Reset then starts a per-frame coroutine that mirrors the soldier's skill state
 * and either releases the skill automatically or waits for a click, which arrives through
 * clickWrapper or as message 131. DecreaseBlood calls Stop once health reaches zero, which ends
 * the loop and greys the portrait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;

public sealed class FightWuJiang : MonoBehaviour
{
    public UISprite icon;
    public UISprite spHeadFrame;
    public UISlider blood;
    public UISlider nuqi;
    public UI3DFX skillCanUsedFX;
	public UI3DFX clickFX;
	public UI3DFX clickFX1;
	public UI3DFX interruptFX;
    public OnClickWrapper clickWrapper;

	public GameObject fireObj;
	public List<GameObject> fires;

    private const float speed = 0.4f;
    public string wujiangId;
    private long totalBlood;
    private long currentBlood;
    private Soldier soldier;
    private bool stopped;
    private bool autoRelease;
	private bool showFire;
	private bool canPlaySkillFX = true;

    void Awake()
    {
        // Widgets are taken by position, so each container must hold at least the indices read
        // here. Effect slot 2 is interruptFX and slot 3 is clickFX1, and pars needs three entries.
        List<UISprite> sprites = GetComponent<UISpriteContainer>().sprites;
        List<UISlider> sliders = GetComponent<UISliderContainer>().sliders;
        List<UI3DFX> ui3dFx = GetComponent<UI3DFxContainer>().ui3dFx;
        List<OnClickWrapper> onClickWrappers = GetComponent<OnClickContainer>().onClickWrappers;
		List<GameObject> pars = GetComponent<GameObjectContainer>().pars;
        icon = sprites[0];
        spHeadFrame = sprites[1];
        blood = sliders[0];
        nuqi = sliders[1];
        skillCanUsedFX = ui3dFx[0];
		clickFX = ui3dFx[1];
		clickFX1 = ui3dFx[3];
		interruptFX = ui3dFx[2];
        clickWrapper = onClickWrappers[0];
		fireObj = pars[0];
		fires = pars.GetRange(1,2);

		MsgCenterT<int>.instance.Subscribe(131, OnClickWujiang);
		MsgCenterT<int>.instance.Subscribe(LevelMsgType.GradeUp, GradeUp);
		MsgCenterT<int>.instance.Subscribe(LevelMsgType.GradeClear, GradeClear);
    }

	void OnDestroy()
	{
		MsgCenterT<int>.instance.Unsubscribe(131, OnClickWujiang);
		MsgCenterT<int>.instance.Unsubscribe(LevelMsgType.GradeUp, GradeUp);
		MsgCenterT<int>.instance.Unsubscribe(LevelMsgType.GradeClear, GradeClear);
	}

	void GradeUp(object msg)
	{
		if (showFire)
		{
			// The payload must be a boxed int. With two fires, level 1 lights only fires[0], level
			// 2 or higher lights both, and 0 or less hides both.
			int level = (int)msg;
			for (int i = 0; i < fires.Count; i++)
			{
				fires[i].SetActive(i < level);
			}
		}
	}

	void GradeClear(object msg)
	{
		if (showFire)
		{
			for (int i = 0; i < fires.Count; i++)
			{
				fires[i].SetActive(false);
			}
		}
	}

    void OnClickWujiang(object msg)
    {
        // The payload must be a Soldier, and only the portrait bound to that same soldier reacts
        // to it.
        Soldier tmp = (Soldier)msg;
        if (soldier == tmp)
        {
            DoOnClick(null);
        }
    }

    public Soldier BindSoldier
    {
        get { return soldier; }
    }

    public bool AutoRelease
    {
        get { return autoRelease; }
        set { autoRelease = value; }
    }

    public void Init(Soldier soldier)
    {
        this.soldier = soldier;
        AtlasHelper.BindDropSprite(icon, soldier.name);
        StarHelper.BindHeadFrame(spHeadFrame, soldier.Grade);
        totalBlood = soldier.maxHealth;
        currentBlood = soldier.currentHealth;
        // Health is shown as a fraction, e.g. 800 of 1000 gives 0.8.
        blood.value = (float)currentBlood / (float)totalBlood;
		nuqi.value = soldier.nuqiValue;
        icon.color = Color.white;
        MarkChangedHelper.MarkChanged(gameObject);
        clickWrapper.onClick = DoOnClick;
		// Fire objects appear only when the actor table's showfire column is 1 for this soldier,
		// and each fire starts hidden until a GradeUp message arrives.
		showFire = ResTableFullNameWrapper.GetIntItem("actor", soldier.name, "showfire") == 1;
		fireObj.SetActive(showFire);
		if (showFire)
		{
			for (int i = 0; i < fires.Count; i++)
			{
				fires[i].SetActive(false);
			}
		}
    }

    void DoReset()
    {
        nuqi.value = 0;
		// Started by name so CanUseShowing can cancel it by name. It re-arms the skill-ready
		// effect one frame later.
		StartCoroutine("SetCanPlaySkillFX");
		StopClickFX();
		StopInterruptFX();
    }

	private IEnumerator SetCanPlaySkillFX()
	{
		yield return null;
		canPlaySkillFX = true;
	}

    public void Reset()
    {
        stopped = false;
        DoReset();
        // Unity cannot start a coroutine on an inactive object, so the loop starts only while the
        // portrait is active in the hierarchy.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(CanUseShowing());
        }
    }

	public bool isSkillReady()
	{
		return soldier.Skill_adv;
	}

    /// <summary>
    /// While Skill_adv is set, auto mode releases the skill at once. Otherwise the slider is held
    /// full, and the skill-ready effect plays once and stays locked by canPlaySkillFX until DoReset
    /// re-arms it. When Skill_adv is not set, the slider follows soldier.nuqiValue.
    /// </summary>
    private IEnumerator CanUseShowing()
    {
        while (!stopped)
        {
            if (soldier.Skill_adv)
            {
                if (autoRelease)
                {
                    ReleaseSkill();
                }
                else
                {
                    if (!Utils.Equals(nuqi.value, 1, 0.001f))
                    {
                        nuqi.value = 1;
                    }
					if (soldier.Skill_on)
					{
						PlayerInterruptFX();
					}
					else
					{
						StopInterruptFX();
					}
					PlayClickFX();
					if (canPlaySkillFX)
					{
						StopCoroutine("SetCanPlaySkillFX");
						PlaySkillCanUsedFX();
						canPlaySkillFX = false;
					}
                }
            }
			else
			{
				StopClickFX();
				StopInterruptFX();
				// A full value is snapped with the tight 0.001 tolerance. Other values are
				// rewritten only outside the looser 0.02 tolerance, so tiny changes leave the
				// slider alone.
				if (soldier.nuqiValue == 1)
				{
					if (!Utils.Equals(nuqi.value, 1, 0.001f))
					{
						nuqi.value = 1;
					}
				}
				else if (!Utils.Equals(nuqi.value, soldier.nuqiValue, 0.02f))
				{
					nuqi.value = soldier.nuqiValue;
				}
			}
            // The soldier.Z check follows the yield, so one more frame passes before the loop ends
            // once Z is false.
            yield return null;
            if (!soldier.Z)
            {
                stopped = true;
            }
        }
    }

    void ReleaseSkill()
    {
        soldier.W();
        DoReset();
    }

    void DoOnClick(GameObject obj)
    {
        if(!autoRelease && !stopped && soldier.Skill_adv && soldier.Z)
        {
            PlayClickFX();
            ReleaseSkill();
        }
    }

    public void Stop()
    {
        stopped = true;
		StopClickFX();
		StopInterruptFX();
        icon.color = Color.gray;
        nuqi.value = 0;
        blood.value = 0;
    }

    public void DecreaseBlood(int decrease)
    {
        // Example: 1000 total, 300 current, decrease 400 gives -100 and a ratio of -0.1. The
        // slider shows 0, and Stop runs because the ratio is at or below 0.0001.
        currentBlood -= decrease;
        float ratio = (float)currentBlood / (float)totalBlood;
        if (ratio <= 0)
        {
            blood.value = 0;
        }
        else
        {
            blood.value = ratio;
        }
        if (ratio <= 0.0001f)
        {
            Stop();
        }
    }

    public void PlaySkillCanUsedFX()
    {
        if (!skillCanUsedFX.IsPlaying)
        {
            skillCanUsedFX.Play(null);
        }
    }
	
	public void PlayerInterruptFX()
	{
		if (!interruptFX.IsPlaying)
		{
			interruptFX.Play(null);
		}
	}
	
	public void StopInterruptFX()
	{
		if (interruptFX.IsPlaying)
		{
			interruptFX.Stop();
		}
	}
	
	public void PlayClickFX()
	{
		// Message 130 is broadcast with true only when neither click effect is playing, so
		// repeated per-frame calls do not rebroadcast.
		if (!clickFX.IsPlaying && !clickFX1.IsPlaying)
		{
			MsgCenterT<int>.instance.Broadcast(130, soldier, true);
			clickFX.Play();
			clickFX1.Play();
		}
	}

	public void StopClickFX()
	{
		if (clickFX.IsPlaying && clickFX1.IsPlaying)
		{
			MsgCenterT<int>.instance.Broadcast(130, soldier, false);
			clickFX.Stop();
			clickFX1.Stop();
		}
	}
}
