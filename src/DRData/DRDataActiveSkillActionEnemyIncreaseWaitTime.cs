/*
 * Loads an enemy wait-time-increase skill whose settings come from a JSON object in the params
 * column. InitializeFromDB runs the base load, reads params, parses it with MiniJSON and passes
 * the result to SetParams. SetParams converts the effect_time and increase_time entries by
 * dividing them by 1000.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// 敵スキルアクションが[行動ディレイ発動]のデータ.
    /// </summary>
    public class DRDataActiveSkillActionEnemyIncreaseWaitTime : DRDataActiveSkillActionEnemy
    {
        public DRDataActiveSkillActionEnemyIncreaseWaitTime(long id) : base(id) { }


        /// <summary>効果時間. (sec/1000)</summary>
        public float EffectTime { get; private set; }

        /// <summary>行動ゲージ減少値. (sec/1000)</summary>
        public float IncreaseTime { get; private set; }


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
                        // The as cast yields null when the parsed JSON is not an object, and
                        // SetParams then leaves both times at 0.
                        var paras = MiniJSON.Json.Deserialize(str) as IDictionary<string, object>;

                        SetParams(paras);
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
        private void SetParams(IDictionary<string, object> paras)
        {
            // Returning early keeps EffectTime and IncreaseTime at their defaults.
            if(paras == null)
            {
                return;
            }

            // Each value is parsed from its string form and divided by 1000; for example, an
            // effect_time of 2500 becomes 2.5f, and a missing key gives 0. A value that
            // float.Parse rejects throws, and the catch in InitializeFromDB discards the
            // exception.
            EffectTime = paras.ContainsKey("effect_time") ? float.Parse(paras["effect_time"].ToString()) / 1000f : 0f;
            IncreaseTime = paras.ContainsKey("increase_time") ? float.Parse(paras["increase_time"].ToString()) / 1000f : 0f;
        }
    }
}
