/*
 * Base class for leader skills. It keeps the leader unit, the skill data and a friend flag. At
 * construction it picks, from the given units, those that match the data's class and element
 * flags. Subclasses read their typed data by casting SkillData and use TargetUnitList or
 * TargetCount for target tests and scaling.
 */
using System;
using System.Collections.Generic;

using DRData;

public abstract class DRLeaderSkillBase
{
	public DRLeaderSkillBase(
			DRDataPlayerUnitInstance leaderUnit,
			List< DRDataPlayerUnitInstance > allUnits,
			DRDataLeaderSkill skillData,
			bool isFriend )
	{
		LeaderUnit = leaderUnit;
		SkillData = skillData;
		IsFriendSkill = isFriend;

		// Targets are fixed here from allUnits, so units added afterwards are never seen by
		// IsTarget or TargetCount.
		EntryTargetUnits( allUnits );
	}

	/// <summary>スキル対象ユニットリスト</summary>
	protected List< DRDataPlayerUnitInstance > TargetUnitList { get; private set; }
	protected DRDataLeaderSkill SkillData { get; private set; }
	protected DRDataPlayerUnitInstance LeaderUnit { get; private set; }

	public long SkillId
	{
		get { return ( SkillData.ID ); }
	}

	public long[] DisableSkillIds
	{
		get { return ( SkillData.DisableSkillIds ); }
	}

	/// <summary>指定したユニットが、リーダーユニットかどうか</summary>
	public bool IsLeader( DRDataPlayerUnitInstance unit )
	{
		return ( LeaderUnit == unit );
	}

	/// <summary>指定したユニットが、スキル対象ユニットかどうか</summary>
	public bool IsTarget( DRDataPlayerUnitInstance unit )
	{
		return ( TargetUnitList.Contains( unit ) );
	}

	/// <summary>スキル対象ユニット数</summary>
	public int TargetCount
	{
		get { return ( TargetUnitList.Count ); }
	}

	public bool IsFriendSkill { get; private set; }

	#region Privates

	/// <summary>スキル対象ユニット一覧をエントリー</summary>
	private void EntryTargetUnits( List< DRDataPlayerUnitInstance > allUnits )
	{
		TargetUnitList = new List< DRDataPlayerUnitInstance >();

		foreach ( var unit in allUnits )
		{
			if ( !CheckTargetFlags( unit ) )
			{
				continue;
			}

			TargetUnitList.Add( unit );
		}
	}

	private bool CheckTargetFlags( DRDataPlayerUnitInstance target )
	{
		if ( ( SkillData == null ) || ( target == null ) )
		{
			return ( false );
		}

		if ( DRUtility.IsOverTargetClassLength( target.Class, SkillData.TargetClassFlags.Length ) )
		{
			return ( false );
		}

		// The flag arrays are indexed from zero while Class and Element start at 1, so Class 1
		// reads index 0.
		bool r1 = SkillData.TargetClassFlags[ ( int )target.Class - 1 ];
		bool r2 = SkillData.TargetElementFlags[ ( int )target.Element - 1 ];

		// And needs both class and element to match, and Or needs either. Any other condition
		// type, null data, a null unit or a class beyond the flag array excludes the unit.
		switch( SkillData.ConditionType )
		{
		case EConditionType.And:
			return ( r1 && r2 );

		case EConditionType.Or:
			return ( r1 || r2 );

		default:
			break;
		}
		return ( false );
	}

	#endregion
}
