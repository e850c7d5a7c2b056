/*
 * Collects the support skills attached to a party member and turns the ones whose conditions
 * currently hold into battle bonuses. The constructor reads the owner's support slots from the
 * main party once, and helper units get party index -1 and no skills. Each public query rebuilds
 * the passing list through getClearAllConditionalList, which checks the leader, unit, element and
 * class, and combo conditions live. Results therefore follow the current hit combo count. Dispose
 * drops the list, and no query may run after it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DRData;


public class DRSupportSkillController : IDisposable
{
	#region パブリック変数
	#endregion

	#region プライベート変数
	/// <summary>
	/// 条件式デリゲート
	/// </summary>
	private delegate bool ConditionalDelegate( DRDataSupportSkill dataSupportSkill );

	/// <summary>
	/// 条件式デリゲートリスト
	/// </summary>
	private static List<ConditionalDelegate> _isCanRunDelegateList = null;

	private DRPlayerCtrl _owner;
	private List<DRDataSupportSkill> _supportSkillList;
	/// <summary>
	/// Index of the owner in PlayerUnitList and SupportSlots; it is -1 for helpers or when the
	/// owner is not in the party.
	/// </summary>
	private int _partyIdx;
	#endregion

	#region プロパティ
	public float UnitCorrectionSumRatio
	{
		get
		{
			// With no party slot there is no correction, so 0 is returned.
			if( _partyIdx < 0 ){ return 0f; }

			var UnitMgr = DRDataManager.Instance.UnitManager;
			var Party = UnitMgr.PlayerMainParty;
			return Party.CalculateSupportUnitCorrectionSum( _partyIdx );
		}
	}
	#endregion

	#region コンストラクタ
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DRSupportSkillController( DRPlayerCtrl owner )
	{
		_owner = owner;

		var mgrUnit = DRDataManager.Instance.UnitManager;
		var Party = mgrUnit.PlayerMainParty;

		// バトルの対象となるサポートスキルのみを抽出する
		_supportSkillList = new List<DRDataSupportSkill>();
		if( owner.IsHelper == false ) {
			// FindIndex gives -1 when the owner's ID is absent, which leaves the skill list empty.
			_partyIdx = Party.PlayerUnitList.FindIndex( v => { return v.ID == owner.UnitData.ID; } );

			if( 0 <= _partyIdx ) {
				// SupportSlots is indexed in step with PlayerUnitList, so the owner's slot list
				// sits at the same index.
				var SupportSlots = Party.SupportSlots[ _partyIdx ];
				for( int i = 0; i < SupportSlots.Count; i++ ) {
					// Slots with no unit or no support skill are skipped.
					if( SupportSlots[i].DBData == null || SupportSlots[i].DBData.PlayerUnit == null || SupportSlots[i].DBData.PlayerUnit.SupportSkill == null ){ continue; }

					_supportSkillList.Add( SupportSlots[i].DBData.PlayerUnit.SupportSkill );
				}
			}
		}else {
			_partyIdx = -1;
		}

		// 条件式デリゲートリスト初期化
		if( _isCanRunDelegateList == null ) {
			// The list is static and built by the first controller, so every later instance shares
			// it.
			_isCanRunDelegateList = new List<ConditionalDelegate>();
			_isCanRunDelegateList.Add( ConditionalParentLeader );
			_isCanRunDelegateList.Add( ConditionalParentElement );
			_isCanRunDelegateList.Add( ConditionalParentClass );
			_isCanRunDelegateList.Add( ConditionalParentElementAndClass );
			_isCanRunDelegateList.Add( ConditionalParentUnitID );
			_isCanRunDelegateList.Add( ConditionalComboCount );
		}
	}
	#endregion

	#region ファイナライザ
	#endregion

	#region パブリック関数

	/// <summary>
	/// リソース開放
	/// </summary>
	public void Dispose()
	{
		_owner = null;
		_supportSkillList.Clear();
		_supportSkillList = null;
	}

	/// <summary>
	/// ダメージ増加値を計算する
	/// </summary>
	/// <returns>増加量</returns>
	/// <param name="element">攻撃対象の属性</param>
	public float GetDamageBonusValue( EElement element )
	{
		float fAmount = 0f;
		// サポートスキルの条件を満たしたもののみを抽出する
		var supportSkillList = getClearAllConditionalList();

		// Ratios from the passing skills are summed: two skills of 0.1 and 0.15 give 0.25.
		for( int i = 0; i < supportSkillList.Count; ++i ) {
			var dataSkill = supportSkillList[ i ];

			// ダメージ増加値を各サポートスキルから取得する
			fAmount += GetDamageBonusRateValue( dataSkill, element );
		}
		return fAmount;
	}

	/// <summary>
	/// コンボ増加値を計算する
	/// </summary>
	/// <returns>増加量</returns>
	/// <param name="element">攻撃対象の属性</param>
	public int GetComboBonusValue( EElement element )
	{
		int iAmount = 0;
		// サポートスキルの条件を満たしたもののみを抽出する
		var supportSkillList = getClearAllConditionalList();

		// Sums the break bonus amounts of the passing skills for the target element.
		for( int i = 0; i < supportSkillList.Count; ++i ) {
			var dataSkill = supportSkillList[ i ];

			// コンボ増加値を各サポートスキルから取得する
			iAmount += GetComboBonusValue( dataSkill, element );
		}
		return iAmount;
	}

	/// <summary>
	/// SC増加値を計算する
	/// </summary>
	/// <returns>増加量</returns>
	/// <param name="element">攻撃対象の属性</param>
	public int GetSkillResourceBonusValue( EElement element )
	{
		int iAmount = 0;
		// サポートスキルの条件を満たしたもののみを抽出する
		var supportSkillList = getClearAllConditionalList();

		// Sums the skill resource amounts of the passing skills for the target element.
		for( int i = 0; i < supportSkillList.Count; ++i ) {
			var dataSkill = supportSkillList[ i ];

			// SC増加値を各サポートスキルから取得する
			iAmount += GetSkillResourceBonusValue( dataSkill, element );
		}

		return iAmount;
	}
	
	/// <summary>
	/// デバフ種別が無効になるか検査する
	/// </summary>
	/// <returns><c>true</c> if this instance check invalid penalty the specified penaltyType; otherwise, <c>false</c>.</returns>
	/// <param name="penaltyType">Penalty type.</param>
	public bool CheckInvalidPenalty( int penaltyType )
	{
		// Stays false when no passing skill lists penaltyType.
		bool bResult = false;
		// サポートスキルの条件を満たしたもののみを抽出する
		var supportSkillList = getClearAllConditionalList();

		for( int i = 0; i < supportSkillList.Count; ++i ) {
			var dataSkill = supportSkillList[ i ];
			var dataSkillDefault = dataSkill as DRDataSupportSkillDefault;
			// Only default-type skills can cancel penalties, and the first match ends both loops.
			if( dataSkillDefault == null || dataSkillDefault.InvalidPenaltyKinds == null ) {
				continue;
			}

			for( int j = 0; j < dataSkillDefault.InvalidPenaltyKinds.Length; ++j ) {
				if( penaltyType != dataSkillDefault.InvalidPenaltyKinds[ j ] ) {
					continue;
				}

				bResult = true;
				break;
			}
			if( bResult ) {
				break;
			}
		}
		return bResult;
	}

	/// <summary>
	/// コンボゲージ減少速度(倍率)を取得する
	/// </summary>
	/// <returns>倍率</returns>
	public float GetComboGaugeDecrementRate()
	{
		// Rates multiply from 1: 0.8 and 0.5 give 0.4, and with no passing skill the result stays
		// 1.
		float fAmount = 1f;
		var supportSkillList = getClearAllConditionalList();

		foreach( var dataSkill in supportSkillList ) {
			var dataSkillDefault = dataSkill as DRDataSupportSkillDefault;
			if( dataSkillDefault == null ) {
				continue;
			}

			fAmount *= dataSkillDefault.ComboGaugeDecrementRate;
		}

		return fAmount;
	}
	#endregion

	#region プライベート関数
	/// <summary>
	/// 全条件のクリアしたスキルリストを取得する
	/// </summary>
	/// <returns>リスト</returns>
	public List<DRDataSupportSkill> getClearAllConditionalList()
	{
		// Builds a new list on each call, so callers may keep or change it.
		var returnStackList = new List<DRDataSupportSkill>();

		// A skill passes only if every check that applies holds, in this order: the leader check
		// for leader skills, then unique units or element and class, then combo count.
		foreach( var dataSupportSkill in _supportSkillList ) {
			if( dataSupportSkill == null ) {
				continue;
			}

			bool bResult = true;
			// リーダーサポートスキル
			if( dataSupportSkill.Leader ) {
				bResult = ConditionalParentLeader( dataSupportSkill );
			}
			if( bResult ) {
				// 条件分岐
				if( 0 < dataSupportSkill.UniqueUnitList.Count ) {
					// A non-empty unique unit list replaces the element and class check.
					bResult = ConditionalParentUnitID( dataSupportSkill );
				} else {
					bResult = ConditionalParentElementAndClass( dataSupportSkill );
				}
			}
			// コンボ数条件分岐
			if( bResult ) {
				bResult = ConditionalComboCount( dataSupportSkill );
			}
			if( bResult ) {
				returnStackList.Add( dataSupportSkill );
			}
		}

		return returnStackList;
	}

	/// <summary>
	/// リーダー条件
	/// </summary>
	/// <param name="dataSupportSkill">サポートスキルデータ</param>
	private bool ConditionalParentLeader( DRDataSupportSkill dataSupportSkill )
	{
		var LeaderUnit = DRDataManager.Instance.UserManager.Player.LeaderUnit;
		// Passes only when the owner is the player's current leader unit.
		return _owner.UnitData.ID == LeaderUnit.ID;
	}

	/// <summary>
	/// 属性条件
	/// </summary>
	/// <param name="dataSupportSkill">サポートスキルデータ</param>
	private bool ConditionalParentElement( DRDataSupportSkill dataSupportSkill )
	{
		// Flags are indexed by enum value minus 1, so the first flag belongs to the element with
		// value 1.
		return dataSupportSkill.ElementFlags[ ( int )_owner.UnitData.Element - 1 ];
	}

	/// <summary>
	/// 型条件
	/// </summary>
	/// <param name="dataSupportSkill">サポートスキルデータ</param>
	private bool ConditionalParentClass( DRDataSupportSkill dataSupportSkill )
	{
		return dataSupportSkill.ClassFlags[ ( int )_owner.UnitData.Class - 1 ];
	}

	/// <summary>
	/// 属性条件 && 型条件
	/// </summary>
	/// <param name="dataSupportSkill">サポートスキルデータ</param>
	private bool ConditionalParentElementAndClass( DRDataSupportSkill dataSupportSkill )
	{
		bool isElement = ConditionalParentElement( dataSupportSkill );
		bool isClass = ConditionalParentClass( dataSupportSkill );

		// ConditionType 0 needs both checks to pass, and any other value needs either. A matching
		// element with a non-matching class passes only under the second case.
		return dataSupportSkill.ConditionType == 0 ? ( isElement && isClass ) : ( isElement || isClass );
	}

	/// <summary>
	/// ユニーク対象ユニットかを取得する
	/// </summary>
	/// <returns><c>真</c>:対象ユニット<c>false</c>対象外.</returns>
	/// <param name="dataSupportSkill">サポートスキルデータ</param>
	private bool ConditionalParentUnitID( DRDataSupportSkill dataSupportSkill )
	{
		// ユニットID条件
		long parentUnitID = _owner.UnitData.PlayerUnitBase.ID;
		// Matches on the base unit ID rather than on the owned unit's ID.
		var pUnit = dataSupportSkill.UniqueUnitList.Find( v => { return v.ID == parentUnitID; } );
		return pUnit != null;
	}

	/// <summary>
	/// 決められたコンボ数以上かを取得する
	/// </summary>
	/// <returns><c>true</c>:決められたコンボ数以上.</returns>
	/// <param name="dataSupportSkill">サポートスキルデータ</param>
	private bool ConditionalComboCount( DRDataSupportSkill dataSupportSkill )
	{
		// Passes once the current hit combo count reaches the skill's required count.
		return dataSupportSkill.ComboCount <= DRHitComboUtility.HitComboCount;
	}

	/// <summary>
	/// ダメージ増加値を取得する
	/// </summary>
	/// <returns>増加量</returns>
	/// <param name="dataSupportSkill">サポートスキルデータ</param>
	/// <param name="targetElement">攻撃対象の属性</param>
	private float GetDamageBonusRateValue( DRDataSupportSkill dataSupportSkill, EElement targetElement )
	{
		float fAmount = 0f;
		var dataSkillDefault = dataSupportSkill as DRDataSupportSkillDefault;

		// A null flag array (a NULL trademark column) means no damage bonus.
		if( dataSkillDefault != null && dataSkillDefault.EnemyElementFlags != null && dataSkillDefault.BreakBonusTrademarkFlags != null ) {
			int elementIndex = ( int )targetElement - 1;

			// Adds DamageBonusRatio when the EnemyElementFlags entry for the target element is
			// set.
			if( elementIndex < dataSkillDefault.BreakBonusTrademarkFlags.Length && dataSkillDefault.EnemyElementFlags[ ( int )targetElement - 1 ] ) {
				fAmount += dataSkillDefault.DamageBonusRatio;
			}
		}
		return fAmount;
	}

	/// <summary>
	/// コンボ増加値を取得する
	/// </summary>
	/// <returns>増加量</returns>
	/// <param name="dataSupportSkill">サポートスキルデータ</param>
	/// <param name="targetElement">攻撃対象の属性</param>
	private int GetComboBonusValue( DRDataSupportSkill dataSupportSkill, EElement targetElement )
	{
		int iAmount = 0;
		var dataSkillDefault = dataSupportSkill as DRDataSupportSkillDefault;

		// Adds BreakBonusAmount when the flag for the target element is set; an index past the end
		// of the array gives nothing.
		if( dataSkillDefault != null && dataSkillDefault.BreakBonusTrademarkFlags != null ) {
			int elementIndex = ( int )targetElement - 1;

			if( elementIndex < dataSkillDefault.BreakBonusTrademarkFlags.Length && dataSkillDefault.BreakBonusTrademarkFlags[ elementIndex ] ) {
				iAmount += dataSkillDefault.BreakBonusAmount;
			}
		}
		return iAmount;
	}

	/// <summary>
	/// SC増加値を取得する
	/// </summary>
	/// <returns>増加量</returns>
	/// <param name="dataSupportSkill">サポートスキルデータ</param>
	/// <param name="targetElement">御霊対象の属性</param>
	private int GetSkillResourceBonusValue( DRDataSupportSkill dataSupportSkill, EElement targetElement )
	{
		int iAmount = 0;
		var dataSkillDefault = dataSupportSkill as DRDataSupportSkillDefault;

		if( dataSkillDefault != null ) {
			// A null flag array gives no bonus.
			if( dataSkillDefault.SkillResourceBonusTrademarkFlags == null ) {
				return iAmount;
			}

			int elementIndex = ( int )targetElement - 1;

			// Adds SkillResourceBonusAmount when the target element's flag lies within the array
			// and is set.
			if( elementIndex < dataSkillDefault.SkillResourceBonusTrademarkFlags.Length && dataSkillDefault.SkillResourceBonusTrademarkFlags[ elementIndex ] ) {
				iAmount += dataSkillDefault.SkillResourceBonusAmount;
			}
		}
		return iAmount;
	}
	#endregion

	#region コルーチン
	#endregion
}
