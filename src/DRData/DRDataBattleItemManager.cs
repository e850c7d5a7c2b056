using System.Collections.Generic;
using System.Linq;

namespace DRData
{
	/// <summary>
	/// バトルアイテム管理クラス
	/// The master battle items, materials, material sets and recipes, the player's owned items and
	/// recipes, and the formation of items taken into battle, which is kept in the player prefs.
	/// </summary>
	public class DRDataBattleItemManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
	{
		public const string RecipeOwnedTableName = "user_battle_item_recipes";

		/// <summary>
		/// One slot of the formation: an item and how many of it are taken.
		/// </summary>
		public class FormationItem
		{
			public FormationItem(DRDataBattleItem item, int amount)
			{
				Item = item;
				Amount = amount;
			}

			public DRDataBattleItem Item { get; private set; }
			public int Amount { get; set; }
		}

		private DRDataDictionary<long, DRDataBattleItem> _battleItemDict;
		private DRDataDictionary<long, DRDataBattleItemMaterial> _battleItemMaterialDict;
		private DRDataDictionary<long, DRDataBattleItemMaterialSet> _battleItemMaterialSetDict;
		private DRDataDictionary<long, DRDataBattleItemRecipe> _battleItemRecipeDict;
		private DRDataDictionary<long, DRDataBattleItemOwned> _battleItemOwnedDict;
		private DRDataDictionary<long, DRDataBattleItemRecipeOwned> _battleItemRecipeOwnedDict;

		public DRDataBattleItemManager()
		{
			_battleItemDict = new DRDataDictionary<long, DRDataBattleItem>();
			_battleItemMaterialDict = new DRDataDictionary<long, DRDataBattleItemMaterial>();
			_battleItemMaterialSetDict = new DRDataDictionary<long, DRDataBattleItemMaterialSet>();
			_battleItemRecipeDict = new DRDataDictionary<long, DRDataBattleItemRecipe>();
			_battleItemOwnedDict = new DRDataDictionary<long, DRDataBattleItemOwned>();
			_battleItemRecipeOwnedDict = new DRDataDictionary<long, DRDataBattleItemRecipeOwned>();
			CurrentFormationItems = new FormationItem[DRConstant.BattleItemFormationCount];
		}

		/// <summary>
		/// The formation, DRConstant.BattleItemFormationCount slots; an empty slot is null.
		/// </summary>
		public FormationItem[] CurrentFormationItems { get; private set; }

		#region IDRDatabaseInitialized

		public void InitializeFromDB()
		{
			_battleItemDict.Clear();
			_battleItemMaterialDict.Clear();
			_battleItemMaterialSetDict.Clear();
			_battleItemRecipeDict.Clear();

			DRDataBattleItem.LoadFromDB(ref _battleItemDict);
			DRDataBattleItemMaterial.LoadFromDB(ref _battleItemMaterialDict);
			DRDataBattleItemMaterialSet.LoadFromDB(ref _battleItemMaterialSetDict);
			DRDataBattleItemRecipe.LoadFromDB(ref _battleItemRecipeDict);

			InitializeFromDBOwned();
			InitializeFromDBRecipeOwned();
		}

		public void InitializeFromNonThreadSafe()
		{
		}

		public void LinkDataReferences()
		{
			foreach (DRDataBattleItem item in _battleItemDict.Values)
			{
				item.LinkDataReferences();
			}

			foreach (DRDataBattleItemMaterialSet materialSet in _battleItemMaterialSetDict.Values)
			{
				materialSet.LinkDataReferences();
			}

			foreach (DRDataBattleItemRecipe recipe in _battleItemRecipeDict.Values)
			{
				recipe.LinkDataReferences();
			}

			foreach (DRDataBattleItemOwned owned in _battleItemOwnedDict.Values)
			{
				owned.LinkDataReferences();
			}

			foreach (DRDataBattleItemRecipeOwned owned in _battleItemRecipeOwnedDict.Values)
			{
				owned.LinkDataReferences();
			}
		}

		/// <summary>
		/// The formation is read back once the items are linked.
		/// </summary>
		public void PostInitialization()
		{
			LoadFormation();
		}

		#endregion

		private void InitializeFromDBOwned()
		{
			_battleItemOwnedDict.Clear();
			DRDataBattleItemOwned.LoadFromDB(ref _battleItemOwnedDict);
		}

		private void InitializeFromDBRecipeOwned()
		{
			_battleItemRecipeOwnedDict.Clear();
			DRDataBattleItemRecipeOwned.LoadFromDB(ref _battleItemRecipeOwnedDict);
		}

		#region getters

		public DRDataBattleItem GetBattleItem(long id)
		{
			return _battleItemDict.DRGetValue(id, true);
		}

		public DRDataBattleItemMaterial GetBattleItemMaterial(long id)
		{
			return _battleItemMaterialDict.DRGetValue(id, true);
		}

		public DRDataBattleItemMaterialSet GetBattleItemMaterialSet(long id)
		{
			return _battleItemMaterialSetDict.DRGetValue(id, true);
		}

		public DRDataBattleItemRecipe GetBattleItemRecipe(long id)
		{
			return _battleItemRecipeDict.DRGetValue(id, true);
		}

		/// <summary>
		/// The player's row for a battle item (by the ID of the battle item); null if not owned.
		/// </summary>
		public DRDataBattleItemOwned GetBattleItemOwned(long battleItemId, bool logWarning = true)
		{
			foreach (DRDataBattleItemOwned owned in _battleItemOwnedDict.Values)
			{
				if (owned.Item != null && owned.Item.ID == battleItemId)
				{
					return owned;
				}
			}

			if (logWarning)
			{
				DRDebug.LogWarning("GetBattleItemOwned given battle item not owned. id = " + battleItemId);
			}
			return null;
		}

		/// <summary>
		/// The player's row for a recipe (by the ID of the recipe); null if the player has none.
		/// </summary>
		public DRDataBattleItemRecipeOwned GetBattleItemRecipeOwned(long recipeId, bool logWarning = true)
		{
			foreach (DRDataBattleItemRecipeOwned owned in _battleItemRecipeOwnedDict.Values)
			{
				if (owned.Recipe != null && owned.Recipe.ID == recipeId)
				{
					return owned;
				}
			}

			if (logWarning)
			{
				DRDebug.LogWarning("GetBattleItemRecipeOwned given recipe not owned. id = " + recipeId);
			}
			return null;
		}

		/// <summary>
		/// A recipe of the player is new while it can be made.
		/// </summary>
		public bool GetBattleItemRecipeOwnedIsNew(DRDataBattleItemRecipeOwned recipeOwned)
		{
			return recipeOwned.Status == EBattleItemRecipeStatus.Creatable;
		}

		/// <summary>
		/// The owned items with at least one left, in the display order of the items.
		/// </summary>
		public List<DRDataBattleItemOwned> GetSortedBattleItemOwnedList()
		{
			return _battleItemOwnedDict.Values
				.Where(owned => owned.Item != null && owned.Amount > 0)
				.OrderBy(owned => owned.Item.OrderNumber)
				.ToList();
		}

		public List<DRDataBattleItemOwned> GetSortedBattleItemOwnedList(EBattleItemType itemType)
		{
			return GetSortedBattleItemOwnedList().FindAll(owned => owned.Item.Type == itemType);
		}

		/// <summary>
		/// The player's recipes in the display order of the recipes.
		/// </summary>
		public List<DRDataBattleItemRecipeOwned> GetSortedBattleItemRecipeOwnedList()
		{
			return _battleItemRecipeOwnedDict.Values
				.Where(owned => owned.Recipe != null)
				.OrderBy(owned => owned.Recipe.OrderNumber)
				.ToList();
		}

		#endregion

		#region updates

		/// <summary>
		/// Writes the rows the server sent into the user table (user_battle_items or
		/// user_battle_item_recipes) and reloads the player's rows of that table.
		/// </summary>
		public void ReplaceRecords(string tableName, string[] records)
		{
			if (records == null)
			{
				return;
			}

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			foreach (string record in records)
			{
				databaseManager.ReplaceRecord(tableName, record);
			}

			if (tableName == DRDataNormalBattleItemManager.TableName)
			{
				InitializeFromDBOwned();
			}
			else if (tableName == RecipeOwnedTableName)
			{
				InitializeFromDBRecipeOwned();
			}
		}

		/// <summary>
		/// Keeps the items used in the last battle (item ID and amount) in the player prefs until
		/// ConsumeUseItemFromFormation takes them off the formation.
		/// </summary>
		public void SaveUsedItems(List<FormationItem> usedItems)
		{
			Dictionary<string, string> history = new Dictionary<string, string>();
			if (usedItems != null)
			{
				foreach (FormationItem used in usedItems)
				{
					if (used == null || used.Item == null)
					{
						continue;
					}

					string key = used.Item.ID.ToString();
					string amount;
					int total = used.Amount;
					if (history.TryGetValue(key, out amount))
					{
						total += int.Parse(amount);
					}
					history[key] = total.ToString();
				}
			}

			DRUtility.Data.PlayerPrefsWriteDictionary(history, ',', ';', "BattleItemUseHistory");
		}

		/// <summary>
		/// Takes the used items saved by SaveUsedItems off the formation: a slot whose amount runs
		/// out becomes empty. The formation is saved and the use history removed.
		/// </summary>
		public void ConsumeUseItemFromFormation()
		{
			Dictionary<string, string> history = DRUtility.Data.PlayerPrefsReadDictionary(',', ';', "BattleItemUseHistory");

			for (int i = 0; i < CurrentFormationItems.Length; i++)
			{
				FormationItem slot = CurrentFormationItems[i];
				string used;
				if (slot == null || !history.TryGetValue(slot.Item.ID.ToString(), out used))
				{
					continue;
				}

				slot.Amount -= int.Parse(used);
				if (slot.Amount <= 0)
				{
					CurrentFormationItems[i] = null;
				}
			}

			SaveFormation();
			DRPlayerPrefs.DeleteKey("BattleItemUseHistory");
		}

		#endregion

		#region formation

		/// <summary>
		/// The formation is kept as item ID and amount for each slot, "id,amount,id,amount,...",
		/// with 0,0 for an empty slot.
		/// </summary>
		private void SaveFormation()
		{
			List<long> values = new List<long>();
			foreach (FormationItem slot in CurrentFormationItems)
			{
				values.Add(slot == null ? 0 : slot.Item.ID);
				values.Add(slot == null ? 0 : slot.Amount);
			}
			DRUtility.Data.PlayerPrefsWriteIDList(values, "BattleItemFormation");
		}

		/// <summary>
		/// Reads the saved formation. An item that no longer exists leaves its slot empty.
		/// </summary>
		private void LoadFormation()
		{
			CurrentFormationItems = new FormationItem[DRConstant.BattleItemFormationCount];

			List<long> values = DRUtility.Data.PlayerPrefsReadIDList("BattleItemFormation");
			for (int i = 0; i < CurrentFormationItems.Length && i * 2 + 1 < values.Count; i++)
			{
				DRDataBattleItem item = _battleItemDict.DRGetValue(values[i * 2], false);
				int amount = (int)values[i * 2 + 1];
				if (item != null && amount > 0)
				{
					CurrentFormationItems[i] = new FormationItem(item, amount);
				}
			}
		}

		#endregion
	}
}
