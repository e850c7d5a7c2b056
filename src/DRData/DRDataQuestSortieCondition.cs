/*
 * Models one party restriction for a quest sortie. It sets which slots count (leader, helper,
 * others), which elements and classes match, whether both or either must match, and how many units
 * must match. It may also cap how many units come from given groups of base unit IDs. LoadFromDB
 * reads each quest_sortie_conditions row, turning flag strings into bool arrays and a JSON column
 * into ID groups. IsMetCondition then counts matches over Unit values that the caller builds from
 * the party.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Text;

namespace DRData
{
    public class DRDataQuestSortieCondition : ADRDatabaseInitializedData
    {
        /// <summary>
        /// Together with the next two flags, decides which party slots take part; a unit filtered
        /// out counts toward neither the match count nor the ID limit.
        /// </summary>
        public bool IncludeLeader;
        public bool IncludeHelper;
        public bool IncludeOthers;
        /// <summary>
        /// Indexed by element value minus 1 (see IsMetCondition), so the enum's first counted value
        /// 1 maps to index 0.
        /// </summary>
        public bool[] Elements;
        public bool[] Classes;
        /// <summary>
        /// And needs both the element and class flag set; Or needs either; any other value matches
        /// no unit.
        /// </summary>
        public EConditionType Type;
        /// <summary>
        /// Minimum number of included units that must match the element/class test.
        /// </summary>
        public int Number;
        /// <summary>
        /// Groups of base unit IDs; an empty list turns the ID limit off.
        /// </summary>
        public List<List<long>> UnitLimitIds;
        /// <summary>
        /// Highest allowed ID-group match count; a negative value, -1 when the column is null,
        /// means no cap.
        /// </summary>
        public int UnitLimitNum;
        /// <summary>
        /// 0 counts a group every time a unit matches it; any other value counts each group at most
        /// once.
        /// </summary>
        public int UnitLimitKind;

        public DRDataQuestSortieCondition(long id, bool includeLeader, bool includeHelper, bool includeOthers, string elementFlagString, string classFlagString, EConditionType type, int number,List<List<long>> unit_limit_ids,int unit_limit_num,int unit_limit_kind) : base(id)
        {
            this.IncludeLeader = includeLeader;
            this.IncludeHelper = includeHelper;
            this.IncludeOthers = includeOthers;
            this.Elements = DRUtility.Data.BoolListStringToArray(elementFlagString);
            this.Classes = DRUtility.Data.BoolListStringToArray(classFlagString);
            this.Type = type;
            this.Number = number;
            this.UnitLimitIds = unit_limit_ids;
            this.UnitLimitNum = unit_limit_num;
            this.UnitLimitKind = unit_limit_kind;
            InitializeFromDB();
        }

        /// <summary>
        /// Per-unit snapshot that IsMetCondition tests; the caller decides which unit is leader or
        /// helper.
        /// </summary>
        public struct Unit
        {
            public bool IsLeader;
            public bool IsHelper;
            public EElement Element;
            public EClass Class;
            public long BaseUnitID;

            public Unit(bool isLeader, bool isHelper, EElement e,EClass c,long base_unit_id)
            {
                IsLeader = isLeader;
                IsHelper = isHelper;
                Element = e;
                Class = c;
                BaseUnitID = base_unit_id;
            }
        }

        /// <summary>
        /// Column order here must match the read order in LoadFromDB.
        /// </summary>
        private static string SELECT_ALL = "SELECT id , include_leader , include_helper , include_other , target_trademark , target_class , target_and_or , target_number , unit_limit_ids , unit_limit_num , unit_limit_kind FROM quest_sortie_conditions ";

        public override void InitializeFromDB()
        {
        }

        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
        }

        public bool IsMetCondition(List<Unit> units)
        {
            int conditionMatchNum = 0;
            // Group indices already matched, used to count a group once when UnitLimitKind is not
            // 0.
            List<int> limitMatchIndexList = new List<int>();
            int limitMatchNum = 0;
            for (int i = 0; i < units.Count; i++)
            {
                Unit unit = units[i];

                if (!this.IncludeLeader && unit.IsLeader)
                    continue;
                if(!this.IncludeHelper && unit.IsHelper)
                    continue;
                if (!this.IncludeOthers && !unit.IsLeader && !unit.IsHelper)
                    continue;

                // An element or class value of 0 would index -1, so values must start at 1 and fit
                // the flag arrays.
                bool elementOK = this.Elements[(int)unit.Element - 1];
                bool classOK = this.Classes[(int)unit.Class - 1];
                bool isMatchTarget = false;
                switch (this.Type)
                {
                    case EConditionType.And:
                        isMatchTarget = elementOK && classOK;
                        break;
                    case EConditionType.Or:
                        isMatchTarget = elementOK || classOK;
                        break;
                }
                if (isMatchTarget)
                    conditionMatchNum++;

                // Example: groups [[10],[20]], included units with base IDs 10, 10, 20. Kind 0
                // counts 1+1+1 = 3. Other kinds count group 0 once and group 1 once, giving 2.
                if (UnitLimitIds.Count > 0)
                {
                    // 特定IDのユニットを対象に条件の達成数を集計する
                    for (int j = 0; j < UnitLimitIds.Count; j++)
                    {
                        // 重複を加算する場合は既存チェックスルー。
                        if ( UnitLimitKind == 0 || !limitMatchIndexList.Contains(j) )
                        {
                            if (UnitLimitIds[j].Contains(unit.BaseUnitID))
                            {
                                limitMatchIndexList.Add(j);
                                limitMatchNum++;
                            }
                        }
                    }
                }
            }
            // Both parts must hold. Example: Number 2 with 3 matches passes the first, but
            // UnitLimitNum 1 with limitMatchNum 2 fails the second, so the result is false.
            // UnitLimitNum -1 skips the cap.
            return (Number <= conditionMatchNum) && ((UnitLimitNum < 0) || !(limitMatchNum > UnitLimitNum));
        }

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestSortieCondition> conditionDict)
        {
            DRDatabaseManager dbMan = DRDatabaseManager.Instance;
            try
            {
                using (SqliteDataReader reader = dbMan.ExecuteQuery(SELECT_ALL))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            int index = 0;
                            long id = reader.GetInt64(index++);
                            bool includeLeader = DRUtility.Data.DBIntegerToBool(reader.GetInt32(index++));
                            bool includeHelper = DRUtility.Data.DBIntegerToBool(reader.GetInt32(index++));
                            bool includeOthers = DRUtility.Data.DBIntegerToBool(reader.GetInt32(index++));
                            string elementString = reader.GetString(index++);
                            string classString = reader.GetString(index++);
                            EConditionType type = (EConditionType)reader.GetInt32(index++);
                            int number = reader.GetInt32(index++);

                            List<List<long>> unit_limit_ids = new List<List<long>>();
                            // A null column leaves the groups empty, which switches the ID limit
                            // off in IsMetCondition.
                            if (!reader.IsDBNull(index))
                            {
                                // MiniJSON yields arrays as List<object> and integers as long,
                                // hence the casts; each element must be an integer.
                                List<object> idGroups = (List<object>)MiniJSON.Json.Deserialize(reader.GetString(index));
                                foreach (List<object> idGroup in idGroups)
                                {
                                    List<long> ids = new List<long>();
                                    foreach (object o in idGroup)
                                    {
                                        ids.Add((long)o);
                                    }
                                    unit_limit_ids.Add(ids);
                                }
                            }
                            // Advanced outside the null check so the next column is read whether
                            // or not this one was null.
                            index++;

                            // Null defaults make the condition uncapped (-1) and count repeated
                            // group matches (0).
                            int unit_limit_num = ( reader.IsDBNull(index) ? -1 : reader.GetInt32(index));
                            index++;
                            int unit_limit_kind = ( reader.IsDBNull(index) ? 0 : reader.GetInt32(index));
                            index++;
                            
                            DRDataQuestSortieCondition sortieCondition = new DRDataQuestSortieCondition(id, includeLeader, includeHelper, includeOthers, elementString, classString, type,number,unit_limit_ids,unit_limit_num,unit_limit_kind);
                            conditionDict.Add(sortieCondition.ID, sortieCondition);
                        }
                    }
                    else
                    {

                    }
                }
            }
            catch (System.Exception ex)
            {
            }
        }
    }
}
