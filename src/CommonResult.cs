/// <summary>
/// Result codes for equipment, skill, binding and item operations, all with explicit values. Zero
/// is the success member in all of them but EquipLevelupStatus, where it is Fail, and
/// UseWuJiangKillItemStatus, where it is AddVal.
/// </summary>
public enum EquipLevelupStatus
{
	Fail = 0,
	/// <summary>
	/// Level1 to Level5 carry their level number as value, so casting 3 to this type gives Level3.
	/// </summary>
	Level1 = 1,
	Level2 = 2,
	Level3 = 3,
	Level4 = 4,
	Level5 = 5,
	MaxLevel = 6,
	PlayerLevel = 7,
	NoMoney = 8,
	Success = 9,
}

public enum AutoLevelupAllEquipStatus
{
	Success = 0,
	MaxLevel = 1,
	WuJiangLevel = 2,
	NoMoney = 3,
	NotWuJiang = 4,
}

public enum EquipBreakupStatus
{
	
	Success = 0,
	MaxLevel = 1,
	NoMaterial = 2,
	WuJiangBreakUp = 3,
	WuJiangLevel = 4,
}

public enum SkillLevelupStatus
{
	
	success = 0,
	MoneyNotEnough = 1,
	SkillNumNotEnough = 2,
	MaxLevel = 3,
	NotWuJiang = 4,
	Locked = 5,
	NeedBreakup = 6,
}

public enum SkillBreakupStatus
{
	
	success = 0,
	NoMat = 1,
	maxLevel = 2,
	Locked = 3,
	LevelNotEnough = 4,
}

public enum BindAnonStatus
{
	
	Success = 0,
	NoAnon = 1,
	UserHasBind = 2,
	AnonHasBind = 3,
	UserUsed = 4,
}

public enum UseWuJiangKillItemStatus
{
	
	AddVal = 0,
	NotWuJiang = 1,
	KillItemNotEnough = 2,
	MaxKillLevel = 3,
	LevelUp = 4,
}
