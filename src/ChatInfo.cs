/*
 * Protobuf message types for chat. The requests send or fetch general, legion and one-to-one chat,
 * pick a chat head, or block a player. The replies carry messages, head ids and blocked players.
 * The reply types create their lists in their constructors, so code reading a reply can iterate it
 * even when the list arrives empty.
 */
using ProtoBuf;
using System.Collections.Generic;

/// <summary>
/// Values for the chatType field of SysChatReq, DoChatReq and ChooseHeadReq.
/// </summary>
public sealed class ChatType {
	public const int chat_general = 1;
	public const int chat_legion = 2;
}

/// <summary>
/// Each ProtoMember number is the field's wire tag, and the server must use the same numbers, so
/// renumbering a field breaks decoding of exchanged messages.
/// </summary>
[ProtoContract]
public sealed class SysChatReq {
	[ProtoMember(1, IsRequired = true)]
	public string time;
	[ProtoMember(2, IsRequired = true)]
	public int chatType;
}

[ProtoContract]
public sealed class DoChatReq {
	[ProtoMember(1, IsRequired = true)]
	public string time;
	[ProtoMember(2, IsRequired = true)]
	public string content;
	[ProtoMember(3, IsRequired = true)]
	public int chatType;
}

[ProtoContract]
public sealed class ChatInfo{
	//聊天详情
	[ProtoMember(1, IsRequired = true)]
	public List<ChatDetail> detailList;
	//下次信息交流的时间
	[ProtoMember(2, IsRequired = true)]
	public string time;
	//小喇叭数量 
	[ProtoMember(3, IsRequired = true)]
	public int num_xiaolaba;
	//头像纹理的名称
	[ProtoMember(4, IsRequired = true)]
	public string headTex;
	//是否被禁言
	[ProtoMember(5, IsRequired = true)]
	public bool silenced;
	//禁言剩余时间
	[ProtoMember(6, IsRequired = true)]
	public int silenceHour;

	/// <summary>
	/// As MainChatInfo's, detailList is non-null even when the reply carries no messages.
	/// </summary>
	public ChatInfo () {
		detailList = new List<ChatDetail> ();
	}
}

/// <summary>
/// One-to-one chat carries time as an int, while the general and legion requests carry it as a
/// string.
/// </summary>
[ProtoContract]
public sealed class SysSingleChatReq{
	[ProtoMember(1, IsRequired = true)]
	public int time;
	[ProtoMember(2, IsRequired = true)]
	public string friendId;
}

[ProtoContract]
public sealed class SingleChatReq{
	[ProtoMember(1, IsRequired = true)]
	public int time;
	[ProtoMember(2, IsRequired = true)]
	public string friendId;
	[ProtoMember(3, IsRequired = true)]
	public string content;
}

[ProtoContract]
public sealed class MainChatReq{
	[ProtoMember(1, IsRequired = true)]
	public bool requireOne;
}

[ProtoContract]
public sealed class MainChatInfo{
	[ProtoMember(1, IsRequired = true)]
	public List<MainChatDetail> detailList;
	
	public MainChatInfo () {
		detailList = new List<MainChatDetail> ();
	}
}

/// <summary>
/// One received message. ChatRowProp reads sender, context, vip, textureName and senderId from it,
/// and gives an empty textureName a fixed fallback head.
/// </summary>
[ProtoContract]
public sealed class ChatDetail{
	[ProtoMember(1, IsRequired = true)]
	public string sender;
	[ProtoMember(2, IsRequired = true)]
	public string context;
	[ProtoMember(3, IsRequired = true)]
	public int vip;
	[ProtoMember(4, IsRequired = true)]
	public string time;
	
	[ProtoMember(5, IsRequired = true)]
	public bool isMy;
	[ProtoMember(6, IsRequired = true)]
	public string textureName;
	[ProtoMember(7, IsRequired = true)]
	public string senderId;
	[ProtoMember(8, IsRequired = true)]
	public bool isFriend;
}

[ProtoContract]
public sealed class MainChatDetail{
	[ProtoMember(1, IsRequired = true)]
	public string sender;
	[ProtoMember(2, IsRequired = true)]
	public string context;
	[ProtoMember(3, IsRequired = true)]
	public string time;
}

[ProtoContract]
public sealed class ChatHeadsInfo {
	
	[ProtoMember(1, IsRequired = true)]
	public List<string> wujiangIds;
	
	public ChatHeadsInfo () {
		wujiangIds = new List<string> ();
	}
}

[ProtoContract]
public sealed class ChooseHeadReq {
	[ProtoMember(1, IsRequired = true)]
	public string wuJiangId;
	[ProtoMember(2, IsRequired = true)]
	public string time;
	[ProtoMember(3, IsRequired = true)]
	public int chatType;
}

/// <summary>
/// BlockPlayerResp answers with PlayerBaseInfo entries, the item type that ChatBlockPlayerList
/// displays.
/// </summary>
[ProtoContract]
public sealed class BlockPlayerReq{
	[ProtoMember(1, IsRequired = true)]
	public string playerId;
}

[ProtoContract]
public sealed class BlockPlayerResp{
	[ProtoMember(1, IsRequired = true)]
	public List<PlayerBaseInfo> blockPlayers;
	
	public BlockPlayerResp () {
		blockPlayers = new List<PlayerBaseInfo> ();
	}
}
