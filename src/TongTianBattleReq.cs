/*
 * Protobuf contract holding one required list of wuJiang strings, which starts empty.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public sealed class TongTianBattleReq
{
    [ProtoMember(1, IsRequired = true)]
    public List<string> wuJiangs;

    public TongTianBattleReq()
    {
        this.wuJiangs = new List<string>();
    }
}
