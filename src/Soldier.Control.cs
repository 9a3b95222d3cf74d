/*
 * Drives one combat unit of the partial Soldier class: picking an enemy to advance on, finding
 * doors in range, steering and facing, turning normal and skill hits into damage, and playing
 * attack, hit, flash and render feedback. Target, side and formation choices read per-camp lists
 * and a battle direction from the LevelBehaviour singleton, so every unit scores against the same
 * shared lists. Awaken registers state coroutines and picks a first state, and Update's skill step
 * needs the bgw flag that Awaken sets. OnAttacked and OnSkillHit record who hit the unit before
 * damage is dealt. Hit resolution adds dealt damage to the attacker's or its bgg's bhj. Renderer
 * helpers act on either a single body renderer (bfg) or a left/right pair (bfh, bfi).
 */
using System;
using System.Collections.Generic;
using LocalUtils;
using UnityEngine;

/// <summary>
/// 角色控制
/// </summary>
public sealed partial class Soldier : AnimationBehaviour
{
    private float BaseSpeed
    {
        get;
        set;
    }

    private float Scale
    {
        get;
        set;
    }

    private bool IsShifted
    {
        get;
        set;
    }

    private bool IsDashing
    {
        get;
        set;
    }

    private bool CanCounter
    {
        get;
        set;
    }

    /// <summary>
    /// 是否为背板单位
    /// </summary>
    private bool InBackRow
    {
        get
        {
            return WarriorData.I(this.bep);
        }
    }

    /// <summary>
    /// 是否为地有单位
    /// </summary>
    private bool OnGround
    {
        get
        {
            return WarriorData.B(this.bep);
        }
    }

    /// <summary>
    /// 是否爆炸型
    /// </summary>
    private bool Explodes
    {
        get
        {
            return WarriorData.J(this.bep);
        }
    }

    /// <summary>
    /// 是否为主角
    /// </summary>
    private bool HeroUnit
    {
        get
        {
            return WarriorData.A(this.bep);
        }
    }

    /// <summary>
    /// 是否为空中单位
    /// </summary>
    private bool Flying
    {
        get
        {
            // True only for units that pass WarriorData.B and fail WarriorData.I; IsAir below
            // applies the same test.
            return this.OnGround && !this.InBackRow;
        }
    }

    public bool IsLocked
    {
        get; private set;
    }

    public bool IsSpread
    {
        get; private set;
    }

    public float AttackPower
    {
        get; private set;
    }

    public float DefensePower
    {
        get; private set;
    }

    /// <summary>
    /// 索求前进方向
    /// </summary>
    private Soldier FindTarget()
    {
        Soldier result;
        // In PVE_DEF mode, camp B units that pass WarriorData.H go straight for the level's
        // defended unit while it is alive. The defended unit's bgn is reset to 0 on every call,
        // including when the unit heads elsewhere.
        if (SingletonBehaviour<LevelBehaviour>.instance.A == LevelBehaviour.Mode.PVE_DEF)
        {
            var defResult = SingletonBehaviour<LevelBehaviour>.instance.defended;
            defResult.bgn = 0;
            if (this.bek == CampType.B && WarriorData.H(this.bep))
            {
                if (IsAlive(defResult))
                {
                    return defResult;
                }
            }
        }

        var temppos = 0f;
        // For camp A, when LevelBehaviour.E allows it, temppos becomes the mean bdw.x of living
        // IsAir friends. With no such friend it stays 0, which later makes tunaPos 0.
        if (this.bek == CampType.A && SingletonBehaviour<LevelBehaviour>.instance.E(this.bek))
        {
            var friendList = SingletonBehaviour<LevelBehaviour>.instance.C(this.bek);
            int moreWho = 0;
            for (int i = friendList.Count - 1; i >= 0; i--)
            {
                if (IsAlive(friendList[i]) && friendList[i].IsAir)
                {
                    temppos += friendList[i].bdw.x;
                    moreWho++;
                }
            }
            if (moreWho > 0) temppos /= moreWho;
        }

        var dir = SingletonBehaviour<LevelBehaviour>.instance.jej(this.bek);
        var targets = SingletonBehaviour<LevelBehaviour>.instance.jer(this.bek);
        Soldier target = null;
        var distance = float.MaxValue;
        // Every living enemy from jer is scored and the lowest score is kept. Candidates whose
        // offset along the battle direction is not below ben are skipped.
        for (int i = targets.Count - 1; i >= 0; i--)
        {
            if (IsAlive(targets[i]))
            {
                var b = Vector2.Dot(targets[i].bdw - this.bdw, dir);
                if (b < this.ben)
                {
                    // The squared distance is signed by b, so candidates behind this unit (b < 0)
                    // get negative scores, which are halved below and turned positive by Abs.
                    var dist = (targets[i].bdw - this.bdw).sqrMagnitude * Mathf.Sign(b);

                    if (dist > 0)
                    {
                        if ((this.IsGround && !this.bdq && !targets[i].IsGround))
                        {
                            // tunaPos only keeps the sign of temppos times this unit's x, as -20,
                            // 0 or 20. For example, temppos 3 and bdw.x -2 give -6, which becomes
                            // -20, so the score grows by (bgn + 20) * 15.
                            var tunaPos = temppos * this.bdw.x;
                            if (tunaPos < 0)
                                tunaPos = -20;
                            else if (tunaPos > 0)
                                tunaPos = 20;
                            dist += (targets[i].bgn - tunaPos) * 15;
                        }
                        else
                        {
                            // In all other cases a target with bdq set gets a flat 100, and any
                            // other target gets 10 per point of its bgn.
                            if (targets[i].bdq) dist += 100;
                            else dist += targets[i].bgn * 10;
                        }
                    }
                    else
                    {
                        dist *= 0.5f;
                    }
                    // Any non-Explodes target gets a penalty of 1e10. This means a living Explodes
                    // candidate that passes the forward filter is preferred over the others.
                    if (!targets[i].Explodes)
                        dist += 10000000000.0f;

                    // The same 100 * bdx term is added to every candidate in this call before Abs
                    // ranks the scores by size.
                    dist += 100 * this.bdx;
                    dist = Mathf.Abs(dist);
                    // The comparison is strict, so on equal scores the candidate seen first wins;
                    // the scan runs from the end of the list. The method returns null if nothing
                    // passes the filters.
                    if (dist < distance)
                    {
                        distance = dist;
                        target = targets[i];
                    }
                }
            }
        }
        result = target;
        return result;
    }

    /// <summary>
    /// 查找范围内的门
    /// </summary>
    private Soldier FindDoorInRange()
    {
        // Returns the first living Explodes enemy, scanning from the end of jer, whose box
        // overlaps this unit's bem circle. It returns null if there is none.
        List<Soldier> soldierList = SingletonBehaviour<LevelBehaviour>.instance.jer(this.bek);
        for (int i = soldierList.Count - 1; i >= 0; i--)
        {
            if (this.IsAliveDoor(soldierList[i]) && this.IsInDoorRange(soldierList[i]))
            {
                return soldierList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 是否在门探索范围之内
    /// </summary>
    private bool IsInDoorRange(Soldier door)
    {
        // 根据门的范围设置探索范围
        door.bgq.SetPivot(door.bdw, door.Facing);
        // 跟你自身半径求算交集
        return door.bgq.IsCircleInterBox(bdw, bem);
    }

    /// <summary>
    /// 是否为存活的门
    /// </summary>
    private bool IsAliveDoor(Soldier door)
    {
        return IsAlive(door) && door.Explodes;
    }

    private void Update()
    {
        // Skills only update once bgw, Z and beq.IsReady all hold.
        if (bgw && Z && beq.IsReady)
        {
            bfm.Update(); // 更新技能状态

            // 强制锁轴
            Vector3 pos = transform.position;
            // Runs after the skill update, so any vertical offset applied during the frame is
            // cleared and y stays 0.
            transform.position = new Vector3(pos.x, 0, pos.z);
        }
    }

    private bool ReachedTargetPoint
    {
        get
        {
            // Compares bdw with bdy through Utils.Equals with a 0.1 tolerance.
            return Utils.Equals(this.bdw, this.bdy, 0.1f);
        }
    }

    private bool IsInLauncherGroup(Soldier other)
    {
        // Requires the other unit to be alive, to carry the recorded attacker group bhh, and to
        // pass the same forward filter FindTarget uses.
        return IsAlive(other)
        && other.bgl == bhh
        && Vector2.Dot(other.bdw - this.bdw, SingletonBehaviour<LevelBehaviour>.instance.jej(this.bek)) < this.ben;
    }

    /// <summary>
    /// 根据目标选择全向跑路径
    /// </summary>
    private void FaceSteerDirection()
    {
        Vector3 pos = this.transform.position;
        Vector2 pos2d = new Vector2(pos.x, pos.z);
        Vector2 tarDir = this.bdw - pos2d;
        float sqrLm = tarDir.sqrMagnitude;
        // Rotates only when the transform has moved more than 0.1 units from bdw (squared 0.01)
        // and beg.F is non-zero. bdw is synced to the transform position in either case.
        if (sqrLm > 0.01f)
        {
            var dir = beg.F;
            if (!Utils.IsZero(dir.sqrMagnitude, 0.001f))
            {
                var dir3d = new Vector3(dir.x, 0, beg.F.y);
                this.transform.rotation = Quaternion.LookRotation(dir3d);
            }
        }
        this.bdw = pos2d;// 按最后移动方向为锁定方向
    }

    private Vector2 UpdateMovable()
    {
        Vector3 pos = this.transform.position;
        Vector2 pos2d = new Vector2(pos.x, pos.z);
        Vector2 tarDir = this.bdw - pos2d;
        float sqrLm = tarDir.sqrMagnitude;
        float deltaTime = Time.deltaTime;
        // The threshold is (|bdz| * dt / 4) squared. For example, |bdz| 4 and dt 0.02 give an
        // expected step of 0.08 and a threshold of 0.0004, so bgs is set when the unit moved less
        // than 0.02 since bdw.
        float testConst = bdz.sqrMagnitude * deltaTime * deltaTime * 0.0625f;
        this.bgs = sqrLm < testConst;
        bdw = pos2d;// 按最后移动方向为锁定方向

        this.transform.rotation = Quaternion.LookRotation(new Vector3(beg.F.x, 0, beg.F.y));
        // Returns the offset measured before bdw was overwritten with the new position.
        return tarDir;
    }

    /// <summary>
    /// 计算垂直移动方向，优先往稀疏一侧移动
    /// </summary>
    /// <param name="direction"></param>
    /// <param name="toRight"></param>
    /// <returns></returns>
    private Vector2 GetSideDirection(Vector2 direction, out bool toRight)
    {
        if (this.IsAir)
        {
            // offsetDir is direction rotated a quarter turn clockwise, (x, y) to (y, -x). Friends
            // from C on each side are counted, and this unit itself scores b = 0, so it is not
            // counted.
            var offsetDir = new Vector2(direction.y, -direction.x);
            var plus = 0;
            var minus = 0;
            var targets = SingletonBehaviour<LevelBehaviour>.instance.C(this.bek);
            for (int i = targets.Count - 1; i >= 0; i--)
            {
                var b = Vector2.Dot(targets[i].bdw - this.bdw, offsetDir);
                if (b > 0)
                    plus++;
                else if (b < 0)
                    minus++;
            }
            // On a tie the rotated direction wins and toRight is true.
            if (plus <= minus)
            {
                toRight = true;
                return offsetDir;
            }
            else
            {
                toRight = false;
                return -offsetDir;
            }
        }
        else
        {
            var battleDir = SingletonBehaviour<LevelBehaviour>.instance.jej(this.bek);
            var offsetDir = new Vector2(battleDir.y, -battleDir.x);
            // Ground units pick the side of the battle axis through the origin that bdw lies on. b
            // = 0 counts as right.
            var b = Vector2.Dot(this.bdw, offsetDir);
            if (b >= 0)
            {
                toRight = true;
                return offsetDir;
            }
            else
            {
                toRight = false;
                return -offsetDir;
            }
        }
    }

    /// <summary>
    /// 在禁区将最靠边单位往垂直队列转向
    /// </summary>
    private Vector2 TurnPerpendicular(Vector2 direction, bool right)
    {
        // right rotates clockwise, the same turn GetSideDirection uses, and otherwise
        // counter-clockwise. The length is kept.
        if (right) //right
        {
            return new Vector2(direction.y, -direction.x);
        }
        return new Vector2(-direction.y, direction.x);
    }

    /// <summary>
    /// 计算到最终阵路径
    /// </summary>
    /// <param name="leftSoldier"></param>
    /// <param name="rightSoldier"></param>
    /// <param name="frontSoldier"></param>
    private void FindFormationEdges(out Soldier leftSoldier, out Soldier rightSoldier, out Soldier frontSoldier)
    {
        leftSoldier = null;
        rightSoldier = null;
        frontSoldier = null;
        // Among IsGround friends, those with bdq set compete for front (largest bdw.y), and the
        // rest give left (smallest y) and right (largest y). One friend can be both left and
        // right, and any output stays null when no friend qualifies.
        var minRank = float.MaxValue;
        var maxRank = float.MinValue;
        var maxY = float.MinValue;

        var friends = SingletonBehaviour<LevelBehaviour>.instance.C(this.bek);
        for (int i = friends.Count - 1; i >= 0; i--)
        {
            if (friends[i].IsGround)
            {
                if (friends[i].bdq)
                {
                    // Since IsGround already holds here, !Flying means the friend passes the
                    // WarriorData.I back-row check.
                    if (!friends[i].Flying && friends[i].bdw.y > maxY)
                    {
                        frontSoldier = friends[i];
                        maxY = friends[i].bdw.y;
                    }
                }
                else
                {
                    if (friends[i].bdw.y < minRank)
                    {
                        leftSoldier = friends[i];
                        minRank = friends[i].bdw.y;
                    }
                    if (friends[i].bdw.y > maxRank)
                    {
                        rightSoldier = friends[i];
                        maxRank = friends[i].bdw.y;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 下一个攻击动作
    /// </summary>
    /// <returns></returns>
    private int NextAttackAnim()
    {
        // bgx cycles from 0 to bdv - 1 and the slot index is mapped through ToAnimIndex. With bdv
        // 4 the calls return 0, 1, 2, 16 and then wrap to 0.
        int result = ToAnimIndex(this.bgx);
        this.bgx += 1;
        if (this.bgx == this.bdv)
        {
            this.bgx = 0;
        }
        return result;
    }

    private bool TryNextAttackAnim(out int anim)
    {
        anim = ToAnimIndex(this.bgx);
        bool result;
        // Same cycle as NextAttackAnim, but it returns true on the call that wraps bgx back to 0,
        // meaning the last attack of the sequence was just handed out.
        if ((this.bgx += 1) == this.bdv)
        {
            this.bgx = 0;
            result = true;
        }
        else
        {
            result = false;
        }
        return result;
    }

    private int ToFrameTestIndex(int anim)
    {
        // Inverse of ToAnimIndex: animation 16 is stored in slot 3, and every other value maps to
        // itself.
        if (anim == 16)
        {
            return 3;
        }
        return anim;
    }

    private int ToAnimIndex(int index)
    {
        // Slot 3 plays animation 16, and every other value maps to itself.
        if (index == 3)
        {
            return 16;
        }
        return index;
    }

    /// <summary>
    /// 播放攻击动作
    /// </summary>
    /// <param name="target"></param>
    /// <param name="animIndex"></param>
    private void PlayAttack(Soldier target, int animIndex)
    {
        // bdu is indexed by the slot from ToFrameTestIndex, while bgb and bgc use animIndex
        // directly. This unit's slot is cleared now, and the target's same slot is cleared by both
        // callbacks.
        int anim = ToFrameTestIndex(animIndex);
        this.bdu[anim].Clear();
        if (this.bga <= 0)
            this.bgf.A(animIndex);
        this.A(this.bfu, this.bgb[animIndex], this.bgc[animIndex], 0.3f, false);
        // The playback value passed to base.A is Scale * 1.3, as in PlayHitBack.
        float num = this.Scale * 1.3f;
        // The animation continues only while Z holds.
        StartCoroutine(base.A(animIndex, true, delegate (GameObject go, List<ParticleSystem> particles)
        {
            target.bdu[anim].Clear();
        }, (AnimationState state) => this.Z, delegate
        {
            target.bdu[anim].Clear();
        }, false, num));
    }

    /// <summary>
    /// 播放受击动作
    /// </summary>
    /// <param name="target"></param>
    /// <param name="animIndex"></param>
    /// <param name="time"></param>
    private void PlayHitBack(Soldier target, int animIndex, float time)
    {
        // The closures below capture finished. The effect started at the end runs only while
        // finished is false, so it stops once the animation's end callback fires.
        bool finished = false;

        // Raised on this unit here and lowered on target in the end callback.
        this.AddBuffLayer(true);

        // AlwaysAnimate keeps the clip advancing while offscreen, so the end callback still runs.
        base.animation.cullingType = AnimationCullingType.AlwaysAnimate;

        if (this.bga <= 0) this.bgf.A(animIndex);
        this.A(this.bfu, this.bgb[animIndex], this.bgc[animIndex], 0.3f, false);

        float num = this.Scale * 1.3f;
        base.A(animIndex, null, (AnimationState state) => true, delegate
        {
            finished = true;
            target.AddBuffLayer(false);
        }, false, num);
        string sf = this.jdj(animIndex).C;
        if (!string.IsNullOrEmpty(sf))
        {
            SingletonBehaviour<FXManager>.instance.A(sf, base.transform, () => !finished, null);
        }
    }

    /// <summary>
    /// 激活BUFF图层
    /// </summary>
    /// <param name="active"></param>
    public void AddBuffLayer(bool active)
    {
        // bgk is incremented for both true and false, and only true also calls bfm.jgj.
        bgk++;
        if (active)
        {
            bfm.jgj();
        }
    }

    public void OnRefresh()
    {
    }

    public static string GetSummonName(string name)
    {
        // "abc" becomes "zhaohuan_abc". Awaken compares the unit's name against one such string.
        return string.Format("zhaohuan_{0}", name);
    }

    private bool IsAliveState(AnimationState state)
    {
        // Ignores the state and only reports Z. PlayStateAnim uses it as the continue condition.
        return Z;
    }

    /// <summary>
    /// 结算技能伤害
    /// </summary>
    private HitDamType CalcSkillHit(Soldier attacker, Skill skill, out float damage)
    {
        if (!this.A(attacker))
        {
            damage = 0f;
            return HitDamType.B;
        }
        // The roll in [0, 1) is split into three bands: miss up to missChance, normal up to
        // missChance + normalChance, and C above that. For example, hitRate 0.8 and critRate 0.25
        // give miss 0.2 and normal 0.6, so a roll of 0.1 misses, 0.5 is normal and 0.9 is C.
        float hitRate = Mathf.Clamp01(attacker.bei.CritResult * bei.NoCrit);
        float critRate = attacker.bei.CritDefense;
        float missChance = 1f - hitRate;
        float normalChance = hitRate * (1f - critRate);
        float roll = SingletonBehaviour<LevelBehaviour>.instance.random.Randf();
        if (roll <= missChance)
        {
            damage = 0f;
            return HitDamType.A;
        }
        DamType damType = attacker.bej.UsePhysicalAttack ? DamType.A : DamType.B;
        float amount;
        HitDamType hitType;
        // Here a roll exactly on the upper band edge counts as normal, while CalcHit uses >= and
        // counts it as C.
        if (roll > missChance + normalChance)
        {
            amount = attacker.bej.awp * skill.PropE;
            hitType = HitDamType.C;
        }
        else
        {
            amount = skill.PropE;
            hitType = HitDamType.B;
        }
        // The ±5% spread comes from UnityEngine.Random, not from the level's random that drove the
        // hit roll.
        amount *= UnityEngine.Random.Range(0.95f, 1.05f);
        float reduced = this.ApplyDefense(damType, amount);
        // A height/toughness multiplier above 1 upgrades the result to C even on a normal roll. It
        // applies after defense.
        float multiplier = skill.GetSpecParamHeightToughInc(this);
        if (multiplier > 1f)
        {
            hitType = HitDamType.C;
        }
        damage = reduced * multiplier;
        // Dealt damage is added to the attacker's bhj if it is IsAir, or otherwise to its bgg's
        // bhj when the attacker is a hero with a bgg.
        if (attacker.IsAir)
        {
            attacker.bhj += damage;
        }
        else if (attacker.IsHero && attacker.bgg != null)
        {
            attacker.bgg.bhj += damage;
        }
        return hitType;
    }

    private float ApplyDefense(DamType damType, float amount)
    {
        float factor;
        switch (damType)
        {
            case DamType.A:
                factor = bei.DefendResult;
                break;
            case DamType.B:
                factor = bei.AttackResult;
                break;
            default:
                factor = 1f;
                break;
        }
        // DamType.A uses DefendResult and DamType.B uses AttackResult. Negative results are
        // floored to 0.
        float result = this.A(amount, damType) * factor;
        return result < 0f ? 0f : result;
    }

    /// <summary>
    /// 结算普攻伤害
    /// </summary>
    private HitDamType CalcHit(Soldier attacker, out float damage)
    {
        if (!this.A(attacker))
        {
            damage = 0f;
            return HitDamType.B;
        }
        // Uses the same three-band roll as CalcSkillHit. The base amount is the attacker's
        // AttackResult, and on C it is multiplied by bej.awo.
        float hitRate = Mathf.Clamp01(attacker.bei.CritResult * bei.NoCrit);
        float critRate = attacker.bei.CritDefense;
        float missChance = 1f - hitRate;
        float normalChance = hitRate * (1f - critRate);
        float roll = SingletonBehaviour<LevelBehaviour>.instance.random.Randf();
        if (roll <= missChance)
        {
            damage = 0f;
            return HitDamType.A;
        }
        DamType damType;
        if (attacker.bei.UsePhysicalAttack)
        {
            damType = DamType.A;
        }
        else
        {
            damType = DamType.B;
        }
        float amount;
        HitDamType hitType;
        if (roll >= missChance + normalChance)
        {
            amount = attacker.bej.awo * attacker.bei.AttackResult;
            hitType = HitDamType.C;
        }
        else
        {
            amount = attacker.bei.AttackResult;
            hitType = HitDamType.B;
        }
        amount *= UnityEngine.Random.Range(0.95f, 1.05f);
        // The buff in bfq slot 17 receives the amount before defense, while the returned damage is
        // after ApplyDefense.
        ReflectBuff reflect = (ReflectBuff)bfq.jfp(17);
        reflect.C(attacker, damType, amount);
        damage = this.ApplyDefense(damType, amount);
        if (attacker.IsAir)
        {
            attacker.bhj += damage;
        }
        else if (attacker.IsHero && attacker.bgg != null)
        {
            attacker.bgg.bhj += damage;
        }
        return hitType;
    }

    public void PushBack(Soldier source)
    {
        // Enters state 8 with MoveState.C and the pushing unit as arguments.
        B(8, new object[] { MoveState.C, source });
    }

    public void ReturnToIdle()
    {
        B(4, new object[0]);
    }

    /// <summary>
    /// 结算伤害
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private float DealDamage(Soldier target)
    {
        float num;
        // The parameter is used as the attacker: CalcHit resolves its hit against this unit's
        // defense. On a miss (HitDamType.A) only this.A runs, and bfm and the parameter's slot-12
        // AtkBite get nothing.
        HitDamType hitDamType = this.CalcHit(target, out num);
        this.A(num, hitDamType, target);
        if (hitDamType != HitDamType.A)
        {
            this.bfm.B(num);
            AtkBite atkBite = (AtkBite)target.bfq.jfp(12);
            atkBite.C(num);
        }
        return num;
    }

    private void ClearAttackFlag()
    {
        this.bhd = false;
    }

    private void OnHitBySkillEnd()
    {
        this.bhe = HitBySkillState.A;

        // After a skill hit ends, animation 14 plays only if the buff in bfq slot 34 reports
        // Buff_C.
        if (this.bfq.jfp(34).Buff_C)
        {
            base.A(14, false, true);
        }
    }

    /// <summary>
    /// 受击闪烁
    /// </summary>
    private void FlashTint(float duration)
    {
        // Each child renderer under "door" is set to bdi and faded to zero over duration by its
        // own coroutine. Otherwise the single bfg renderer is used, and failing that the bfh/bfi
        // pair when both exist.
        if (WarriorData.J(this.bep))
        {
            var tf = transform.FindChild("door");
            for (int childIndex = 0; childIndex < tf.childCount; childIndex++)
            {
                var childTransform = tf.GetChild(childIndex);
                var doorRender = Unity45Updater.GetRenderer(childTransform);
                doorRender.material.SetVector("_TintColor", bdi);
                StartCoroutine(Utils.TimeLerp01(duration, false, delegate (float time)
                {
                    doorRender.material.SetVector("_TintColor", Vector4.Lerp(bdi, Vector4.zero, time));
                }, true, null));
            }
        }
        else if (bfg != null)
        {
            var pkRender = Unity45Updater.GetRenderer(bfg);
            pkRender.material.SetVector("_TintColor", bdi);
            StartCoroutine(Utils.TimeLerp01(duration, false, delegate (float time)
            {
                pkRender.material.SetVector("_TintColor", Vector4.Lerp(bdi, Vector4.zero, time));
            }, true, null));
        }
        else if (bfh != null && bfi != null)
        {
            var leftRender = Unity45Updater.GetRenderer(bfh);
            var rightRender = Unity45Updater.GetRenderer(bfi);
            leftRender.material.SetVector("_TintColor", bdi);
            rightRender.material.SetVector("_TintColor", bdi);
            StartCoroutine(Utils.TimeLerp01(duration, false, delegate (float time)
            {
                leftRender.material.SetVector("_TintColor", Vector4.Lerp(bdi, Vector4.zero, time));
                rightRender.material.SetVector("_TintColor", Vector4.Lerp(bdi, Vector4.zero, time));
            }, true, null));
        }
    }

    /// <summary>
    /// 根据配置动画
    /// </summary>
    /// <param name="animIndex"></param>
    /// <param name="onEnd"></param>
    private void PlayStateAnim(int animIndex, Action onEnd)
    {
        // Units that pass WarriorData.J ignore animIndex and play 4, 5 or 3 depending on bgi.
        // Other units play animIndex and call bgf.C when bga <= 0.
        if (WarriorData.J(this.bep))
        {
            var i = 0;
            switch (this.bgi)
            {
                case DoorIdleState.B:
                    i = 4;
                    break;
                case DoorIdleState.C:
                    i = 5;
                    break;
                default:
                    i = 3;
                    break;
            }
            base.A(i, null, this.IsAliveState, onEnd, true, 1f);
        }
        else
        {
            base.A(animIndex, null, this.IsAliveState, onEnd, true, 1f);
            if (bga <= 0) this.bgf.C();
        }
    }

    /// <summary>
    /// 被攻击
    /// </summary>
    /// <param name="attacker"></param>
    public void OnAttacked(Soldier attacker)
    {
        {
            // Nothing happens if either unit is already dead.
            bool flag = !IsAlive(this);
            if (flag)
            {
                return;
            }
            bool flag2 = !IsAlive(attacker);
            if (flag2)
            {
                return;
            }
        }
        // The recorded attacker and its group change only when the previous one is dead or has
        // left the group stored in bhh.
        if (!IsAlive(this.bhf) || this.bhf.bgl != this.bhh)
        {
            this.bhf = attacker;
            this.bhh = attacker.bgl;
        }
        // All feedback below needs damage above 0, so misses and zero damage play nothing.
        bool flag3 = this.DealDamage(attacker) > 0f;
        if (flag3)
        {
            // bhd stays set until state animation 3 ends and ClearAttackFlag runs.
            if (this.CanCounter)
            {
                this.bhd = true;
                this.PlayStateAnim(3, new Action(this.ClearAttackFlag));
            }
            string sf2;
            bool flag4 = WarriorData.J(this.bep);
            if (flag4)
            {
                this.FlashTint(0.2f);
            }
            else
            {
                // Units that pass WarriorData.B flash only when the attacker passes the same
                // check. Other non-door units play their slot-3 effect at bex instead.
                bool flag5 = WarriorData.B(this.bep);
                if (flag5)
                {
                    bool flag6 = WarriorData.B(attacker.bep);
                    if (flag6)
                    {
                        this.FlashTint(0.2f);
                    }
                }
                else
                {
                    sf2 = this.jdi(3);
                    bool flag7 = !string.IsNullOrEmpty(sf2);
                    if (flag7)
                    {
                        SingletonBehaviour<FXManager>.instance.B(sf2, this.bex, null, null);
                    }
                }
            }
            // The attacker's bgx has already advanced past the attack it used, so the previous
            // slot is read. With bdv 4 and bgx 0 this gives slot 3.
            int num4 = attacker.bgx != 0 ? attacker.bgx - 1 : attacker.bdv - 1;
            AudioClip audioClip = attacker.bgd[num4];
            bool flag8 = audioClip != null;
            if (flag8)
            {
                float pitch = attacker.bge[num4];
                this.A(this.bfv, audioClip, pitch, 0.3f, false);
            }
        }
    }

    /// <summary>
    /// 被技能命中
    /// </summary>
    public void OnSkillHit(Skill skill)
    {
        bool flag = !IsAlive(this);
        if (!flag)
        {
            bool flag2 = !IsAlive(skill.Owner);
            if (!flag2)
            {
                // Same attacker bookkeeping as OnAttacked. Skill.DoDamage then applies the damage.
                if (!IsAlive(this.bhf) || this.bhf.bgl != this.bhh)
                {
                    this.bhf = skill.Owner;
                    this.bhh = this.bhf.bgl;
                }
                skill.DoDamage(this);
            }
        }
    }

    public void Advance()
    {
        B(8, new object[]
        {
            MoveState.B
        });
    }

    /// <summary>
    /// 兵真正开始
    /// </summary>
    public void Awaken()
    {
        // A second call returns at once, since bgw stays set.
        bool awakable = bgw;
        if (awakable)
        {
            return;
        }
        bgw = true;
        bool b2D = SingletonBehaviour<LevelBehaviour>.instance.A == LevelBehaviour.Mode.PVE_SHOWSKILL;
        if (b2D)
        {
            // In PVE_SHOWSKILL mode, awc starts at half of the bej value, using long division so
            // 1001 gives 500, and awl takes the full value.
            this.bei.awc = this.bej.awc / 2L;
            this.bei.awl = this.bej.awc;
        }
        bool flag = WarriorData.J(this.bep);
        if (flag)
        {
            // Door-type units register only states 4 and 6 and start in state 4.
            base.A(4, new CoroutineBehaviour.StateCoroutine(this.jdw), true);
            base.A(6, new CoroutineBehaviour.StateCoroutine(G), false);
            base.B(4, new object[0]);
        }
        else
        {
            base.A(4, new CoroutineBehaviour.StateCoroutine(this.jdz), true);
            base.A(5, new CoroutineBehaviour.StateCoroutine(E), true);
            base.A(6, new CoroutineBehaviour.StateCoroutine(G), false);
            base.A(7, new CoroutineBehaviour.StateCoroutine(this.jea), true);
            base.A(8, new CoroutineBehaviour.StateCoroutine(jeb), true);
            if (name == "zhaohuan_huangyueying2_huli")
            {
                base.A(9, new CoroutineBehaviour.StateCoroutine(this.F), true);
            }
            // The first state depends on beo: Positive advances with MoveState.B, Passive and PVZ
            // enter state 8 with MoveState.D, and any other mode starts in state 4.
            switch (this.beo)
            {
                case FightMode.Positive:
                    base.B(8, new object[]
                    {
                        MoveState.B
                    });
                    break;
                case FightMode.Passive:
                case FightMode.PVZ:
                    base.B(8, new object[]
                    {
                        MoveState.D
                    });
                    break;
                default:
                    base.B(4, new object[0]);
                    break;
            }
            this.bfm.D();
        }
    }

    /// <summary>
    /// 设置目标点
    /// </summary>
    /// <param name="point"></param>
    public void SetTargetPoint(Vector2 point)
    {
        this.bdy = point;
    }

    public void MarkProxy()
    {
        this.bgv = true;
    }

    public void ApplyVelocity()
    {
        // The movement is bdz scaled by this frame's deltaTime and flattened to y 0. Calling this
        // twice in one frame moves the unit twice.
        var vel = new Vector3(bdz.x, 0, bdz.y) * Time.deltaTime;
        beh.Move(vel);
    }

    public bool IsBackRow
    {
        get
        {
            return WarriorData.I(this.bep);
        }
    }

    public bool IsGround
    {
        get
        {
            return WarriorData.B(this.bep);
        }
    }

    public bool IsExplosive
    {
        get
        {
            return WarriorData.J(this.bep);
        }
    }

    public bool IsHero
    {
        get
        {
            return WarriorData.A(this.bep);
        }
    }

    public bool IsAir
    {
        get
        {
            return this.IsGround && !this.IsBackRow;
        }
    }

    /// <summary>
    /// 增加怒气
    /// </summary>
    /// <param name="points"></param>
    private void AddEnergy(int points)
    {
        // Only acts while below the cap bhl. Non-positive points become 1, and the total is
        // clamped to bhl. For example, bhk 8, bhl 10 and points 5 give 10, which is broadcast as
        // message 138.
        if (bhk < bhl)
        {
            if (points <= 0)
            {
                points = 1;
            }
            bhk = Math.Min(bhl, bhk + points);
            bfm.A(bhk);
            MsgCenterT<int>.instance.Broadcast(138, bhk);
        }
    }

    /// <summary>
    /// 清空
    /// </summary>
    private void ClearEnergy()
    {
        // Message 139 is broadcast with no value.
        bhk = 0;
        bfm.A(0);
        MsgCenterT<int>.instance.Broadcast(139, null);
    }

    /// <param name="pivotSize"></param>
    /// <param name="unitDistance"></param>
    /// <param name="range"></param>
    private void SetRadii(float pivotSize, float unitDistance, float range)
    {
        // 不修改权重
        if (WarriorData.J(this.bep))
        {
            return;
        }
        // bee stores half of pivotSize.
        this.bee = pivotSize * 0.5f;
        this.bef = unitDistance;
        this.bem = range;
    }

    /// <summary>
    /// 修改自己的缩放
    /// </summary>
    /// <param name="scale"></param>
    /// <param name="scaleRange"></param>
    private void SetScale(Vector3 scale, bool scaleRange)
    {
        this.transform.localScale = scale;
        bea = scale;
        // sb is the mean of the x and z scale, so (2, 1, 4) gives 3. bef, and bem when scaleRange
        // is set, are multiplied by sb from their current values, so each call scales them again.
        // Door-type units keep their radii because SetRadii returns early.
        float sb = (scale.x + scale.z) * 0.5f;
        this.SetRadii(BodyRadiusFull * scale.y, this.bef * sb, !scaleRange ? this.bem : this.bem * sb);
    }

    /// <summary>
    /// 播放皮肤技能
    /// </summary>
    private void PlaySpecialAnim()
    {
        base.A(12, false, true);
        // The effect plays only for camp A or IsGround units, while the animation plays for all
        // units.
        if (this.bek == CampType.A || this.IsGround)
        {
            string sf = this.jdi(12);
            if (!string.IsNullOrEmpty(sf))
            {
                SingletonBehaviour<FXManager>.instance.A(sf, transform, null, null);
            }
        }
    }

    public void StartEnhanceEffect(bool appear, bool outer)
    {
        StartCoroutine(this.A(appear, outer));
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public void Die()
    {
        if (IsAlive(this))
        {
            // Acts only on a living unit.
            this.A(true);
            base.A(6, true, true);
        }
    }

    /// <summary>
    /// 是否存活
    /// </summary>
    /// <param name="soldier"></param>
    /// <returns></returns>
    public static bool IsAlive(Soldier soldier)
    {
        // Alive means non-null, with non-null bei and awc above 0.
        return soldier != null && soldier.bei != null && soldier.bei.awc > 0L;
    }

    public void StopSkill()
    {
        Skill ytl_pk = this.bfm.ActiveSkill;
        if (ytl_pk != null)
        {
            ytl_pk.O();
        }
    }

    public void SetIntensity(float intensity)
    {
        // The single bfg renderer takes precedence. The bfh/bfi pair is used only when both exist.
        if (bfg != null)
        {
            Unity45Updater.GetRenderer(bfg).material.SetFloat("_LocalIntensity", intensity);
        }
        else if (bfh != null && bfi != null)
        {
            Unity45Updater.GetRenderer(bfh).material.SetFloat("_LocalIntensity", intensity);
            Unity45Updater.GetRenderer(bfi).material.SetFloat("_LocalIntensity", intensity);
        }
    }

    private void PushNearby(float radius)
    {
        // Squared distances are compared, so radius 2 means sqrMagnitude under 4. The list comes
        // from jer, the same one FindTarget scans for targets.
        float sgr = radius * radius;
        var friends = SingletonBehaviour<LevelBehaviour>.instance.jer(this.bek);
        for (int i = friends.Count - 1; i >= 0; i--)
        {
            float sqrMagnitude2 = (friends[i].bdw - this.bdw).sqrMagnitude;
            if (sqrMagnitude2 < sgr)
            {
                friends[i].PushBack(this);
            }
        }
    }

    private void BeginHighlight()
    {
        // bhc counts nested highlights: the shader switches to B on the first Begin and back to A
        // only when the last End brings the count to 0.
        if (this.bhc == 0)
            this.A(ShaderType.B);
        this.bhc++;
    }

    private void EndHighlight()
    {
        // An End with no matching Begin is ignored, since bhc never goes below 0.
        if (this.bhc > 0)
        {
            this.bhc--;
            if (this.bhc == 0)
            {
                this.A(ShaderType.A);
                if (string.IsNullOrEmpty(SpecialFX.sf_name[1]))
                {
                    return;
                }
                SingletonBehaviour<FXManager>.instance.A(SpecialFX.sf_name[1], this.transform, null, null);
            }
        }
    }

    private void SetBodyShader(string shaderName)
    {
        if (bfg != null)
        {
            Unity45Updater.GetRenderer(bfg).material.shader = Shader.Find(shaderName);
        }
        else
        {
            Unity45Updater.GetRenderer(bfh).material.shader = Shader.Find(shaderName);
            Unity45Updater.GetRenderer(bfi).material.shader = Shader.Find(shaderName);
        }
    }

    /// <summary>
    /// 局部shader替换来取巧渲染顺序完成父子有间隙的渲染顺序调整
    /// </summary>
    private void SetWeaponShader(string shaderName)
    {
        if (this.bet != null)
        {
            Unity45Updater.GetRenderer(this.bet.transform).material.shader = Shader.Find(shaderName);
        }
        if (this.beu != null)
        {
            Unity45Updater.GetRenderer(this.beu.transform).material.shader = Shader.Find(shaderName);
        }
    }

    /// <summary>
    /// 有SkillRender专有逻辑的队列
    /// </summary>
    private void SetRenderQueue(int queue)
    {
        // 必须要屏蔽相同的重设
        if (WarriorData.K(this.bep) || queue == this.bgy || !QualityManager.ActorRenderQueue)
        {
            return;
        }
        // bgy caches the last applied queue so repeats are skipped. Units that pass WarriorData.K,
        // or any unit when QualityManager.ActorRenderQueue is off, are never changed.
        this.bgy = queue;
        if (bfg != null)
        {
            Unity45Updater.GetRenderer(bfg).material.renderQueue = queue;
        }
        else
        {
            Unity45Updater.GetRenderer(bfh).material.renderQueue = queue;
            Unity45Updater.GetRenderer(bfi).material.renderQueue = queue;
        }
        if (this.bet != null)
        {
            Unity45Updater.GetRenderer(this.bet.transform).material.renderQueue = queue;
        }
        if (this.beu != null)
        {
            Unity45Updater.GetRenderer(this.beu.transform).material.renderQueue = queue;
        }
    }

    private void RaiseRenderQueue()
    {
        // 4000 is Unity's Overlay queue and 2000 its Geometry queue, the value ResetRenderQueue
        // returns to.
        this.SetRenderQueue(4000);
    }

    private void ResetRenderQueue()
    {
        this.SetRenderQueue(2000);
    }
}
