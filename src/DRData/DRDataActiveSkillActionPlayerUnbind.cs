using Boomlagoon.JSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/*
    FormulaKind=36のスキルデータクラス
*/

namespace DRData
{
    public class DRDataActiveSkillActionPlayerUnbind : DRDataActiveSkillActionPlayer
    {
        public DRDataActiveSkillActionPlayerUnbind(long id)
            : base(id)
        { }
       
        public float ReductionTime { get; private set; }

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

        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
        }

        private void SetParams(Mono.Data.Sqlite.SqliteDataReader reader, int readIndex)
        {
            string strParams = reader.IsDBNull(readIndex) ? null : reader.GetString(readIndex);

            IDictionary<string, object> skillParams = Json.Deserialize(strParams) as IDictionary<string, object>;
            if (skillParams == null)
            {
                ReductionTime = 0.0f;
                return;
            }

            ReductionTime = skillParams.ContainsKey("time") ? float.Parse(skillParams["time"].ToString()) / 1000.0f : 0.0f;
        }
    }
}
