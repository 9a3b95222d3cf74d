/*
 * Declares abstract contracts for battle skills and the colliders that run their skill tests. It
 * also defines a base water component whose rendering mode subclasses may supply.
 */
using LocalUtils;
using UnityEngine;

public abstract class ISkill
{
    public abstract MonoBehaviour GetOwner();
    //角色是否是红队
    public abstract bool IsRed();
    //技能拥有者是否还活着
    public abstract bool IsOwnerAlive();
    //技能拥有者技能回合数递增
    public abstract void IncRound(bool accQi);
    //技能拥有者同名技能回合数递增
    public abstract void IncMultiSkillRound();
    public abstract void PlaySkillBoxEnableSound();
}

public abstract class ISkillCollider : MonoBehaviour
{
    /// <summary>
    /// Each collider holds a settable reference to the skill it tests.
    /// </summary>
    public abstract ISkill skill { get; set; }
    public abstract bool IsIndependent { get; }

    //执行技能判定
    public abstract void StartTest();
    //中断所有此技能;
    public abstract void Halt();
}

/// <summary>
// water base class
/// </summary>
public class IWater : MonoBehaviour
{
    public enum WaterMode { Simple = 0, Reflective = 1, Refractive = 2 };
    /// <summary>
    /// The base setter discards any assigned value, so the mode reads Simple unless a subclass
    /// overrides both accessors.
    /// </summary>
    public virtual WaterMode mode { get { return WaterMode.Simple; } set { } }

}
