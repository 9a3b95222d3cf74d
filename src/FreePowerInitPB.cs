using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Free-stamina state in the main sync: counts, next time, the pending window and all windows.
/// </summary>
[ProtoContract]
public sealed class FreePowerInitPB
{
    [ProtoMember(1, IsRequired = true)]
    public int allCount;
    [ProtoMember(2, IsRequired = true)]
    public int usedCount;
    [ProtoMember(3, IsRequired = true)]
    public long nextTime;
    [ProtoMember(4, IsRequired = true)]
    public FreePowerResp freePowerInfo;
    [ProtoMember(5, IsRequired = true)]
    public List<FreePowerTime> freePowerTimes;

    public FreePowerInitPB()
    {
        freePowerTimes = new List<FreePowerTime>();
    }
}
