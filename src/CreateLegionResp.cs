using ProtoBuf;

[ProtoContract]
public sealed class CreateLegionResp {
	// 结果
	[ProtoMember(1, IsRequired = true)]
	public int status;
}

/// <summary>
/// Result codes for CreateLegionResp.status; the create window checks status_success and status_sameName.
/// </summary>
public sealed class CreateLegionStatus {
    // 成功
    public const int status_success = 0;
    // 你已经是某个军团的成员
    public const int status_IsMember = 1;
    // 该名字已存在
    public const int status_sameName = 2;
}
