/*
 * Declares protobuf messages for a named hero request and a response carrying player info plus a
 * hero list, a plain name/title pair, and a UI manager holding a fixed table of hero keys under
 * the group name AddTest.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;

public sealed class WuJiangName
{
	public string name;
	public string title;
}
[ProtoContract]
public sealed class TestWuJiangReq
{
	/// <summary>
	/// The single required field carries the requested name as tag 1.
	/// </summary>
	[ProtoMember(1, IsRequired = true)]
	public string name;
}

[ProtoContract]
public sealed class WuJiangMaxResp
{
	[ProtoMember(1, IsRequired = true)]
	public PlayerInfo playerInfo;
	/// <summary>
	/// The list starts empty, so a response without entries still has a usable list.
	/// </summary>
	[ProtoMember(2, IsRequired = true)]
	public List<WuJiangBase> infos = new List<WuJiangBase>();
}

public sealed class testaddUIManager : BaseUIManager
{
	public UILabel title;
    public GameObject wuJiangPanel;
    public WuJiangNameList nameList;

	private WuJiangName current;
	private List<WuJiangName> wuJiangNames;
	private Action onUpdatePlayer;
	/// <summary>
	/// Holds 41 localization-style keys, each beginning with wujiang_.
	/// </summary>
	readonly string[] names = new string[]{
		"wujiang_zhugeliang"
		, "wujiang_huangyueying"
		, "wujiang_yuanshao"
		, "wujiang_jiaxu"
		, "wujiang_xiaoqiao"
		, "wujiang_xiahoudun"
		, "wujiang_chengong"
		, "wujiang_zhangjiao"
		, "wujiang_yuji"
		, "wujiang_lvlingqi"
		, "wujiang_diaochan"
		, "wujiang_lvbu"
		, "wujiang_dongzhuo"
		, "wujiang_huaxiong"
		, "wujiang_xunyu"
		, "wujiang_zhanghe"
		, "wujiang_caocao"
		, "wujiang_zhenmi"
		, "wujiang_wangyuanji"
		, "wujiang_wangyi"
		, "wujiang_xuchu"
		, "wujiang_zhangliao"
		, "wujiang_xushu"
		, "wujiang_liubei"
		, "wujiang_zhangfei"
		, "wujiang_huangzhong"
		, "wujiang_guanyu"
		, "wujiang_chendao"
		, "wujiang_sunce"
		, "wujiang_luxun"
		, "wujiang_lusu"
		, "wujiang_lvmeng"
		, "wujiang_sunshangxiang"
		, "wujiang_taishici"
		, "wujiang_sunjian"
		, "wujiang_zhouyu"
		, "wujiang_zhaoyun"
		, "wujiang_zhurong"
		, "wujiang_menghuo"
		, "wujiang_guojia"
		, "wujiang_huanggai"
	};
	protected override string groupName { get{ return "AddTest"; } }
}
