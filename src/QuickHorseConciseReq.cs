/*
 * Protobuf request carrying a wuJiang name, four expected stat values, an auto-awake flag and a
 * count. It has no constructor, so wuJiangName starts null and every other field starts zero or
 * false until the caller sets it.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public sealed class QuickHorseConciseReq
{
    [ProtoMember (1, IsRequired = true)]
    public string wuJiangName = default (string);
    
    [ProtoMember (2, IsRequired = true)]
    public int expectLife = default (int);
    
    [ProtoMember (3, IsRequired = true)]
    public int expectPhyhurt = default (int);
    
    [ProtoMember (4, IsRequired = true)]
    public int expectMaghurt = default (int);
    
    [ProtoMember (5, IsRequired = true)]
    public int expectCrit = default (int);
    
    [ProtoMember (6, IsRequired = true)]
    public bool isAutoAwake = default (bool);
    
    [ProtoMember (7, IsRequired = true)]
    public int count = default (int);
}
