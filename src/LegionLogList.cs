/*
 * Legion log rows where one item type serves two layouts. An entry without content is a day header
 * that shows its date. An entry with content shows its date as a time next to the log text.
 */
using System;
using UnityEngine;
using LocalUtils;

public sealed class LegionLogItem : ListItemBase<LegionLogVal>
{
    private GameObject day;
    private GameObject log;
    
    private UILabel dayText;
    private UILabel timeText;
    private UILabel logText;
    
    private void Awake()
    {
        var gameObjects = GetComponent<GameObjectContainer>().pars;
        day = gameObjects[0];
        log = gameObjects[1];
        
        var titles = GetComponent<UILabelContainer>().labels;
        dayText = titles[0];
        timeText = titles[1];
        logText = titles[2];
    }
    
    protected override void DoBindValue(LegionLogVal val)
    {
        // Null or empty content selects the header layout. Exactly one of the two row objects is
        // active afterwards.
        if (string.IsNullOrEmpty(val.content))
        {
            day.SetActive(true);
            log.SetActive(false);
            
            dayText.text = val.date;
        }
        else
        {
            day.SetActive(false);
            log.SetActive(true);
            
            // The same date field fills the day label in headers and the time label in log rows.
            timeText.text = val.date;
            logText.text = val.content;
        }
    }
}

public sealed class LegionLogList : ListBase<LegionLogVal>
{
    protected override string PrefabName
    {
        get
        {
            return "ui_item_legionlog";
        }
    }

    protected override Type ItemType
    {
        get
        {
            return typeof(LegionLogItem);
        }
    }
}
