/*
 * Protobuf response holding the required opponents list (tag 1) of RankPlayerInfo entries, which
 * pvpdetailUIManager binds to its three slots.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::ProtoBuf;
using System.Collections.Generic;

[global::ProtoBuf.ProtoContractAttribute()]
public sealed class PVPOppResp
{
    public PVPOppResp() {
		// Starting with an empty list means a freshly built instance never returns null before
		// entries are added.
		opponents = new List<RankPlayerInfo>();
    }
    
    private List<RankPlayerInfo> _opponents;
    [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = true, Name=@"opponents", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public List<RankPlayerInfo> opponents
    {
        get { return _opponents; }
        set { _opponents = value; }
    }
}
#endregion
