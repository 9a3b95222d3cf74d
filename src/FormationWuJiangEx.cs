/*
 * Formation data types: a general wrapper, a list row that adds lock and selection flags, and a
 * response holding the candidates and the ordered selected names.
 */
using UnityEngine;
using System.Collections.Generic;

public class FormationWuJiangEx
{
    public WuJiangBase wuJiang; 
}

public sealed class FormationWuJiangExt<T>
{
    public T wuJiangEx;
    public bool isLock;
    public bool isSelected;

    public void CopyFrom(FormationWuJiangExt<T> sou)
    {
        if (sou == null)
        {
            return;
        }
        // Shallow copy of all three fields. A null source leaves this row unchanged.
        this.wuJiangEx = sou.wuJiangEx;
        this.isLock = sou.isLock;
        this.isSelected = sou.isSelected;
    }
}

public sealed class FormationResp<T>
{
    public List<T> wuJiangs;
    public List<string> formationWuJiangs;
    public FormationResp()
    {
        wuJiangs = new List<T>();
        formationWuJiangs = new List<string>();
    }
}
