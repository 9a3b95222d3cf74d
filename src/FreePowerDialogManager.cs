/*
 * Loads free-power dialog lines from a resource table into groups keyed by general and time. It
 * then returns a random line for a given general and day, using the default group when the general
 * has no lines.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public sealed class FreePowerDialogManager : SingletonScriptable<FreePowerDialogManager> {


    #region 时间用武将对话表FreePowerDialog对应字段
    public const string freeTimeDialog = "freePowerDialog";
    public const string freeTimeDialog_id = "id";
    public const string freeTimeDialog_time = "time";
    public const string freeTimeDialog_wuJiang = "wujiang";
    public const string freeTimeDialog_content = "content";
    #endregion

    /// <summary>
    /// Key is "general_time", for example "Name_3", and it maps to every content line for that
    /// pair.
    /// </summary>
    Dictionary<string, List<string>> contents = new Dictionary<string, List<string>>();

    protected override void OnDestroy()
    {
    }

    /// <summary>
    /// Rows with the same general and time add to one list, so one key can hold several lines.
    /// </summary>
    protected override void AfterCreate()
    {
        var table = ResTableContainer.jgv(freeTimeDialog);
        var ids = table.GetCol(freeTimeDialog_id);
        foreach (var id in ids)
        {
            var item = table.GetRow(id, new string[] { freeTimeDialog_wuJiang, freeTimeDialog_time, freeTimeDialog_content });
            List<string> sayContents;
            var key = item[0] + "_" + item[1];
            if (contents.ContainsKey(key))
            {
                sayContents = contents[key];
            }
            else
            {
                sayContents = new List<string>();
                contents.Add(key, sayContents);
            }
            sayContents.Add(item[2]);
        }
    }

    /// <summary>
    /// The general's own lines are used first. The group keyed by the localized "default" text plus
    /// the day is read only when the general has none.
    /// </summary>
    public string CheckSayContent(string wuJiangName, int day)
    {
        var key = wuJiangName + "_" + day;
        var key_default = Localization.instance.Get("default") + "_" + day;
        List<string> sayContent = new List<string>();
        if (contents.ContainsKey(key))
        {
            sayContent.AddRange(contents[key]);
        }
        if (sayContent.Count <= 0)
        {
            if (contents.ContainsKey(key_default))
            {
                sayContent.AddRange(contents[key_default]);
            }
        }
        // The upper bound is exclusive, so with three lines the index is 0, 1 or 2. If neither key
        // has lines, the list is empty and indexing it throws.
        var index = UnityEngine.Random.Range(0, sayContent.Count);
        return sayContent[index];
    }
}
