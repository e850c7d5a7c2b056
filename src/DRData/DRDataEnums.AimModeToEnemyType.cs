/*
 * Declares the enums that game data uses for units, battle, items, drops and enemies. Several
 * start at 1 with no named 0, so a default value of such a type matches no member, while EClass
 * and EElement add a Max entry one past their last real value.
 */
namespace DRData
{
	public enum EAimMode
	{
		None = 0,
		Burst = 1,
		Shot = 2,
		FixedPoint = 3,
	}

	public enum EAmountType
	{
		None = 0,
		Fixed = 1,
		Ratio = 2,
	}

	public enum EArousalAbilityType
	{
		UpperLimitLevel = 1,
		ActiveSkill = 2,
		LeaderSkill = 3,
		SupportSkill = 4,
	}

	public enum EBarrierPositionType
	{
		TypeA = 1,
		TypeB = 2,
		TypeC = 3,
		TypeD = 4,
	}

	public enum EBattleItemMaterialType
	{
		Grass = 1,
		Water = 2,
		Bone = 3,
		Seed = 4,
		Ore = 5,
		Metal = 6,
		MagicCrystal = 7,
		JewelryPieces = 8,
	}

	public enum EBattleItemRecipeStatus
	{
		Unknown = 0,
		Creatable = 1,
	}

	public enum EBattleItemType
	{
		Recover = 1,
		Enhance = 2,
		Weaken = 3,
		Attack = 4,
		Etc = 5,
	}

	public enum EBoostType
	{
		Health = 1,
		SkillPoints = 2,
		Attack = 3,
		Experience = 4,
		Gold = 5,
		Drop = 6,
	}

	public enum EChargeEffect
	{
		Short = 1,
		Medium = 2,
		Long = 3,
		VeryLong = 4,
		BreakableShot = 5,
		UnBreakableShot = 6,
		DirectNormal = 7,
		DirectBreakable = 8,
	}

	public enum EClass
	{
		None = 0,
		Knight = 1,
		Wizard = 2,
		Samurai = 3,
		Ninja = 4,
		Beast = 5,
		Golem = 6,
		Dragon = 7,
		Angel = 8,
		Demon = 9,
		ReinforcementSacrifice = 10,
		EvolutionSacrificeA = 11,
		EvolutionSacrificeB = 12,
		EvolutionSacrificeC = 13,
		EvolutionSacrificeD = 14,
		GoldSacrifice = 15,
		EventSacrifice = 16,
		Bonus = 17,
		Max = 18,
	}

	public enum ECollectionStatus
	{
		Undiscovered = 1,
		Discovered = 2,
		Owned = 3,
	}

	/// <summary>
	/// Shares the values 1 to 5 with EComboShotType below, which adds None as 0, so a cast between
	/// the two keeps B through SSS.
	/// </summary>
	public enum EComboShotEffect
	{
		B = 1,
		A = 2,
		S = 3,
		SS = 4,
		SSS = 5,
	}

	public enum EComboShotType
	{
		None = 0,
		B = 1,
		A = 2,
		S = 3,
		SS = 4,
		SSS = 5,
	}

	public enum ECompatibilityType
	{
		Advantage = 0,
		Normal = 1,
		Disadvantage = 2,
	}

	public enum ECompositionEventType
	{
		None = 0,
		Experience = 1,
		SkillLevel = 2,
		All = 3,
	}

	public enum EConditionType
	{
		And = 0,
		Or = 1,
	}

	/// <summary>
	/// There is no 5: Ticket is 4 and Gold jumps to 6, so a loop from 1 to 9 over this type meets
	/// one unnamed value.
	/// </summary>
	public enum EConsumeType
	{
		RealMoney = 1,
		PaidCurrency = 2,
		FriendPoint = 3,
		Ticket = 4,
		Gold = 6,
		Stamina = 7,
		MagicCoin = 8,
		Ring = 9,
	}

	public enum ECoordinateType
	{
		None = 0,
		Relative = 1,
		Absolute = 2,
		RelativePlayer = 3,
	}

	public enum EDamageElementType
	{
		None = 0,
		Slash = 1,
		Blow = 2,
		Piercing = 3,
		Magic = 4,
		Explosion = 5,
	}

	public enum EDamageLevel
	{
		None = 0,
		Normal = 1,
		Factor = 2,
	}

	public enum EDamageModifier
	{
		IgnoreDefense = 1,
		Penetrate = 2,
		Multihit = 3,
	}

	/// <summary>
	/// Sunday is 1 here, while System.DayOfWeek has Sunday as 0, so converting from that type needs
	/// adding 1; for example Friday, 5 there, becomes 6.
	/// </summary>
	public enum EDayOfWeek
	{
		Sunday = 1,
		Monday = 2,
		Tuesday = 3,
		Wednesday = 4,
		Thursday = 5,
		Friday = 6,
		Saturday = 7,
	}

	public enum EDeamonShotLaserEffect
	{
		Common = 1,
	}

	public enum EDeathAnimation
	{
		KnockDown = 0,
		BlowBack = 1,
		FlyOffScreen = 2,
	}

	public enum EDrawType
	{
		BothDraw = 0,
		SingleDraw = 1,
		MultipleDraw = 2,
		None = 3,
	}

	public enum EDropType
	{
		Skill = 1,
		Health = 2,
		Gold = 3,
		SpecialPoint = 4,
		ComboShot = 5,
	}

	/// <summary>
	/// None is 6 rather than 0, so a zero value is no member at all; Max, 7, is one past None.
	/// </summary>
	public enum EElement
	{
		Fire = 1,
		Water = 2,
		Wood = 3,
		Light = 4,
		Dark = 5,
		None = 6,
		Max = 7,
	}

	public enum EEnemyShotAttribute
	{
		Purple = 1,
		Red = 2,
		Blue = 3,
	}

	public enum EEnemySkillType
	{
		Damage = 1,
		Recover = 2,
		Shield = 3,
		SpeedUp = 4,
		Delay = 5,
		Flee = 6,
		Fever = 7,
		BlackCurtain = 8,
		SpecialAttack = 9,
		Barrier = 10,
		DecreaseSkill = 11,
		EnhancementCancel = 12,
		Bind = 13,
		ReduceShotTime = 14,
		IncreaseWaitTime = 15,
		SlowPlayer = 16,
		DecreaseShotChangeTime = 17,
		/// <summary>
		/// BattleSchedule sits at 10001, far from the 1 to 17 range, so it stays apart from the
		/// ordinary skill kinds.
		/// </summary>
		BattleSchedule = 10001,
	}

	public enum EEnemyType
	{
		Legion = 1,
		Elite = 2,
		Boss = 3,
		Reinforcement = 4,
	}
}
