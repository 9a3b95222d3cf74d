/*
 * Formation screen for TongTian, built on FormationBaseUIManager with TongTianWuJiangEx entries.
 * InitOther attaches a wuJiang list to container slot 0 and five formation slots to slots 1 to 5,
 * and LoadTemplateValues then passes them to the base class. Dead or locked wuJiangs cannot be
 * selected and sort behind usable ones. DoInitShow stores the fight callback and backLevel, then
 * fetches the formation through HttpWrapper and caches the list item prefab before loading values.
 * The item and list classes draw each entry with a dead marker and pad the list with locked
 * placeholders.
 */
using UnityEngine;
using System.Collections.Generic;

public class tongtianformationUIManager : FormationBaseUIManager<TongTianWuJiangEx>
{
    public TongTianFormationWuJiangList list;
    public List<TongTianFormationWuJiang> formationWuJs;
    protected override void InitOther()
    {
        // Relies on GameObjectContainer.pars holding at least six objects; slots 1 to 5 become
        // formation positions 0 to 4.
        var pars = GetComponent<GameObjectContainer>().pars;
        list = pars[0].AddComponent<TongTianFormationWuJiangList>();
        formationWuJs = new List<TongTianFormationWuJiang> { 
            pars[1].AddComponent<TongTianFormationWuJiang>(),
            pars[2].AddComponent<TongTianFormationWuJiang>(),
            pars[3].AddComponent<TongTianFormationWuJiang>(),
            pars[4].AddComponent<TongTianFormationWuJiang>(),
            pars[5].AddComponent<TongTianFormationWuJiang>(),
        };
        for (int i = 0; i < formationWuJs.Count; i++)
        {
            formationWuJs[i].formationPos = i;
        }
        // The components and their formationPos values are set before base.InitOther runs.
        base.InitOther();
    }

    protected override string groupName
    {
        get { return "ChangeTongTianWuJiang"; }
    }

    /// <summary>
    /// Uses formationWuJs and list, so InitOther must already have run; the base list is refilled
    /// each time, not appended to.
    /// </summary>
    protected override void LoadTemplateValues()
    {
        if (formationWuJiangs == null)
            formationWuJiangs = new List<FormationBaseWuJiang<TongTianWuJiangEx>>();
        formationWuJiangs.Clear();
        for (int i = 0; i < formationWuJs.Count; i++)
            formationWuJiangs.Add(formationWuJs[i]);
        wuJiangList = list;
    }

    /// <summary>
    /// Locked entries, including the empty placeholders from CreateEmptyItem, and dead wuJiangs are
    /// never picked.
    /// </summary>
    protected override bool isSkipSelect(FormationWuJiangExt<TongTianWuJiangEx> wuJiang)
    {
        return wuJiang.isLock || wuJiang.wuJiangEx.isDead;
    }

    /// <summary>
    /// The first comparison ranks state: unlocked alive, then locked alive, then unlocked dead,
    /// then locked dead. Entries of the same state compare equal, for example a locked alive x
    /// against an unlocked dead y gives -1.
    /// </summary>
    protected override void SortWuJiangList(List<FormationWuJiangExt<TongTianWuJiangEx>> wuJiangs)
    {
        //将英雄按照战力降序排惩
        var unLockComparison = new System.Func<FormationWuJiangExt<TongTianWuJiangEx>, FormationWuJiangExt<TongTianWuJiangEx>, int>((x, y) =>
        {
            // x-side checks return -1 when x's state ranks above y's.
            if (!x.isLock && !x.wuJiangEx.isDead)
            {
                if ((y.isLock || y.wuJiangEx.isDead))
                    return -1;
            }
            else if (!x.isLock && x.wuJiangEx.isDead)
            {
                if (y.isLock && y.wuJiangEx.isDead)
                    return -1;
            }
            else if (x.isLock && !x.wuJiangEx.isDead)
            {
                if (y.wuJiangEx.isDead)
                    return -1;
            }

            // Mirror of the checks above, returning 1 when y's state ranks above x's; reaching 0
            // means both share a state.
            if (!y.isLock && !y.wuJiangEx.isDead)
            {
                if ((x.isLock || x.wuJiangEx.isDead))
                    return 1;
            }
            else if (!y.isLock && y.wuJiangEx.isDead)
            {
                if (x.isLock && x.wuJiangEx.isDead)
                    return 1;
            }
            else if (y.isLock && !y.wuJiangEx.isDead)
            {
                if (x.wuJiangEx.isDead)
                    return 1;
            }
            return 0;
        });

        var fightComparison = new System.Func<FormationWuJiangExt<TongTianWuJiangEx>, FormationWuJiangExt<TongTianWuJiangEx>, int>((x, y) =>
        {
            // Arguments are swapped in CompareTo, so a higher Fight sorts first, e.g. 900 before
            // 500.
            return y.wuJiangEx.wuJiang.Fight.CompareTo(x.wuJiangEx.wuJiang.Fight);
        });

        // The state comparison and the fight comparison go to Sort.By in that order.
        wuJiangs.Sort(Sort<FormationWuJiangExt<TongTianWuJiangEx>>.By(unLockComparison, fightComparison));
    }

    protected override void DoInitShow(object[] pars, System.Action onFinished)
    {
        // pars[0] must be an Action<object[]> and pars[1] a boxed int, or the casts throw.
        onFight = (System.Action<object[]>)pars[0];
        backLevel = (int)pars[1];
        // A backLevel of zero or below becomes 1.
        if (backLevel <= 0)
        {
            backLevel = 1;
        }
        SingletonBehaviour<HttpWrapper>.instance.TongTianFormation(resp =>
        {
            // The response is kept in formationInfo, which DoFightClick later reads.
            formationInfo = resp;
            var cacheAssets = new List<string>
            {
                "ui_item_tongtianformationwujiang",
            };
            // Caches the same prefab that TongTianFormationWuJiangList uses under groupName;
            // values are loaded and onFinished is called only after caching completes.
            SingletonBehaviour<ObjectCache>.instance.CacheAssets(false, groupName, null, () =>
            {
                LoadValue(resp);
                onFinished();
            }, cacheAssets.ToArray());
        }, null);
    }

    protected override void DoFightClick()
    {
        // Fires only if a formation wuJiang is set and a callback was given; it passes
        // formationInfo's wuJiangs and the clamped backLevel.
        if (CheckHasFormationWujiang())
        {
            if (onFight != null)
            {
                onFight(new object[] { formationInfo.formationWuJiangs, backLevel });
            }
        }
    }
}

public sealed class TongTianFormationWuJiang : FormationBaseWuJiang<TongTianWuJiangEx>
{

}

public sealed class TongTianFormationWuJiangItem : FormationBaseListItem<TongTianWuJiangEx>
{
    public GameObject isDead;

    protected override void Awake()
    {
        base.Awake();
        var pars = GetComponent<GameObjectContainer>().pars;
        // pars[3] of this item's GameObjectContainer is the dead marker.
        isDead = pars[3];
    }

    protected override void DoBindValue(FormationWuJiangExt<TongTianWuJiangEx> val)
    {
        base.DoBindValue(val);
        // An empty name marks a placeholder from CreateEmptyItem, which shows neither cover nor
        // dead marker.
        if (!string.IsNullOrEmpty(val.wuJiangEx.wuJiang.name))
        {
            if (val.wuJiangEx.isDead)
                isDead.SetActive(true);
            else
                isDead.SetActive(false);
            // Cover shows for locked, already selected or dead wuJiangs; these are the same cases
            // isSkipSelect refuses, plus selected.
            cover.SetActive(val.isLock || val.isSelected || val.wuJiangEx.isDead);
        }
        else
        {
            cover.SetActive(false);
            isDead.SetActive(false);
        }
    }
}

public sealed class TongTianFormationWuJiangList : FormationBaseList<TongTianWuJiangEx>
{
    protected override string PrefabName
    {
        get { return "ui_item_tongtianformationwujiang"; }
    }

    /// <summary>
    /// Placeholder with an empty name, used to fill the list since AddEmptyIfNotFull is true;
    /// isLock makes isSkipSelect skip it.
    /// </summary>
    protected override FormationWuJiangExt<TongTianWuJiangEx> CreateEmptyItem()
    {
        var wuJiang = new WuJiangBase { name = string.Empty };
        var wuJiangEx = new TongTianWuJiangEx { wuJiang = wuJiang };
        return new FormationWuJiangExt<TongTianWuJiangEx> { wuJiangEx = wuJiangEx, isLock = true };
    }

    protected override bool AddEmptyIfNotFull
    {
        get { return true; }
    }

    protected override System.Type ItemType
    {
        get { return typeof(TongTianFormationWuJiangItem); }
    }
}
