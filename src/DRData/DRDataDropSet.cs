/*
 * Groups enemy drops into numbered sets. LoadFromDB reads enemy_drop_items_sets ordered by
 * numbering and collects the drop IDs per set_id in that order. It then creates one set per
 * set_id. LinkDataReferences later resolves each ID through the unit manager's GetDrop into
 * DropList, so drops must be loaded before linking.
 */
using UnityEngine;
using System.Collections.Generic;

using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 敵ドロップアイテムのセット
	/// </summary>
	public class DRDataDropSet : ADRDatabaseInitializedData
	{
		#region construct
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="id">Record ID</param>
		/// <param name="dropIDList">ドロップIDのList</param>
		public DRDataDropSet( long id, List<long> dropIDList ) : base( id )
		{
			_dropIDList = dropIDList;
			DropList = new List<DRDataDrop>();
		}
		#endregion

		/// <summary>
		/// drop props
		/// </summary>
		public List<DRDataDrop> DropList { get; private set; }

		private List<long> _dropIDList;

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

			// Clearing first lets linking be repeated without duplicating entries; DropList keeps
			// the order and any repeats of the ID list, one entry per ID.
			DropList.Clear();
			DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;
			for( int i = 0, j = _dropIDList.Count; i < j; i++ ) {
				DropList.Add( unitManager.GetDrop( _dropIDList[ i ] ) );
			}
		}

		public static void LoadFromDB( ref DRDataDictionary<long, DRDataDropSet> dropSetDict ) {
			
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

			DRDataDictionary<long, List<long>> dropIDByDropSetDict = new DRDataDictionary<long, List<long>>();

			try {
				
				using( SqliteDataReader sqlReader = dbMgr.ExecuteQuery( "SELECT set_id , enemy_drop_item_id FROM enemy_drop_items_sets ORDER BY numbering " ) ) {
					
					// ドロップセットの情報を読込みます
					if( sqlReader.HasRows ) {
						
						while( sqlReader.Read() ) {			
					
							int index = 0;							
							long set_id = sqlReader.GetInt64( index++ );
							long drop_id = sqlReader.GetInt64( index++ );

							// ドロップ IDリストを取得する(無ければ作成して貰う)
							List<long> dropIDInDropIDList = dropIDByDropSetDict.DRGetValue( set_id, false );
							if( dropIDInDropIDList == null ) {
								dropIDInDropIDList = new List<long>();
								dropIDByDropSetDict.Add( set_id, dropIDInDropIDList );								
							}

							dropIDInDropIDList.Add( drop_id );
						}
					}
					else
					{
					}
				}
				
			}
			catch( System.Exception )
			{
			}

			// ドロップセットを作成します
			foreach( long dropSetID in dropIDByDropSetDict.Keys ) {
				
				// ドロップセット生成
				DRDataDropSet dropSet = new DRDataDropSet( dropSetID, dropIDByDropSetDict[ dropSetID ] );
				// Sets are still built from whatever rows were grouped before an error, since the
				// catch above discards it without logging.
				dropSetDict.Add( dropSet.ID, dropSet );
			}
		}
	}
}
