/*
 * Holds one line of battle_item_recipe_materials: a material ID and an amount under a recipe ID.
 * All lines are loaded into a dictionary keyed by row ID. The material object is not stored at
 * load time. LinkDataReferences looks it up through DRDataManager's battle item manager, and the
 * Material getter does this on first use. Linking therefore needs the materials already loaded in
 * that manager.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// One material line of a recipe (battle_item_recipe_materials): which material and how many.
	/// </summary>
	public class DRDataBattleItemMaterialSet : ADRDatabaseInitializedData
	{
		private DRDataBattleItemMaterial _material;
		private long _materialId;

		public DRDataBattleItemMaterialSet(long id, long recipeId, long materialId, int amount)
			: base(id)
		{
			RecipeID = recipeId;
			_materialId = materialId;
			Amount = amount;
		}

		public long RecipeID { get; private set; }

		/// <summary>必要数</summary>
		public int Amount { get; private set; }

		/// <summary>
		/// Resolved lazily, as the recipes resolve their material sets.
		/// </summary>
		public DRDataBattleItemMaterial Material
		{
			get
			{
				// While the lookup returns null, each read of Material repeats the lookup.
				if (_material == null)
				{
					LinkDataReferences();
				}
				return _material;
			}
		}

		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences()
		{
			_material = DRDataManager.Instance.BattleItemManager.GetBattleItemMaterial(_materialId);
		}

		public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleItemMaterialSet> materialSetDict)
		{
			var databaseManager = DRDatabaseManager.Instance;
			try
			{
				using (SqliteDataReader reader = databaseManager.ExecuteQuery("SELECT id, battle_item_recipe_id, battle_item_material_id, amount "
					+ "FROM battle_item_recipe_materials "))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int columnIndex = 0;

							// Columns are read by position in the SELECT order: id, recipe ID,
							// material ID, amount.
							long id = reader.GetInt64(columnIndex); columnIndex++;
							long recipeId = reader.GetInt64(columnIndex); columnIndex++;
							long materialId = reader.GetInt64(columnIndex); columnIndex++;
							int amount = reader.GetInt32(columnIndex); columnIndex++;

							materialSetDict.Add(id, new DRDataBattleItemMaterialSet(id, recipeId, materialId, amount));
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any exception ends the load and is only logged. Lines already added stay in the
				// dictionary.
				DRDebug.Log("エラー:DRDataBattleItemMaterialSet.LoadFromDB() on failed(battle_item_recipe_materials). " + e.Message);
			}
		}
	}
}
