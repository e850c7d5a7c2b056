/*
 * Bundles the sortie conditions that apply to one quest. LoadFromDB reads
 * quest_sortie_condition_sets and turns the CSV condition_ids column into an ID array. It stores
 * each set in the caller's dictionary under its quest ID. IsMetCondition turns an ordered party of
 * player units into sortie Unit values and checks them against every referenced condition. It
 * stops at the first condition that fails.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Text;

namespace DRData
{
    public class DRDataQuestSortieConditionSet : ADRDatabaseInitializedData
    {
        public DRDataQuestSortieConditionSet(long id,long quest_id, string description, long[] conditionIDs) : base(id)
        {
            this.QuestID = quest_id;
            this.Description = description;
            this._conditionIDs = conditionIDs;
            InitializeFromDB();
        }

        private long[] _conditionIDs;

        /// <summary>クエストID</summary>
        public long QuestID
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }

        public override void InitializeFromDB()
        {
        }

        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
        }

        public bool IsMetCondition(List<DRDataPlayerUnitInstance> units)
        {
            // A global parameter can turn the check off, in which case every party passes.
            if (!DRDataManager.Instance.ParameterManager.QuestParameters.DoSortieConditionCheck)
                return true;

            List<DRDataQuestSortieCondition.Unit> condition_units = new List<DRDataQuestSortieCondition.Unit>();
            for (int i = 0; i < units.Count; i++)
            {
                // The first unit is the leader and the last the helper; with 5 units, index 0 is
                // leader and index 4 helper. A one-unit party makes that unit both.
                bool isLeader = (i == 0);
                bool is_helper = (i == units.Count-1);
                EElement element = units[i].Element;
                EClass _class = units[i].Class;
                long base_unit_id = units[i].UnitBase.ID;

                DRDataQuestSortieCondition.Unit condition_unit = new DRDataQuestSortieCondition.Unit( isLeader , is_helper , element , _class , base_unit_id);
                condition_units.Add(condition_unit);
            }

            // An empty condition ID array leaves nothing to fail, so the result is true.
            for (int i = 0; i < this._conditionIDs.Length; i++)
            {
                // Conditions come from the quest manager, so sortie conditions must be loaded
                // there before this runs.
                DRDataQuestSortieCondition condition = DRDataManager.Instance.QuestManager.GetQuestSortieCondition(this._conditionIDs[i]);
                if (!condition.IsMetCondition(condition_units))
                    return false;
            }
            return true;
        }

        public static void LoadFromDB(ref DRDataDictionary<long,DRDataQuestSortieConditionSet> conditionSetDict)
        {
            DRDatabaseManager dbMan = DRDatabaseManager.Instance;
            try {
                using(SqliteDataReader reader = dbMan.ExecuteQuery("SELECT id , quest_id , description , condition_ids FROM quest_sortie_condition_sets ")) {
                    if(reader.HasRows) {
                        while(reader.Read()) {
                            int index = 0;
                            long id = reader.GetInt64(index++);
                            long quest_id = reader.GetInt64(index++);
                            string description = reader.GetString(index++);
                            long[] conditionIDs = DRUtility.Data.StringCSVToLongArray(reader.GetString(index++));

                            DRDataQuestSortieConditionSet conditionSet = new DRDataQuestSortieConditionSet(id,quest_id,description,conditionIDs);
                            // Keyed by QuestID, not by the set's own ID, so the quest ID is the
                            // lookup key and a second set for the same quest goes into the same
                            // key.
                            conditionSetDict.Add(conditionSet.QuestID, conditionSet);
                        }
                    } else {

                    }
                }
            } catch(System.Exception ex) {
            }
        }
    }
}
