/*
 * Groups drop-texture changes into sets keyed by set_id. LoadFromDB collects the change IDs for
 * each set_id from enemy_drop_texture_change_sets, then builds one set object per set_id.
 * LinkDataReferences resolves each ID through the unit manager into EnemyDropTextureChangeList, so
 * the texture changes must be loaded before linking. The query has no ORDER BY, so the order
 * inside a set follows the order in which the reader returns rows.
 */
using UnityEngine;
using System.Collections.Generic;

using Mono.Data.Sqlite;

namespace DRData
{
	//////////////////////////////////////////////////
	/// <summary>
	///  敵が消えた時のドロップアイテム見えかたのセットを管理するクラス。
	/// </summary>
	//////////////////////////////////////////////////
	public class DRDataEnemyDropTextureChangeSet : ADRDatabaseInitializedData {

		#region construct
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="set_id">ドロップテクスチャ情報のセットを管理するIDを指定して下さい。</param>
		/// <param name="enemyDropTextureChangeIDList">指定IDテクスチャ情報クラスのList</param>
		public DRDataEnemyDropTextureChangeSet( long set_id, List<long> enemyDropTextureChangeIDList ) : base( set_id )
		{
			_enemyDropTextureChangeIDList = enemyDropTextureChangeIDList;
			EnemyDropTextureChangeList = new List<DRDataEnemyDropTextureChange>();
		}
		#endregion

		/// <summary>
		/// drop props
		/// </summary>
		public List<DRDataEnemyDropTextureChange> EnemyDropTextureChangeList { get; private set; }

		private List<long> _enemyDropTextureChangeIDList;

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

			// Cleared before refilling so repeated linking does not duplicate entries; the list
			// holds one entry per stored ID, in stored order.
			EnemyDropTextureChangeList.Clear();
			DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;
			for( int i = 0, j = _enemyDropTextureChangeIDList.Count; i < j; i++ ) {
				EnemyDropTextureChangeList.Add( unitManager.GetEnemyDropTextureChange( _enemyDropTextureChangeIDList[ i ], true ) );
			}
		}

		public static void LoadFromDB( ref DRDataDictionary<long, DRDataEnemyDropTextureChangeSet> dropDict ) {
			
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

			DRDataDictionary<long, List<long>> dropIDByDropSetDict = new DRDataDictionary<long, List<long>>();

			try {
				using( SqliteDataReader sqlReader = dbMgr.ExecuteQuery( "SELECT set_id , enemy_drop_texture_change_id FROM enemy_drop_texture_change_sets " ) ) {
					// ドロップテクスチャの属性情報を読込みます
					if( sqlReader.HasRows ) {

						while( sqlReader.Read() ) {			
					
							int index = 0;
							long set_id = sqlReader.GetInt64( index ); index++;
							long drop_id = sqlReader.GetInt64( index ); index++;

							// ドロップ IDリストを取得する(無ければ作成して貰う)
							if( dropIDByDropSetDict.ContainsKey( set_id ) ) {
								List<long> dropIDInDropIDList = dropIDByDropSetDict.DRGetValue( set_id, true );
								dropIDInDropIDList.Add( drop_id );
							}
							else {
								List<long> dropIDInDropIDList = new List<long>();
								dropIDInDropIDList.Add( drop_id );
								dropIDByDropSetDict.Add( set_id, dropIDInDropIDList );
							}
						}
					}
					else
					{
					}
				}
				
			}
			catch( System.Exception ) {
			}

			// ドロップセットを作成します
			foreach( long dropSetID in dropIDByDropSetDict.Keys ) {
				
				// ドロップセット生成
				DRDataEnemyDropTextureChangeSet dropSet = new DRDataEnemyDropTextureChangeSet( dropSetID, dropIDByDropSetDict.DRGetValue( dropSetID, true ) );
				// Keyed by dropSetID, which the constructor also passes to the base as the set's
				// ID.
				dropDict.Add( dropSetID, dropSet );
			}
		}
	}
}
