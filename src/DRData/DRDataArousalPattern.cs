/*
 * Answers which unit IDs a given base unit can be aroused (awakened) into, using two table lookups
 * and, for higher levels, a generic material entry. GetElementBaseUnitIDs first collects the
 * arousal set IDs that target the base unit, then gathers the distinct base_unit_id values of
 * those sets. When arousal_level is above zero, it also appends one unit ID taken from a parameter
 * dictionary keyed by level and then by element. Each query step logs and swallows its own
 * exceptions and returns whatever IDs it has gathered so far, so callers always get a list,
 * possibly empty. The class itself holds no per-instance data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Mono.Data.Sqlite;


namespace DRData
{
    /// <summary>
    /// ユニットの上限解放パターンのデータハンドラクラス.
    /// </summary>
    public class DRDataArousalPattern : ADRDatabaseInitializedData
    {
        //--- パブリック メソッド ---
        private DRDataArousalPattern(long id)
            : base(id)
        {
        }


        /// <summary>
        /// データベースから該当IDのデータを初期化する.
        /// DB上の識別子ではない事に注意.
        /// </summary>
        override public void InitializeFromDB()
        {
        }

        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
        }

        //--- スタティック メソッド ---
        /// <summary>
        /// 引数の要素で覚醒可能なユニットIDを列挙する.
        /// </summary>
        /// <param name="arousal_base_unit_id"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        public static List<long> GetElementBaseUnitIDs(long arousal_base_unit_id, EElement element, int arousal_level)
        {
            // The element argument is not used to filter the SQL results; it is used only to
            // choose the generic material unit in the second step.
            List<long> setIDs = GetArousalSetIDs(arousal_base_unit_id);
            return GetArousalElementUnitIDs(setIDs, element , arousal_level);
        }

        private static List<long> GetArousalSetIDs(long arousal_base_unit_id)
        {
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
            List<long> ids = new List<long>();
            try
            {
                // The base unit ID is formatted straight into the WHERE clause, so each matching
                // row of unit_arousal_target_sets contributes one set ID.
                using (SqliteDataReader data = dbMgr.ExecuteQuery(string.Format("SELECT arousal_set_id FROM unit_arousal_target_sets WHERE base_unit_id={0}", arousal_base_unit_id)))
                {
                    if (data.HasRows)
                    {
                        while (data.Read())
                        {
                            ids.Add(data.GetInt64(0));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DRDebug.Log("エラー:DRDataArousalPattern::GetArousalIDs" + e.Message);
            }
            // On a query error this is the partial or empty list, not null.
            return ids;
        }
        private static List<long> GetArousalElementUnitIDs(List<long> setIDs, EElement element , int arousal_level)
        {
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
            List<long> ids = new List<long>();
            // Returning early also avoids building "IN (  )", which would be invalid SQL; in that
            // case the generic material step is skipped too.
            if (setIDs.Count == 0)
            {
                return ids;
            }
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("SELECT DISTINCT base_unit_id FROM unit_arousal_sets WHERE arousal_set_id IN ( ");

                // Builds a comma list; for setIDs [3, 7] the query ends "IN ( 3,7 ) ".
                for (int i = 0; i < setIDs.Count; ++i)
                {
                    if (i > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(setIDs[i]);
                }
                sb.Append(" ) ");

                using (SqliteDataReader data = dbMgr.ExecuteQuery(sb.ToString()))
                {
                    if (data.HasRows)
                    {
                        while (data.Read())
                        {
                            ids.Add(data.GetInt64(0));
                        }
                    }
                }

                //それまで上限解放で入手したキャラをベースの上限解放で入手しようとした場合
                if( arousal_level > 0 )
                {
                    // GenericArousalMaterial is a nested dictionary: the outer key is the arousal
                    // level as a string, and the inner key is the element's integer value as a
                    // string.
                    IDictionary dic = DRDataManager.Instance.ParameterManager.CombineParameters.GenericArousalMaterial;

                    if(dic !=null )
                    {
                        // For arousal_level 2 the lookup key is "2"; a missing level yields null
                        // and nothing is added.
                        IDictionary arousalDictionary = (IDictionary)dic[arousal_level.ToString()];
                        if( arousalDictionary != null )
                        {
                            int intElm = (int)element;
                            // For an element whose integer value is 1, the inner key is "1", and
                            // the stored value is cast directly to long.
                            long arousalGeneticUnitID = (long)arousalDictionary[intElm.ToString()];
                            ids.Add(arousalGeneticUnitID);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure in the parameter lookup lands here after the SQL results were already
                // added, so those IDs are still returned.
                DRDebug.Log("エラー:DRDataArousalPattern::GetArousalIDs" + e.Message);
            }
            return ids;
        }
    }
}
