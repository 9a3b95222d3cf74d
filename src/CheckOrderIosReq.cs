/*
 * Protobuf request carrying a list of iOS receipt strings for order checking.
 */
using ProtoBuf;
using System.Collections.Generic;

/// <summary>
/// The constructor creates the list so callers can add receipts right away.
/// </summary>
[ProtoContract]
public sealed class CheckOrderIosReq {
    public CheckOrderIosReq() {
        this.receipts = new List<string>();
    }
  [ProtoMember(1, IsRequired = true)]
  public List<string> receipts;
}
