/*
 * Defines protobuf-net message contracts exchanged with the server. LoadTimeResp carries the
 * server clock, free-time and refresh values, start and end times for several gift and store
 * events, mail data and player info. SysNoticeEx wraps a SysNotice, a LoadTimeResp and PlayerInfo
 * together with a success flag. MainPBReq sends channel, sub-channel, platform and device
 * identifiers, and MainPBResponse answers with PlayerInfo and Formation. The numbers in
 * ProtoMember are the wire tags, so renumbering or reusing one breaks decoding of messages from
 * the other side.
 */
using System.Collections.Generic;
using ProtoBuf;
using ProtoTest;

[ProtoContract]
public sealed class LoadTimeResp
{
	/// <summary>
	/// Every member in these contracts is marked IsRequired, which tells protobuf-net to write the
	/// field even when it holds its default value.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public long refreshTime;
	[ProtoMember(2, IsRequired = true)]
	public long nextFreeTime;
	[ProtoMember(3, IsRequired = true)]
	public long nextSilverFreeTime;
	[ProtoMember(4, IsRequired = true)]
	public long payGiftStartTime;
	[ProtoMember(5, IsRequired = true)]
	public long payGiftEndTime;
	[ProtoMember(6, IsRequired = true)]
	public int dayTime;
	/// <summary>
	/// A repeated field. Each FreePowerTime entry in the payload is added to this list.
	/// </summary>
	[ProtoMember(7, IsRequired = true)]
	public List<FreePowerTime> freePowerTimes;
	[ProtoMember(8, IsRequired = true)]
	public PlayerInfo playerInfo;
	[ProtoMember(9, IsRequired = true)]
	public bool hasMail;
	[ProtoMember(10, IsRequired = true)]
	public PlayerMailInfo mails;
	[ProtoMember(11, IsRequired = true)]
	public long lookForGiftStartTime;
	[ProtoMember(12, IsRequired = true)]
	public long lookForGiftEndTime;
	[ProtoMember(13, IsRequired = true)]
	public long payDayGiftStartTime;
	[ProtoMember(14, IsRequired = true)]
	public long payDayGiftEndTime;
    [ProtoMember(15, IsRequired = true)]
    public long dailyPayGiftStartTime;
    [ProtoMember(16, IsRequired = true)]
    public long dailyPayGiftEndTime;
    [ProtoMember(17, IsRequired = true)]
    public long spendGoldGiftStartTime;
    [ProtoMember(18, IsRequired = true)]
    public long spendGoldGiftEndTime;
	[ProtoMember(19, IsRequired = true)]
	public long huntSoulGiftStartTime;
	[ProtoMember(20, IsRequired = true)]
	public long huntSoulGiftEndTime;
    [ProtoMember(21, IsRequired = true)]
    public long secretStoreStartTime;
    [ProtoMember(22, IsRequired = true)]
    public long secretStoreEndTime;
	[ProtoMember(23, IsRequired = true)]
	public long serverTime;

	/// <summary>
	/// Starts the list empty instead of null, so code reading freePowerTimes from a message built
	/// with this constructor can iterate it without a null check.
	/// </summary>
	public LoadTimeResp()
    {
		this.freePowerTimes = new List<FreePowerTime>();
	}
}


[ProtoContract]
public sealed class SysNotice
{
	[ProtoMember(1, IsRequired = true)]
	public List<string> noticeList;
	[ProtoMember(2, IsRequired = true)]
	public string time;
}

[ProtoContract]
public sealed class SysNoticeEx
{
	[ProtoMember(1, IsRequired = true)]
	public SysNotice notice;
	/// <summary>
	/// Nests a full LoadTimeResp, so one notice message can also refresh every timer value and the
	/// player info.
	/// </summary>
	[ProtoMember(2, IsRequired = true)]
	public LoadTimeResp time;
	[ProtoMember(3, IsRequired = true)]
	public PlayerInfo playerInfo;
    [ProtoMember(4, IsRequired = true)]
    public bool success;
}


[ProtoContract]
public sealed class MainPBReq
{
	[ProtoMember(1, IsRequired = true)]
	public string channel;
	[ProtoMember(2, IsRequired = true)]
	public string sub_channel;
	[ProtoMember(3, IsRequired = true)]
	public string plat;
	[ProtoMember(4, IsRequired = true)]
	public string udid;
}

[ProtoContract]
public sealed class MainPBResponse
{
	[ProtoMember(1, IsRequired = true)]
	public PlayerInfo playerInfo;
	[ProtoMember(2, IsRequired = true)]
	public Formation formation;

    /// <summary>
    /// An explicit parameterless constructor for protobuf-net to build the response with.
    /// </summary>
    public MainPBResponse() { }
}
