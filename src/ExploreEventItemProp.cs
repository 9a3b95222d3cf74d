/*
 * Renders one exploration event log line. The elapsed seconds become an HH:MM:SS stamp. The
 * description comes from localized templates: one line per listed wuJiang for the start event
 * (eventId -1), or a single result line for any other event.
 */
using System;

using UnityEngine;


public sealed class ExploreEventItemProp : ListItemBase<EventResult> {
    public UILabel time;

    public UILabel desp;

    void Awake() {
        var labels = GetComponent<UILabelContainer>().labels;
        time = labels[0];
        desp = labels[1];
    }

    protected override void DoBindValue(EventResult result) {
        var ts = TimeSpan.FromSeconds(result.seconds);
        // Hours come from TotalHours, so they are not capped at 24. For example, 90061 seconds
        // gives 25:01:01.
        var hh = Mathf.FloorToInt((float)ts.TotalHours);
        var mm = ts.Minutes;
        var ss = ts.Seconds;
        time.text = string.Format("{0}:{1}:{2}", CompleteZero(hh), CompleteZero(mm), CompleteZero(ss));
        if (result.eventId == -1) {
            var eventDesp = string.Empty;
            // Trailing commas are trimmed so that Split yields no empty last name. For example,
            // "a,b," gives ["a","b"]. The trimmed string is written back into result.
            result.comboWuJiang = result.comboWuJiang.TrimEnd(',');
            var wuJiangName = result.comboWuJiang.Split(',');
            for (int i = 0; i < wuJiangName.Length; i++) {
                eventDesp += string.Format(Localization.instance.Get("exploreeventstartresult"), 
                DropHelper.DropTitle(wuJiangName[i]) + Localization.instance.Get("explorejiangjun"), result.city);
            }
            // Trailing newlines are removed from the joined lines.
            desp.text = eventDesp.TrimEnd('\n');
        } else {
            desp.text = string.Format(Localization.instance.Get("exploreeventresult"),
                                    DropHelper.DropTitle(result.wuJiang) + Localization.instance.Get("explorejiangjun"),
                                    result.city,
                                    ExploreEventTbl.getEventAndResult(result.eventId, result.index, result.comboWuJiang),
                                    DropHelper.DropTitle(result.rewardName),
                                    result.rewardCount);
        }
    }

    /// <summary>
    /// Pads 0 to 9 with a leading zero. For example, 7 gives "07" and 12 stays "12".
    /// </summary>
    string CompleteZero(int num) {
        if (num < 10) {
            return "0" + num;
        }
        return string.Empty + num;
    }
}
