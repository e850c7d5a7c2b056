/*
 * Defines the shared vocabulary of the Bluetooth battle link: enums that tag the kind of data
 * exchanged, the battle mode and role, wave movement kinds, the connection role and enemy action
 * phases, plus parameterless delegates for phase and battle events and delegates that take
 * received data as a string.
 */
namespace DRBluetooth
{
	public delegate void DecidedContinueWhenActiveFromBluetooth();

	public enum EADataType
	{
		Item = 0,
		InitializeData = 1,
		PlayerPosition = 2,
		BattleSchedule = 3,
		EnemySkillAction = 4,
		ReinforcementEnemyAction = 5,
		CreateServant = 6,
		ChangeWaveMove = 7,
		ShotPosition = 8,
		ShotHitEvent = 9,
		ShotHitDamage = 10,
	}

	/// <summary>
	/// Single is 0, so an unset field of this type reads as Single.
	/// </summary>
	public enum EBattleMode
	{
		Single = 0,
		Multi = 1,
	}

	/// <summary>
	/// Control is 0, and so is the value of an unset field of this type.
	/// </summary>
	public enum EBattleType
	{
		Control = 0,
		View = 1,
	}

	public enum EChangeWaveMoveType
	{
		Advance = 0,
		Back = 1,
		LR = 2,
		Deadline = 3,
		RareEnemy = 4,
	}

	/// <summary>
	/// NOTHING is 0, so a field of this type that was never assigned reads as no connection.
	/// </summary>
	public enum EConnectionType
	{
		NOTHING = 0,
		HOST = 1,
		CLIANT = 2,
	}

	public enum EEnemySkillActionType
	{
		Start = 0,
		Use = 1,
		Take = 2,
		Finish = 3,
	}

	public enum EReinforcementEnemyActionType
	{
		AppearMoveFinished = 0,
		RoundTripTurned = 1,
		Move = 2,
		Stop = 3,
	}

	public delegate void FinishedBattleFromBluetooth();
	public delegate void FinishedSkillWhenActiveFromBluetooth();
	public delegate void FinishedSkillWhenWaitFromBluetooth();
	public delegate void RecieveEnemyDataWhenActiveFromBluetooth( string str );
	public delegate void RecieveEnemyShotDataWhenActiveFromBluetooth( string str );
	public delegate void RecieveEnemySkillDataWhenActiveFromBluetooth( string str );
	public delegate void RecieveItemDataWhenActiveFromBluetooth( string str );
	public delegate void RecievePlayerDataWhenActiveFromBluetooth( string str );
	public delegate void RecievePlayerShotDataWhenActiveFromBluetooth( string str );
	public delegate void RecievePlayerSkillDataWhenActiveFromBluetooth( string str );
	public delegate void SelectedSkillWhenActiveFromBluetooth();
	public delegate void StartedActivePhaseFromBluetooth();
	public delegate void StartedBattleFromBluetooth();
	public delegate void StartedContinueWhenActiveFromBluetooth();
	public delegate void StartedSkillWhenActiveFromBluetooth();
	public delegate void StartedSkillWhenWaitFromBluetooth();
	public delegate void StartedWaitPhaseFromBluetooth();
}
