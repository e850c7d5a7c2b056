/*
 * Loads an enemy shot-time-reduction skill whose single setting, time, lives in the JSON params
 * column. InitializeFromDB runs the base load, then hands the reader and column index to
 * SetParams. SetParams parses the JSON and stores ReductionTime divided by 1000.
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
    public class DRDataActiveSkillActionEnemyReduceShotTime : DRDataActiveSkillActionEnemy
    {
        public DRDataActiveSkillActionEnemyReduceShotTime(long id) : base(id) { }


        /// <summary>効果時間. (sec/1000)</summary>
        public float ReductionTime { get; private set; }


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

                        // SetParams reads the column itself, so it must be given the index of
                        // params, which is 0 in this one-column SELECT.
                        SetParams(reader, readIndex); readIndex++;
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>データ間の参照リンク付け.</summary>
        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
        }


        /// <summary>params をセット.</summary>
        private void SetParams(Mono.Data.Sqlite.SqliteDataReader reader, int readIndex)
        {
            string str = reader.IsDBNull(readIndex) ? null : reader.GetString(readIndex);
            var paras = MiniJSON.Json.Deserialize(str) as IDictionary<string, object>;

            // A params value that does not parse to a JSON object sets ReductionTime to 0
            // explicitly.
            if (paras == null)
            {
                ReductionTime = 0f;
                return;
            }

            // For example, a time entry of 1500 gives 1.5f and a missing key gives 0; a value
            // float.Parse rejects throws into the catch in InitializeFromDB.
            ReductionTime = paras.ContainsKey("time") ? float.Parse(paras["time"].ToString()) / 1000f : 0f;
        }
    }
}
