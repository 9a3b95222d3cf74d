/*
 * Protobuf reply whose single required flag, false by default, marks a taken nickname.
 */
using ProtoBuf;

[ProtoContract]
public sealed class SetNicknameResponse
{
	[ProtoMember(1, IsRequired = true)]
	public bool nicknameUsed = false;
}
