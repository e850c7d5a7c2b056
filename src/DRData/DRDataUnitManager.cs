/*
 * Keeps in-memory dictionaries of unit-related records read from the local SQLite database. These
 * cover the player's and other players' unit instances, parties, support slots, master unit
 * definitions, enemies, drops, abilities, voices and similar tables. InitializeFromDB fills every
 * dictionary, and LinkDataReferences then links each loaded object, builds the ordered party list
 * and picks the main party. Enemies, battle abilities and servants are loaded up front only when
 * DRDataManager.PreloadData is set; otherwise their getters load and cache them on request.
 * Replace, Update and Delete methods write CSV records or changes into the database, then refresh
 * the matching in-memory objects.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// Going by the shown methods, the safe start-up order is InitializeFromDB,
	/// InitializeFromNonThreadSafe, LinkDataReferences, then PostInitialization. PostInitialization
	/// trims the accessed-ID set against the owned units and writes it back, so it needs both the
	/// units and the persisted set already in memory.
	/// </summary>
	public class DRDataUnitManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
	{
		/// <summary>The player's units and the units set in the support slots.</summary>
		public const string UserUnitTableName = "user_units";
		/// <summary>
		/// The same table name appears as a string literal in InitializeFromDBSupportSlots and
		/// UpdateParties, so a rename has to change those literals too.
		/// </summary>
		public const string SupportSlotTableName = "user_support_slot_units";

		/// <summary>
		/// Keyed by party id and filled from every row of user_parties, with no filter on user id.
		/// </summary>
		public DRDataDictionary<long, DRDataParty> PlayerPartyDict { get; private set; }
		/// <summary>
		/// Stays null until LinkDataReferences, InitializeParties or TutorialLinkDataReferences
		/// builds it. Each rebuild creates a new list, so a reference held elsewhere keeps the old
		/// ordering.
		/// </summary>
		public List<DRDataParty> PlayerPartyOrderedList { get; private set; }
		/// <summary>
		/// Resolved from the user's CurrentSelectParty id. It has to be resolved again whenever
		/// PlayerPartyDict is rebuilt, because the old party objects are discarded.
		/// </summary>
		public DRDataParty PlayerMainParty { get; private set; }

		/// <summary>
		/// These are fields rather than auto-properties because the static LoadFromDB loaders take
		/// them by ref, and C# does not allow a property to be passed by ref.
		/// </summary>
		DRDataDictionary<long, DRDataUnitBase> _unitBaseDict = new DRDataDictionary<long, DRDataUnitBase>();
		public DRDataDictionary<long, DRDataUnitBase> UnitBaseDict { get { return _unitBaseDict; } }
		
		/// <summary>
		/// Keyed by the user_units row id of each instance, not by the master unit id. Each
		/// instance is built from that id alone.
		/// </summary>
		public DRDataDictionary<long, DRDataPlayerUnitInstance> PlayerUnitOwnedDict { get; private set; }

		/// <summary>
		/// Master player unit definitions keyed by unit id. GetArousalUnit resolves its query
		/// result through this dictionary.
		/// </summary>
		DRDataDictionary<long, DRDataPlayerUnitBase> _playerUnitBaseDict = new DRDataDictionary<long, DRDataPlayerUnitBase>();
		
		/// <summary>
		/// Filled up front only under PreloadData. Otherwise GetEnemyUnit adds entries one at a
		/// time as they are requested.
		/// </summary>
		DRDataDictionary<long, DRDataEnemyUnit> _enemyUnitDict = new DRDataDictionary<long, DRDataEnemyUnit>();
		
		DRDataDictionary<long, DRDataEncyclopediaEntry> _encyclopediaEntryDict = new DRDataDictionary<long, DRDataEncyclopediaEntry>();
		public DRDataDictionary<long, DRDataEncyclopediaEntry> EncyclopediaEntryDict { get { return _encyclopediaEntryDict; } }
		
		/// <summary>
		/// Built from user_units rows whose user_id differs from the current player's.
		/// </summary>
		public DRDataDictionary<long,DRDataPlayerUnitInstance> OtherPlayerUnitDict { get; private set; }
		
		public DRDataDictionary<long, DRDataSupportSlot> SupportSlotDict { get; private set; }

		/// <summary>
		/// Drops, drop sets and doped units are loaded up front whatever the PreloadData setting,
		/// and their getters never fall back to the database.
		/// </summary>
		DRDataDictionary<long, DRDataDrop> _dropDict = new DRDataDictionary<long, DRDataDrop>();
		
		DRDataDictionary<long, DRDataDropSet> _dropSetDict = new DRDataDictionary<long, DRDataDropSet>();
		
		DRDataDictionary<long, DRDataDopedUnit> _dopedUnitDict = new DRDataDictionary<long, DRDataDopedUnit>();
		
		DRDataDictionary<long, DRDataBattleAbilityTable> _battleAbilityTableDict = new DRDataDictionary<long, DRDataBattleAbilityTable>();
		
		DRDataDictionary<long, DRDataBattleAbilitySet> _battleAbilitySetDict = new DRDataDictionary<long, DRDataBattleAbilitySet>();
		
		DRDataDictionary<long, DRDataBattleAbility> _battleAbilityDict = new DRDataDictionary<long, DRDataBattleAbility>();
		
		DRDataDictionary<long, DRDataEnemyShootBack> _enemyShootBackDict = new DRDataDictionary<long, DRDataEnemyShootBack>();
		
		DRDataDictionary<long, DRDataServant> _servantDict = new DRDataDictionary<long, DRDataServant>();
		
		DRDataDictionary<long, DRDataServantAppearancePoint> _servantAppearancePointDict = new DRDataDictionary<long, DRDataServantAppearancePoint>();
		
		DRDataDictionary<long, DRDataInitialUnitGroup> _initialUnitGroupDict = new DRDataDictionary<long, DRDataInitialUnitGroup>();
		
		DRDataDictionary<long, DRDataGrowthUpExpCorrectionUnit> _growthUpExpCorrectionUnitDict = new DRDataDictionary<long, DRDataGrowthUpExpCorrectionUnit>();
		
		/// <summary>
		/// Each key is a resistance set id and maps to the list of value rows for that set.
		/// </summary>
		DRDataDictionary<long, List<DRDataEnemyResistanceValues>> _enemyResistanceValuesDict = new DRDataDictionary<long, List<DRDataEnemyResistanceValues>>();

		/// <summary>
		/// Ids of owned units the player has already viewed; an owned unit whose id is absent
		/// counts as new. Every change rewrites the whole set under the preference key
		/// "AccessedOwnedUnitIDs". InitializeFromNonThreadSafe replaces the set with the saved
		/// copy.
		/// </summary>
		HashSet<long> _accessedPlayerUnitOwnedIDs = new HashSet<long>();

		DRDataDictionary<long, List<DRDataVoice>> _voiceDict = new DRDataDictionary<long, List<DRDataVoice>>();
		
		DRDataDictionary<long, DRDataEnemyDropTextureChange> _enemyDropTextureChangeDict = new DRDataDictionary<long, DRDataEnemyDropTextureChange>();
		
		DRDataDictionary<long, DRDataEnemyDropTextureChangeSet> _enemyDropTextureChangeSetDict = new DRDataDictionary<long, DRDataEnemyDropTextureChangeSet>();

		/// <summary>
		/// Creates the dictionaries exposed through private-set properties. Together with the field
		/// initializers, this means every collection is non-null before any load runs.
		/// </summary>
		public DRDataUnitManager()
		{
			PlayerPartyDict = new DRDataDictionary<long, DRDataParty>();
			PlayerUnitOwnedDict = new DRDataDictionary<long, DRDataPlayerUnitInstance>();
			OtherPlayerUnitDict = new DRDataDictionary<long, DRDataPlayerUnitInstance>();
			SupportSlotDict = new DRDataDictionary<long, DRDataSupportSlot>();
			UnitCountDict = new DRDataDictionary<long, int>();
			UnitCountMyMax = 0;
		}
		
		/// <summary>
		/// Maps a master unit id to the number of user_units rows the player holds with that
		/// unit_id.
		/// </summary>
		public DRDataDictionary<long, int> UnitCountDict { get; private set; }
		/// <summary>
		/// Read from users.max_unit_amount. It stays 0 until InitializeFromDBUser finds a row for
		/// the player.
		/// </summary>
		public int UnitCountMyMax { get; private set; }

		/// <summary>
		/// Counts the parties currently loaded; this is not a stored limit.
		/// </summary>
		public int PartyCountMyMax
		{ 
			get
			{
				return PlayerPartyDict.Count;
			} 
		}

		/// <summary>
		/// Read from users.max_sortie_number by InitializeFromDBUser.
		/// </summary>
		public int PartySortieCountMyMax { get; private set; }

		/// <summary>
		/// Comparing Contains with true and negating reduces to "id not in the accessed set".
		/// Example: with the set {5}, unit 5 gives Contains true, which equals value, so the result
		/// is false (not new); unit 7 gives true.
		/// </summary>
		public bool GetPlayerUnitOwnedIsNew(DRDataPlayerUnitInstance ownedUnit)
		{
			bool value = true;
			return !(_accessedPlayerUnitOwnedIDs.Contains(ownedUnit.ID) == value);
		}

		/// <summary>
		/// Setting isNew true removes the id, so the unit reads as new again; false adds the id
		/// only if it is missing. Either branch rewrites the full list to preferences, so each call
		/// costs a whole write.
		/// </summary>
		public void SetPlayerUnitOwnedIsNew(DRDataPlayerUnitInstance ownedUnit, bool isNew)
		{
			long id = ownedUnit.ID;
			if(isNew)
			{
				_accessedPlayerUnitOwnedIDs.Remove(id);
			}
			else if(!_accessedPlayerUnitOwnedIDs.Contains(id))
			{
				_accessedPlayerUnitOwnedIDs.Add(id);
			}
			DRUtility.Data.PlayerPrefsWriteIDList(_accessedPlayerUnitOwnedIDs.ToList(), "AccessedOwnedUnitIDs");
		}

		/// <summary>
		/// After clearing, every owned unit reads as new. The now-empty list is persisted straight
		/// away.
		/// </summary>
		public void ResetPlayerUnitOwnedIsNew()
		{
			_accessedPlayerUnitOwnedIDs.Clear();
			DRUtility.Data.PlayerPrefsWriteIDList(_accessedPlayerUnitOwnedIDs.ToList(), "AccessedOwnedUnitIDs");
		}

		/// <summary>
		/// Removes ids whose units are no longer in PlayerUnitOwnedDict, such as deleted ones, so
		/// the saved set does not keep growing. The ids are gathered first and removed in a second
		/// pass, because changing a HashSet while enumerating it throws InvalidOperationException.
		/// Example: set {3, 8} with only unit 3 owned leaves {3}.
		/// </summary>
		public void TrimPlayerUnitOwnedIsNew()
		{
			List<long> remove = new List<long>();
			foreach(long id in _accessedPlayerUnitOwnedIDs)
			{
				if(!PlayerUnitOwnedDict.ContainsKey(id))
				{
					remove.Add(id);
				}
			}
			foreach(long id in remove)
			{
				_accessedPlayerUnitOwnedIDs.Remove(id);
			}
			DRUtility.Data.PlayerPrefsWriteIDList(_accessedPlayerUnitOwnedIDs.ToList(), "AccessedOwnedUnitIDs");
		}

		/// <summary>
		/// The server-side limits come from the parameter manager, while the *MyMax values come
		/// from the player's own users row or the loaded party count.
		/// </summary>
		public int UnitCountServerMax
		{
			get
			{
				return DRDataManager.Instance.ParameterManager.UnitParameters.UnitCountServerMax;
			}
		}
		
		public int PartyCountServerMax
		{
			get
			{
				return DRDataManager.Instance.ParameterManager.UserParameters.PartyCountServerMax;
			}
		}

		/// <summary>
		/// Each step clears its dictionary before loading, so calling this again replaces the data
		/// instead of adding to it. No step links objects; LinkDataReferences must run once this
		/// finishes. Dictionaries covered by PreloadData end up empty here when that flag is off.
		/// </summary>
		public void InitializeFromDB()
		{
			InitializeFromDBUnitCount();
			InitializeFromDBUser();
			InitializeFromDBPlayerMasterUnits();
			InitializeFromDBPlayerOwnedUnits();
			InitializeFromDBOtherPlayerUnits();
			InitializeFromDBPlayerParties();
			InitializeFromDBEnemyUnits();
			InitializeFromDBUnitBases();
			InitializeFromDBDrops();
			InitializeFromDBDropSets();
			InitializeFromDBDopedUnits();
			InitializeFromDBDBattleAbilityTableDict();
			InitializeFromDBBattleAbilitySetDict();
			InitializeFromDBBattleAbilityDict();
			InitializeFromDBEnemyShootBackDict();
			InitializeFromDBServantDict();
			InitializeFromDBServantAppearancePointDict();
			InitializeFromDBEncyclopediaEntryDict();
			InitializeFromDBInitialUnitGroupDict();
			InitializeFromDBGrowthUpExpCorrectionUnitDict();
			InitializeFromDBSupportSlots();
			InitializeFromDBVoices();
			InitializeFromDBResistanceValues();
			InitializeFromDBEnemyDropTextureChanges();
			InitializeFromDBEnemyDropTextureChangeSets();
		}

		/// <summary>
		/// Replaces the accessed-ID set with the saved copy. This has to happen before
		/// PostInitialization, since TrimPlayerUnitOwnedIsNew writes back whatever set is in memory
		/// at that point.
		/// </summary>
		public void InitializeFromNonThreadSafe()
		{
			_accessedPlayerUnitOwnedIDs = DRUtility.Data.PlayerPrefsReadIDHashSet("AccessedOwnedUnitIDs");
		}
		
		/// <summary>
		/// Calls LinkDataReferences on every loaded object only after all dictionaries are filled,
		/// then derives the ordered party list and the main party. Lookups made during linking can
		/// therefore reach data from any category.
		/// </summary>
		public void LinkDataReferences()
		{
			foreach(DRDataUnitBase unitBase in UnitBaseDict.Values)
			{
				unitBase.LinkDataReferences();
			}
			foreach(DRDataPlayerUnitBase playerUnitBase in _playerUnitBaseDict.Values)
			{
				playerUnitBase.LinkDataReferences();
			}
			foreach(DRDataPlayerUnitInstance ownedUnit in PlayerUnitOwnedDict.Values)
			{
				ownedUnit.LinkDataReferences();
			}
			foreach(DRDataPlayerUnitInstance otherUnit in OtherPlayerUnitDict.Values)
			{
				otherUnit.LinkDataReferences();
			}
			foreach(DRDataParty party in PlayerPartyDict.Values)
			{
				party.LinkDataReferences();
			}
			foreach(DRDataDrop drop in _dropDict.Values)
			{
				drop.LinkDataReferences();
			}
			foreach(DRDataDropSet set in _dropSetDict.Values)
			{
				set.LinkDataReferences();
			}
			foreach(DRDataDopedUnit dopedUnit in _dopedUnitDict.Values)
			{
				dopedUnit.LinkDataReferences();
			}
			foreach(DRDataEnemyShootBack dataEnemyShootBack in _enemyShootBackDict.Values)
			{
				dataEnemyShootBack.LinkDataReferences();
			}
			foreach(DRDataEncyclopediaEntry entry in EncyclopediaEntryDict.Values)
			{
				entry.LinkDataReferences();
			}
			foreach(DRDataInitialUnitGroup initialUnitGroup in _initialUnitGroupDict.Values)
			{
				initialUnitGroup.LinkDataReferences();
			}
			foreach(DRDataGrowthUpExpCorrectionUnit expCorrectionUnit in _growthUpExpCorrectionUnitDict.Values)
			{
				expCorrectionUnit.LinkDataReferences();
			}
			foreach(DRDataSupportSlot supportSlot in SupportSlotDict.Values)
			{
				supportSlot.LinkDataReferences();
			}
			foreach(DRDataEnemyDropTextureChange enemyDropTextureChange in _enemyDropTextureChangeDict.Values)
			{
				enemyDropTextureChange.LinkDataReferences();
			}
			foreach(DRDataEnemyDropTextureChangeSet enemyDropTextureChangeSet in _enemyDropTextureChangeSetDict.Values)
			{
				enemyDropTextureChangeSet.LinkDataReferences();
			}
			
			// The lazily loaded categories are linked here only when they were preloaded. The
			// getters that load on demand add objects without calling LinkDataReferences on them.
			if(DRDataManager.PreloadData)
			{
				foreach(DRDataEnemyUnit enemyUnit in _enemyUnitDict.Values)
				{
					enemyUnit.LinkDataReferences();
				}
				foreach(DRDataServant servant in _servantDict.Values)
				{
					servant.LinkDataReferences();
				}
				foreach(DRDataServantAppearancePoint point in _servantAppearancePointDict.Values)
				{
					point.LinkDataReferences();
				}
				foreach(DRDataBattleAbilityTable battleAbilityTable in _battleAbilityTableDict.Values)
				{
					battleAbilityTable.LinkDataReferences();
				}
				foreach(DRDataBattleAbilitySet set in _battleAbilitySetDict.Values)
				{
					set.LinkDataReferences();
				}
				foreach(DRDataBattleAbility battleAbility in _battleAbilityDict.Values)
				{
					battleAbility.LinkDataReferences();
				}
			}
			
			// Sorts ascending by Order through subtraction: orders 3, 1, 2 come out as 1, 2, 3.
			// List.Sort is not stable, so parties with equal Order may come out in any relative
			// order. InitializeParties uses the stable OrderBy instead.
			PlayerPartyOrderedList = new List<DRDataParty>(PlayerPartyDict.Values);
			PlayerPartyOrderedList.Sort((DRDataParty element1, DRDataParty element2) => {
				return element1.Order - element2.Order;
			});

			long mainPartyID = DRDataManager.Instance.UserManager.Player.CurrentSelectParty;
			PlayerMainParty = GetPlayerParty(mainPartyID);
		}

		public void PostInitialization()
		{
			TrimPlayerUnitOwnedIsNew();
		}
		
		/// <summary>
		/// The second argument of DRGetValue is the warning flag, as GetPlayerUnitOwned's
		/// logWarning parameter shows. Passing true reports a missing id.
		/// </summary>
		public DRDataParty GetPlayerParty(long id)
		{
			return PlayerPartyDict.DRGetValue(id, true);
		}

		public DRDataUnitBase GetUnitBase(long id)
		{
			return UnitBaseDict.DRGetValue(id, true);
		}

		public DRDataPlayerUnitBase GetPlayerUnitBase(long id)
		{
			return _playerUnitBaseDict.DRGetValue(id, true);
		}

		/// <summary>
		/// Callers that only probe for existence pass false. ReplacePlayerUnitRecord does this to
		/// tell an insert from an update.
		/// </summary>
		public DRDataPlayerUnitInstance GetPlayerUnitOwned(long id, bool logWarning = true)
		{
			return PlayerUnitOwnedDict.DRGetValue(id, logWarning);
		}

		public DRDataPlayerUnitInstance GetOtherPlayerUnit(long id, bool logWarning = true)
		{
			return OtherPlayerUnitDict.DRGetValue(id, logWarning);
		}

		/// <summary>
		/// Looks up the units row with the given base_unit_id and over_rank, reads only the first
		/// row's id, and resolves it through GetPlayerUnitBase. Example: base 100 and rank 2 might
		/// return id 105, which maps to that master definition. The result is null when no row
		/// matches or the query throws, because the exception is caught and dropped.
		/// </summary>
		public DRDataPlayerUnitBase GetArousalUnit(long base_unit_id, int over_rank)
		{
			DRDatabaseManager database = DRDatabaseManager.Instance;
			
			DRDataPlayerUnitBase result = null;
			
			try {
				string sql = string.Format("SELECT id FROM units WHERE base_unit_id={0} AND over_rank={1}", base_unit_id, over_rank);
				using (SqliteDataReader reader = database.ExecuteQuery(sql))
				{
					if(reader.HasRows)
					{
						reader.Read();
						
						result = GetPlayerUnitBase(reader.GetInt64(0));
						
					}
					else 
					{
						
					}
				}
			} catch(Exception) {
				
			}
			
			return result;		
		}

		/// <summary>
		/// Checks the cache quietly, then falls back to DRDataEnemyUnit.LoadFromDB. Only a non-null
		/// result is cached, so an id with no row goes to the database again on every call.
		/// </summary>
		public DRDataEnemyUnit GetEnemyUnit(long id)
		{
			DRDataEnemyUnit enemyUnit = _enemyUnitDict.DRGetValue(id, false);
			
			if(enemyUnit == null)
			{
				enemyUnit = DRDataEnemyUnit.LoadFromDB(id);
				if(enemyUnit != null)
				{
					_enemyUnitDict.Add(id, enemyUnit);
				}
            }
			
			return enemyUnit;
		}

		/// <summary>
		/// Returns a new list of only the enemies loaded so far: the whole table under PreloadData,
		/// otherwise just the ones already requested through GetEnemyUnit.
		/// </summary>
		public List<DRDataEnemyUnit> GetEnemyUnitList()
		{
			return _enemyUnitDict.Values.ToList();
		}
		
		public DRDataDrop GetDrop(long id)
		{
			return _dropDict.DRGetValue(id, true);
		}
		
		public DRDataDropSet GetDropSet(long id)
		{
			return _dropSetDict.DRGetValue(id, true);
		}
		
		public DRDataDopedUnit GetDopedUnit(long id)
		{
			return _dopedUnitDict.DRGetValue(id, true);
		}
		
		/// <summary>
		/// Keyed by ability group id and loaded on first use the same way as GetEnemyUnit.
		/// </summary>
		public DRDataBattleAbilityTable GetBattleAbilityTable(long groupID)
		{
			DRDataBattleAbilityTable battleAbilityTable = _battleAbilityTableDict.DRGetValue(groupID, false);
			
			if(battleAbilityTable == null)
			{
				battleAbilityTable = DRDataBattleAbilityTable.LoadFromDB(groupID);
				if(battleAbilityTable != null)
				{
					_battleAbilityTableDict.Add(groupID, battleAbilityTable);
				}
			}
			
			return battleAbilityTable;
		}
		
		public DRDataBattleAbilitySet GetBattleAbilitySet(long id)
		{
			DRDataBattleAbilitySet battleAbilitySet = _battleAbilitySetDict.DRGetValue(id, false);
			
			if(battleAbilitySet == null)
			{
				battleAbilitySet = DRDataBattleAbilitySet.LoadFromDB(id);
				if(battleAbilitySet != null)
				{
					_battleAbilitySetDict.Add(id, battleAbilitySet);
				}
			}
			
			return battleAbilitySet;
		}
		
		public DRDataBattleAbility GetBattleAbility(long id)
		{
			DRDataBattleAbility battleAbility = _battleAbilityDict.DRGetValue(id, false);
			
			if(battleAbility == null)
			{
				battleAbility = DRDataBattleAbility.LoadFromDB(id);
				if(battleAbility != null)
				{
					_battleAbilityDict.Add(id, battleAbility);
				}
			}
			
			return battleAbility;
		}
		
		/// <summary>
		/// Keyed by battle_ability_id. Unlike the ability getters, it never loads from the
		/// database, so it only finds ids loaded by InitializeFromDBEnemyShootBackDict.
		/// </summary>
		public DRDataEnemyShootBack GetEnemyShootBack(long id)
		{
			return _enemyShootBackDict.DRGetValue(id, false);
		}
		
		public DRDataServant GetServant(long id)
		{
			DRDataServant servant = _servantDict.DRGetValue(id, false);
			if(servant == null)
			{
				servant = DRDataServant.LoadFromDB(id);
				if(servant != null)
				{
					_servantDict.Add(id, servant);
				}
			}
			
			return servant;
		}

		public DRDataServantAppearancePoint GetServantAppearancePoint(long id)
		{
			DRDataServantAppearancePoint point = _servantAppearancePointDict.DRGetValue(id, false);
			if(point == null)
			{
				point = DRDataServantAppearancePoint.LoadFromDB(id);
				if(point != null)
				{
					_servantAppearancePointDict.Add(id, point);
				}
			}
			return point;
		}

		public DRDataEncyclopediaEntry GetEncyclopediaEntry(long unitID)
		{
			return EncyclopediaEntryDict.DRGetValue(unitID, true);
		}

		/// <summary>
		/// The enum value becomes the key through int to long. Example: a member with value 2 looks
		/// up the group built from trademark 2 in initial_units.
		/// </summary>
		public DRDataInitialUnitGroup GetInitialUnitGroupDict(EInitialUnitsType type)
		{
			return _initialUnitGroupDict.DRGetValue((int)type, true);
		}
		
		/// <summary>
		/// The lookup is quiet because units without correction rows are expected; those return the
		/// dictionary's miss result.
		/// </summary>
		public DRDataGrowthUpExpCorrectionUnit GetGrowthUpExpCorrectionUnitDict(long unitID)
		{
			return _growthUpExpCorrectionUnitDict.DRGetValue(unitID, false);
		}

		public List<DRDataEnemyResistanceValues> GetEnemyResistanceValueSet(long resistanceSetID, bool logWarning)
		{
			return _enemyResistanceValuesDict.DRGetValue(resistanceSetID, logWarning);
		}

		public DRDataSupportSlot GetSupportSlot(long id)
		{
			return SupportSlotDict.DRGetValue(id, true);
		}

		public List<DRDataVoice> GetUnitVoices(long setID)
		{
			return _voiceDict.DRGetValue(setID, true);
		}
		
		public DRDataEnemyDropTextureChange GetEnemyDropTextureChange(long id, bool logWarning = true)
		{
			return _enemyDropTextureChangeDict.DRGetValue(id, logWarning);
		}
		
		public DRDataEnemyDropTextureChangeSet GetEnemyDropTextureChangeSet(long id, bool logWarning = true)
		{
			return _enemyDropTextureChangeSetDict.DRGetValue(id, logWarning);
		}
		
		/// <summary>
		/// Groups the player's user_units rows by unit_id. Example: rows with unit_id 10, 10 and 12
		/// give {10: 2, 12: 1}. GROUP BY keeps keys unique for Add. The dictionary is cleared
		/// first, so a failing query leaves it empty, since the exception is caught.
		/// </summary>
		void InitializeFromDBUnitCount()
		{
			UnitCountDict.Clear();
			
			try {
				string sql = string.Format("SELECT unit_id , count(*) FROM user_units WHERE user_id={0} GROUP BY unit_id ", DRDataUserManager.PlayerID);
				using (SqliteDataReader reader = DRDatabaseManager.Instance.ExecuteQuery(sql))
				{
					if(reader.HasRows)
					{
						while(reader.Read())
						{
							long id = reader.GetInt64(0);
							int cnt = reader.GetInt32(1);
							UnitCountDict.Add(id, cnt);
						}
					}
					else 
					{
						
					}
				}
			} catch(Exception) {
				
			}
		}

		/// <summary>
		/// Reads the first users row for the player; the column order in the SELECT fixes the
		/// indexes 0 and 1 used below. If there is no row, or the query throws, the earlier limit
		/// values are kept.
		/// </summary>
		public void InitializeFromDBUser()
		{
			DRDatabaseManager database = DRDatabaseManager.Instance;
			try {
				SqliteDataReader reader = database.ExecuteQuery("SELECT max_unit_amount , max_sortie_number FROM users WHERE id=" + DRDataUserManager.PlayerID);
				if(reader.HasRows)
				{
					reader.Read();
					
					int i = 0;
					
					UnitCountMyMax = reader.GetInt32(i); i++;					
					PartySortieCountMyMax = reader.GetInt32(i); i++;					
				}
				else 
				{
					
				}
				
				reader.Dispose();
				
			} catch(Exception) {
				
			}
		}

		void InitializeFromDBUnitBases()
		{
			_unitBaseDict.Clear();
			DRDataUnitBase.LoadFromDB(ref _unitBaseDict);
		}
		                
		void InitializeFromDBPlayerMasterUnits()
		{
			_playerUnitBaseDict.Clear();
			DRDataPlayerUnitBase.LoadFromDB(ref _playerUnitBaseDict);
		}

		/// <summary>
		/// Collects the ids and disposes the reader before any DRDataPlayerUnitInstance is built,
		/// so no reader is open while instances are created. Each instance receives only its id.
		/// </summary>
		void InitializeFromDBPlayerOwnedUnits()
		{
			PlayerUnitOwnedDict.Clear();
			
			DRDatabaseManager database = DRDatabaseManager.Instance;
			
			List<long> ids = new List<long>();
			
			try {
				SqliteDataReader reader = database.ExecuteQuery("SELECT id FROM user_units WHERE user_id=" + DRDataUserManager.PlayerID);
				if(reader.HasRows)
				{
					while(reader.Read())
					{
						ids.Add(reader.GetInt64(0));
					}
				}
				else 
				{
					
				}
				
				reader.Dispose();
				
			} catch(Exception) {
				
			}

			for(int i = 0; i < ids.Count; ++i)
			{
				long id = ids[i];
				PlayerUnitOwnedDict.Add(id, new DRDataPlayerUnitInstance(id));
			}
		}

		/// <summary>
		/// Uses the same pattern as the owned units, but takes every user_units row that belongs to
		/// someone other than the current player.
		/// </summary>
		public void InitializeFromDBOtherPlayerUnits()
		{
			OtherPlayerUnitDict.Clear();
			
			DRDatabaseManager database = DRDatabaseManager.Instance;
			
			List<long> ids = new List<long>();
			
			try {
				SqliteDataReader reader = database.ExecuteQuery("SELECT id FROM user_units WHERE user_id != " + DRDataUserManager.PlayerID);
				if(reader.HasRows)
				{
					while(reader.Read())
					{
						ids.Add(reader.GetInt64(0));
					}
				}
				else 
				{
					
				}
				
				reader.Dispose();
				
			} catch(Exception) {
				
			}

			for(int i = 0; i < ids.Count; ++i)
			{
				long id = ids[i];
				OtherPlayerUnitDict.Add(id, new DRDataPlayerUnitInstance(id));
			}
		}

		/// <summary>
		/// Takes every row of user_parties and builds each DRDataParty from its id alone.
		/// </summary>
		void InitializeFromDBPlayerParties()
		{
			PlayerPartyDict.Clear();
			DRDatabaseManager database = DRDatabaseManager.Instance;
			
			List<long> ids = new List<long>();
			
			try {
				using (SqliteDataReader reader = database.ExecuteQuery("SELECT id FROM user_parties"))
				{
					if(reader.HasRows)
					{
						while(reader.Read())
						{
							ids.Add(reader.GetInt64(0));
						}
					}
					else 
					{
						
					}
				}
			} catch(Exception) {
				
			}
			
			for(int i = 0; i < ids.Count; ++i)
			{
				long id = ids[i];
				PlayerPartyDict.Add(id, new DRDataParty(id));
			}			
		}

		/// <summary>
		/// Without PreloadData the dictionary stays empty after clearing, and GetEnemyUnit fills it
		/// as enemies are requested.
		/// </summary>
		void InitializeFromDBEnemyUnits()
		{
			_enemyUnitDict.Clear();
			if(DRDataManager.PreloadData)
			{
				DRDataEnemyUnit.LoadFromDB(ref _enemyUnitDict);
			}
		}
		
		void InitializeFromDBDrops()
		{
			_dropDict.Clear();
			DRDataDrop.LoadFromDB(ref _dropDict);
		}
		
		void InitializeFromDBDropSets()
		{
			_dropSetDict.Clear();
			DRDataDropSet.LoadFromDB(ref _dropSetDict);
		}
		
		void InitializeFromDBDopedUnits()
		{
			_dopedUnitDict.Clear();
			DRDataDopedUnit.LoadFromDB(ref _dopedUnitDict);
		}
		
		void InitializeFromDBDBattleAbilityTableDict()
		{
			_battleAbilityTableDict.Clear();
			if(DRDataManager.PreloadData)
			{
				DRDataBattleAbilityTable.LoadFromDB(ref _battleAbilityTableDict);
			}
		}
		
		void InitializeFromDBBattleAbilitySetDict()
		{
			_battleAbilitySetDict.Clear();
			if(DRDataManager.PreloadData)
			{
				DRDataBattleAbilitySet.LoadFromDB(ref _battleAbilitySetDict);
			}
		}
		
		void InitializeFromDBBattleAbilityDict()
		{
			_battleAbilityDict.Clear();
			if(DRDataManager.PreloadData)
			{
				DRDataBattleAbility.LoadFromDB(ref _battleAbilityDict);
			}
		}
		
		/// <summary>
		/// Keys are battle_ability_id values, each wrapped in a DRDataEnemyShootBack built from
		/// that id.
		/// </summary>
		void InitializeFromDBEnemyShootBackDict()
		{
			_enemyShootBackDict.Clear();
			
			DRDatabaseManager database = DRDatabaseManager.Instance;
			
			List<long> ids = new List<long>();
			
			try {
				SqliteDataReader reader = database.ExecuteQuery("SELECT battle_ability_id FROM enemy_shoot_backs");
				if(reader.HasRows)
				{
					while(reader.Read())
					{
						ids.Add(reader.GetInt64(0));
					}
				}
				else 
				{
					
				}
				
				reader.Dispose();
				
			} catch(Exception) {
				
			}
			
			foreach(long id in ids)
			{
				_enemyShootBackDict.Add(id, new DRDataEnemyShootBack(id));
			}
			
		}
		
		void InitializeFromDBServantDict()
		{
			_servantDict.Clear();
			if(DRDataManager.PreloadData)
			{
				DRDataServant.LoadFromDB(ref _servantDict);
			}
		}

		void InitializeFromDBServantAppearancePointDict()
		{
			_servantAppearancePointDict.Clear();
			if(DRDataManager.PreloadData)
			{
				DRDataServantAppearancePoint.LoadFromDB(ref _servantAppearancePointDict);
			}
		}
	
		void InitializeFromDBEncyclopediaEntryDict()
		{
			_encyclopediaEntryDict.Clear();
			DRDataEncyclopediaEntry.LoadFromDB(ref _encyclopediaEntryDict);
		}

		/// <summary>
		/// Each distinct trademark value in initial_units becomes one group key, and the group is
		/// built from that value alone.
		/// </summary>
		void InitializeFromDBInitialUnitGroupDict()
		{
			DRDatabaseManager database = DRDatabaseManager.Instance;
			
			_initialUnitGroupDict.Clear();
			
			List<long> ids = new List<long>();
			
			try {
				SqliteDataReader reader = database.ExecuteQuery("SELECT DISTINCT trademark FROM initial_units");
				if(reader.HasRows)
				{
					while(reader.Read())
					{
						ids.Add(reader.GetInt64(0));
					}
				}
				else 
				{
					
				}
				
				reader.Dispose();
				
			} catch(Exception) {
				
			}
			
			foreach(long id in ids)
			{
				_initialUnitGroupDict.Add(id, new DRDataInitialUnitGroup(id));
			}
		}

		/// <summary>
		/// Builds one correction object per distinct unit_id in growth_up_exp_correction_units.
		/// </summary>
		void InitializeFromDBGrowthUpExpCorrectionUnitDict()
		{
			DRDatabaseManager database = DRDatabaseManager.Instance;
			
			_growthUpExpCorrectionUnitDict.Clear();
			
			List<long> ids = new List<long>();
			
			try {
				SqliteDataReader reader = database.ExecuteQuery("SELECT DISTINCT unit_id FROM growth_up_exp_correction_units");
				if(reader.HasRows)
				{
					while(reader.Read())
					{
						ids.Add(reader.GetInt64(0));
					}
				}
				else 
				{
					
				}
				
				reader.Dispose();
				
			} catch(Exception) {
				
			}
			
			foreach(long id in ids)
			{
				_growthUpExpCorrectionUnitDict.Add(id, new DRDataGrowthUpExpCorrectionUnit(id));
			}
		}

		/// <summary>
		/// Loads every support slot row id, with no filter on user. InitializeParties also calls
		/// this to rebuild the slots.
		/// </summary>
		void InitializeFromDBSupportSlots()
		{
			DRDatabaseManager database = DRDatabaseManager.Instance;

			SupportSlotDict.Clear();

			List<long> ids = new List<long>();
			
			try {
				SqliteDataReader reader = database.ExecuteQuery("SELECT id FROM user_support_slot_units");
				if(reader.HasRows)
				{
					while(reader.Read())
					{
						ids.Add(reader.GetInt64(0));
					}
				}
				
				reader.Dispose();
				
			} catch(Exception) {
				
			}

			foreach(long id in ids)
			{
				SupportSlotDict.Add(id, new DRDataSupportSlot(id));
			}
		}

		void InitializeFromDBVoices()
		{
			_voiceDict.Clear();
			DRDataVoice.LoadFromDB(ref _voiceDict);
		}

		public void InitializeFromDBResistanceValues()
		{
			_enemyResistanceValuesDict.Clear();
			DRDataEnemyResistanceValues.LoadFromDB(ref _enemyResistanceValuesDict);
		}
		
		void InitializeFromDBEnemyDropTextureChanges()
		{
			_enemyDropTextureChangeDict.Clear();
			DRDataEnemyDropTextureChange.LoadFromDB(ref _enemyDropTextureChangeDict);
		}
		
		void InitializeFromDBEnemyDropTextureChangeSets()
		{
			_enemyDropTextureChangeSetDict.Clear();
			DRDataEnemyDropTextureChangeSet.LoadFromDB(ref _enemyDropTextureChangeSetDict);
		}
		
		/// <summary>
		/// Null or empty entries are skipped. Each remaining CSV row is written into
		/// user_unit_records, and then the whole encyclopedia is reloaded and relinked once, not
		/// only the entries that changed.
		/// </summary>
		public void ReplaceUserUnitRecords(string[] user_unit_records)
		{
			for(int i = 0; i < user_unit_records.Length; ++i)
			{
				if(string.IsNullOrEmpty(user_unit_records[i]))
				{
					continue;
				}
				DRDatabaseManager.Instance.ReplaceRecord("user_unit_records", user_unit_records[i]);
			}
			ReplaceUserUnitRecord();	
		}
		
		/// <summary>
		/// Writes one CSV row, then rebuilds all party and support-slot state through
		/// InitializeParties.
		/// </summary>
		public void ReplaceUserParties(string user_parties)
		{
			DRDatabaseManager.Instance.ReplaceRecord("user_parties", user_parties);
			ReplaceParty();
		}
		
		/// <summary>
		/// Rebuilds the encyclopedia dictionary from the database and links only those entries,
		/// leaving every other category as it is.
		/// </summary>
		void ReplaceUserUnitRecord()
		{
			InitializeFromDBEncyclopediaEntryDict();
			foreach(DRDataEncyclopediaEntry entry in EncyclopediaEntryDict.Values)
			{
				entry.LinkDataReferences();
			}
		}
		
		void ReplaceParty()
		{
			InitializeParties();
		}

		
		/// <summary>
		/// Each array is handled on its own: a null or empty array leaves its table untouched even
		/// when isClearTable is true. Otherwise, isClearTable empties the table first, so the given
		/// rows become its full contents. Example: clearing with two party rows and null party
		/// units refills user_parties with two rows and keeps user_party_units. Parties are rebuilt
		/// in every case.
		/// </summary>
		public void UpdateParties(string[] user_parties_csv, string[] user_party_units_csv, string[] user_support_slot_units_csv, bool isClearTable )
		{
			if(user_parties_csv != null && user_parties_csv.Length > 0)
			{
				if(isClearTable == true)
				{
					DRDatabaseManager.Instance.ClearTable("user_parties");
				}
				foreach(string csv in user_parties_csv)
				{
					DRDatabaseManager.Instance.ReplaceRecord("user_parties", csv);
				}
			}


			if(user_party_units_csv != null && user_party_units_csv.Length > 0)
			{
				if(isClearTable == true)
				{
					DRDatabaseManager.Instance.ClearTable("user_party_units");
				}
				foreach(string csv in user_party_units_csv)
				{
					DRDatabaseManager.Instance.ReplaceRecord("user_party_units", csv);
				}
			}

			if(user_support_slot_units_csv != null && user_support_slot_units_csv.Length > 0)
			{
				if(isClearTable == true)
				{
					DRDatabaseManager.Instance.ClearTable("user_support_slot_units");
				}
				foreach(string csv in user_support_slot_units_csv)
				{
					DRDatabaseManager.Instance.ReplaceRecord("user_support_slot_units", csv);
				}
			}


			InitializeParties();
		}

		/// <summary>
		/// Repoints every user_party_units row from one user unit id to another. It then reloads
		/// and relinks only the parties whose in-memory PlayerUnitList still holds the old id; this
		/// check relies on those lists being unchanged until the party reloads. Example: replacing
		/// 40 with 41 refreshes only the parties that contained unit 40.
		/// </summary>
		public void UpdatePartyUnits(long from_unit_id, long to_unit_id)
		{
			DRDatabaseManager.Instance.ExecuteNonQuery(string.Format("UPDATE user_party_units SET user_unit_id={0} WHERE user_unit_id={1}", to_unit_id, from_unit_id));
			foreach(DRDataParty party in PlayerPartyDict.Values)
			{
				// リンクまわりを更新する。
				if(party.PlayerUnitList.Find(x => x != null && x.ID == from_unit_id) != null)
				{
					party.InitializeFromDB();
					party.LinkDataReferences();
				}
			}
		}
		
		/// <summary>
		/// Same approach for support slots: only slots whose linked PlayerUnit has the old id are
		/// reloaded and relinked.
		/// </summary>
		public void UpdateSupportSlots(long from_unit_id, long to_unit_id)
		{
			DRDatabaseManager.Instance.ExecuteNonQuery(string.Format("UPDATE user_support_slot_units SET user_unit_id={0} WHERE user_unit_id={1}", to_unit_id, from_unit_id));
			foreach(DRDataSupportSlot slot in SupportSlotDict.Values)
			{
				if(slot.PlayerUnit != null && slot.PlayerUnit.ID == from_unit_id)
				{
					slot.InitializeFromDB();
					slot.LinkDataReferences();
				}
			}
		}

		/// <summary>
		/// Resets each owned unit's party and support-slot membership before InitializeParties
		/// rebuilds and relinks parties and slots.
		/// </summary>
		void ClearPlayerUnitPartyLists()
		{
			foreach(DRDataPlayerUnitInstance playerUnit in PlayerUnitOwnedDict.Values)
			{
				playerUnit.PartyClear();
				playerUnit.SupportUnitPartyClear();
			}
		}
		
		/// <summary>
		/// The order matters: memberships are cleared, slots and parties reloaded, slots linked
		/// before parties, and then the ordered list and the main party are rebuilt. Skipping
		/// ResetMainParty would leave PlayerMainParty pointing at a party object that is no longer
		/// in PlayerPartyDict.
		/// </summary>
		void InitializeParties()
		{
			ClearPlayerUnitPartyLists();
			InitializeFromDBSupportSlots();
			InitializeFromDBPlayerParties();

			foreach(DRDataSupportSlot supportSlot in SupportSlotDict.Values)
			{
				supportSlot.LinkDataReferences();
			}
			foreach(DRDataParty party in PlayerPartyDict.Values)
			{
				party.LinkDataReferences();
			}

			PlayerPartyOrderedList = PlayerPartyDict.Values.OrderBy(x => x.Order).ToList();
			ResetMainParty();
		}
		
		/// <summary>
		/// Public so callers can choose the main party again after CurrentSelectParty changes,
		/// without reloading any data.
		/// </summary>
		public void ResetMainParty()
		{
			long mainPartyID = DRDataManager.Instance.UserManager.Player.CurrentSelectParty;
			PlayerMainParty = GetPlayerParty(mainPartyID);
		}
		
		/// <summary>
		/// 他プレイヤーのユニットレコードを挿入または置き換えます。
		/// </summary>
		/// <param name='data'>
		/// CSVデータ
		/// </param>
		public void ReplaceOtherPlayerUnitRecord(string data)
		{
			// メモリ上にあるデータを更新
			DRDatabaseManager.Instance.ReplaceRecord("user_units", data);
			// The id comes from the CSV row. A known other-player unit is reloaded and relinked.
			// An unknown id is added only when IsMyPlayerUnit is false, so a row for the player's
			// own unit sent here reaches the database but neither dictionary.
			long id = DRUtility.Data.GetIDFromCsv(data);
			DRDataPlayerUnitInstance playerUnit = GetOtherPlayerUnit(id, false);
			if(playerUnit != null)
			{
				playerUnit.InitializeFromDB();
				playerUnit.LinkDataReferences();
			}
			else
			{
				DRDataPlayerUnitInstance instance = new DRDataPlayerUnitInstance(id);
				if(!instance.IsMyPlayerUnit())
				{
					OtherPlayerUnitDict.Add(id, instance);
					instance.LinkDataReferences();
				}
			}
		}

		/// <summary>
		/// プレイヤーのユニットレコードを挿入または置き換えます。
		/// </summary>
		/// <param name='datas'>
		/// CSVデータ
		/// </param>
		public void ReplacePlayerUnits(string[] datas)
		{
			// ReplacePlayerUnitRecord returns true for an existing unit and false when it adds a
			// new one, so this flag stays true only if every record updated an existing unit. Any
			// new unit triggers a single recount after the loop. Example: two updates and one
			// insert give one recount; an empty array gives none.
			bool unitCountAllDirty = true;
			for(int i = 0; i < datas.Length; ++i)
			{
				// メモリ上にあるデータを更新
				if (!ReplacePlayerUnitRecord(datas[i]))
				{
					unitCountAllDirty = false;
				}
			}
			
			if (!unitCountAllDirty)
			{
				InitializeFromDBUnitCount();
			}
		}
		
		/// <summary>
		/// プレイヤーのユニットレコードを挿入または置き換えます。
		/// </summary>
		/// <param name='data'>
		/// CSVデータ
		/// </param>
		public void ReplacePlayerUnit(string data)
		{
			// メモリ上にあるデータを更新
			if (!ReplacePlayerUnitRecord(data))
			{
				// A new unit changes the per-unit counts, so they are reloaded from the database;
				// updating an existing unit skips the recount.
				InitializeFromDBUnitCount();
			}
		}
		
		/// <summary>
		/// プレイヤーのユニットレコードを挿入または置き換えます。
		/// </summary>
		/// <param name='data'>
		/// CSVデータ
		/// </param>
		bool ReplacePlayerUnitRecord(string data)
		{
			// The database row is written first, so the instance's InitializeFromDB, or the new
			// instance, reads the record just stored.
			bool unitCountAllDirty = false;
			
			DRDatabaseManager.Instance.ReplaceRecord("user_units", data);

			long id = DRUtility.Data.GetIDFromCsv(data);
			DRDataPlayerUnitInstance playerUnit = GetPlayerUnitOwned(id, false);
			if(playerUnit != null)
			{
				playerUnit.InitializeFromDB();
				playerUnit.LinkDataReferences();
				unitCountAllDirty = true;
			}
			else
			{
				DRDataPlayerUnitInstance instance = new DRDataPlayerUnitInstance(id);
				PlayerUnitOwnedDict.Add(id, instance);	
				instance.LinkDataReferences();
			}
			
			return unitCountAllDirty;
		}
		
		/// <summary>
		/// In-memory objects are refreshed only when the database reports a successful update, and
		/// only for user_units; updates to any other table go to the database alone.
		/// </summary>
		public void UpdateRecord(string tableName, long id, DRDataDictionary<string,string> data)
		{
			bool isUpdated = DRDatabaseManager.Instance.UpdateRecord(tableName, id, data);
			if(!isUpdated)
				return;
			
			switch(tableName)
			{
				case "user_units":
					
					UpdateUserUnit(id, data);
					
					break;
				default:
					break;
			}
		}

		void UpdateUserUnit(long id, DRDataDictionary<string, string> data)
		{
            DRDataPlayerUnitInstance _unit = null;
            // Owned units are checked first; an id not found there is looked up among other
            // players' units.
            DRDataPlayerUnitInstance unit = PlayerUnitOwnedDict.TryGetValue(id, out _unit) ? _unit : OtherPlayerUnitDict[id];
			if(unit != null)
			{
				// リンクまわりを更新する。
				unit.InitializeFromDB();
				unit.LinkDataReferences();			
			}
			else
			{
				
			}
		}
		
		/// <summary>
		/// プレイヤー所持のユニットレコードを削除します。
		/// </summary>
		/// <param name='userUnitIDs'>
		/// ユニットレコードのID
		/// </param>
		public void DeletePlayerUnits(long[] userUnitIDs)
		{
			// Deletes each row and its in-memory instance, then recounts once. The accessed-ID set
			// is left alone; TrimPlayerUnitOwnedIsNew is what drops ids of units no longer owned.
			DRDatabaseManager database = DRDatabaseManager.Instance;
			
			for(int i = 0; i < userUnitIDs.Length; ++i)
			{
				database.DeleteRecord("user_units", userUnitIDs[i]);
				
				PlayerUnitOwnedDict.Remove(userUnitIDs[i]);
			}
			InitializeFromDBUnitCount();
		}
		/// <summary>
		/// 他プレイヤーのユニットレコードを削除します。
		/// </summary>
		/// <param name='userUnitID'>
		/// ユニットレコードのID
		/// </param>
		public void DeleteOtherPlayerUnits(long userUnitID)
		{
			// There is no recount here, because UnitCountDict covers only the current player's
			// units.
			DRDatabaseManager database = DRDatabaseManager.Instance;

			database.DeleteRecord("user_units", userUnitID);

			OtherPlayerUnitDict.Remove(userUnitID);
		}

		/// <summary>
		/// Reloads only the user limits, unit instances, parties and encyclopedia entries. Master
		/// unit definitions are not reloaded here, so the tutorial linking relies on whatever
		/// InitializeFromDB loaded earlier.
		/// </summary>
		public void TutorialInitializeFromDB()
		{
			InitializeFromDBUser();
			InitializeFromDBPlayerOwnedUnits();
			InitializeFromDBOtherPlayerUnits();
			InitializeFromDBPlayerParties();
			InitializeFromDBEncyclopediaEntryDict();
		}

		/// <summary>
		/// Links only the categories that TutorialInitializeFromDB touches, plus master unit
		/// definitions. Support slots and every other category are not linked here.
		/// </summary>
		public void TutorialLinkDataReferences()
		{
			foreach(DRDataPlayerUnitBase playerUnitBase in _playerUnitBaseDict.Values)
			{
				playerUnitBase.LinkDataReferences();
			}
			foreach(DRDataPlayerUnitInstance ownedUnit in PlayerUnitOwnedDict.Values)
			{
				ownedUnit.LinkDataReferences();
			}
			foreach(DRDataPlayerUnitInstance otherUnit in OtherPlayerUnitDict.Values)
			{
				otherUnit.LinkDataReferences();
			}
			foreach(DRDataParty party in PlayerPartyDict.Values)
			{
				party.LinkDataReferences();
			}
			foreach(DRDataEncyclopediaEntry entry in EncyclopediaEntryDict.Values)
			{
				entry.LinkDataReferences();
			}
			// Orders parties with the stable OrderBy, then resolves the main party again from
			// CurrentSelectParty, the same way as the full LinkDataReferences.
			PlayerPartyOrderedList = PlayerPartyDict.Values.OrderBy(x => x.Order).ToList();
			
			long mainPartyID = DRDataManager.Instance.UserManager.Player.CurrentSelectParty;
			PlayerMainParty = GetPlayerParty(mainPartyID);
		}
	}
}
