/// <summary>
/// Enumerations for payment gifts, pay and receive status, sign-in state and gift kinds.
/// QunXiongType and EFreePowerType start at one.
/// </summary>
public enum QunXiongType
{
	shu = 1,
	wu = 2,
	wei = 3,
	qun = 4,
}

// 充值领取类型
public enum EPayGift
{
	/// <summary>
	/// Members are numbered implicitly from zero in declaration order, so inserting one shifts the
	/// value of every later member.
	/// </summary>
	FirstPayGift,
	MonthCard,
	LoginGift,
	LevelGift,
	VipGift,
	PayGift,
	GrowthFund,
	GiftCode,
	LookForGift,
	PayDayGift,
	CaiShen,
	FightReward,
	DailyPayGift,
	SpendGoldGift,
	HuntSoulGift,
	JuBaoPen,
	LifeTimeCard
}

public enum EPayStatus
{
	// 成功
	Success,
	// 失败
	Fail
}

//增加体力类型
public enum EFreePowerType
{
	//吃西瓜
	EatWaterMelon = 1,
	//睡懒觉
	Sleep = 2
}

//任务奖励领取状态
public enum EReceiveStatus
{
	//不能领取
	CANNOT_RECEIVE,
	//可领取
	CAN_RECEIVE,
	//已领取
	RECEIVED
}

/// <summary>
/// Follows the same three-step order as EReceiveStatus: cannot, can, then done.
/// </summary>
public enum ESignStatus
{
	CANNOT_SIGN,
	CAN_SIGN,
	SIGNED
}

public enum EHuBaoGrade
{
	Low,
	Midium,
	High
}

public enum EGiftType
{
	PUTONG,
	YUEKA,
	GROWTHFUND,
	ONCEPERDAY,
	BuyGift,
	LIFETIME
}
