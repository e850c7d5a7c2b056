/*
 * Declares the integer-backed enumerations of the DRData namespace for equipment, gacha, items,
 * quests, shots, skills, tickets, voices and waves. Every member carries an explicit number. Casts
 * to and from int depend on those numbers staying fixed, while renaming a member alone changes no
 * value. Many enums start above zero or skip numbers, so default(T), an unset field or an
 * arbitrary cast int can be a value with no named member. Some enums group related values into
 * numeric ranges, either between Begin/End markers or above a _base value on a thousands boundary.
 */
namespace DRData
{
	/// <summary>
	/// Values 1–11 share names and numbers with ELeaderSkillType except 9, which is Buff here and
	/// BuffLeader there. This enum adds None = 0 and has nothing for 12–15.
	/// </summary>
	public enum EEquipmentSkillType
	{
		None = 0,
		BuffParty = 1,
		DamageReduction = 2,
		SkillGaugeExtension = 3,
		SkillGaugeCharge = 4,
		WaitReduction = 5,
		SkillGaugeChargeFromRecover = 6,
		RecoverFromSkillResouce = 7,
		SuperRiseProbability = 8,
		Buff = 9,
		IncreaseAttackSkillDamage = 10,
		Endurance = 11,
	}

	/// <summary>
	/// OFF = 0 is the default, so an unset state reads as OFF.
	/// </summary>
	public enum EEquipmentState
	{
		OFF = 0,
		ON = 1,
	}

	/// <summary>
	/// Has no zero member, so default(EEquipmentType) is 0, which matches no name and which
	/// Enum.IsDefined reports as undefined. All = 11 is an ordinary value, not a bit combination of
	/// the others.
	/// </summary>
	public enum EEquipmentType
	{
		Sword = 1,
		Wand = 2,
		Hammer = 3,
		Knuckle = 4,
		Fang = 5,
		NinjaTools = 6,
		Katana = 7,
		Bow = 8,
		Spear = 9,
		Other = 10,
		All = 11,
	}

	public enum EExchangePeriodType
	{
		Forever = 0,
		Daily = 1,
		Weekly = 2,
		Monthly = 3,
	}

	public enum EExchangeType
	{
		Hero = 0,
		Material = 1,
		Ticket = 2,
		Item = 3,
	}

	public enum EFieldType
	{
		Shield = 0,
		LifeOnHit = 1,
		SkillOnHit = 2,
		Reflection = 3,
	}

	/// <summary>
	/// Numbering starts at 1, so an unset field holds 0 and matches no state.
	/// </summary>
	public enum EFriendRequestState
	{
		Pending = 1,
		Approve = 2,
		Rejection = 3,
		Cancel = 4,
	}

	public enum EGachaConsumptionAmountConsumeType
	{
		MagicStone = 1,
		Ring = 2,
	}

	public enum EGachaConsumptionAmountLoopType
	{
		LastOne = 1,
		All = 2,
	}

	/// <summary>
	/// Numbers 4–11 and 13 are skipped; casting one of them from int gives an unnamed value rather
	/// than an error.
	/// </summary>
	public enum EGachaType
	{
		FriendPoint = 1,
		Paid = 2,
		Ticket = 3,
		Tutorial = 12,
		HighFriendPoint = 14,
		Equipment = 15,
	}

	public enum EHomeEventActionType
	{
		NoAction = 0,
		OpenURL = 1,
		ChangeScene = 2,
		OpenUrlByBrowser = 3,
	}

	public enum EHomingType
	{
		FromTheStart = 1,
		FromTheMiddle = 2,
		NotHoming = 3,
	}

	public enum EInitialUnitsType
	{
		UnFixed = 0,
		Fire = 1,
		Water = 2,
		Wood = 3,
	}

	public enum EInviteSideType
	{
		Send = 1,
		Receive = 2,
	}

	/// <summary>
	/// Starts at 5 and skips 12–15 and 17. New members need numbers that are not yet taken, or
	/// existing casts from int would change meaning.
	/// </summary>
	public enum EItemType
	{
		Gold = 5,
		FriendPoint = 6,
		PaidCurrency = 7,
		FriendIncrease = 8,
		UnitIncrease = 9,
		StaminaIncrease = 10,
		PartyCostIncrease = 11,
		EquipmentIncrease = 16,
		PartyRangeExpansion = 18,
		Yell = 19,
		YellMaxIncrease = 20,
		SortieMaxIncrease = 21,
		SortieMaxParts = 22,
		AdditionalYell = 23,
		Ring = 24,
		MagicCoin = 25,
	}

	/// <summary>
	/// CancelDecreaseShotChangeTime is 14 here but 23 in EPlayerSkillType, so converting between
	/// the two enums by number does not keep the name.
	/// </summary>
	public enum ELeaderSkillType
	{
		BuffParty = 1,
		DamageReduction = 2,
		SkillGaugeExtension = 3,
		SkillGaugeCharge = 4,
		WaitReduction = 5,
		SkillGaugeChargeFromRecover = 6,
		RecoverFromSkillResouce = 7,
		SuperRiseProbability = 8,
		BuffLeader = 9,
		IncreaseAttackSkillDamage = 10,
		Endurance = 11,
		BuffPartyByHpRatio = 12,
		SkillGaugeChargeFromNormalShot = 13,
		CancelDecreaseShotChangeTime = 14,
		IgnoreDamageDisadvantage = 15,
	}

	public enum EMissionTermType
	{
		Infinity = 0,
		Daily = 1,
	}

	public enum EMovementType
	{
		RoundTrip = 1,
		StopCenetrX = 2,
		PeriodicStop = 3,
		SpecialMove = 4,
		MoveSemicircle = 5,
	}

	/// <summary>
	/// Equal = 0 is the default, so an unset operator reads as Equal.
	/// </summary>
	public enum EOperatorType
	{
		Equal = 0,
		Greater = 1,
		less = 2,
	}

	/// <summary>
	/// UnKnown = 0 is the value an unset field holds.
	/// </summary>
	public enum EOptionSettingType
	{
		UnKnown = 0,
		PushNotification = 1,
		GachaWinnerUserName = 2,
		YellPushNotification = 3,
		StaminaPushNotification = 4,
		TrustyEffect = 5,
	}

	public enum EOptionType
	{
		Follow = 0,
		Fixed = 1,
	}

	public enum EParameterType
	{
		HP = 1,
		Attack = 2,
		Regen = 3,
	}

	public enum EPartyType
	{
		None = 0,
		Normal = 1,
		Gate = 2,
	}

	public enum EPartyUnitType
	{
		Normal = 0,
		Support = 1,
	}

	public enum EPenaltyType
	{
		Heat = 1,
		Curse = 2,
		Venom = 3,
	}

	/// <summary>
	/// All = 3 equals Android | iOS numerically (1 | 2). The enum has no Flags attribute, but
	/// because 3 is defined, ToString on it gives All.
	/// </summary>
	public enum EPlatformType
	{
		Unknown = 0,
		Android = 1,
		iOS = 2,
		All = 3,
	}

	public enum EPlayerSkillType
	{
		Damage = 1,
		Recover = 2,
		Shield = 3,
		Delay = 4,
		PushBack = 5,
		ShotChange = 6,
		RecoverShotTime = 7,
		BreakSkillTime = 8,
		ChargeSkill = 9,
		ReinforceAttack = 10,
		ReducedDefenseHalf = 11,
		ShotConversion = 12,
		Combo = 13,
		FlyingAttack = 14,
		Steal = 15,
		Random = 16,
		Unbind = 17,
		UnbindTime = 18,
		Unison = 19,
		BarrierBreak = 20,
		CancelIncreaseWaitTime = 21,
		CancelSlowPlayer = 22,
		CancelDecreaseShotChangeTime = 23,
		LeaderHelperExtraAction = 24,
		ElementCounterShield = 25,
		InstantDeath = 26,
	}

	public enum EQuestDailyStatus
	{
		NotDaily = 1,
		NotCleared = 2,
		Cleared = 3,
		Finished = 4,
	}

	public enum EQuestEventType
	{
		Drop = 1,
		Stamina = 2,
		Gold = 3,
		Treasure = 4,
		Exp = 5,
	}

	/// <summary>
	/// Max = 2 equals the count of the members before it, Normal and Technical.
	/// </summary>
	public enum EQuestRoutineType
	{
		Normal = 0,
		Technical = 1,
		Max = 2,
	}

	/// <summary>
	/// Numbers rise from Unavailable 1 to Complete 6. There is no zero member, so an unset status
	/// is unnamed.
	/// </summary>
	public enum EQuestStatus
	{
		Unavailable = 1,
		New = 2,
		NotCleared = 3,
		Cleared = 4,
		SpecialCleared = 5,
		Complete = 6,
	}

	public enum EQuestType
	{
		Main = 1,
		Special = 2,
		Sub = 3,
		Gate = 4,
		Challenge = 5,
		Triathlon = 6,
	}

	/// <summary>
	/// Seven grades numbered 1–7 in rising order, with no zero member.
	/// </summary>
	public enum ERarity
	{
		N = 1,
		NP = 2,
		R = 3,
		RP = 4,
		SR = 5,
		SRP = 6,
		SSR = 7,
	}

	public enum EReviewType
	{
		None = 0,
		BeforeBattle = 1,
		AfterBattle = 2,
	}

	public enum ERewardFactorType
	{
		Etc = 0,
		Drop = 1,
	}

	/// <summary>
	/// Starts at 1001 and skips 1005; casting 1005 yields an unnamed value.
	/// </summary>
	public enum ERewardType
	{
		Item = 1001,
		Unit = 1002,
		Ticket = 1003,
		DopedUnit = 1004,
		Equipment = 1006,
		BattleItem = 1007,
		BattleItemMaterial = 1008,
		BattleItemRecipe = 1009,
	}

	public enum ESamuraiShotLaserEffect
	{
		Common = 1,
	}

	public enum EShopBonusPeriodType
	{
		BeginTutorial = 0,
		BeginStartAt = 1,
	}

	public enum EShopID
	{
		PaidCurrencyShop = 1,
		ItemShop = 2,
		FeedbackStoneShop = 3,
	}

	public enum EShopItemDisplayType
	{
		Normal = 0,
		Bonus = 1,
	}

	public enum EShotBoomerangEffect
	{
		Shot = 1,
		Shuriken = 2,
		QuickBoomerang = 3,
	}

	public enum EShotBreakableBullet
	{
		SlashMedium = 1,
		SlashLarge = 2,
		MagicMedium = 3,
		MagicLarge = 4,
		BlowMedium = 5,
		BlowLarge = 6,
	}

	public enum EShotBulletTimeEffect
	{
		Start = 1,
		Loop = 2,
		End = 3,
		Coerce = 4,
	}

	public enum EShotContinuityExplosive
	{
		Small = 1,
		Medium = 2,
		Lar = 3,
	}

	public enum EShotContinuouslySlash
	{
		Type_01 = 1,
	}

	public enum EShotConversionType
	{
		Destroy = 0,
		Skill = 1,
		Heart = 2,
	}

	public enum EShotDamageAreaEffect
	{
		Small = 1,
		Medium = 2,
		Large = 3,
	}

	/// <summary>
	/// Invisible = 0 is the default effect.
	/// </summary>
	public enum EShotExplosiveEffect
	{
		Invisible = 0,
		SmallExplosion = 1,
		MediumExplosion = 2,
		LargeExplosion = 3,
		Golem = 4,
	}

	/// <summary>
	/// Visible = 0, so an unset value means visible; EShotTargetCircleVisible uses the same
	/// numbering.
	/// </summary>
	public enum EShotExplosiveVisible
	{
		Visible = 0,
		Invisible = 1,
	}

	public enum EShotFieldEffect
	{
		Invalid = 0,
		Imbibe = 1,
		Leaf = 2,
	}

	public enum EShotHomingLaserEffect
	{
		LockShot = 1,
		Explosion = 2,
	}

	public enum EShotLaserEffect
	{
		FireSign = 1,
		Loop = 2,
		End = 3,
	}

	public enum EShotLockLaserEffect
	{
		LockShot = 1,
		ExtinguishLockShot = 2,
		StartLockOn = 3,
		LockOn = 4,
		Laser = 5,
		Explosion = 6,
		EnemyLockShot = 7,
		EnemyExtinguishLockShot = 8,
		EnemyStartLockOn = 9,
		EnemyLockOn = 10,
		EnemyLaser = 11,
		EnemyExplosion = 12,
	}

	/// <summary>
	/// Begin/End members bracket three ranges: 1–16 between 0 and 999, 1000–1010 between IwaoBegin
	/// and IwaoEnd, and 2004–2013 between 2000 and 2999. A range check against one pair tells which
	/// group a value falls in. That check must be inclusive at IwaoBegin, or it will leave out
	/// Leaf.
	/// </summary>
	public enum EShotNormalEffect
	{
		ShotNormalEffectBegin = 0,
		SEnemy = 1,
		MEnemy = 2,
		LEnemy = 3,
		Knight = 4,
		Wizard = 5,
		Samurai = 6,
		Ninja = 7,
		Beast = 8,
		Golem = 9,
		Dragon = 10,
		Angel = 11,
		Devil = 12,
		WizardDeathBall = 13,
		SuperNinja = 14,
		SuperKnight = 15,
		Formula = 16,
		ShotNormalEffectEnd = 999,
		IwaoBegin = 1000,
		/// <summary>
		/// Shares 1000 with IwaoBegin, so the two are the same value. Equality checks cannot tell
		/// them apart, and ToString on 1000 may return either name.
		/// </summary>
		Leaf = 1000,
		Metal = 1001,
		CrashBomb = 1002,
		AirShooter = 1003,
		AtomicFire = 1004,
		ChargeFire = 1005,
		ChargeWater = 1006,
		ChargeWood = 1007,
		ChargeLight = 1008,
		ChargeDark = 1009,
		ChargeNone = 1010,
		IwaoEnd = 1999,
		EnemyCustomShapeShotBegin = 2000,
		/// <summary>
		/// Each Enemy member is its counterpart from the first range plus 2000, e.g. EnemyDragon
		/// 2010 = Dragon 10 + 2000. The numbers 2001–2003 are unnamed, and SuperNinja, SuperKnight
		/// and Formula have no Enemy form.
		/// </summary>
		EnemyKnight = 2004,
		EnemyWizard = 2005,
		EnemySamurai = 2006,
		EnemyNinja = 2007,
		EnemyBeast = 2008,
		EnemyGolem = 2009,
		EnemyDragon = 2010,
		EnemyAngel = 2011,
		EnemyDevil = 2012,
		EnemyWizardDeathBall = 2013,
		EnemyCustomShapeShotEnd = 2999,
	}

	public enum EShotNormalSpeedType
	{
		Normal = 0,
		Acceleration = 1,
	}

	public enum EShotReflectionHomingLaserEffect
	{
		LockShot = 1,
		Explosion = 2,
	}

	public enum EShotReflectionLaser
	{
		Bulelt = 1,
		Reflect = 2,
	}

	public enum EShotSlash
	{
		Type_01 = 1,
	}

	public enum EShotTargetCircleVisible
	{
		Visible = 0,
		Invisible = 1,
	}

	public enum EShotType
	{
		Normal = 1,
		Laser = 2,
		Explosive = 3,
		LockLaser = 4,
		Option = 5,
		Field = 6,
		Boomerang = 7,
		HomingLaser = 8,
		BulletTime = 9,
		Combo = 10,
		DamageArea = 11,
		SpecialShot = 12,
		Slash = 13,
		ContinuouslySlash = 14,
		ControllableField = 15,
		ReflectionLaser = 16,
		ReflectionHomingLaser = 17,
		ContinuityExplosive = 18,
		DirectDamage = 19,
		DirectDamageSpShot = 20,
		Charge = 21,
		DirectNormalDamage = 22,
		SpinSlash = 23,
		Arch = 24,
		Cannon = 25,
		Tap = 26,
	}

	public enum ESkillGainFieldEffectType
	{
		Water = 1,
		Dark = 2,
	}

	public enum ESkillMotion
	{
		Attack = 1,
		Support = 2,
		Shot = 3,
		Summon = 4,
	}

	public enum ESortieStatus
	{
		Sortie = 0,
		Retire = 1,
		Clear = 2,
		SpecialClear = 3,
	}

	public enum ESpecialConditionType
	{
		Element = 1,
		Class = 2,
		NoSkills = 3,
		NoDamage = 4,
		NoGold = 5,
		NoDeadline = 6,
		LimitPTCost = 7,
		NoDuplicationUnit = 8,
		NoContinue = 9,
		NoBattleItem = 10,
		LeaderElement = 11,
		LeaderClass = 12,
		LimitLeaderRarity = 13,
		LimitLeaderCost = 14,
	}

	public enum ESpecialQuestType
	{
		Gold = 1,
		SpecialPoint = 2,
		TimeAttack = 3,
		TimeLimit = 4,
	}

	public enum ESubQuestTerm
	{
		All = 0,
		TermA = 1,
		TermB = 2,
		TermC = 3,
	}

	public enum ESubQuestType
	{
		None = 0,
		Type01 = 1,
		Type02 = 2,
		Type03 = 3,
		Type04 = 4,
		Type05 = 5,
	}

	public enum ESupportSkillType
	{
		Default = 1,
	}

	public enum ETalkCharaIconType
	{
		Boss = 0,
		Bear = 1,
	}

	public enum ETalkPurposeType
	{
		BeforeBattle = 0,
		AfterBattle = 1,
	}

	/// <summary>
	/// Each group has a _base member on a multiple of 1000, and its other members sit at base + n.
	/// For example, Element_Wood 2003 = Element_base 2000 + 3, and integer division by 1000 gives
	/// the group number, here 2. Equipment = 5001 has no matching base member.
	/// </summary>
	public enum ETicketType
	{
		Rarity_base = 1000,
		Rarity_01 = 1001,
		Rarity_02 = 1002,
		Rarity_03 = 1003,
		Rarity_04 = 1004,
		Rarity_05 = 1005,
		Rarity_06 = 1006,
		Rarity_07 = 1007,
		Rarity_08 = 1008,
		Rarity_09 = 1009,
		Element_base = 2000,
		Element_Fire = 2001,
		Element_Water = 2002,
		Element_Wood = 2003,
		Element_Light = 2004,
		Element_Dark = 2005,
		Element_None = 2006,
		Class_base = 3000,
		Class_Knight = 3001,
		Class_Wizard = 3002,
		Class_Samurai = 3003,
		Class_Ninja = 3004,
		Class_Beast = 3005,
		Class_Golem = 3006,
		Class_Dragon = 3007,
		Class_Angel = 3008,
		Class_Demon = 3009,
		Special_base = 4000,
		Special_001 = 4001,
		Special_002 = 4002,
		Special_003 = 4003,
		Special_004 = 4004,
		Special_005 = 4005,
		Special_006 = 4006,
		Special_007 = 4007,
		Special_008 = 4008,
		Special_009 = 4009,
		Special_010 = 4010,
		Special_011 = 4011,
		Special_012 = 4012,
		Special_013 = 4013,
		Special_014 = 4014,
		Special_015 = 4015,
		Special_016 = 4016,
		Special_017 = 4017,
		Special_018 = 4018,
		Special_019 = 4019,
		Special_020 = 4020,
		Special_021 = 4021,
		Special_022 = 4022,
		Special_023 = 4023,
		Special_024 = 4024,
		Special_025 = 4025,
		Special_026 = 4026,
		Special_027 = 4027,
		Special_028 = 4028,
		Special_029 = 4029,
		Special_030 = 4030,
		Special_031 = 4031,
		Special_032 = 4032,
		Special_033 = 4033,
		Special_034 = 4034,
		Special_035 = 4035,
		Special_036 = 4036,
		Special_037 = 4037,
		Special_038 = 4038,
		Special_039 = 4039,
		Special_040 = 4040,
		Special_041 = 4041,
		Special_042 = 4042,
		Special_043 = 4043,
		Special_044 = 4044,
		Special_045 = 4045,
		Special_046 = 4046,
		Special_047 = 4047,
		Special_048 = 4048,
		Special_049 = 4049,
		Special_050 = 4050,
		Special_051 = 4051,
		Special_052 = 4052,
		Special_053 = 4053,
		Special_054 = 4054,
		Special_055 = 4055,
		Special_056 = 4056,
		Special_057 = 4057,
		Special_058 = 4058,
		Special_059 = 4059,
		Special_060 = 4060,
		Special_061 = 4061,
		Special_062 = 4062,
		Special_063 = 4063,
		Special_064 = 4064,
		Equipment = 5001,
	}

	public enum ETimeConditionType
	{
		ClockRange = 1,
		DayOfWeek = 2,
		MonthOfYear = 3,
		DateRange = 4,
	}

	public enum ETimeLimitType
	{
		GameOver = 1,
		QuestClear = 2,
	}

	public enum ETimeServiceGachaDivision
	{
		None = 0,
		Morning = 1,
		Lunch = 2,
		Dinner = 3,
	}

	public enum ETrustyRank
	{
		Bronze = 1,
		Silver = 2,
		Gold = 3,
		Sapphire = 4,
		Ruby = 5,
		Diamond = 6,
		Master = 7,
	}

	/// <summary>
	/// Steps 0–4 come before Finished = 5, so Progress00 is also the default value.
	/// </summary>
	public enum ETutorialProgress
	{
		Progress00 = 0,
		Progress01 = 1,
		Progress02 = 2,
		Progress03 = 3,
		Progress04 = 4,
		Finished = 5,
	}

	public enum ETutorialUnitType
	{
		Grown = 0,
		Evolution = 1,
	}

	public enum EUnitSize
	{
		S = 1,
		M = 2,
		L = 3,
		LL = 4,
	}

	public enum EUserGrade
	{
		None = 0,
		Beginner = 1,
		Intermediate = 2,
	}

	public enum EUtmostSkillType
	{
		CleanHit = 1,
		SkillGainField = 2,
		SkillTimerDelay = 3,
		ResourceShift = 4,
		DamageAmplifyField = 5,
	}

	/// <summary>
	/// Player voices sit at 1 and 11–17, enemy voices at 21–31; the numbers 2–10 and 18–20 are
	/// unnamed.
	/// </summary>
	public enum EVoiceType
	{
		None = 0,
		Encyclopedia = 1,
		SkillCutin = 11,
		SuperSkillCutin = 12,
		MoveWave = 13,
		SkillAttack = 14,
		FeverStart = 15,
		FeverCheer = 16,
		QuestClear = 17,
		EnemySkillCharge = 21,
		EnemySkill = 22,
		EnemySuperSkill = 23,
		EnemyFeverCharge = 24,
		EnemyFeverStart = 25,
		EnemyHelpCharge = 26,
		EnemyHelp = 27,
		EnemyComeOn = 28,
		EnemyBossHelper = 29,
		EnemyDamage = 30,
		EnemyDead = 31,
	}

	/// <summary>
	/// Numbered 1–6 with no zero member, so an unset wave type is unnamed.
	/// </summary>
	public enum EWaveType
	{
		Legion = 1,
		Elite = 2,
		Boss = 3,
		BonusSweep = 4,
		BonusRareMonster = 5,
		Annihilation = 6,
	}
}
