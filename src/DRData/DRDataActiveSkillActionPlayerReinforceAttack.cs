using Boomlagoon.JSON;
using System;
using UnityEngine;

/*
    FormulaKind=31のスキルデータクラス
*/

namespace DRData
{
    public class DRDataActiveSkillActionPlayerReinforceAttack : DRDataActiveSkillActionPlayer
    {
        public DRDataActiveSkillActionPlayerReinforceAttack(long id)
            : base(id)
        {

        }

        public bool IsUserOnly { get; private set; }
        public bool[] TargetElementFlags { get; private set; }
        public bool[] TargetClassFlags { get; private set; }
        public EConditionType ConditionType { get; protected set; }
        public float ReinforceMagnification { get; private set; }
        public float NumSeconds { get; private set; }
        public bool IsIncludeOneself { get; private set; }
        public bool IsWeakness { get; private set; }

        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try
            {
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append( "SELECT target_class , target_trademark , target_number , damage_factor, dec_turn , addsub_value , weakness ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM unit_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader sqlReader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (sqlReader.HasRows)
                {
                    int idx = 0;
                    sqlReader.Read();

                    this.TargetClassFlags = sqlReader.IsDBNull(idx) ? null : DRUtility.Data.BoolListStringToArray(sqlReader.GetString(idx));
                    ++idx;
                    this.TargetElementFlags = sqlReader.IsDBNull(idx) ? null : DRUtility.Data.BoolListStringToArray(sqlReader.GetString(idx));
                    ++idx;
                    this.ConditionType = (EConditionType)(sqlReader.IsDBNull(idx) ? 1 : sqlReader.GetInt32(idx));
                    ++idx;
                    this.ReinforceMagnification = DRUtility.Data.DBIntegerToFloat(sqlReader.GetInt32(idx));
                    ++idx;
                    this.NumSeconds = DRUtility.Data.DBIntegerToFloat(sqlReader.GetInt32(idx));
                    ++idx;
                    this.IsIncludeOneself = sqlReader.IsDBNull(idx) ? false : true;
                    ++idx;
                    this.IsWeakness = sqlReader.IsDBNull(idx) ? false : DRUtility.Data.DBIntegerToBool(sqlReader.GetInt32(idx));
                    ++idx;

                    if (this.TargetClassFlags == null && this.TargetElementFlags == null) {
                        this.IsUserOnly = true;
                    } else {
                        this.IsUserOnly = false;
                    }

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
    }
}
