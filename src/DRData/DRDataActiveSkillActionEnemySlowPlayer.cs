/*
 * Loads a battle-lane slowdown skill whose rate and duration come from the JSON params column.
 * InitializeFromDB runs the base load, parses params with MiniJSON and hands the dictionary to
 * SetSlowRate. SetSlowRate stores both values divided by 1000.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// バトルレーン減速特殊アビリティのデータ.
    /// </summary>
    public class DRDataActiveSkillActionEnemySlowPlayer : DRDataActiveSkillActionEnemy
    {
        public DRDataActiveSkillActionEnemySlowPlayer(long id) : base(id) { }


        /// <summary>減速率. (整数値 x 0.001)</summary>
        public float Rate { get; private set; }

        /// <summary>減速時間. (sec)</summary>
        public float Time { get; private set; }


        /// <summary>初期化（マスターデータベースから参照されるデータのみ）.</summary>
        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

            try
            {
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT params ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM enemy_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                using (Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString()))
                {
                    if (reader.HasRows)
                    {
                        int readIndex = 0;

                        reader.Read();

                        string str = reader.IsDBNull(readIndex) ? null : reader.GetString(readIndex); readIndex++;
                        // Anything other than a JSON object becomes null here, and SetSlowRate
                        // then leaves Rate and Time at 0.
                        var paras = MiniJSON.Json.Deserialize(str) as IDictionary<string, object>;

                        SetSlowRate(paras);
                    }
                    else
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>params をセット.</summary>
        private void SetSlowRate(IDictionary<string, object> paras)
        {
            if(paras == null)
            {
                return;
            }

            // For example, a rate of 250 gives 0.25f and a time of 3000 gives 3f, while a missing
            // key gives 0. A value float.Parse rejects throws into the catch in InitializeFromDB.
            Rate = paras.ContainsKey("rate") ? float.Parse(paras["rate"].ToString()) / 1000f : 0f;
            Time = paras.ContainsKey("time") ? float.Parse(paras["time"].ToString()) / 1000f : 0f;
        }
    }
}
