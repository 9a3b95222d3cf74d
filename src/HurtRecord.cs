/*
 * Protobuf record of one fight's damage, split into the player's side and the enemy side, each a
 * list of HurtRecordItem.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract()]
public sealed class HurtRecord
{
    [ProtoMember(1, IsRequired = true)]
    public List<HurtRecordItem> myHurts;
    [ProtoMember(2, IsRequired = true)]
    public List<HurtRecordItem> enemyHurts;
    public HurtRecord()
    {
        myHurts = new List<HurtRecordItem>();
        enemyHurts = new List<HurtRecordItem>();
    }
}
