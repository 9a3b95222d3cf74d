/*
 * Supports a Skill nested in Soldier with ground hints, staged hit parameters and timed effects.
 * The ScopeHint subclasses pick a prefab from ObjectCache. On each RefreshHint they either place
 * it and re-pivot a 2D shape before OnHint, or highlight riders and attach markers to them.
 * SpecParamManager keeps one SpecParam for an ordinary skill or ten for a state skill; values are
 * written by zero-based stage and read back through the Skill's state minus one. The coroutines
 * delay an action while counting pending work, fly a missile effect by paramType until it hits or
 * times out, freeze Time.timeScale, and play the skill sound between two UseSkillSilence
 * broadcasts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using LocalUtils;
using AdditionalMath = LocalUtils.AdditionalMath;

public sealed partial class Soldier : AnimationBehaviour
{
    /// <summary>
    /// 技能
    /// </summary>
    public sealed partial class Skill : ISkill
    {
        /// <summary>
        /// param, master and soldier are read-only aliases; master and soldier return the same
        /// backing member, so either name reaches the same Soldier.
        /// </summary>
        private SkillData param => biu;
        private Soldier master => biv;
        private Soldier soldier => biv;
        /// <summary>
        /// state is read by SpecParamManager's getters, which turn it into a stage index by
        /// subtracting one.
        /// </summary>
        private int state => bky;
        private FlyBinder flyBinder { get => bkg; set => bkg = value; }
        /// <summary>
        /// pendingCount counts tracked DelayAction coroutines that have started but not yet
        /// finished running their action; untracked calls leave it unchanged.
        /// </summary>
        private int pendingCount;
        /// <summary>
        /// Above zero, curVForceMagnitudeProp makes the VFXMissile loops of types 1, 2, 6 and 7
        /// advance through FlySolver.GrvFlyUpdate instead of straight steps; it is also the
        /// starting value of remainLen.
        /// </summary>
        private float curVForceMagnitudeProp;
        /// <summary>
        /// Number of seconds after launch, measured with Time.time, after which every VFXMissile
        /// flight loop stops even without a hit.
        /// </summary>
        private float overrunLimit = 10f;
        /// <summary>
        /// Name of the effect VFXMissile asks FXManager to play at the launch point.
        /// </summary>
        private string flyFX;
        private string skillSound;
        private Soldier soundTarget;
        private bool onlyTargetAudible;
        private void Error(string msg) => Debug.LogError(msg);
        private bool IsActive() => jfu();
        /// <summary>
        /// HintEnbuff calls ForeachSpecRider with its EachRider callback to collect the Soldiers it
        /// highlights.
        /// </summary>
        private void ForeachSpecRider(Action<Soldier, Skill, int, Soldier> each, bool graded) => A(each, graded);
        /// <summary>
        /// The one-line wrappers here only forward to the named members; VFXMissile calls HitTarget
        /// with zero delay and untracked set to true.
        /// </summary>
        private void HitTarget(int paramType, Soldier target, float delay, bool untracked) => A(paramType, target, delay, untracked);
        private void HitPosition(Vector3 pos, float headY, float bodyY, bool forceShow) => PlayFxOnTargetPos(pos, headY, bodyY, forceShow);
        /// <summary>
        /// SpawnArea and M both forward to ResetTargetScope with the same arguments.
        /// </summary>
        private void SpawnArea(Vector2 pos, Vector2 dir) => ResetTargetScope(pos, dir);
        private void HitGround(Vector3 pos) => CastAssistFx(pos);
        private void M(Vector2 pos, Vector2 dir) => ResetTargetScope(pos, dir);
        /// <summary>
        /// Sets Time.timeScale to 0, which also stalls anything waiting on scaled time, such as the
        /// loops in DelayAction and VFXSound.
        /// </summary>
        private void StopWorld(float delay) { Time.timeScale = 0f; }

        private sealed partial class HintParamBox : ScopeHint
        {
            public HintParamBox(Skill skill) : base(skill)
            {
                // Non-box skills only log an error and return, so this constructor creates no
                // prefab or shape for them.
                if (!skill.param.isParamBox)
                {
                    skill.Error("HintParamBox can only support ParamBox type  rather than " + skill.param.paramType);
                    return;
                }

                // Only types 1 to 6 are handled; any other type falls through without creating a
                // hint object or shape.
                switch (skill.param.paramBox.type)
                {
                    case 1:
                        {
                            // Type 1 reads param[0] as the circle radius.
                            Circle(skill.param.paramBox.param[0]);
                            break;
                        }
                    case 2:
                        {
                            // Type 2 reads param[0] as an angle and param[2] as the radius;
                            // param[1] is not read here. The angle must be exactly 90 or 180
                            // because this is float equality, so for example 90.5 logs an error
                            // and builds nothing.
                            float angle = skill.param.paramBox.param[0];
                            if (angle == 90f)
                            {
                                ThreePart(skill.param.paramBox.param[2]);
                            }
                            else if (angle == 180f)
                            {
                                HalfCircle(skill.param.paramBox.param[2]);
                            }
                            else
                            {
                                skill.Error("Unsupported degree " + angle + " for hint");
                            }
                            break;
                        }
                    case 3:
                    case 4:
                        {
                            // Types 3 and 4 pass param[1] as width and param[0] as length.
                            // paramType 5 selects the Rectangle builder and every other paramType
                            // the HorizontalRectangle one; both build the same Rectangle2D and
                            // differ only in prefab.
                            if (skill.param.paramType == 5)
                            {
                                Rectangle(skill.param.paramBox.param[1], skill.param.paramBox.param[0]);
                            }
                            else
                            {
                                HorizontalRectangle(skill.param.paramBox.param[1], skill.param.paramBox.param[0]);
                            }
                            break;
                        }
                    case 5:
                        {
                            // Types 5 and 6 take the radius from param[0], unlike type 2, which
                            // reads it from param[2].
                            HalfCircle(skill.param.paramBox.param[0]);
                            break;
                        }
                    case 6:
                        {
                            ThreePart(skill.param.paramBox.param[0]);
                            break;
                        }
                }
            }

            /// <summary>
            /// The prefab is scaled by the diameter on X and Z, so radius 3 gives scale (6, 1, 6),
            /// while the Sector2D is built with 180 and the radius itself.
            /// </summary>
            private void HalfCircle(float radius)
            {
                hintObj = SingletonBehaviour<ObjectCache>.instance.CreateObject("sh_banyuan", false) as GameObject;
                float scale = radius * 2;
                hintObj.transform.SetScale(scale, 1, scale);
                blu = new AdditionalMath.Sector2D(180, 0, radius);
            }

            /// <summary>
            /// Unlike HalfCircle and Circle, the prefab is scaled by the radius rather than twice
            /// it, so radius 3 gives (3, 1, 3).
            /// </summary>
            private void ThreePart(float radius)
            {
                hintObj = SingletonBehaviour<ObjectCache>.instance.CreateObject("sh_sanxing90", false) as GameObject;
                hintObj.transform.SetScale(radius, 1, radius);
                blu = new AdditionalMath.Sector2D(90, 0, radius);
            }

            /// <summary>
            /// Width goes to X scale and length to Z scale, but Rectangle2D takes length first and
            /// width second, so the argument order flips between the two calls.
            /// </summary>
            private void Rectangle(float width, float length)
            {
                hintObj = SingletonBehaviour<ObjectCache>.instance.CreateObject("sh_zhixian", false) as GameObject;
                hintObj.transform.SetScale(width, 1, length);
                blu = new AdditionalMath.Rectangle2D(length, width);
            }

            /// <summary>
            /// Same scaling and shape as Rectangle; only the prefab differs.
            /// </summary>
            private void HorizontalRectangle(float width, float length)
            {
                hintObj = SingletonBehaviour<ObjectCache>.instance.CreateObject("sh_juxing", false) as GameObject;
                hintObj.transform.SetScale(width, 1, length);
                blu = new AdditionalMath.Rectangle2D(length, width);
            }

            /// <summary>
            /// Scaled by the diameter as in HalfCircle; Circle2D takes only the radius.
            /// </summary>
            private void Circle(float radius)
            {
                hintObj = SingletonBehaviour<ObjectCache>.instance.CreateObject("sh_yuan", false) as GameObject;
                float scale = radius * 2;
                hintObj.transform.SetScale(scale, 1, scale);
                blu = new AdditionalMath.Circle2D(radius);
            }

            /// <summary>
            /// Skills with paramType 6 or needTargetPos put the hint at the pointer position pos;
            /// all others place it at the owner's current position and facing. Both branches lift
            /// the object to y 0.1 and call SetPivot before OnHint, so the shape must have been
            /// built in the constructor before the first refresh.
            /// </summary>
            public override void RefreshHint(Soldier sdier, Vector2 pos)
            {
                if (belong.param.paramType == 6 || belong.param.needTargetPos)
                {
                    hintObj.transform.position = new Vector3(pos.x, 0.1f, pos.y);

                    // A negative y in the side vector from LevelBehaviour turns the hint 180
                    // degrees around Y; otherwise it keeps identity rotation. The same side vector
                    // is the direction given to SetPivot.
                    if (LevelBehaviour.instance.GetSide(belong.master.uid).y < 0f)
                    {
                        hintObj.transform.rotation = Quaternion.Euler(0, 180, 0);
                    }
                    else
                    {
                        hintObj.transform.rotation = Quaternion.identity;
                    }
                    Utils.SetActive(hintObj, true);

                    blu.SetPivot(pos, LevelBehaviour.instance.GetSide(belong.soldier.uid));
                }
                else
                {
                    // pos is not used in this branch; the hint follows the owner's transform
                    // instead.
                    Soldier owner = belong.soldier;
                    Transform ot = owner.transform;
                    hintObj.transform.rotation = ot.rotation;
                    Vector3 ownerPos = ot.position;
                    hintObj.transform.position = new Vector3(ownerPos.x, 0.1f, ownerPos.z);
                    Utils.SetActive(hintObj, true);

                    // The direction is the owner's rotation applied to Vector3.forward and reduced
                    // to 2D by ToVec2, so the shape points the way the owner faces.
                    blu.SetPivot(owner.pivot, (ot.rotation * Vector3.forward).ToVec2());
                }

                OnHint(blu);
            }
        }

        //付加技能的范围判断
        private sealed class HintEnbuff : ScopeHint
        {
            /// <summary>
            /// aimHints holds the markers currently shown and enbuffedRiders the Soldiers collected
            /// on the last refresh; both start empty and are rebuilt on every RefreshHint.
            /// </summary>
            List<GameObject> aimHints;
            List<Soldier> enbuffedRiders;

            public HintEnbuff(Skill skill) : base(skill)
            {
                aimHints = new List<GameObject>(8);
                enbuffedRiders = new List<Soldier>();
            }

            /// <summary>
            /// Only the last argument is kept, and no duplicate check is made, so a Soldier passed
            /// twice gets two highlights and two markers.
            /// </summary>
            private void EachRider(Soldier selectedSoldier, Skill skill, int roundCount, Soldier recvier)
            {
                enbuffedRiders.Add(recvier);
            }

            public override void RefreshHint(Soldier sdier, Vector2 pos)
            {
                //如果辅助技能A影响的是B的某一类技能，选择了A的施加者，需要显示出B的作用范围。比如方天极戟破阵，应显示出华云飞的战戟乱击的施放范围
                if (aimHints.Count > 0)
                {
                    // Markers from the previous refresh go back to the ObjectCache first, so
                    // repeated refreshes do not pile up markers.
                    for (int i = 0; i < aimHints.Count; i++)
                    {
                        SingletonBehaviour<ObjectCache>.instance.Recycle(aimHints[i]);
                    }
                    aimHints.Clear();
                }
                if (enbuffedRiders.Count > 0)
                {
                    enbuffedRiders.Clear();
                }

                // graded is passed as false; the loop below handles whatever EachRider has added
                // to enbuffedRiders.
                belong.ForeachSpecRider(EachRider, false);
                for (int i = 0; i < enbuffedRiders.Count; i++)
                {
                    LevelBehaviour.instance.highlight.DoHighlight(enbuffedRiders[i], LevelBehaviour.Highlight.Type.B);
                    // Each marker is reset to the origin and then bound to the rider's anchor
                    // through MakeRelation.
                    GameObject aimHintObj = SingletonBehaviour<ObjectCache>.instance.CreateObject("sh_aim", true) as GameObject;
                    aimHintObj.transform.position = Vector3.zero;
                    aimHintObj.transform.MakeRelation(enbuffedRiders[i].anchor, true);
                    aimHints.Add(aimHintObj);
                }
            }

            /// <summary>
            /// After the base cleanup the markers are recycled. enbuffedRiders is not cleared here;
            /// it is only emptied at the start of the next RefreshHint.
            /// </summary>
            public override void OutHint()
            {
                base.OutHint();

                for (int i = 0; i < aimHints.Count; i++)
                {
                    SingletonBehaviour<ObjectCache>.instance.Recycle(aimHints[i]);
                }
                aimHints.Clear();
            }
        }

        private sealed class HintWeaponBox : ScopeHint
        {
            public HintWeaponBox(Skill skill) : base(skill)
            {
            }

            /// <summary>
            /// The body is empty, so this hint never places an object or calls OnHint.
            /// </summary>
            public override void RefreshHint(Soldier sdier, Vector2 pos)
            {

            }
        }

        /// <summary>
        /// Hit settings for one stage of a skill. A fresh instance starts with invalidDelta 0.3,
        /// rageAdd 1, duration 2 and zeros elsewhere. summonParam stays null until NewSummon fills
        /// it.
        /// </summary>
        private sealed class SpecParam
        {
            /// <summary>
            /// 击飞类型
            /// </summary>
            public HitReactionType hitReaction;
            public float hitTime;
            /// <summary>
            /// 效果持续时间
            /// </summary>
            public int effectTime;
            /// <summary>
            /// 停顿效果的时间
            /// </summary>
            public float invalidDelta = 0.3f;
            public float rageAdd = 1;
            public float duration = 2;

            public float damageInc = 0;
            public float extraParam;
            public SummonParam summonParam = null;
            /// <summary>
            /// 眩晕时长
            /// </summary>
            public float stunTime = 0;

            /// <summary>
            /// 破防类型
            /// </summary>
            public ToughIncType toughIncType;

            /// <summary>
            /// G and bma are read-only aliases of stunTime and toughIncType.
            /// </summary>
            public float G => stunTime;
            public ToughIncType bma => toughIncType;
        }

        /// <summary>
        /// Holds either one SpecParam for an ordinary skill or ten for a state skill, decided once
        /// in the constructor; afterwards exactly one of normalParam and stateParams is non-null.
        /// Setters take a zero-based stage, with a negative stage meaning the ordinary entry, while
        /// getters read by the skill's current state.
        /// </summary>
        private sealed class SpecParamManager
        {
            private const int stateNum = 10;
            private Skill attachedSkill;

            private List<SpecParam> stateParams;
            private SpecParam normalParam;

            public SpecParamManager(Skill skill)
            {
                attachedSkill = skill;
                // isState is read only here, so a later change to it does not switch the storage.
                if (skill.param.isState)
                {
                    stateParams = new List<SpecParam>(stateNum);
                    for (int i = 0; i < stateNum; i++)
                    {
                        stateParams.Add(new SpecParam());
                    }
                }
                else
                {
                    normalParam = new SpecParam();
                }
            }

            /// <summary>
            /// Returns false and logs in three cases: a non-negative stage with no stage storage, a
            /// stage of 10 or more, or a negative stage with no ordinary entry. For example, stage
            /// 12 on a state skill fails and stage -1 on an ordinary skill passes.
            /// </summary>
            private bool CheckStateParam(int state)
            {
                if (state >= 0)
                {
                    if (stateParams != null)
                    {
                        if (state >= stateNum || state < 0)
                        {
                            Debug.LogError("invalid Stage " + state);
                            return false;
                        }
                    }
                    else
                    {
                        Debug.LogError("stateParam == null");
                        return false;
                    }
                }
                else if (normalParam == null)
                {
                    Debug.LogError("normaParam == null");
                    return false;
                }
                return true;
            }

            /// <summary>
            /// The first four setters validate through CheckStateParam and drop the value on
            /// failure; stage 2 writes stateParams[2] and any negative stage writes normalParam.
            /// </summary>
            public void NewHitReactionType(HitReactionType hr, int stage)
            {
                if (!CheckStateParam(stage))
                {
                    return;
                }
                if (stage >= 0)
                {
                    stateParams[stage].hitReaction = hr;
                    return;
                }
                normalParam.hitReaction = hr;
            }

            public void NewHitTime(float hitTime, int stage)
            {
                if (!CheckStateParam(stage))
                {
                    return;
                }
                if (stage >= 0)
                {
                    stateParams[stage].hitTime = hitTime;
                    return;
                }
                normalParam.hitTime = hitTime;
            }

            public void NewDuration(float duration, int stage)
            {
                if (!CheckStateParam(stage))
                {
                    return;
                }
                if (stage >= 0)
                {
                    stateParams[stage].duration = duration;
                    return;
                }
                normalParam.duration = duration;
            }

            public void NewInvalidDelta(float invalidDelta, int stage)
            {
                if (!CheckStateParam(stage))
                {
                    return;
                }
                if (stage >= 0)
                {
                    stateParams[stage].invalidDelta = invalidDelta;
                    return;
                }
                normalParam.invalidDelta = invalidDelta;
            }

            /// <summary>
            /// NewRage and the setters after it call no CheckStateParam, so the caller must pass a
            /// stage that matches the storage: 0 to 9 for a state skill, negative otherwise.
            /// </summary>
            public void NewRage(float rage, int stage)
            {
                if (stage >= 0)
                {
                    stateParams[stage].rageAdd = rage;
                }
                else
                {
                    normalParam.rageAdd = rage;
                }
            }

            public void NewEffectTime(int t, int stage)
            {
                if (stage >= 0)
                {
                    stateParams[stage].effectTime = t;
                }
                else
                {
                    normalParam.effectTime = t;
                }
            }

            public void NewDamageInc(float incRatio, int stage)
            {
                if (stage >= 0)
                {
                    stateParams[stage].damageInc = incRatio;
                }
                else
                {
                    normalParam.damageInc = incRatio;
                }
            }

            public void NewExtraParam(float value, int stage)
            {
                if (stage >= 0)
                {
                    stateParams[stage].extraParam = value;
                }
                else
                {
                    normalParam.extraParam = value;
                }
            }

            public void NewStunTime(float time, int stage)
            {
                // Same stage choice as the setters above, written as a conditional expression.
                SpecParam param = stage < 0 ? normalParam : stateParams[stage];
                param.stunTime = time;
            }

            public void NewToughIncType(int type, int stage)
            {
                SpecParam param = stage < 0 ? normalParam : stateParams[stage];
                param.toughIncType = (ToughIncType)type;
            }

            public void NewSummon(float r, float w, int stage)
            {
                if (stage >= 0)
                {
                    // The SummonParam is created on first use for that stage and reused
                    // afterwards, so later calls overwrite rate and waves in place.
                    if (stateParams[stage].summonParam == null)
                    {
                        stateParams[stage].summonParam = new SummonParam();
                    }
                    stateParams[stage].summonParam.rate = r;
                    stateParams[stage].summonParam.waves = w;
                }
                else
                {
                    if (normalParam.summonParam == null)
                    {
                        normalParam.summonParam = new SummonParam();
                    }
                    normalParam.summonParam.rate = r;
                    normalParam.summonParam.waves = w;
                }
            }

            /// <summary>
            /// The single-letter overloads forward to the named setters and are told apart by
            /// argument type. A with an int sets effectTime while A with a float sets hitTime; B
            /// with an int sets toughIncType while B with a float sets duration.
            /// </summary>
            public void A(HitReactionType hr, int stage) => NewHitReactionType(hr, stage);
            public void A(float v, int stage) => NewHitTime(v, stage);
            public void B(float v, int stage) => NewDuration(v, stage);
            public void C(float v, int stage) => NewInvalidDelta(v, stage);
            public void D(float v, int stage) => NewRage(v, stage);
            public void A(int v, int stage) => NewEffectTime(v, stage);
            public void E(float v, int stage) => NewDamageInc(v, stage);
            public void F(float v, int stage) => NewExtraParam(v, stage);
            public void G(float v, int stage) => NewStunTime(v, stage);
            public void B(int v, int stage) => NewToughIncType(v, stage);
            public void A(float r, float w, int stage) => NewSummon(r, w, stage);

            /// <summary>
            /// Getters return the ordinary entry when it exists; otherwise they use state minus one
            /// as the stage, so state 3 reads stateParams[2]. Out-of-range results fall back to
            /// stage 0: state 0 gives -1 and state 11 gives 10, and both read stateParams[0].
            /// </summary>
            public HitReactionType hitReaction
            {
                get
                {
                    if (normalParam != null)
                    {
                        return normalParam.hitReaction;
                    }
                    int s = attachedSkill.state - 1;
                    if (s < 0 || s > stateNum - 1)     //可能为-2
                    {
                        s = 0;
                    }
                    return stateParams[s].hitReaction;
                }
            }

            public float hitTime
            {
                get
                {
                    if (normalParam != null)
                    {
                        return normalParam.hitTime;
                    }
                    int s = attachedSkill.state - 1;
                    if (s < 0 || s > stateNum - 1)     //可能为-2
                    {
                        s = 0;
                    }
                    return stateParams[s].hitTime;
                }
            }

            public float duration
            {
                get
                {
                    if (normalParam != null)
                    {
                        return normalParam.duration;
                    }
                    int s = attachedSkill.state - 1;
                    if (s < 0 || s > stateNum - 1)     //可能为-2
                    {
                        s = 0;
                    }
                    return stateParams[s].duration;
                }
            }

            public float invalidDelta
            {
                get
                {
                    if (normalParam != null)
                    {
                        return normalParam.invalidDelta;
                    }
                    int s = attachedSkill.state - 1;
                    if (s < 0 || s > stateNum - 1)     //可能为-2
                    {
                        s = 0;
                    }
                    return stateParams[s].invalidDelta;
                }
            }

            public float rageAdd
            {
                get
                {
                    if (normalParam != null)
                    {
                        return normalParam.rageAdd;
                    }
                    int s = attachedSkill.state - 1;
                    if (s < 0 || s > stateNum - 1)     //可能为-2
                    {
                        s = 0;
                    }
                    return stateParams[s].rageAdd;
                }
            }

            public int effectTime
            {
                get
                {
                    if (normalParam != null)
                    {
                        return normalParam.effectTime;
                    }
                    int s = attachedSkill.state - 1;
                    if (s < 0 || s > stateNum - 1)     //可能为-2
                    {
                        s = 0;
                    }
                    return stateParams[s].effectTime;
                }
            }

            public float damageInc
            {
                get
                {
                    if (normalParam != null)
                    {
                        return normalParam.damageInc;
                    }
                    int s = attachedSkill.state - 1;
                    if (s < 0 || s > stateNum - 1)     //可能为-2
                    {
                        s = 0;
                    }
                    return stateParams[s].damageInc;
                }
            }

            public float extraParam
            {
                get
                {
                    if (normalParam != null)
                    {
                        return normalParam.extraParam;
                    }
                    int s = attachedSkill.state - 1;
                    if (s < 0 || s > stateNum - 1)     //可能为-2
                    {
                        s = 0;
                    }
                    return stateParams[s].extraParam;
                }
            }

            /// <summary>
            /// Unlike the value getters, specParam returns null instead of falling back to stage 0
            /// when state minus one is outside 0 to 9, so callers must handle null.
            /// </summary>
            public SpecParam specParam
            {
                get
                {
                    if (normalParam != null)
                    {
                        return normalParam;
                    }
                    int s = attachedSkill.state - 1;
                    if (s < 0 || s > stateNum - 1)     //可能为-2
                    {
                        return null;
                    }
                    return stateParams[s];
                }
            }

            /// <summary>
            /// Besides the out-of-range case, this also yields null for a valid stage whose
            /// NewSummon was never called.
            /// </summary>
            public SummonParam summonParam
            {
                get
                {
                    if (normalParam != null)
                    {
                        return normalParam.summonParam;
                    }
                    int s = attachedSkill.state - 1;
                    if (s < 0 || s > stateNum - 1)     //可能为-2
                    {
                        return null;
                    }
                    return stateParams[s].summonParam;
                }
            }
        }

        private sealed class SummonParam
        {
            /// <summary>
            /// 召唤率，百分数。显示减1给出实际的召唤波数，即实际为0时，召唤一波，10时召唤2波
            /// </summary>
            public float rate;
            /// <summary>
            /// 召唤波数
            /// </summary>
            public float waves;

            /// <summary>
            /// B is a read-only alias of waves.
            /// </summary>
            public float B => waves;
        }

        /// <summary>
        /// Waits delay seconds of scaled time, then runs action. Unless ignoreActive is set, each
        /// waiting frame checks IsActive, and the coroutine ends without running action once the
        /// skill is inactive. A delay of 0 or less skips the wait and runs action on the first
        /// step.
        /// </summary>
        internal IEnumerator DelayAction(bool untracked, float delay, bool ignoreActive, Action action)
        {
            // Tracked calls raise pendingCount before waiting and lower it only after action
            // returns.
            if (!untracked)
            {
                pendingCount++;
            }

            // Yields once per frame and adds Time.deltaTime, so a 0.5 second delay at a steady
            // 0.02 s frame takes about 25 frames; with Time.timeScale at 0 the time never grows.
            for (float t = 0; t < delay; t += Time.deltaTime)
            {
                if (!ignoreActive && !IsActive())
                {
                    yield break;
                }
                yield return null;
            }

            action();
            if (!untracked)
            {
                pendingCount--;
            }
        }

        /// <summary>
        /// Launches one missile effect from master.launchPoint and moves it each frame according to
        /// paramType. It stops when the missile reaches its target, its object is gone, or
        /// overrunLimit seconds pass. Types 1 and 8 hit a live targetSoldier or fall back to a
        /// position hit, types 2 and 6 hit at effectedTargetPos, and type 7 only moves.
        /// </summary>
        internal IEnumerator VFXMissile(float delay, Vector2 effectedTargetPos, int roundCount, Soldier targetSoldier, float curMoveSpeed)
        {
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            // The while acts as a one-time IsActive check after the delay, since its body always
            // ends with yield break.
            while (IsActive())
            {
                // traveling is captured by the PlayFX callback below; it turns false after the
                // flight loop, which makes that callback return true.
                bool traveling = true;

                float runTime = Time.time;
                //用初速度方向作为飞行器的方向
                Vector3 vel = master.launchPoint.position;
                Vector3 dir;
                // With lockType 1 the direction is the owner mover's current 2D direction.
                // Otherwise it is the normalized XZ line from the launch point to
                // effectedTargetPos, with height dropped.
                if (param.lockType == 1)
                {
                    //锁定后的飞行技能，指向锁定的对象
                    Utils.Assert(param.paramType == 7, "only fly box can be lock-free.");
                    dir = new Vector3(master.mover.direction.x, 0, master.mover.direction.y);
                }
                else
                {
                    dir = new Vector3(effectedTargetPos.x - vel.x, 0, effectedTargetPos.y - vel.z).normalized;
                }
                float ft;
                float remainLen;
                //计算飞行时间与重力加速度的关系，目前以z=12为基础，8=8/12，16-16/12
                if (curVForceMagnitudeProp > 0 && param.lockType != 1)
                {
                    AdditionalMath.FlySolver.GrvFlyInit(vel, effectedTargetPos.ToVec3(), param.flyGravity, curVForceMagnitudeProp, out ft);
                    remainLen = curVForceMagnitudeProp;
                }
                else
                {
                    ft = 0;     //目前只有王合直线飞行时会用到
                    remainLen = curVForceMagnitudeProp;
                }

                // The first callback binds a FlyBinder to type-7 effects, recording owner, skill
                // and roundCount, and turns every effect to face dir. The second returns true once
                // traveling is false, or for type 7 once flyBinder is null or disabled.
                GameObject skillObj = SingletonBehaviour<FXManager>.instance.PlayFX(flyFX, master.launchPoint.position, (skillFX, ps) =>
                {
                    if (param.paramType == 7)
                    {
                        flyBinder = FlyBinder.Decorate(skillFX);
                        flyBinder.SetOwner(master);
                        flyBinder.IsEnabled = true;
                        flyBinder.skill = this;
                        flyBinder.round = roundCount;        //技能开始时的回合数
                    }
                    
                    skillFX.transform.rotation = Quaternion.LookRotation(dir);   //让飞行物对着飞行方向

                }, () =>
                {
                    if (!traveling)
                    {
                        return true;
                    }
                    if (param.paramType == 7)
                    {
                        return flyBinder == null || !flyBinder.enabled;
                    }
                    return false;
                }, null, false);
                // For one level id, and a master whose object name contains the given text, the
                // battle camera tracks this missile with 1.6 as the extra argument.
                if (LevelBehaviour.instance.levelID == 4 && ((UnityEngine.Object)master).name.Contains("sunjian"))
                {
                    SingletonBehaviour<BattleCamera>.instance.Track(skillObj, 1.6f);
                }

                //缓存目标的高度
                float tY;
                float beyondHeadY;
                float heartY;

                Vector2 tLastDir;
                Vector3 tLastPos;
                bool tGestTarget;
                // Heights are cached once at launch, relative to the target's root: head and body
                // offsets, or 1.4 and 1.8 when a part is missing or there is no target. They are
                // used for position hits after the target dies.
                if (targetSoldier != null && targetSoldier.transform != null)
                {
                    tY = targetSoldier.transform.position.y;
                    beyondHeadY = targetSoldier.head == null ? 1.4f : targetSoldier.head.transform.position.y - tY;
                    heartY = targetSoldier.body == null ? 1.8f : targetSoldier.body.transform.position.y - tY;

                    tLastDir = targetSoldier.pivot;
                    tLastPos = targetSoldier.transform.position;

                    //technically, we should get the target god from true target soldier. but now, i judge it from the effected target soldier
                    tGestTarget = targetSoldier.god;
                }
                else
                {
                    beyondHeadY = 1.4f;
                    heartY = 1.8f;

                    tLastDir = Vector2.zero;
                    tLastPos = Vector3.zero;
                    tGestTarget = false;
                }

                switch (param.paramType)
                {
                    case 1:
                        {
                            // Type 1 measures progress along the launch direction: dot is how far
                            // the target's latest pivot lies ahead of the missile on lastVec. The
                            // hit fires when that is less than one frame's step, including when
                            // the target is already behind. For example, speed 20 and a 0.02 s
                            // frame give moveOff 0.4, so a target 0.3 ahead is hit this frame.
                            Vector2 lastVec = dir.ToVec2();
                            //先走过目标点
                            while (skillObj != null && traveling && Time.time - runTime <= overrunLimit)
                            {
                                Vector3 curp = skillObj.transform.position;
                                Vector2 curpv2 = curp.ToVec2();

                                // While the target lives its pivot is refreshed; after death the
                                // last seen pivot stays as the aim point.
                                if (IsAlive(targetSoldier))
                                {
                                    tLastDir = targetSoldier.pivot;
                                }

                                float moveOff = curMoveSpeed * Time.deltaTime;

                                float dot = Vector2.Dot(tLastDir - curpv2, lastVec);
                                if (dot < moveOff)
                                {
                                    if (IsAlive(targetSoldier))
                                    {
                                        HitTarget(param.paramType, targetSoldier, 0f, true);
                                    }
                                    else
                                    {
                                        // A dead or missing target turns the hit into a position
                                        // hit at the last pivot, using the cached head and body
                                        // heights and the target's god flag.
                                        HitPosition(tLastDir.ToVec3(), beyondHeadY, heartY, tGestTarget);
                                    }
                                    break;
                                }
                                // The missile advances only after the hit test: along an arc
                                // through GrvFlyUpdate when curVForceMagnitudeProp is above zero,
                                // otherwise by moveOff in a straight line.
                                if (curVForceMagnitudeProp > 0)
                                {
                                    AdditionalMath.FlySolver.GrvFlyUpdate(ft, param.flyGravity, dir, ref remainLen, skillObj.transform);
                                }
                                else
                                {
                                    skillObj.transform.position = curp + (dir * moveOff);
                                }
                                yield return null;
                            }
                        }
                        break;
                    case 7:
                        {
                            // This loop has no hit test; it only moves the effect until the object
                            // is gone, traveling ends, or overrunLimit passes.
                            while (skillObj != null && traveling && Time.time - runTime <= overrunLimit)
                            {
                                if (curVForceMagnitudeProp > 0)
                                {
                                    AdditionalMath.FlySolver.GrvFlyUpdate(ft, param.flyGravity, dir, ref remainLen, skillObj.transform);
                                }
                                else
                                {
                                    skillObj.transform.position += dir * curMoveSpeed * Time.deltaTime;
                                }
                                yield return null;
                            }
                        }
                        break;
                    case 2:
                    case 6:
                        {
                            while (skillObj != null && traveling && Time.time - runTime <= overrunLimit)
                            {
                                Vector3 curp = skillObj.transform.position;
                                Vector2 curpv2 = new Vector2(curp.x, curp.z);
                                float moveOff = curMoveSpeed * Time.deltaTime;
                                // Compares the squared XZ distance with the squared step to avoid
                                // a square root: with moveOff 0.4 the hit fires once the squared
                                // distance to effectedTargetPos drops below 0.16.
                                float dis = (effectedTargetPos - curpv2).sqrMagnitude;
                                if (dis < moveOff * moveOff)
                                {
                                    // Type 6 first spawns its area at the target point, facing the
                                    // missile's current forward direction, and plays the ground
                                    // effect; only then comes the target-less HitTarget call that
                                    // both types make.
                                    if (param.paramType == 6)
                                    {
                                        Vector3 d = skillObj.transform.rotation * Vector3.forward;
                                        SpawnArea(effectedTargetPos, new Vector2(d.x, d.z));
                                        HitGround((Vector3)effectedTargetPos);
                                    }
                                    HitTarget(param.paramType, null, 0f, true);
                                    break;
                                }
                                if (curVForceMagnitudeProp > 0)
                                {
                                    AdditionalMath.FlySolver.GrvFlyUpdate(ft, param.flyGravity, dir, ref remainLen, skillObj.transform);
                                }
                                else
                                {
                                    skillObj.transform.position = curp + (dir * moveOff);
                                }
                                yield return null;
                            }
                        }
                        break;
                    case 8:
                        {
                            while (skillObj != null && traveling && Time.time - runTime <= overrunLimit)
                            {
                                if (IsAlive(targetSoldier))
                                {
                                    // This type homes on the head each frame. It re-aims its
                                    // direction and rotation toward the latest head position, or
                                    // toward the default head height when there is no head.
                                    tLastPos = targetSoldier.head == null ? targetSoldier.transform.position + Vector3.up * beyondHeadY : targetSoldier.head.position;
                                }

                                Vector3 curp = skillObj.transform.position;

                                float moveOff = curMoveSpeed * Time.deltaTime;
                                // Type 8 measures full 3D distance to the aim point and hits once
                                // that is under one frame's step.
                                Vector3 diff = tLastPos - curp;
                                float len = diff.magnitude;
                                if (len < moveOff)
                                {
                                    if (IsAlive(targetSoldier))
                                    {
                                        HitTarget(param.paramType, targetSoldier, 0f, true);
                                    }
                                    else
                                    {
                                        HitPosition(tLastPos, beyondHeadY, heartY, tGestTarget);
                                    }
                                    break;
                                }
                                // This guard can only be reached at near-zero length when moveOff
                                // is itself near zero, for example at time scale 0; it keeps the
                                // division away from zero.
                                if (len > 0.0000000001f)
                                {
                                    diff /= len;
                                }
                                skillObj.transform.position = curp + (diff * moveOff);
                                skillObj.transform.rotation = Quaternion.LookRotation(diff);
                                yield return null;
                            }
                        }
                        break;
                }

                // Marking the flight as over lets the PlayFX stop callback return true for this
                // effect.
                traveling = false;

                yield break;
            }
            yield break;
        }

        /// <summary>
        /// Waits frame by frame while Time.timeScale is exactly 1, then calls StopWorld on the
        /// first frame it differs; if the scale is already not 1 at the first step, it stops at
        /// once.
        /// </summary>
        internal IEnumerator VFXStopWorld(float delay)
        {
            while (Time.timeScale == 1)
            {
                yield return null;
            }
            StopWorld(delay);
        }

        /// <summary>
        /// When sound is enabled, plays skillSound on the master's audio source, resumes the
        /// master's silenceTimer and broadcasts UseSkillSilence with true. It then waits the
        /// returned length and broadcasts again with false. With sound off nothing is played or
        /// broadcast.
        /// </summary>
        internal IEnumerator VFXSound()
        {
            if (SingletonBehaviour<AudioManager>.instance.SoundEnabled)
            {
                float soundLen;
                // When onlyTargetAudible is set, the overload with soundTarget is used.
                if (!onlyTargetAudible)
                {
                    soundLen = master.PlaySoundAndSimulateSilence(master.audioSource, skillSound, 1f, true);
                }
                else
                {
                    soundLen = master.PlaySoundAndSimulateSilence(master.audioSource, skillSound, soundTarget, 1f, true);
                }

                master.silenceTimer.Continue();
                MsgCenterT<int>.instance.Broadcast((int)EventID.UseSkillSilence, new object[] { master, true });

                // The wait uses scaled Time.deltaTime and yields before adding it, so a zero or
                // negative length sends the false message in the same frame, while a frozen time
                // scale keeps the true state indefinitely.
                float t = 0;
                while (t < soundLen)
                {
                    yield return null;
                    t += Time.deltaTime;
                }
                MsgCenterT<int>.instance.Broadcast((int)EventID.UseSkillSilence, new object[] { master, false });
            }
        }
    }
}
