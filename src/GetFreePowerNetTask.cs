/*
 * Protobuf message types for free power. FreePowerTime is a single time window, FreePowerResp is
 * the player's current free-power state, GetFreePowerReq asks to claim power for a general, and
 * GetFreePowerResp returns the added power along with refreshed state and player info. The
 * ProtoMember numbers are wire tags, so changing them breaks compatibility with existing encoded
 * messages.
 */
using System.Collections.Generic;
using ProtoBuf;
using System;
using System.Linq;

[ProtoContract]
public sealed class FreePowerTime
{
    [ProtoMember(1, IsRequired = true)]
    public int id;
    [ProtoMember(2, IsRequired = true)]
    public bool received;
    [ProtoMember(3, IsRequired = true)]
    public long startTime;
    [ProtoMember(4, IsRequired = true)]
    public long endTime;
    [ProtoMember(5, IsRequired = true)]
    public int freePowerType;

    /// <summary>
    /// Copies all five fields from the source into this instance.
    /// </summary>
    public void CopyFrom(FreePowerTime sou)
    {
        id = sou.id;
        received = sou.received;
        startTime = sou.startTime;
        endTime = sou.endTime;
        freePowerType = sou.freePowerType;
    }
}

[ProtoContract]
public sealed class FreePowerResp
{
    [ProtoMember(1, IsRequired = true)]
    public int id;
    [ProtoMember(2, IsRequired = true)]
    public bool timesup;
    [ProtoMember(3, IsRequired = true)]
    public List<FreePowerTime> times;
    [ProtoMember(4, IsRequired = true)]
    public int freePowerType;
    [ProtoMember(5, IsRequired = true)] public int allCount;
    [ProtoMember(6, IsRequired = true)] public int usedCount;
    [ProtoMember(7, IsRequired = true)] public long nextTime;

    /// <summary>
    /// Starts with an empty list so that CopyFrom can read times.Count.
    /// </summary>
    public FreePowerResp()
    {
        times = new List<FreePowerTime>();
    }

    /// <summary>
    /// CopyFrom copies id, timesup and freePowerType and then syncs times. With equal counts it
    /// updates each existing entry in place. Otherwise it clears the list and adds the source's
    /// FreePowerTime objects themselves, so both responses then share those entries.
    /// </summary>
    public void CopyFrom(FreePowerResp sou)
    {
        id = sou.id;
        timesup = sou.timesup;
        freePowerType = sou.freePowerType;
        if (times.Count == sou.times.Count)
        {
            for (int i = 0; i < sou.times.Count; i++)
            { 
                times[i].CopyFrom(sou.times[i]);
            }
        }
        else
        {
            times.Clear();
            for (int i = 0; i < sou.times.Count; i++)
            {
                times.Add(sou.times[i]);
            }
        }
    }
}

[ProtoContract]
public sealed class GetFreePowerReq
{
    [ProtoMember(1, IsRequired = true)]
    public int id;
    [ProtoMember(2, IsRequired = true)]
    public string wuJiangName;
    [ProtoMember(3, IsRequired = true)]
	public int clickCount;
}

[ProtoContract]
public sealed class GetFreePowerResp
{
    [ProtoMember(1, IsRequired = true)]
    public bool success;
    [ProtoMember(2, IsRequired = true)]
    public int addPower;
    [ProtoMember(3, IsRequired = true)]
    public FreePowerResp freePowerResp;
    [ProtoMember(4, IsRequired = true)]
    public PlayerInfo playerInfo;
}
