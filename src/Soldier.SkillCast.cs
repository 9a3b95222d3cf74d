/*
 * Runs the casting side of a soldier's nested Skill: launch and buff effects on the caster, hit
 * effects on targets, damage and hit reactions, the cast timing counters, and the range hints
 * shown while aiming. Effects go through FXManager, either attached to the owner (biv) at its
 * transform or its bev, bew and bex points, or placed at world positions. DoDamage applies the
 * skill's buff list to a target, then counts damage when IsNeedCount is true, then plays hit
 * effects and chooses a death or hit reaction. The counters bix and biy are raised by the
 * TimeLongAdd and ChangeSoulFightTimeAdd family, and RestoreAfterCast and ResetFightTime set bix
 * back to zero. ScopeHint subclasses, chosen by CreateHint from biu.NB, draw a targeting shape and
 * highlight the enemies inside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LocalUtils;
using AdditionalMath = LocalUtils.AdditionalMath;


public sealed partial class Soldier : AnimationBehaviour
{
    public sealed partial class Skill : ISkill
    {
        /// <summary>
        /// Callback handed to FXManager for the bjm effect in PlayFxOnLaunch. It copies the owner's
        /// current rotation onto the spawned effect object, so that effect faces the same way as
        /// the caster even though it is placed at a position and not attached.
        /// </summary>
        private void SyncFxRotation(GameObject pfxObject, List<UnityEngine.ParticleSystem> pParticlelist)
        {
            pfxObject.transform.rotation = biv.transform.rotation;
        }

        /// <summary>
        /// Plays every launch-time effect the skill names. Names that are null or empty are skipped
        /// one by one, so a skill may set any subset of them. The owner call with bfu, bjr and bjs
        /// runs last, after all the effects have been requested.
        /// </summary>
        private void PlayFxOnLaunch()
        {
            // Only one slot of bjl is used per launch, chosen by bjb: 0, 1 and 2 pick bjl[0],
            // bjl[1] and bjl[2], and 16 picks bjl[3]. Any other bjb value plays none of them.
            if (bjb == 0)
            {
                if (!string.IsNullOrEmpty(bjl[0]))
                {
                    SingletonBehaviour<FXManager>.instance.A(bjl[0], biv.transform, jfv, null);
                }
            }
            else if (bjb == 1)
            {
                if (!string.IsNullOrEmpty(bjl[1]))
                {
                    SingletonBehaviour<FXManager>.instance.A(bjl[1], biv.transform, jfv, null);
                }
            }
            else if (bjb == 2)
            {
                if (!string.IsNullOrEmpty(bjl[2]))
                {
                    SingletonBehaviour<FXManager>.instance.A(bjl[2], biv.transform, jfv, null);
                }
            }
            else if (bjb == 16)
            {
                // bjb value 16 maps to index 3, not 16, so bjl needs only four entries.
                if (!string.IsNullOrEmpty(bjl[3]))
                {
                    SingletonBehaviour<FXManager>.instance.A(bjl[3], biv.transform, jfv, null);
                }
            }

            if (!string.IsNullOrEmpty(bjn))
            {
                // When biu.OB is 5, bjn is played with null in place of jfv. For every other OB
                // value it gets jfv, like the other launch effects.
                if (biu.OB == 5)
                {
                    SingletonBehaviour<FXManager>.instance.A(bjn, biv.transform, null, null);
                }
                else
                {
                    SingletonBehaviour<FXManager>.instance.A(bjn, biv.transform, jfv, null);
                }
            }

            if (!string.IsNullOrEmpty(bjm))
            {
                // bjm is spawned at the owner's position instead of being attached, and it takes
                // SyncFxRotation as its callback so its rotation matches the owner's.
                SingletonBehaviour<FXManager>.instance.A(bjm, biv.transform.position,
                    SyncFxRotation, jfv, null, false);
            }

            if (!string.IsNullOrEmpty(bjo))
            {
                // bjo, bjp and bjq go to the owner points bev, bew and bex. Buff and PlayFxToOwner
                // pair bjg, bjh and bji with the same three points.
                SingletonBehaviour<FXManager>.instance.A(bjo, biv.bev, jfv, null);
            }
            if (!string.IsNullOrEmpty(bjp))
            {
                SingletonBehaviour<FXManager>.instance.A(bjp, biv.bew, jfv, null);
            }
            if (!string.IsNullOrEmpty(bjq))
            {
                SingletonBehaviour<FXManager>.instance.A(bjq, biv.bex, jfv, null);
            }

            // Same owner call as in PlayFxOnTargetAfterHit, but here it takes biv.bfu, bjr, bjs
            // and 1f, where that one takes target.bfv, S, bkb and 0.3f.
            biv.A(biv.bfu, bjr, bjs, 1f, false);
        }

        /// <summary>
        /// Timed version of the four owner effects bjf to bji. Each name is passed to the skill's
        /// own A with its attach point (owner transform, bev, bew, bex), instantBuffTime and true.
        /// PlayFxToOwner calls this when isSync is set and the time is not exactly 1.
        /// </summary>
        private void Buff(float instantBuffTime)
        {
            if (!string.IsNullOrEmpty(bjf))
            {
                A(bjf, biv.transform, instantBuffTime, true);
            }
            if (!string.IsNullOrEmpty(bjg))
            {
                A(bjg, biv.bev, instantBuffTime, true);
            }
            if (!string.IsNullOrEmpty(bjh))
            {
                A(bjh, biv.bew, instantBuffTime, true);
            }
            if (!string.IsNullOrEmpty(bji))
            {
                A(bji, biv.bex, instantBuffTime, true);
            }
        }

        /// <summary>
        /// Chooses one of three ways to show the owner effects. An instantBuffTime of exactly 1
        /// plays bjf to bji directly through FXManager. Any other time uses Buff at once when
        /// isSync is true, or the jfx coroutine when it is false. On every path the jfr coroutine
        /// is started afterwards.
        /// </summary>
        private void PlayFxToOwner(float instantBuffTime, bool isSync)
        {
            // This is an exact float comparison, so a time such as 0.999f takes the else branch
            // and not this one.
            if (instantBuffTime == 1f)
            {
                if (!string.IsNullOrEmpty(bjf))
                {
                    SingletonBehaviour<FXManager>.instance.A(bjf, biv.transform,
                        jfv, null);
                }
                if (!string.IsNullOrEmpty(bjg))
                {
                    SingletonBehaviour<FXManager>.instance.A(bjg, biv.bev,
                        jfv, null);
                }
                if (!string.IsNullOrEmpty(bjh))
                {
                    SingletonBehaviour<FXManager>.instance.A(bjh, biv.bew,
                        jfv, null);
                }
                if (!string.IsNullOrEmpty(bji))
                {
                    SingletonBehaviour<FXManager>.instance.A(bji, biv.bex,
                        jfv, null);
                }
            }
            else
            {
                if (isSync)
                {
                    Buff(instantBuffTime);
                }
                else
                {
                    // The coroutine is started on the owner's MonoBehaviour. Unity stops it if
                    // that object is deactivated or destroyed.
                    biv.StartCoroutine(jfx(instantBuffTime));
                }
            }

            // This runs after whichever branch was taken, including the direct-play branch.
            biv.StartCoroutine(jfr());
        }

        /// <summary>
        /// Rebuilds bkk as the set of enemies of the owner's camp (from LevelBehaviour.jer) whose
        /// circle, given by bdw and bef, meets the shape bkj once that shape is moved to the given
        /// point and direction. If jer returns no soldiers, bkk ends up empty.
        /// </summary>
        private void ResetTargetScope(UnityEngine.Vector2 skillTargetPos, UnityEngine.Vector2 skillTargetDir)
        {
            // The pivot has to be set before the loop, because IsCircleInterBox tests against the
            // moved shape.
            bkj.SetPivot(skillTargetPos, skillTargetDir);
            List<Soldier> enemies = SingletonBehaviour<LevelBehaviour>.instance.jer(biv.bek);
            // bkk is cleared first, so hits from an earlier target point do not carry over.
            bkk.Clear();
            for (int i = 0; i < enemies.Count; i++)
            {
                if (bkj.IsCircleInterBox(enemies[i].bdw, enemies[i].bef))
                {
                    bkk.Add(enemies[i]);
                }
            }
        }

        /// <summary>
        /// Plays the assist effect bjw on the ground and then asks the owner to play bjx.
        /// </summary>
        private void CastAssistFx(UnityEngine.Vector3 modelPos)
        {
            if (!string.IsNullOrEmpty(bjw))
            {
                // modelPos.x and modelPos.y are used as the x and z of a point at height 0. For
                // example, (3, 7, 0) puts the effect at (3, 0, 7).
                SingletonBehaviour<FXManager>.instance.A(bjw, 
                    new UnityEngine.Vector3(modelPos.x, 0f, modelPos.y), null, null);
            }

            if (!string.IsNullOrEmpty(bjx))
            {
                Owner.A(biv.bfu, bjx, 1f, true);
            }
        }

        /// <summary>
        /// Walks biu.axn and applies the entries whose second slot is 16 or 36 to the owner. bks
        /// records whether any of them was applied, and the method returns it. biv.bfl is cleared
        /// first and set to the target only when a 36 entry is applied.
        /// </summary>
        private bool CastOnTarget(Soldier target)
        {
            bks = false;
            int len = biu.axn.Count;
            biv.bfl = null;
            // Each axn record is 5 values wide when biu.J is true and 4 wide otherwise. Only the
            // first four slots are read here: [i] and [i+1] are checked, [i+2] is passed as a
            // float, and [i+3] is scaled by 0.001, so 1500 becomes 1.5.
            int andBuffStep = biu.J ? 5 : 4;
            for (int i = 0; i < len; i += andBuffStep)
            {
                if (biu.axn[i + 1] == 16)
                {
                    // A 16 entry is used only if its first slot is 1 and its third slot is -1, so
                    // the value passed on is always -1f.
                    if (biu.axn[i] == 1 && biu.axn[i + 2] == -1)
                    {
                        biv.bfq.A(16, biv, this, (float)biu.axn[i + 2], biu.axn[i + 3] * 0.001f);
                        bks = true;
                    }
                }
                else if (biu.axn[i + 1] == 36)
                {
                    // The buff with id 36 is cast to Teleport and given the target and bkw through
                    // Ready before it is applied. Doing it the other way round would apply the
                    // buff before it is prepared.
                    Teleport teleBuff = biv.bfq.jfp(36) as Teleport;
                    teleBuff.Ready(target, bkw);
                    biv.bfl = target;
                    biv.bfq.A(36, biv, this,
                        (float)biu.axn[i + 2], biu.axn[i + 3] * 0.001f);
                    bks = true;
                }
            }
            return bks;
        }

        private bool IsConnectBuffPlaying()
        {
            // bks is checked first, so the id 16 buff is not looked up at all when CastOnTarget
            // applied nothing.
            return bks && biv.bfq.jfp(16).Buff_C;
        }

        /// <summary>
        /// True as soon as one soldier on the list from jei passes all of these checks: Soldier.F,
        /// the skill's A, an active skill whose jfu() is true, and an ImmuneBuff (id 40) whose C is
        /// false both for ble.hitReaction and for every id in biu.axo. The search runs only when
        /// LevelBehaviour.D accepts the owner's camp and bkp is set.
        /// </summary>
        public bool IsConnectSkillTargetListNotEmpty
        {
            get
            {
                if (SingletonBehaviour<LevelBehaviour>.instance.D(biv.bek) && bkp)
                {
                    var list = SingletonBehaviour<LevelBehaviour>.instance.jei(LevelBehaviour.jef(biv.bek));
                    // The loop runs from the end of the list so that RemoveAt(i) does not move
                    // entries that have not been visited yet.
                    for (int i = list.Count - 1; i >= 0; i--)
                    {
                        var target = list[i];
                        if (!Soldier.F(target))
                        {
                            list.RemoveAt(i);
                            continue;
                        }
                        if (!A(target))
                        {
                            continue;
                        }

                        Skill skillInBuff = target.bfm.ActiveSkill;

                        if (skillInBuff == null || !skillInBuff.jfu())
                        {
                            continue;
                        }
                        
                        ImmuneBuff immuneBuff = target.bfq.jfp(40) as ImmuneBuff;
                        if (!immuneBuff.C(ble.hitReaction))
                        {
                            // axo records are 4 wide with biu.J and 3 wide otherwise, as in
                            // DoDamage. Only the first slot of each record, the buff id, is
                            // checked here.
                            int andBuffStep = biu.J ? 4 : 3;
                            bool noImmune = true;
                            for (int i2 = 0; i2 < biu.axo.Count; i2 += andBuffStep)
                            {
                                if (immuneBuff.C(biu.axo[i2]))
                                {
                                    noImmune = false;
                                    break;
                                }
                            }
                            if (noImmune)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Ends a cast. The level call and the interruption HUD text run only while this skill is
        /// still the owner's ActiveSkill, and the HUD text only when bkr is set. Everything after
        /// that runs every time: it restores the animation culling type from bku, stops bkf, clears
        /// the cast counters and flags, and calls biv.U() last.
        /// </summary>
        private void RestoreAfterCast()
        {
            if (biv.bfm.ActiveSkill == this)
            {
                SingletonBehaviour<LevelBehaviour>.instance.C(biv);

                if (bkr)
                {
                    GlobalDelegate.showFightHUDText(Owner, SingletonBehaviour<LevelBehaviour>.instance.jex(Owner.bek),
                        FightHUDInfoType.Interupted, 0);

                    biv.bgf.A();
                }
            }

            biv.animation.cullingType = bku;

            // The cast to UnityEngine.Object makes this use Unity's null check, which also treats
            // a destroyed object as null. An independent bkf is left running.
            if ((UnityEngine.Object)bkf != null && !bkf.IsIndependent)
            {
                bkf.Halt();
            }

            bkn = false;
            // After this, DelayTime reads 0, and so does LaunchTime for CD type 1.
            bix = 0f;
            bja = 0;
            biv.bfn = false;
            // bkq is what IsSkillSender returns.
            bkq = true;

            biv.U();
        }

        /// <summary>
        /// Plays up to four hit effects at a world position: R and W at targetPos, bka raised by
        /// bodyHeight and bjz raised by handHeight. For example, targetPos (2, 0, 5) with
        /// bodyHeight 1.2 puts bka at (2, 1.2, 5).
        /// </summary>
        private void PlayFxOnTargetPos(UnityEngine.Vector3 targetPos, float handHeight, float bodyHeight, bool forceShow)
        {
            // The effects are skipped only when all three hold: HitFx is off, forceShow is false
            // and the mode is not PVE_SHOWSKILL. Any one of them failing lets them play.
            if (!QualityManager.HitFx && !forceShow &&
                SingletonBehaviour<LevelBehaviour>.instance.A != LevelBehaviour.Mode.PVE_SHOWSKILL)
            {
                return;
            }
            if (!string.IsNullOrEmpty(R))
            {
                SingletonBehaviour<FXManager>.instance.A(R, targetPos, null, null);
            }
            if (!string.IsNullOrEmpty(bka))
            {
                SingletonBehaviour<FXManager>.instance.A(bka, targetPos + UnityEngine.Vector3.up * bodyHeight, null, null);
            }
            if (!string.IsNullOrEmpty(bjz))
            {
                SingletonBehaviour<FXManager>.instance.A(bjz, targetPos + UnityEngine.Vector3.up * handHeight, null, null);
            }
            if (!string.IsNullOrEmpty(W))
            {
                SingletonBehaviour<FXManager>.instance.A(W, targetPos, null, null);
            }
        }

        /// <summary>
        /// Attached version of the hit effects, with no quality check. R goes on the target
        /// transform, bka on bey and bjz on bex. W is placed at the target's ground point built
        /// from bdw by Utils.ToVec3.
        /// </summary>
        private void PlayFxOnTargetAfterHit(Soldier target)
        {
            if (!string.IsNullOrEmpty(R))
            {
                SingletonBehaviour<FXManager>.instance.A(R, target.transform, null, null);
            }
            if (!string.IsNullOrEmpty(bka))
            {
                SingletonBehaviour<FXManager>.instance.A(bka, target.bey, null, null);
            }
            if (!string.IsNullOrEmpty(bjz))
            {
                SingletonBehaviour<FXManager>.instance.A(bjz, target.bex, null, null);
            }
            if (!string.IsNullOrEmpty(W))
            {
                SingletonBehaviour<FXManager>.instance.A(W, Utils.ToVec3(target.bdw), null, null);
            }

            biv.A(target.bfv, S, bkb, 0.3f, false);

            // When WarriorData.J accepts target.bep, target.C(0.5f) is called and a fixed named
            // effect is attached to the target as well.
            if (WarriorData.J(target.bep))
            {
                target.C(0.5f);
                SingletonBehaviour<FXManager>.instance.A("fx_scene_zc_new_shashi_hit", target.transform, null, null);
            }
        }

        /// <summary>
        /// Plays T, V and U through FXManager.B on the target's transform, bey and bex. It uses the
        /// same quality check as PlayFxOnTargetPos, but has no forceShow override.
        /// </summary>
        private void PlayBuffFxOnTarget(Soldier target)
        {
            if (!QualityManager.HitFx &&
                SingletonBehaviour<LevelBehaviour>.instance.A != LevelBehaviour.Mode.PVE_SHOWSKILL)
            {
                return;
            }
            if (!string.IsNullOrEmpty(T))
            {
                SingletonBehaviour<FXManager>.instance.B(T, target.transform, null, null);
            }
            if (!string.IsNullOrEmpty(V))
            {
                SingletonBehaviour<FXManager>.instance.B(V, target.bey, null, null);
            }
            if (!string.IsNullOrEmpty(U))
            {
                SingletonBehaviour<FXManager>.instance.B(U, target.bex, null, null);
            }
        }

        /// <summary>
        /// Acts only on a target whose bhe is None and whose Z is true. It sets bhe to Untoughable
        /// before anything else. A controlled target gets H() at once. Otherwise H is scheduled
        /// through target.A(3, ...) unless a blocking buff is active.
        /// </summary>
        private void ApplyHitStun(Soldier target)
        {
            if (target.bhe == HitBySkillState.None && target.Z)
            {
                target.bhe = HitBySkillState.Untoughable;
                if (target.IsControlled)
                {
                    target.H();
                }
                else
                {
                    // && binds tighter than ||, so this reads as buff 8 active, or
                    // (IsGenerateSpecial and buff 9 active). If either holds, H is neither called
                    // nor scheduled here, and bhe stays Untoughable.
                    bool isControlled = target.bfq.jfp(8).Buff_C || IsGenerateSpecial && target.bfq.jfp(9).Buff_C;
                    if (!isControlled)
                    {
                        target.A(3, new Action(target.H));
                    }
                }
            }
        }

        /// <summary>
        /// Moves the skill to its next round. DoDamage compares bky with the round tags in axo. The
        /// summon call runs only if summonParam is set and bkw.x is below float.MaxValue, so a
        /// bkw.x of float.MaxValue skips it. The axn handler is registered only when axn has
        /// entries.
        /// </summary>
        public override void IncMultiSkillRound()
        {
            bky++;
            if (ble.summonParam != null && bkw.x < float.MaxValue)
            {
                A(bkw);
            }
            if (biu.axn.Count > 0)
            {
                A(new Action<Soldier, Skill, int, Soldier>(A), true);
            }
        }

        /// <summary>
        /// Clears only bix; biy is left as it is.
        /// </summary>
        public void ResetFightTime()
        {
            bix = 0f;
        }

        /// <summary>
        /// Returns ble.rageAdd when the target meets the condition chosen by ble.effectTime, and 1f
        /// otherwise. Only the single values 1, 2, 4, 8 and 16 are cases, so a combined value such
        /// as 3 falls through to 1f.
        /// </summary>
        public float GetSpecParamHeightToughInc(Soldier target)
        {
            switch (ble.effectTime)
            {
                case 1:
                    if (WarriorData.J(target.bep))
                    {
                        return ble.rageAdd;
                    }
                    break;

                case 2:
                    if (target.bfq.jfp(28).Buff_C)
                    {
                        return ble.rageAdd;
                    }
                    break;

                case 4:
                    if (target.bfq.jfp(27).Buff_C)
                    {
                        return ble.rageAdd;
                    }
                    break;

                case 8:
                    if (target.bfq.jfp(29).Buff_C)
                    {
                        return ble.rageAdd;
                    }
                    break;

                case 16:
                    // Compares the ratio of target.bei.awc to target.bej.awc with ble.damageInc.
                    // For example, 30 / 100 = 0.3 < 0.5 returns rageAdd. If bej.awc is 0 and the
                    // numerator is not negative, the float division gives infinity or NaN, the
                    // comparison is false, and 1f is returned.
                    if ((float)target.bei.awc / (float)target.bej.awc < ble.damageInc)
                    {
                        return ble.rageAdd;
                    }
                    break;
            }
            return 1f;
        }

        public override bool IsOwnerAlive()
        {
            return Soldier.F(biv);
        }

        public override void IncRound(bool accQi)
        {
            biv.C(accQi);
        }

        public override MonoBehaviour GetOwner()
        {
            return biv;
        }

        public override bool IsRed()
        {
            // True only when the owner's camp is CampType.A.
            return biv.bek == CampType.A;
        }

        /// <summary>
        /// Applies one hit to a target in a fixed order: the buffs from biu.axo, then damage if
        /// IsNeedCount, then camera shake if bkd &gt; 0, then the hit effects, then either death
        /// handling or a hit reaction. prevHp from the damage step decides whether a reaction is
        /// tried at all.
        /// </summary>
        public void DoDamage(Soldier target)
        {
            if (biu.axo.Count > 0)
            {
                int andBuffStep = biu.J ? 4 : 3;
                // Records are [id, value, scaled time] plus, when biu.J is set, a round tag in the
                // fourth slot. The time slot is multiplied by 0.001.
                for (int count = biu.axo.Count, i = 0; i < count; i += andBuffStep)
                {
                    // With J set, only records tagged for the previous round apply. For example,
                    // after IncMultiSkillRound has raised bky to 3, only records tagged 2 are
                    // used.
                    if (biu.J && biu.axo[i + 3] != bky - 1)
                    {
                        continue;
                    }
                    target.bfq.A(biu.axo[i], biv, this, 
                        (float)biu.axo[i + 1], biu.axo[i + 2] * 0.001f);
                }
            }

            HitDamType damageGenre;
            float prevHp;

            // target.bfm.B is called only when damage was actually dealt. target.A(prevHp, ...) is
            // called whenever damage is counted.
            if (IsNeedCount)
            {
                damageGenre = target.A(biv, this, out prevHp);
                if (damageGenre != HitDamType.None)
                {
                    target.bfm.B(prevHp);
                }
                target.A(prevHp, damageGenre, biv);
            }
            else
            {
                // When damage is not counted, prevHp is 0, so the prevHp > 0 check below never
                // allows a hit reaction on this path.
                prevHp = 0;
                damageGenre = HitDamType.None;
            }

            if (bkd > 0f)
            {
                SingletonBehaviour<BattleCamera>.instance.D(bke, bkd);
            }

            PlayFxOnTargetAfterHit(target);

            // Death handling depends on bkc, and each case passes its own argument list with 6 to
            // CoroutineBehaviour.B. PushTo and DownTo use the normalized direction from the owner
            // to the target, which Unity returns as a zero vector if the two positions are the
            // same. DieType values not listed do nothing here.
            if (target.Health <= 0L)
            {
                switch (bkc)
                {
                    case DieType.Action:
                        ((CoroutineBehaviour)target).B(6, new object[0]);
                        break;
                    case DieType.Push:
                        ((CoroutineBehaviour)target).B(6, new object[] { bkc, biv.Facing, blb, blc });
                        break;
                    case DieType.PushTo:
                        UnityEngine.Vector2 moveVec2 = target.bdw - biv.bdw;
                        UnityEngine.Vector2 offsetDir = moveVec2.normalized;
                        ((CoroutineBehaviour)target).B(6, new object[] { bkc, offsetDir, blb, blc });
                        break;
                    case DieType.Down:
                        ((CoroutineBehaviour)target).B(6, new object[] { bkc, biv.Facing });
                        break;
                    case DieType.DownTo:
                        UnityEngine.Vector2 moveVec2Down = target.bdw - biv.bdw;
                        UnityEngine.Vector2 offsetDirDown = moveVec2Down.normalized;
                        ((CoroutineBehaviour)target).B(6, new object[] { bkc, offsetDirDown });
                        break;
                }
            }
            else if (target.Z)
            {
                // When prevHp is 0, only the id 34 buff check in the else branch can run.
                if (prevHp > 0)
                {
                    HitReactionType hitReaction = ble.hitReaction;
                    float hitProb = ble.hitTime;
                    if (hitReaction != HitReactionType.None && target.Z)
                    {
                        if (target.bhe == Soldier.HitBySkillState.None ||
                            target.bhe == HitBySkillState.Untoughable)
                        {
                            // A reaction is tried only when the level's Randf value is below
                            // ble.hitTime. The bhe check above lets a target already in
                            // Untoughable be hit again, but not one in Move, RemoveOp or
                            // RemoveOnlyWeapon.
                            if (SingletonBehaviour<LevelBehaviour>.instance.random.Randf() < hitProb)
                            {
                                // The reaction is blocked when the CtrlShield (id 10) reports C()
                                // or when the ImmuneBuff (id 40) reports C for this reaction type.
                                if (!(target.bfq.jfp(10) as CtrlShield).C() &&
                                    !(target.bfq.jfp(40) as ImmuneBuff).C(hitReaction))
                                {
                                    // H is delayed by 3 by default and by 15 for Op. Repel moves
                                    // the target along the owner's facing, and RepelFrom moves it
                                    // away from the owner. Both use ble.duration as speed and
                                    // ble.invalidDelta as time. bhe is set to Move even when bgr
                                    // prevents the movement.
                                    int time = 3;
                                    switch (hitReaction)
                                    {
                                        case HitReactionType.Repel:
                                            target.bhe = Soldier.HitBySkillState.Move;
                                            if (!target.bgr)
                                            {
                                                target.StartCoroutine(target.A(biv.Facing,
                                                    ble.duration, ble.invalidDelta, true));
                                            }
                                            break;
                                        case HitReactionType.RepelFrom:
                                            target.bhe = Soldier.HitBySkillState.Move;
                                            if (!target.bgr)
                                            {
                                                UnityEngine.Vector2 moveVec2 = target.bdw - biv.bdw;
                                                UnityEngine.Vector2 moveDir = moveVec2.normalized;
                                                float speed = ble.duration;
                                                float moveTime = ble.invalidDelta;
                                                target.StartCoroutine(target.A(moveDir, speed, moveTime, true));
                                            }
                                            break;
                                        case HitReactionType.Op:
                                            target.bhe = Soldier.HitBySkillState.RemoveOp;
                                            time = 15;
                                            break;
                                        case HitReactionType.Weapon:
                                            target.bhe = Soldier.HitBySkillState.RemoveOnlyWeapon;
                                            break;
                                    }
                                    target.A(time, new Action(target.H));
                                    // The return skips the direct H() call below, so on this path
                                    // H is either scheduled or called, never both.
                                    return;
                                }
                            }
                        }
                    }
                    // Reached when no reaction was applied: hitReaction is None, bhe is in another
                    // state, the random roll failed, or a shield or immunity blocked it.
                    target.H();
                }
                else if (target.bfq.jfp(34).Buff_C)
                {
                    ((AnimationBehaviour)target).A(14, false, true);
                }
            }
        }

        public void ChangeFightTimeLong(float val)
        {
            // Changes biy only. bix, the value behind DelayTime, is not touched.
            biy += val;
        }

        public void TimeLongAdd(float timeLong)
        {
            bix += timeLong;
        }

        public void ChangeSoulFightTimeAdd()
        {
            // Adds the level's bax times the owner's bfk.
            bix += SingletonBehaviour<LevelBehaviour>.instance.bax * biv.bfk;
        }

        /// <summary>
        /// Adds bay or baz, chosen by biv.bdq, scaled by index × 100 / biv.bej.awl. For example,
        /// bay 0.5, index 2 and awl 50 add 0.5 × 2 × 100 / 50 = 2.
        /// </summary>
        public void ChangeSoulFightTimeAdd2(float index)
        {
            if (biv.bdq)
            {
                bix += SingletonBehaviour<LevelBehaviour>.instance.bay * index * 100f / biv.bej.awl;
            }
            else
            {
                bix += SingletonBehaviour<LevelBehaviour>.instance.baz * index * 100f / biv.bej.awl;
            }
        }

        public void ChangeSoulFightTimeAdd3()
        {
            bix++;
        }

        /// <summary>
        /// Gives a per-time amount: the owner's bej.Health × biu.axu divided by a time chosen by CD
        /// type. It goes into paramA for physical attackers and into paramB for others, and the
        /// other output is 0. When IsNeedCount is false, all three outputs are 0.
        /// </summary>
        public void GetNanShenLossRange(out float paramA, out float paramB, out float time)
        {
            if (!IsNeedCount)
            {
                paramA = 0;
                paramB = 0;
                time = 0;
            }
            else
            {
                // CD type 1 uses 10, type 4 uses axl, type 2 uses axl × bfk, type 3 uses axl × bdv
                // × bfk, and any other type uses 60. For example, Health 1000, axu 0.3 and type 1
                // give 300 / 10 = 30.
                switch (biu.OB)
                {
                    case 1:
                        time = 10f;
                        break;
                    case 4:
                        time = biu.axl;
                        break;
                    case 2:
                        time = biu.axl * biv.bfk;
                        break;
                    case 3:
                        time = biu.axl * biv.bdv * biv.bfk;
                        break;
                    default:
                        time = 60f;
                        break;
                }
                if (biv.bej.UsePhysicalAttack)
                {
                    paramA = biv.bej.Health * biu.axu / time;
                    paramB = 0;
                }
                else
                {
                    paramA = 0;
                    paramB = biv.bej.Health * biu.axu / time;
                }

            }
        }

        public bool IsLaunchable
        {
            get
            {
                // Becomes true once bki has been assigned.
                return bki != null;
            }
        }

        public int Id
        {
            get
            {
                return biu.PB;
            }
        }

        public Soldier Owner
        {
            get
            {
                return biv;
            }
        }

        public string Name
        {
            get
            {
                return biu.axh;
            }
        }

        public int CDType
        {
            get
            {
                return biu.OB;
            }
        }

        public float DelayTime
        {
            get
            {
                return bix;
            }
        }

        public float CD
        {
            get
            {
                return biu.axl;
            }
        }

        public float LaunchTime
        {
            get
            {
                // CD type 1 reads bix, which is the same value as DelayTime. Type 2 reads the
                // owner's bgk and type 4 the current Time.time. Type 3 and every other type return
                // 0.
                switch (biu.OB)
                {
                    case 1:
                        return bix;

                    case 2:
                        return biv.bgk;

                    case 4:
                        return Time.time;

                    default:
                        return 0f;
                }
            }
        }

        public int RepeatTimes
        {
            get
            {
                return bjd;
            }
        }

        public bool IsNeedCount
        {
            get
            {
                // A positive biu.axu turns on damage counting in DoDamage and the rates in
                // GetNanShenLossRange, and it is the factor in Generate.
                return biu.axu > 0f;
            }
        }

        public float Generate
        {
            get
            {
                // Uses the owner's bei.Health, while GetNanShenLossRange uses bej.Health.
                return biv.bei.Health * biu.axu;
            }
        }

        public bool IsGenerateGeneral
        {
            get
            {
                // When IsNeedCount is true, exactly one of IsGenerateGeneral and IsGenerateSpecial
                // is true; when it is false, both are false.
                return IsNeedCount && biv.bej.UsePhysicalAttack;
            }
        }

        public bool IsGenerateSpecial
        {
            get
            {
                return IsNeedCount && !biv.bej.UsePhysicalAttack;
            }
        }

        public UnityEngine.Vector2 InitRestrictedPos
        {
            get
            {
                // IncMultiSkillRound treats an x of float.MaxValue as no position and skips the
                // summon.
                return bkw;
            }
        }

        public bool IsSkillSender
        {
            get
            {
                return bkq;
            }
        }

        public float HeightToughIncValue
        {
            get
            {
                // Without a specParam this returns 0f, and HeightToughIncType returns None.
                SpecParam specParam = ble.specParam;
                if (specParam != null)
                {
                    return specParam.G;
                }
                return 0f;
            }
        }

        public ToughIncType HeightToughIncType
        {
            get
            {
                SpecParam specParam = ble.specParam;
                if (specParam != null)
                {
                    return specParam.bma;
                }
                return ToughIncType.None;
            }
        }

        /// <summary>
        /// Base for the range hints shown while aiming. m_hintGo is the main hint object: OutHint
        /// only hides it, and Destory hands it back to ObjectCache. D, A, B and C forward to
        /// CreateHint, RefreshHint, OutHint and Destory.
        /// </summary>
        private abstract class ScopeHint
        {
            public const int m_drawCircle = 1;
            public const int m_drawRect = 2;
            public const int m_drawSingle = 3;
            protected const float m_floatBarHeight = 0.1f;

            protected Skill m_refOwner;
            protected UnityEngine.GameObject m_hintGo;
            protected UnityEngine.GameObject hintObj { get { return m_hintGo; } set { m_hintGo = value; } }
            protected Skill belong { get { return m_refOwner; } }

            public static Skill.ScopeHint D(Skill skill) { return CreateHint(skill); }
            public void A(Soldier target, UnityEngine.Vector2 mousePos) { RefreshHint(target, mousePos); }
            public void B() { OutHint(); }
            public void C() { Destory(); }

            /// <summary>
            /// Picks the hint class from biu.NB: 1 and 8 give HintOne, 2 HintAllEnemy, 3
            /// HintStaticColliderBox, 4 HintWeaponBox, 5 and 6 HintParamBox, and 7
            /// HintFlyColliderBox. Any other value gives HintEnbuff when biu.B is set. Otherwise it
            /// reports through jfs and returns null, so callers must handle a null result.
            /// </summary>
            public static Skill.ScopeHint CreateHint(Skill skill)
            {
                switch (skill.biu.NB)
                {
                    case 1:
                    case 8:
                        return new HintOne(skill);
                    case 2:
                        return new HintAllEnemy(skill);
                    case 3:
                        return new HintStaticColliderBox(skill);
                    case 4:
                        return new HintWeaponBox(skill);
                    case 5:
                    case 6:
                        return new HintParamBox(skill);
                    case 7:
                        return new HintFlyColliderBox(skill);
                    default:
                        if (skill.biu.B)
                        {
                            return new HintEnbuff(skill);
                        }
                        skill.jfs("skill setting is wrong. it's neither dam & debuff skill, nor enbuffs.");
                        return null;
                }
            }

            protected ScopeHint(Skill skill)
            {
                m_refOwner = skill;
            }

            public abstract void RefreshHint(Soldier target, UnityEngine.Vector2 mousePos);

            public virtual void OutHint()
            {
                Utils.SetActive(m_hintGo, false);
            }

            public virtual void Destory()
            {
                SingletonBehaviour<ObjectCache>.instance.Recycle(m_hintGo);
            }

            /// <summary>
            /// Highlights with Parter4 each enemy of the owner's camp whose bdw and bef circle
            /// meets the shape. It never removes a highlight from enemies outside the shape.
            /// </summary>
            protected void RefreshSkillTargetPoints(AdditionalMath.RangeBox2D box)
            {
                List<Soldier> enemyList = SingletonBehaviour<LevelBehaviour>.instance.jer(m_refOwner.biv.bek);
                for (int i = 0; i < enemyList.Count; i++)
                {
                    if (box.IsCircleInterBox(enemyList[i].bdw, enemyList[i].bef))
                    {
                        SingletonBehaviour<LevelBehaviour>.instance.highlight.A(
                            enemyList[i], LevelBehaviour.Highlight.Type.Parter4);
                    }
                }
            }
        }

        /// <summary>
        /// Single-target hint: one cached marker is fetched once at construction and moved to
        /// whichever target is passed in.
        /// </summary>
        private sealed class HintOne : Skill.ScopeHint
        {
            private UnityEngine.GameObject m_sh_aim;
            public HintOne(Skill skill) : base(skill)
            {
                m_sh_aim = SingletonBehaviour<ObjectCache>.instance.CreateObject("sh_aim", 
                    false) as UnityEngine.GameObject;
            }

            public override void RefreshHint(Soldier target, UnityEngine.Vector2 mousePos)
            {
                // A null target changes nothing, so the marker keeps its previous state.
                if (target != null)
                {
                    SingletonBehaviour<LevelBehaviour>.instance.highlight.A(target, LevelBehaviour.Highlight.Type.Parter4);
                    Utils.SetActive(m_sh_aim, true);
                    // The marker is moved to the origin before Utils.MakeRelation links it to the
                    // target's anchor.
                    m_sh_aim.transform.position = UnityEngine.Vector3.zero;
                    Utils.MakeRelation(m_sh_aim.transform, target.anchor, true);
                }
            }

            public override void OutHint()
            {
                base.OutHint();
                // Hides the marker as well as the base hint object.
                Utils.SetActive(m_sh_aim, false);
            }

            public override void Destory()
            {
                base.Destory();
                SingletonBehaviour<ObjectCache>.instance.Recycle(m_sh_aim);
            }
        }

        /// <summary>
        /// Puts one marker on every enemy of the owner's camp, with no range test. The list starts
        /// with room for 8 and grows as needed.
        /// </summary>
        private sealed class HintAllEnemy : Skill.ScopeHint
        {
            private List<UnityEngine.GameObject> m_sh_aims;
            public HintAllEnemy(Skill skill) : base(skill)
            {
                m_sh_aims = new List<UnityEngine.GameObject>(8);
            }

            public override void RefreshHint(Soldier target, UnityEngine.Vector2 mousePos)
            {
                List<Soldier> enemyList = SingletonBehaviour<LevelBehaviour>.instance.jer(m_refOwner.biv.bek);
                // Markers are only added here and are recycled in OutHint. Markers from an
                // earlier call are recycled before the list is cleared.
                for (int j = 0; j < m_sh_aims.Count; j++)
                {
                    SingletonBehaviour<ObjectCache>.instance.Recycle(m_sh_aims[j]);
                }
                m_sh_aims.Clear();
                for (int i = 0; i < enemyList.Count; i++)
                {
                    SingletonBehaviour<LevelBehaviour>.instance.highlight.A(enemyList[i], LevelBehaviour.Highlight.Type.Parter4);
                    UnityEngine.GameObject fingerObj = (SingletonBehaviour<ObjectCache>.instance.CreateObject("sh_aim", true) 
                        as UnityEngine.GameObject);
                    fingerObj.transform.position = UnityEngine.Vector3.zero;
                    Utils.MakeRelation(fingerObj.transform, enemyList[i].anchor, true);
                    m_sh_aims.Add(fingerObj);
                }
            }

            public override void OutHint()
            {
                base.OutHint();
                for (int i = 0; i < m_sh_aims.Count; i++)
                {
                    SingletonBehaviour<ObjectCache>.instance.Recycle(m_sh_aims[i]);
                }
                // Clearing the list after recycling means the next RefreshHint starts from no
                // markers.
                m_sh_aims.Clear();
            }
        }

        /// <summary>
        /// Builds the hint from the collider of skill.bkf. A sphere gives a round hint scaled to
        /// its diameter and a Circle2D of the same radius; for example, radius 1.5 scales x and z
        /// to 3. A box gives a rectangle scaled to its x and z size, and bkh decides which hint
        /// object is used.
        /// </summary>
        private sealed class HintStaticColliderBox : Skill.ScopeHint
        {
            private AdditionalMath.RangeBox2D m_getDamageShape;
            private UnityEngine.Vector3 m_hintOffset;
            public HintStaticColliderBox(Skill skill) : base(skill)
            {
                UnityEngine.Collider collider = ((UnityEngine.Component)skill.bkf).collider;
                if (collider is UnityEngine.SphereCollider)
                {
                    m_hintGo = SingletonBehaviour<ObjectCache>.instance.CreateObject("sh_yuan",
                        false) as UnityEngine.GameObject;
                    UnityEngine.SphereCollider curCollider = collider as UnityEngine.SphereCollider;
                    m_hintOffset = curCollider.center;
                    float radius = curCollider.radius;
                    float scale = radius * 2f;
                    Utils.SetScale(m_hintGo.transform, scale, 1f, scale);
                    m_getDamageShape = new AdditionalMath.Circle2D(radius);
                }
                else if (collider is UnityEngine.BoxCollider)
                {
                    if (skill.bkh)
                    {
                        m_hintGo = SingletonBehaviour<ObjectCache>.instance.CreateObject(
                            "sh_juxing", false) as UnityEngine.GameObject;
                    }
                    else
                    {
                        m_hintGo = SingletonBehaviour<ObjectCache>.instance.CreateObject(
                            "sh_zhixian", false) as UnityEngine.GameObject;
                    }
                    UnityEngine.BoxCollider curCollider = collider as UnityEngine.BoxCollider;
                    m_hintOffset = curCollider.center;
                    UnityEngine.Vector3 scale = curCollider.size;
                    Utils.SetScale(m_hintGo.transform, scale.x, 1f, scale.z);
                    // As in HintFlyColliderBox, the first argument is the z extent, which is
                    // scaled on z as the length, and the second is the x extent.
                    m_getDamageShape = new AdditionalMath.Rectangle2D(scale.z, scale.x);
                }
                else
                {
                    skill.jfs("collider type " + collider.GetType().Name + " is not supported");
                }
            }

            /// <summary>
            /// With bkh set, the hint sits at the mouse point and the damage shape is pivoted there
            /// along the owner's Facing. Without it, the hint follows the owner with its collider
            /// offset. Both paths then highlight the enemies inside the shape.
            /// </summary>
            public override void RefreshHint(Soldier target, UnityEngine.Vector2 mousePos)
            {
                if (m_refOwner.bkh)
                {
                    m_hintGo.transform.position = new UnityEngine.Vector3(mousePos.x, 0.1f, mousePos.y);
                    // The hint is turned 180° about y only when LevelBehaviour.jej for the owner's
                    // camp has a negative y.
                    if (SingletonBehaviour<LevelBehaviour>.instance.jej(m_refOwner.biv.bek).y < 0f)
                    {
                        m_hintGo.transform.rotation = UnityEngine.Quaternion.Euler(0f, 180, 0f);
                    }
                    else
                    {
                        m_hintGo.transform.rotation = UnityEngine.Quaternion.identity;
                    }
                    Utils.SetActive(m_hintGo, true);
                    m_getDamageShape.SetPivot(mousePos, m_refOwner.biv.Facing);
                }
                else
                {
                    UnityEngine.Transform ownerTran = m_refOwner.biv.transform;
                    m_hintGo.transform.rotation = ownerTran.rotation;
                    UnityEngine.Vector3 ownerPos = ownerTran.position;
                    // The collider offset is rotated with the owner so the hint follows the
                    // owner's facing; the damage shape below uses the same rotated offset.
                    UnityEngine.Vector3 hintOffsetTemp = ownerTran.rotation * new UnityEngine.Vector3(m_hintOffset.x, 0.1f, m_hintOffset.z);
                    // For example, an owner at (4, 0, 2) turned 90° about y with offset (0, 0, 3)
                    // gets a rotated offset of (3, 0, 0), which puts the hint at (7, 0.1, 2).
                    m_hintGo.transform.position = new UnityEngine.Vector3(ownerPos.x + hintOffsetTemp.x, 0.1f, ownerPos.z + hintOffsetTemp.z);
                    Utils.SetActive(m_hintGo, true);
                    // The 2D pivot is bdw plus the x and z of the rotated offset. The direction is
                    // the owner's forward vector, converted with Utils.ToVec2.
                    m_getDamageShape.SetPivot(m_refOwner.biv.bdw + new UnityEngine.Vector2(hintOffsetTemp.x, hintOffsetTemp.z),
                        Utils.ToVec2(m_refOwner.Owner.transform.rotation * UnityEngine.Vector3.forward));
                }
                RefreshSkillTargetPoints(m_getDamageShape);
            }
        }

        /// <summary>
        /// Lane hint for a flying skill. Its length is 2.5 × flyRange. Its width comes from the
        /// collider of a temporary bjt instance, which is recycled once it has been measured. For
        /// example, flyRange 4 and a sphere of radius 0.5 give a 10 × 1 lane.
        /// </summary>
        private sealed class HintFlyColliderBox : Skill.ScopeHint
        {
            private AdditionalMath.RangeBox2D m_getDamageShape;
            public HintFlyColliderBox(Skill skill) : base(skill)
            {
                float yardLength = 2.5f * skill.biu.flyRange;
                m_hintGo = SingletonBehaviour<ObjectCache>.instance.CreateObject("sh_zhixian", false) as UnityEngine.GameObject;
                UnityEngine.GameObject resourceGo = SingletonBehaviour<ObjectCache>.instance.CreateObject(skill.bjt, 
                    false) as UnityEngine.GameObject;
                float yardWidth;
                UnityEngine.Collider collider = Unity45Updater.GetCollider(resourceGo);
                if (collider is UnityEngine.SphereCollider)
                {
                    yardWidth = (collider as UnityEngine.SphereCollider).radius * 2f;
                }
                else if (collider is UnityEngine.BoxCollider)
                {
                    yardWidth = (collider as UnityEngine.BoxCollider).size.x;
                }
                else
                {
                    skill.jfs("collider type " + collider.GetType().Name + " is not supported");
                    yardWidth = 0f;
                }
                Utils.SetScale(m_hintGo.transform, yardWidth, 1f, yardLength);
                m_getDamageShape = new AdditionalMath.Rectangle2D(yardLength, yardWidth);
                SingletonBehaviour<ObjectCache>.instance.Recycle(resourceGo);
            }

            public override void RefreshHint(Soldier target, UnityEngine.Vector2 mousePos)
            {
                UnityEngine.Transform ownerTran = m_refOwner.biv.transform;
                m_hintGo.transform.rotation = ownerTran.rotation;
                UnityEngine.Vector3 ownerPos = ownerTran.position;
                // The lane starts at the owner's own position, with no collider offset, and sits
                // at height 0.1.
                m_hintGo.transform.position = new UnityEngine.Vector3(ownerPos.x, 0.1f, ownerPos.z);
                Utils.SetActive(m_hintGo, true);
                m_getDamageShape.SetPivot(m_refOwner.biv.bdw, Utils.ToVec2(m_refOwner.Owner.transform.rotation * UnityEngine.Vector3.forward));
                RefreshSkillTargetPoints(m_getDamageShape);
            }
        }

        private sealed partial class HintParamBox : Skill.ScopeHint
        {
            private AdditionalMath.RangeBox2D m_getDamageShape;
            /// <summary>
            /// blu is a second name for m_getDamageShape; reading or writing either one changes the
            /// same shape.
            /// </summary>
            private AdditionalMath.RangeBox2D blu { get { return m_getDamageShape; } set { m_getDamageShape = value; } }

            private void OnHint(AdditionalMath.RangeBox2D box)
            {
                // Gives this class access to the shared enemy highlighting for any shape passed
                // in.
                RefreshSkillTargetPoints(box);
            }
        }
    }
}
