using Boomlagoon.JSON;
using System;
using UnityEngine;

/*
    FormulaKind=35のスキルデータクラス
*/

namespace DRData
{
    public class DRDataActiveSkillActionPlayerSteal : DRDataActiveSkillActionPlayer
    {
        public DRDataActiveSkillActionPlayerSteal(long id)
            : base(id)
        { }

        public float Rate { get; private set; }

        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try
            {
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT params ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM unit_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader sqlReader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (sqlReader.HasRows)
                {
                    int idx = 0;
                    sqlReader.Read();

                    this.SetParams(sqlReader, idx);
                    ++idx;
                }
                else
                {
#if UNITY_EDITOR
                    Debug.LogWarning( "[DB] Data Not Found Skill (ID = " + ID + ")" );
#endif
                }

                sqlReader.Dispose();
            }
            catch (System.Exception e)
            {
                #if UNITY_EDITOR
                Debug.LogWarning( "[DB] Data Not Found Skill (ID = " + ID + ")" );
                #endif
            }
        }

        private void SetParams(Mono.Data.Sqlite.SqliteDataReader reader, int readIndex)
        {
            string strParams = reader.IsDBNull(readIndex) ? null : reader.GetString(readIndex);
            ++readIndex;

            JSONObject json = JSONObject.Parse(strParams);
            if (json == null)
            {
                Rate = 0.0f;
                return;
            }

            Rate = json.ContainsKey("rate") ? (float)json.GetNumber("rate") / 1000.0f : 0.0f;
       }
    }
}
