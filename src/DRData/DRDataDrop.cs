/*
 * Describes one enemy drop: its effects, drop kind, homing mode, amount and homing range rate. It
 * also carries runtime fields for spawn position and whether a skill made it. LoadFromDB reads
 * enemy_drop_items, derives the amount from the raw value column according to the drop kind, and
 * adds one object per row. Each row is parsed inside its own try, so one bad row does not stop the
 * rest. The second constructor builds a standalone instance with ID -1, so a skill can hold its
 * own copy with settable Position and CreatedBySkill instead of sharing a loaded one.
 */
using UnityEngine;

using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 敵ドロップアイテム
	/// </summary>
	public class DRDataDrop : ADRDatabaseInitializedData
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="id">Record ID</param>
		/// <param name="effectID">エフェクトID</param>
		/// <param name="obtainEffectID">入手したときのエフェクトID</param>
		/// <param name="type">ドロップのタイプ</param>
		/// <param name="homingType">ドロップの誘導方法</param>
		/// <param name="amount">数量</param>
		/// <param name="homingRangeRate">ドロップの発生半径比率</param>
		public DRDataDrop( long id, int effectID, int obtainEffectID, EDropType type, EHomingType homingType, float amount, float homingRangeRate ) : base( id )
		{
			this.EffectID = effectID;
			this.ObtainEffectID = obtainEffectID;
			this.Type = type;
			this.HomingType = homingType;
			this.Amount = amount;
			this.HomingRangeRate = homingRangeRate;
			// Every instance starts as not skill-made and at the origin; callers set these two
			// public properties after construction.
			this.CreatedBySkill = false;
			this.Position = Vector3.zero;
		}
		
		/// <summary>
		/// スキル生成の際に、生成データを使いまわさないためのデータ生成関数です。
		/// ID は -1 になることに注意してください。
		/// </summary>
		/// <param name="effectID">エフェクトID</param>
		/// <param name="obtainEffectID">入手したときのエフェクトID</param>
		/// <param name="type">ドロップのタイプ</param>
		/// <param name="homingType">ドロップの誘導方法</param>
		/// <param name="amount">数量</param>
		/// <param name="homingRangeRate">ドロップの発生半径比率</param>
		public DRDataDrop( int effectID, int obtainEffectID, EDropType type, EHomingType homingType, float amount, float homingRangeRate ) : base( -1 )
		{
			this.EffectID = effectID;
			this.ObtainEffectID = obtainEffectID;
			this.Type = type;
			this.HomingType = homingType;
			this.Amount = amount;
			this.HomingRangeRate = homingRangeRate;
			this.CreatedBySkill = false;
			this.Position = Vector3.zero;
		}

		#region public properties
		/// <summary>
		/// エフェクトID
		/// </summary>
		public int EffectID { get; protected set; }

		/// <summary>
		/// 獲得エフェクトID
		/// </summary>
		public int ObtainEffectID { get; protected set; }

		/// <summary>
		/// ドロップのタイプ
		/// </summary>
		public EDropType Type { get; protected set; }

		/// <summary>
		/// 誘導方法
		/// </summary>
		public EHomingType HomingType { get; protected set; }

		/// <summary>
		/// 数量
		/// </summary>
		public float Amount { get; protected set; }

		/// <summary>
		/// ドロップの発生半径比率
		/// </summary>
		public float HomingRangeRate { get; protected set; }

		/// <summary>
		/// スキルによって作成されたドロップアイテムの場合はtrue
		/// </summary>
		public bool CreatedBySkill { get; set; }

		/// <summary>
		/// ドロップアイテムの発生位置
		/// </summary>
		public Vector3 Position { get; set; }
		#endregion

		/// <summary>
		/// 初期化
		/// </summary>
		public override void InitializeFromDB ()
		{
		}

		/// <summary>
		/// リンクデータの構築
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences ();
		}

		/// <summary>
		/// データベースからデータを読込みます
		/// </summary>
		/// <param name="dropDict">ドロップデータディクショナリ</param>
		public static void LoadFromDB( ref DRDataDictionary<long, DRDataDrop> dropDict ) {
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
			
			try {
				
				using( SqliteDataReader sqlReader = dbMgr.ExecuteQuery
				      ( "SELECT " +
				       	"id " +
				       	", effect " +
						", get_effect " +
				       	", kind " +
				       	", homing_type " +
				       	", value " +
				       	", homing_range_rate " +
				       	"FROM enemy_drop_items " ) ) {
					
					// ドロップアイテムの属性情報を読込みます
					if( sqlReader.HasRows ) {
						
						while( sqlReader.Read() ) {			
					
							// index restarts at 0 for each row, and the reads below must stay in
							// SELECT order: id, effect, get_effect, kind, homing_type, value,
							// homing_range_rate.
							int index = 0;							
							try {
							long id = sqlReader.GetInt64( index ); index++;
							int effectID = sqlReader.GetInt32( index ); index++;
							int obtainEffectID = sqlReader.GetInt32( index ); index++;
							EDropType type = ( EDropType )sqlReader.GetInt32( index ); index++;
							EHomingType homingType = ( EHomingType )sqlReader.GetInt32( index ); index++;
							int value = sqlReader.GetInt32( index ); index++;
							// A NULL homing_range_rate defaults to 1.0; otherwise the stored
							// integer goes through DBIntegerToFloat.
							float homingRange = ( sqlReader.IsDBNull( index ) ) ? 1.0f : DRUtility.Data.DBIntegerToFloat( sqlReader.GetInt32( index ) ); index++;
							float amount = 0.0f;
							
							// Counted kinds keep the raw integer, so value 50 for Gold gives
							// Amount 50.0. Skill and Health pass value through DBIntegerToFloat
							// instead. Any other kind leaves Amount at 0.0, whatever value holds.
							switch( type )
							{
							case EDropType.Gold:
							case EDropType.SpecialPoint:
							case EDropType.ComboShot:
								amount = ( float )value;
								break;
								
							case EDropType.Skill:
							case EDropType.Health:
								amount = DRUtility.Data.DBIntegerToFloat( value );
								break;
								
							default:
								break;
							}

							DRDataDrop drop = new DRDataDrop(
							    id,
							    effectID,
							    obtainEffectID,
							    type,
							    homingType,
							    amount,
							    homingRange
							);

							// A duplicate id or a bad row throws; the row is logged and skipped.
							dropDict.Add( drop.ID, drop );
							}
							catch( System.Exception e )
							{
								Debug.LogException( e );
							}
						}
					}
					else
					{
					}
				}
				
			}
			catch( System.Exception e )
			{
				// Only failures outside a row, such as the query itself, reach this catch.
				Debug.LogException( e );
			}
		}
	}
}
