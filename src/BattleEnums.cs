/// <summary>
/// Battle-related enumerations. Several of them add alias members that share a value with an
/// earlier member, such as Attack equal to Normal.
/// </summary>
public enum AttackType
{
	Normal = 0,
	Skill = 1,
	Attack = Normal,
}

public enum Country
{
	Wei = 0,
	Shu = 1,
	Wu = 2,
	Other = 3,
	All = 4,
}

public enum DialogType
{
	self = 0,
	enemy = 1,
	Me = 2,
	NoPerson = 3,
	/// <summary>
	/// Player is an alias of self, so both are 0.
	/// </summary>
	Player = self,
}

public enum EquipType
{
	Equip_Weapon = 0,
	Equip_Cloth = 1,
	Equip_Accessory = 2,
}

/// <summary>
/// Numbering starts at 1, so default(EquipUpgradeType) is 0 and names no member.
/// </summary>
public enum EquipUpgradeType
{
	BreakUp = 1,
	LevelUp = 2,
}

public enum FightHUDInfoType
{
	Miss = 0,
	Hit = 1,
	CritHit = 2,
	HealHp = 3,
	BiteHp = 4,
	Enbuff = 5,
	Debuff = 6,
	Interupted = 7,
	/// <summary>
	/// Buff is an alias of Enbuff, value 5.
	/// </summary>
	Buff = Enbuff,
}

public enum FightHUDTrackType
{
	Up = 0,
	Parabola = 1,
	ParabolaTrack = Parabola,
}

public enum FightMode
{
	Positive = 0,
	Passive = 1,
	Alarm = 2,
	PVZ = 3,
}

/// <summary>
/// Each of the three later names aliases one of the first three, so only values 0 to 2 exist.
/// </summary>
public enum FlyType
{
	flyUp = 0,
	flyDownLeft = 1,
	flyDownRight = 2,
	UpToDown = flyUp,
	RightToLeft = flyDownLeft,
	LeftToRight = flyDownRight,
}

public enum FormationTab
{
	All = 0,
	Front = 1,
	Back = 2,
}

public enum HurtType
{
	Normal = 0,
	Magic = 1,
}

public enum JobType
{
	Tank = 0,
	closeDPS = 1,
	farDPS = 2,
	Assist = 3,
}

public enum PosType
{
	Front = 0,
	Back = 1,
}

public enum Sex
{
	Man = 0,
	Woman = 1,
}

/// <summary>
/// Numbering starts at 1, so default(SkillType) is 0 and names no member.
/// </summary>
public enum SkillType
{
	Skill_Active = 1,
	Skill_Auto1 = 2,
	Skill_Auto2 = 3,
}

public enum WeaponHandType
{
	Right = 0,
	Left = 1,
	All = 2,
}
