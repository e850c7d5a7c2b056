/*
 * One row of the user's item inventory. The constructor queries user_items by this ID for the item
 * ID and amount. LinkDataReferences later resolves that item ID to the master item through the
 * economy manager, so Item stays null until linking.
 */
using System;

namespace DRData
{
	/// <summary>
	/// ユーザーアイテムデータ.
	/// </summary>
	public class DRDataItemOwned : ADRDatabaseInitializedData
	{
		/// <summary>
		/// インスタンスを初期化.
		/// </summary>
		public DRDataItemOwned(long id)
			: base(id)
		{
			InitializeFromDB();
		}

		/// <summary>
		/// アイテムデータ.
		/// </summary>
		public DRDataItem Item { get; private set; }

		/// <summary>
		/// 個数.
		/// </summary>
		public int Amount { get; private set; }
		
		/// <summary>
		/// アイテムを初期化.
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager DBManager = DRDatabaseManager.Instance;
			
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append( "SELECT item_id , amount FROM user_items WHERE id = " );
				CommandStatementBuilder.Append( ID );
				
				using (Mono.Data.Sqlite.SqliteDataReader reader = DBManager.ExecuteQuery(
					CommandStatementBuilder.ToString())) {
					if (reader.HasRows == true) {
						// Only the first matching row is read; with no row, Amount and the stored
						// item ID both stay 0.
						reader.Read();
						
						_rewardID = reader.GetInt64(0);
						int amount = reader.GetInt32(1);

						Amount = amount;
                    } else {
						
					}
                }
			}
			catch (System.Exception error)
			{}
		}
		
		/// <summary>
		/// リンク.
		/// </summary>
		public override void LinkDataReferences()
		{
			// The item master must already be loaded in the economy manager for this lookup to
			// find the item.
			Item = DRDataManager.Instance.EconomyManager.GetItem( _rewardID );
		}

		private long _rewardID;
	}
}
