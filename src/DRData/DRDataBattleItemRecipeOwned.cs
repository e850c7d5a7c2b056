/*
 * Loads one row of user_battle_item_recipes: the constructor queries the recipe id and status for
 * its ID. Recipe turns that id into a DRDataBattleItemRecipe through the battle item manager the
 * first time it is read. LoadFromDB collects every owned id before it constructs any instance, so
 * no per-row query runs while the id reader is still open.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataBattleItemRecipeOwned : ADRDatabaseInitializedData 
	{
		private DRDataBattleItemRecipe _battleItemRecipe;
		private long _battleItemRecipeId;

		public DRDataBattleItemRecipeOwned(long id)
			: base (id)
		{
			InitializeFromDB();
		}

		public DRDataBattleItemRecipe Recipe 
		{ 
			get 
			{
				if ( _battleItemRecipe == null )
				{
					LinkDataReferences();
				}
				return _battleItemRecipe;
			}
		}

		public EBattleItemRecipeStatus Status { get; private set; }
		/// <summary>
		/// Nothing is cached here; each read asks the battle item manager about this record.
		/// </summary>
		public bool IsNew { get { return DRDataManager.Instance.BattleItemManager.GetBattleItemRecipeOwnedIsNew(this); } }

		public override void InitializeFromDB ()
		{
			_battleItemRecipe = null;

			var	databaseManager = DRDatabaseManager.Instance;
			try
			{								
				// The static builder is cleared first; with ID 7 the statement reads SELECT
				// battle_item_recipe_id, status FROM user_battle_item_recipes WHERE id = 7.
				DRDataBattleItemRecipeOwned.CommandStatementBuilder.Length = 0;
				DRDataBattleItemRecipeOwned.CommandStatementBuilder.Append("SELECT battle_item_recipe_id, status ");
				DRDataBattleItemRecipeOwned.CommandStatementBuilder.Append("FROM user_battle_item_recipes WHERE id = ").Append(ID);
				using (SqliteDataReader reader = databaseManager.ExecuteQuery (DRDataBattleItemRecipeOwned.CommandStatementBuilder.ToString ()))
				{
					// If no row matches or a read throws, the exception is dropped and the recipe
					// id and Status keep their earlier values, which are 0 on a new instance.
					if (reader.HasRows)
					{
						int columnIndex = 0;

						reader.Read();
						_battleItemRecipeId = reader.GetInt64 (columnIndex);columnIndex++;
						// The stored integer is cast with no range check, so a number that matches
						// no named status is kept as it is.
						Status = (EBattleItemRecipeStatus)reader.GetInt32 (columnIndex); columnIndex++;
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		public override void LinkDataReferences ()
		{		
			_battleItemRecipe = DRDataManager.Instance.BattleItemManager.GetBattleItemRecipe( _battleItemRecipeId );
		}

		public static void LoadFromDB (ref DRDataDictionary<long, DRDataBattleItemRecipeOwned> ownedRecipeDict)
		{
			var	databaseManager = DRDatabaseManager.Instance;
				
			// grab all owned ids first to avoid a nested select statement error.
			List<long> tempIdList = new List<long> ();
			try
			{
				using (SqliteDataReader reader = databaseManager.ExecuteQuery ("SELECT id "
							+ "FROM user_battle_item_recipes "))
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
				ownedRecipeDict.Add( id, new DRDataBattleItemRecipeOwned( id ) );
			}
		}
	}
}
