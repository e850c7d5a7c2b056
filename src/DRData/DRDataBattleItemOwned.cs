/*
 * Loads one row of user_battle_items: the constructor queries the battle item id and amount for
 * its ID. Item turns that id into a DRDataBattleItem through the battle item manager the first
 * time it is read. LoadFromDB reads every owned id in one query and closes that reader before it
 * builds any instance, so each constructor's own query runs only after the id reader is disposed.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataBattleItemOwned : ADRDatabaseInitializedData
	{
		private DRDataBattleItem _battleItem;
		private long _battleItemId;

		public DRDataBattleItemOwned (long id)
			: base(id)
		{
			// The query runs during construction, so DRDatabaseManager.Instance must be able to
			// run queries before any instance is created.
			InitializeFromDB ();
		}

		public int Amount { get; private set; }

		public DRDataBattleItem Item
		{
			get 
			{
				// The lookup is lazy; if the manager returns null, every later read of Item tries
				// the lookup again.
				if ( _battleItem == null )
				{
					LinkDataReferences();
				}
				return _battleItem;
			}
		}

		public override void InitializeFromDB ()
		{
			_battleItem = null;

			var	databaseManager = DRDatabaseManager.Instance;
			try
			{								
				// CommandStatementBuilder is static, so setting Length to 0 clears the last
				// statement before this one is appended; with ID 42 the text becomes SELECT
				// battle_item_id, amount FROM user_battle_items WHERE id = 42.
				DRDataBattleItemOwned.CommandStatementBuilder.Length = 0;
				DRDataBattleItemOwned.CommandStatementBuilder.Append("SELECT battle_item_id, amount ");
				DRDataBattleItemOwned.CommandStatementBuilder.Append("FROM user_battle_items WHERE id = ").Append(ID);
				using (SqliteDataReader reader = databaseManager.ExecuteQuery (DRDataBattleItemOwned.CommandStatementBuilder.ToString ()))
				{
					// If no row matches or any step throws, the exception is dropped and
					// _battleItemId and Amount keep their previous values, which are 0 on a new
					// instance.
					if (reader.HasRows)
					{
						int columnIndex = 0;

						reader.Read();
						_battleItemId = reader.GetInt64 (columnIndex);columnIndex++;
						Amount = reader.GetInt32 (columnIndex);columnIndex++;
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		public override void LinkDataReferences ()
		{		
			_battleItem = DRDataManager.Instance.BattleItemManager.GetBattleItem( _battleItemId );
		}

		public static void LoadFromDB (ref DRDataDictionary<long, DRDataBattleItemOwned> ownedBattleItemDict)
		{
			var	databaseManager = DRDatabaseManager.Instance;
				
			// grab all owned ids first to avoid a nested select statement error.
			List<long> tempIdList = new List<long> ();
			try
			{
				using (SqliteDataReader reader = databaseManager.ExecuteQuery ("SELECT id FROM user_battle_items"))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							tempIdList.Add(reader.GetInt64(0));
						}
					}
				}
			}
			catch (System.Exception)
			{
			}
			
			for(int i = 0; i < tempIdList.Count; ++i)
			{
				long id = tempIdList[i];
				ownedBattleItemDict.Add( id, new DRDataBattleItemOwned( id ) );
			}
		}
	}
}
