/*
 * Holds debug settings for shots, guns and gun sets as static, process-wide instances that any
 * code can read or change, next to static setters keyed by an index and an IsEnable switch that
 * starts off. DebugDataGun ties a gun entry to these shared settings: SetDebugShotParam forwards
 * the shared shot type, cast to int, to SetDebugShotData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DRDebugShotUtility : MonoBehaviour
{
	/// <summary>
	/// Static, so one flag is shared by every instance and scene, and it starts false.
	/// </summary>
	public	static	bool							IsEnable		= false;
	/// <summary>
	/// Debug copy of the shot settings; each field starts at the default shown, so a fresh instance
	/// already describes a complete shot.
	/// </summary>
	public class DebugParamShot
	{
		public long ID;
		public DRData.EShotType Type = DRData.EShotType.Normal;
		public DRData.EElement Element = DRData.EElement.Fire;
		public float Damage = 1.0f;
		public float Speed = 15f;
		public float CollisionRadius = 0.8f;
		public DRData.EDeathAnimation DeathAnimation;
		public bool IsEnableDebugShotEffect;
		public DRData.EShotNormalEffect ShotNormalEffect = DRData.EShotNormalEffect.Knight;
		public int ShotLaserEffect = -1;
		public DRData.EShotExplosiveEffect ShotExplosiveEffect = DRData.EShotExplosiveEffect.MediumExplosion;
		public DRData.EShotDamageAreaEffect ShotDamageAreaEffect = DRData.EShotDamageAreaEffect.Medium;
		public DRData.EShotBoomerangEffect ShotBoomerangEffect = DRData.EShotBoomerangEffect.Shot;
		public float Range = 15f;
		public int PenetratingNum = -1;
		public float MultihitInterval = 0.1f;
		public int OptionNum = 1;
		public DRData.EOptionType OptionType = DRData.EOptionType.Fixed;
		public DRData.EClass OptionEffectClass = DRData.EClass.Knight;
		public bool IsDragonExplosive;
		public bool IsMultihit;
		public bool IsDefenseIgnoring;
		public bool IsPenetrating;
		public bool IsChangeOptionType;
		public bool IsChangeOptionEffect;
		public bool IsChangeEnemySpecialShotType;
		public int EnemySpecialShotType = -1;
		public int EnemySpecialShotSize = -1;
		public int EnemySPShotArmour;
		public bool IsChangeEnemySpecialShotSize;
		public DRData.EElement EnemySpecialShotElement = DRData.EElement.Fire;
		public bool IsChangeFieldShotType;
		public DRData.EFieldType FieldShotType;
		public DRData.EShotFieldEffect FieldShotEffect;
	}

	/// <summary>
	/// Created once when the class loads and shared; changes made through it last until the field
	/// is reassigned.
	/// </summary>
	public	static	DebugParamShot					_debugShotParam	= new DebugParamShot();

	public class DebugParamGun
	{
		public long ID;
		public DRData.DRDataShot Shot;
		public float FireInterval = 1.56f;
		public float Angle;
		public int BurstCount = 1;
		public float BurstInterval = 0.5f;
		public DRData.EAimMode AimMode;
		/// <summary>
		/// Nullable, so a gun can carry no fire count at all; the default is 9.
		/// </summary>
		public int? FireCount = 9;
		public float FirstFireDelay;
		public float ChargeTime;
		public DRData.EChargeEffect ChargeEffect = DRData.EChargeEffect.Short;
		public	bool			IsLaunchingCoordinates;
		public	float			LaunchingCoordinatesX;
		public	float			LaunchingCoordinatesY;
	}

	public	static	DebugParamGun					_debugGunParam	= new DebugParamGun();

	public class DebugDataGun
	{
		public DebugDataGun(long id)
		{
		}

		/// <summary>
		/// Calls the virtual SetDebugGunData hook, so a subclass that overrides it decides what
		/// loading does.
		/// </summary>
		public void InitializeFromDB()
		{
			SetDebugGunData();
		}

		public void SetData(DRData.DRDataGun GunData)
		{
		}

		public void SetDebugShotParam()
		{
			// Passes the shared shot settings' type rather than a per-gun value, so every
			// DebugDataGun uses the same shot type.
			DRDebugShotUtility.SetDebugShotData((int)DRDebugShotUtility._debugShotParam.Type);
		}

		protected virtual void SetDebugGunData()
		{
		}
	}

	public class DebugParamGunSet
	{
		public long ID;
		public string Description;
		/// <summary>
		/// Initialized inline, so GunList is never null on a new set.
		/// </summary>
		public List<DebugDataGun> GunList = new List<DebugDataGun>();
	}

	/// <summary>
	/// Like the shot and gun settings, the gun set is a single static instance shared across the
	/// program.
	/// </summary>
	public	static	DebugParamGunSet				_debugGunSetParam	= new DebugParamGunSet();


	public	static	void	AddGun()
	{
	}
	
	public	static	void	ClearGun()
	{
	}

	public static	void SetDefault()
	{
	}
	
	public static void SetDebugShotData(int idx)
	{
	}
	
	public static void SetNormalShotEffect(int idx)
	{
	}
	
	public static void SetLaserShotEffect(int idx)
	{
	}
	
	public static void SetExplosiveShotEffect(int idx)
	{
	}
	
	public static void SetBoomerangShotEffect(int idx)
	{
	}
	
	public static void SetDamageAreaShotEffect(int idx)
	{
	}
	
	public static void SetOptionNum(int idx)
	{
	}
	
	public static void SetOptionType(int idx)
	{
	}
	
	public static void SetEnemySPShotType(int idx)
	{
	}
	
	public static void SetEnemySPShotArmour(int idx)
	{
	}
	
	public static void SetEnemySPShotSize(int idx)
	{
	}
	
	public static void WriteDebugShotData()
	{
	}
	
	static void WriteLog(string text, bool isColor = false)
	{
	}
}
