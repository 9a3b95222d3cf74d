/*
 * Drives a skill's hit box over time. StartTest runs a coroutine on the skill owner that asks a
 * FrameTest, built from the start and end frame arrays, which phase the elapsed time is in. On
 * first enable it advances the skill's rounds, sets the layer by side, activates the box and plays
 * its sound. On first disable it deactivates the box, and at the end it halts. Halt bumps
 * runningId, which stops any running loop.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using LocalUtils;
public sealed class SkillColliderNew : ISkillCollider
{
    public static int Weapon;
    public static int Weapon1;
    public int[] startFrame;
    public int[] endFrame;
    public bool isIndependent;
    private ISkill _skill;
    private FrameTest frameTest;
    private int runningId;
    
    
    public SkillColliderNew()
    {
    }
    
    private void Awake()
    {
        // Layer indices are static, so every instance shares the values looked up by the most
        // recent Awake.
        SkillColliderNew.Weapon = LayerMask.NameToLayer("Weapon");
        SkillColliderNew.Weapon1 = LayerMask.NameToLayer("Weapon1");
        base.collider.isTrigger = true;
        var rigidbody = Utils.GetOrAddComponent<Rigidbody>(base.gameObject);
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;
        this.frameTest = new LocalUtils.FrameTest(this.startFrame, this.endFrame, 30);
    }
    
    private IEnumerator DoTest()
    {
        base.collider.enabled = true;
        this.frameTest.Clear();
        float time = Time.time;
        // Each run captures its own id, and a later StartTest or Halt changes runningId and ends
        // this loop on its next check.
        int id = ++this.runningId;
        while (this != null && this._skill != null && this._skill.IsOwnerAlive() && this.runningId == id)
        {
            var elapsedTime = Time.time - time;
            var type = this.frameTest.Test(elapsedTime, false);
            switch (type)
            {
            case FrameTest.Type.FirstEnable:
                this.skill.IncRound(false);
                this.skill.IncMultiSkillRound();
                base.gameObject.layer = !this._skill.IsRed() ? SkillColliderNew.Weapon1 : SkillColliderNew.Weapon;
                Utils.SetActive(base.gameObject, true);
                this.skill.PlaySkillBoxEnableSound();
                break;
            case FrameTest.Type.FirstDisable:
                Utils.SetActive(base.gameObject, false);
                break;
            case FrameTest.Type.Ended:
                this.Halt();
                yield break;
            }
            yield return null;
        }
        // Only the run that is still current halts, so a stale loop cannot deactivate a box that a
        // newer run is using.
        if (this.runningId == id)
        {
            this.Halt();
        }
    }
    
    public override void StartTest()
    {
        if(this._skill != null && this._skill.IsOwnerAlive())
        {
            // Hosting the coroutine on the owner keeps it running after this GameObject is
            // deactivated in FirstDisable.
            this.skill.GetOwner().StartCoroutine(this.DoTest());
        }
    }
    
    public override void Halt()
    {
        if(this != null)
        {
            this.runningId++;
            Utils.SetActive(base.gameObject, false);
        }
    }
    
    public override bool IsIndependent
    {
        get
        {
            return this.isIndependent;
        }
    }
    
    public override ISkill skill
    {
        get
        {
            return this._skill;
        }
        set
        {
            this._skill = value;
        }
    }
}
