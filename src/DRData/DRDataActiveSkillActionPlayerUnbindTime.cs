using Boomlagoon.JSON;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MiniJSON;

/*
    FormulaKind=37のスキルデータクラス
*/

namespace DRData
{
    public class DRDataActiveSkillActionPlayerUnbindTime : DRDataActiveSkillActionPlayer
    {
        public DRDataActiveSkillActionPlayerUnbindTime(long id)
            : base(id)
        { }

        public float Time { get; private set; }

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

                    string skillParamString = sqlReader.IsDBNull( idx ) ? null : sqlReader.GetString( idx );
                    IDictionary<string, object> skillParams = MiniJSON.Json.Deserialize( skillParamString ) as IDictionary<string, object>;
                    this.SetUnbindTime(skillParams);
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

        private void SetUnbindTime(IDictionary<string, object> skillParams)
        {
            if (skillParams == null)
            {
                return;
            }
            this.Time = skillParams.ContainsKey("unbind_time") ? float.Parse(skillParams["unbind_time"].ToString()) / 1000.0f : 0.0f;
        }

        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
        }
    }
}
