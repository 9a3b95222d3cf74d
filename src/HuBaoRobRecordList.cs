/*
 * Lists RobRecord rows, each built from ui_item_hubaorobrecord with HuBaoRobRecordItem.
 */
using System;
using UnityEngine;

public sealed class HuBaoRobRecordList : ListBase<RobRecord> 
{
    protected override string PrefabName { get { return "ui_item_hubaorobrecord"; } }
    protected override Type ItemType { get { return typeof (HuBaoRobRecordItem); } }
}
