/*
 * Sets up the checked list for zone statuses: the prefab, RightZoneProp as the item type, and
 * blank entries with zoneId -1, which RightZoneProp hides and will not let be selected.
 */
using UnityEngine;
using System;

public sealed class RightZoneList : CheckedListBase<ZoneStatus> {

    protected override string PrefabName { get { return "ui_win_start_zoneProp2"; } }
    protected override Type ItemType { get { return typeof(RightZoneProp); } }
    protected override bool AddEmptyIfNotFull { get { return true; } }

    protected override ZoneStatus CreateEmptyItem() {
        ZoneStatus item = new ZoneStatus();
        item.zoneId = -1;
        return item;
    }
}
