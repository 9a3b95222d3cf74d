using ProtoBuf;

// 捐献类型（分三档）
public sealed class DonateType {
    // 初级
    public const int type_junior = 0;
    // 中级
    public const int type_middle = 1;
    // 高级
    public const int type_senior = 2;
}
