/*
 * Always-attack formation screen. AlwaysAttackWuJiangEx adds death and blood values to the shared
 * hero data, and the manager plugs always-attack parts into the base formation manager. InitOther
 * attaches the hero list and five slot components to container objects and numbers the slots
 * before the base setup runs. DoInitShow stores the fight callback and the return level, fetches
 * the formation from the server, and caches the list item prefab; only then does it load values.
 * The fight button sends the formation heroes and the level back through the stored callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// isDead, totalBlood and currentBlood drive the health bars, the skip-on-select rule and the list
/// sort below.
/// </summary>
public sealed class AlwaysAttackWuJiangEx:FormationWuJiangEx
{
    public bool isDead;
    public int totalBlood;
    public int currentBlood;
    public AlwaysAttackWuJiangEx()
        : base()
    {
    }
}

public sealed class alwaysAttackformationUIManager : FormationBaseUIManager<AlwaysAttackWuJiangEx>
{
    public AlwaysAttackFormationWuJiangList list;
    public List<AlwaysAttackFormationWuJiang> formationWuJs;


    protected override void InitOther()
    {
        var parContainer = GetComponent<GameObjectContainer>();
        list = parContainer.pars[0].AddComponent<AlwaysAttackFormationWuJiangList>();
        formationWuJs = new List<AlwaysAttackFormationWuJiang>()
        {
            parContainer.pars[1].AddComponent<AlwaysAttackFormationWuJiang>()
            ,parContainer.pars[2].AddComponent<AlwaysAttackFormationWuJiang>()
            ,parContainer.pars[3].AddComponent<AlwaysAttackFormationWuJiang>()
            ,parContainer.pars[4].AddComponent<AlwaysAttackFormationWuJiang>()
            ,parContainer.pars[5].AddComponent<AlwaysAttackFormationWuJiang>()
        };
        // Slot positions 0 to 4 follow container objects pars[1] to pars[5].
        for (int i = 0; i < formationWuJs.Count; i++)
        {
            formationWuJs[i].formationPos = i;
        }
        // Runs after the list and slots are created and numbered.
        base.InitOther();
    }

    protected override string groupName { get { return "ChangeAlwaysAttackWuJiang"; } }
    
    protected override void LoadTemplateValues()
    {
        if (formationWuJiangs == null)
            formationWuJiangs = new List<FormationBaseWuJiang<AlwaysAttackWuJiangEx>>();
        // Cleared before refilling, so calling this again still leaves exactly the five slots.
        formationWuJiangs.Clear();
        for (int i = 0; i < formationWuJs.Count; i++)
        {
            formationWuJiangs.Add(formationWuJs[i]);
        }
        wuJiangList = list;
    }

    protected override bool isSkipSelect(FormationWuJiangExt<AlwaysAttackWuJiangEx> wuJiang)
    {
        // Locked placeholders and dead heroes can't be picked.
        return wuJiang.isLock || wuJiang.wuJiangEx.isDead;
    }

    protected override void SortWuJiangList(List<FormationWuJiangExt<AlwaysAttackWuJiangEx>> wuJiangs)
    {
        // Groups entries in this order: usable (not locked, not dead), then locked but alive, then
        // dead and unlocked, then dead and locked. Example: a dead, unlocked entry against a
        // usable one returns 1 from the check at the fourth test, so the usable entry goes first.
        // Pairs in the same group give 0.
        Func<FormationWuJiangExt<AlwaysAttackWuJiangEx>, FormationWuJiangExt<AlwaysAttackWuJiangEx>, int> sortLock =
            (x, y) =>
            {
                if (!x.isLock
                    && !x.wuJiangEx.isDead
                    && (y.isLock || y.wuJiangEx.isDead)) return -1;

                if (x.isLock
                    && !x.wuJiangEx.isDead
                    && y.wuJiangEx.isDead)
                {
                    return -1;
                }

                if (!x.isLock
                     && x.wuJiangEx.isDead
                     && y.isLock
                     && y.wuJiangEx.isDead)
                {
                    return -1;
                }

                if (!y.isLock
                    && !y.wuJiangEx.isDead
                    && (x.isLock || x.wuJiangEx.isDead)) return 1;

                if (y.isLock
                    && !y.wuJiangEx.isDead
                    && x.wuJiangEx.isDead)
                {
                    return 1;
                }

                if (!y.isLock
                     && y.wuJiangEx.isDead
                     && x.isLock
                     && x.wuJiangEx.isDead)
                {
                    return 1;
                }

                return 0;
            };
        Func<FormationWuJiangExt<AlwaysAttackWuJiangEx>, FormationWuJiangExt<AlwaysAttackWuJiangEx>, int> sortFight =
            (x, y) =>
            {
                // y is compared with x, so a higher Fight sorts first.
                return y.wuJiangEx.wuJiang.Fight.CompareTo(x.wuJiangEx.wuJiang.Fight);
            };

        // sortLock comes first; sortFight, given second, orders pairs by descending Fight.
        wuJiangs.Sort(Sort<FormationWuJiangExt<AlwaysAttackWuJiangEx>>.By(sortLock, sortFight));
    }
    protected override void DoInitShow(object[] pars, Action onFinished)
    {
        // pars[0] must be the fight callback and pars[1] a boxed int level; a wrong type throws on
        // the cast.
        onFight = (Action<object[]>)pars[0];
        backLevel = (int)pars[1];
        // A level of 0 or less becomes 1; for example, -2 gives 1.
        if (backLevel <= 0) backLevel = 1;
        SingletonBehaviour<HttpWrapper>.instance.AlwaysAttackFormation((resp) =>
        {
            formationInfo = resp;

            var cacheBundles = new List<string>();
            cacheBundles.Add("ui_item_alwaysattackformationwujiang");
            var cache = cacheBundles.ToArray();
            // LoadValue and onFinished wait until the cached bundle is ready. The bundle name
            // matches the list's PrefabName, so its items can be built.
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
            {
                LoadValue(resp);
                onFinished();
            }, cache);
        }, null);
    }
    protected override void DoFightClick()
    {
        // The callback fires only if the formation has at least one hero by the base check. The
        // payload is the formation heroes followed by backLevel.
        if (CheckHasFormationWujiang())
        {
            if (onFight != null)
            {
                onFight(new object[] { formationInfo.formationWuJiangs, backLevel });
            }
        }
    }
}
