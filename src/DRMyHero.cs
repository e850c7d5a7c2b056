/*
 * Stores the player's chosen hero unit id and a 3D display flag in DRPlayerPrefs, and keeps the id
 * in memory after the first read. Instance creates the singleton lazily and runs Init until Init
 * succeeds. Init clears the saved choice when that unit is no longer owned. Setting, clearing or
 * updating the id also turns the 3D flag off.
 */
using System;
using DRData;

public class DRMyHero
{
	private static readonly int UNSET_USER_UNIT_ID = -1;
	private static readonly string KEY_USER_UNIT_ID = DRCommonUIUtility.MyHeroUserUnitIDSaveKey;
	private static readonly string KEY_SHOWING_3D = DRCommonUIUtility.MyHeroShowIn3DSaveKey;

	/// <summary>
	/// Cached copy of the stored id; every write and every clear sets it to null, so the next read
	/// parses the stored text again.
	/// </summary>
	private long?			_userUnitId;
	private bool			_inited = false;
	
	private static DRMyHero	_instance = null;

	public static DRMyHero Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new DRMyHero();
			}

			// Init returns without marking itself done while UnitManager is null, so every later
			// access to Instance tries it again.
			if (!_instance._inited)
			{
				_instance.Init();
			}
			
			return _instance;
		}
	}
	
	private void Init()
	{
		if (DRDataManager.Instance == null
			|| DRDataManager.Instance.UnitManager == null)
		{
			return;
		}
		
		DRDataPlayerUnitInstance hero = DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(GetUserUnitId(), true);
		// Both the saved id and the 3D flag are removed when a registered unit is no longer owned.
		if (IsRegistered() && (hero == null))
		{
			// 登録ユニットが所有ユニットにない場合、設定をなかったことにする
			_instance.ClearAllSettings();
		}

		_inited = true;
	}
	
	public void SetUserUnitId( long id )
	{
		SetIdToPlayerPrefs( id );
		Set3DMode( false );
	}
	
	public void UnsetUserUnitId()
	{
		SetIdToPlayerPrefs( UNSET_USER_UNIT_ID );
		Set3DMode( false );
	}
	
	public long GetUserUnitId()
	{
		// A missing key is first written as -1 and the flag as off, so a fresh install reads as
		// unregistered.
		if( !DRPlayerPrefs.HasKey( KEY_USER_UNIT_ID ) )
		{
			SetIdToPlayerPrefs( UNSET_USER_UNIT_ID );
			Set3DMode( false );
		}
		
		return GetIdFromPlayerPrefs();
	}

	public bool IsRegistered()
	{
		return ( GetUserUnitId() != UNSET_USER_UNIT_ID );
	}
	
	public bool UpdateUserUnitId( long oldId, long newId )
	{
		bool updated = false;
		
		// The id is replaced only when the stored id equals oldId; the return value says whether
		// that happened.
		if( DRPlayerPrefs.HasKey( KEY_USER_UNIT_ID )
			&& GetIdFromPlayerPrefs() == oldId )
		{
			SetIdToPlayerPrefs( newId );
			Set3DMode( false );
			updated = true;
		}
		
		return updated;
	}
	
	public void ClearAllSettings()
	{
		if (DRPlayerPrefs.HasKey(KEY_USER_UNIT_ID))
		{
			DRPlayerPrefs.DeleteKey(KEY_USER_UNIT_ID);
		}

		if (DRPlayerPrefs.HasKey(KEY_SHOWING_3D))
		{
			DRPlayerPrefs.DeleteKey(KEY_SHOWING_3D);
		}

		_userUnitId = null;
	}

	public void Set3DMode( bool showIn3D )
	{
		DRPlayerPrefs.SetInt( KEY_SHOWING_3D, ( showIn3D ? 1 : 0 ) );
	}
	
	public bool Is3DMode()
	{
		// A missing flag is first stored as 0, so the result then defaults to false.
		if( !DRPlayerPrefs.HasKey( KEY_SHOWING_3D ) )
		{
			Set3DMode( false );
		}
		
		return DRPlayerPrefs.GetInt( KEY_SHOWING_3D ) == 1;
	}
	
	private void SetIdToPlayerPrefs( long id )
	{
		DRPlayerPrefs.SetString( KEY_USER_UNIT_ID, id.ToString() );
		_userUnitId = null;
	}
	
	private long GetIdFromPlayerPrefs()
	{
		if( !_userUnitId.HasValue )
		{
			// The id is stored as text, so it is parsed here; Convert.ToInt64 throws if that text
			// is not a number.
			_userUnitId = Convert.ToInt64( DRPlayerPrefs.GetString( KEY_USER_UNIT_ID ) );
		}
		
		return _userUnitId.Value;
	}
}
