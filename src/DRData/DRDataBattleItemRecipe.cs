/*
 * Holds the static rows of battle_item_recipes and ties each recipe to the battle item it produces
 * and to its material sets. LoadFromDB first reads battle_item_recipe_materials into a map from
 * recipe id to material set ids. It then reads every recipe row and hands each recipe its id list.
 * The battle item and the material set objects are looked up lazily through the battle item
 * manager. A recipe's status comes from the player's owned-recipe record, not from this table.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Text;

namespace DRData
{
	public class DRDataBattleItemRecipe : ADRDatabaseInitializedData
	{
		private DRDataBattleItem	_battleItem;
		private long				_battleItemId;
		private List<long>			_battleItemMaterialSetIds;
		private List<DRDataBattleItemMaterialSet> _battleItemMaterialSets;

		public DRDataBattleItemRecipe(long id, int orderNumber, string name, long battleItemId, List<long> battleItemSetIDs)
			: base( id )
		{
			OrderNumber = orderNumber;
			Name = name;
			_battleItemId = battleItemId;
			_battleItemMaterialSetIds = battleItemSetIDs;
			_battleItem = null;
			_battleItemMaterialSets = null;

			// Each recipe gets its own builder, but every recipe holds the same icon path text.
			ImageIconPath = new StringBuilder();
			ImageIconPath.Append( "texture/item/tex_item_0017" );
			ImageIconPath.Append( ".bin" );
		}

		public int OrderNumber { get; private set; }
		public string Name { get; private set; }
		public DRDataBattleItem BattleItem 
		{
			get 
			{
				if ( _battleItem == null )
				{
					LinkDataReferences();
				}
				return _battleItem;
			}
		}

		/// <summary>
		/// The first read of either BattleItem or MaterialSets runs LinkDataReferences, which fills
		/// both fields at once.
		/// </summary>
		public List<DRDataBattleItemMaterialSet> MaterialSets
		{
			get 
			{
				if ( _battleItemMaterialSets == null )
				{
					LinkDataReferences();
				}
				return _battleItemMaterialSets;
			}
		}

		public StringBuilder ImageIconPath { get; private set; }

		public override void InitializeFromDB ()
		{
		}

		public override void LinkDataReferences ()
		{
			DRDataBattleItemManager battleItemMan = DRDataManager.Instance.BattleItemManager;

			_battleItem = battleItemMan.GetBattleItem( _battleItemId );

			// A new list is made on every call, so linking again replaces the sets instead of
			// adding to them; their order is the order in which the material rows were read.
			_battleItemMaterialSets = new List<DRDataBattleItemMaterialSet>();

			// The id list can be null for a recipe with no material rows, and this loop then adds
			// nothing.
			for ( int i = 0; _battleItemMaterialSetIds != null && i < _battleItemMaterialSetIds.Count; i++ )
			{
				_battleItemMaterialSets.Add( battleItemMan.GetBattleItemMaterialSet( _battleItemMaterialSetIds[i] ) );
			}
		}

		public EBattleItemRecipeStatus GetCurrentStatus()
		{
			// A recipe with no owned record for the player reports Unknown; the false argument is
			// passed as the not-found flag.
			DRDataBattleItemRecipeOwned recipeOwned = DRDataManager.Instance.BattleItemManager.GetBattleItemRecipeOwned( ID, false /*dont warn on not found*/ );

			return recipeOwned == null ? EBattleItemRecipeStatus.Unknown : recipeOwned.Status;
		}

		public static void LoadFromDB (ref DRDataDictionary<long, DRDataBattleItemRecipe> battleItemRecipeDict)
		{
			var	databaseManager = DRDatabaseManager.Instance;

			DRDataDictionary<long, List<long>> tempBattleItemMaterialSetIDDict = new DRDataDictionary<long, List<long>>();

			// The material ids must be grouped before any recipe is built, because each recipe
			// receives its id list through its constructor.
			LoadBattleItemMaterialSetIDsFromDB( ref tempBattleItemMaterialSetIDDict );

			try
			{
				using (SqliteDataReader reader = databaseManager.ExecuteQuery ("SELECT id "
							+ ", order_number "
							+ ", name "
							+ ", battle_item_id "
							+ " FROM battle_item_recipes "))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int columnIndex = 0;

							long id = reader.GetInt64 (columnIndex); columnIndex++;
							int orderNum = reader.GetInt32(columnIndex); ++columnIndex;
							string name = reader.GetString (columnIndex);columnIndex++;
							long battleItemId = reader.GetInt64(columnIndex); columnIndex++;
							// DRGetValue gives null for a recipe with no material rows, and
							// LinkDataReferences then leaves that recipe with an empty set list.
							List<long> materialSetIDs = tempBattleItemMaterialSetIDDict.DRGetValue( id );

							DRDataBattleItemRecipe recipe = new DRDataBattleItemRecipe( id, orderNum, name, battleItemId, materialSetIDs );

							// A duplicate id makes Dictionary.Add throw; the catch then ends the
							// load, and the recipes added up to that point stay in the dictionary.
							battleItemRecipeDict.Add( recipe.ID, recipe );
						}
					}
				}
			}
			catch (System.Exception)
			{
			}
		}

		private static void LoadBattleItemMaterialSetIDsFromDB( ref DRDataDictionary<long, List<long>> materialSetIDDict )
		{
			var	databaseManager = DRDatabaseManager.Instance;

			try
			{
				using (SqliteDataReader reader = databaseManager.ExecuteQuery ("SELECT id, battle_item_recipe_id "
					+ "FROM battle_item_recipe_materials "))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int columnIndex = 0;

							long materialSetId = reader.GetInt64( columnIndex ); columnIndex++;
							long recipeId = reader.GetInt64( columnIndex ); columnIndex++;

							// Rows are grouped by recipe: the rows (material 5, recipe 1), (6, 1)
							// and (7, 2) give 1 → [5, 6] and 2 → [7], and a recipe's list is
							// created the first time that recipe appears.
							List<long> recipeIDs = materialSetIDDict.DRGetValue( recipeId, false );
							if ( recipeIDs == null )
							{
								recipeIDs = new List<long>();
								materialSetIDDict.Add( recipeId, recipeIDs );
							}
							recipeIDs.Add( materialSetId );
						}
					}
				}
			}
			catch (System.Exception)
			{
			}
		}
	}
}
