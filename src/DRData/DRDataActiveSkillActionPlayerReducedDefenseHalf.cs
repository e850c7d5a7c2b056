using Boomlagoon.JSON;
using System;
using UnityEngine;

/*
    FormulaKind=32のスキルデータクラス
*/

namespace DRData
{
    public class DRDataActiveSkillActionPlayerReducedDefenseHalf : DRDataActiveSkillActionPlayer
    {
        public DRDataActiveSkillActionPlayerReducedDefenseHalf(long id)
            : base(id)
        {

        }

        public bool[] TargetElementFlags { get; private set; }
        public bool[] TargetClassFlags { get; private set; }
        public EConditionType ConditionType { get; protected set; }
        public float ReducedMagnification { get; private set; }
        public float NumSeconds { get; private set; }
        public bool IsIncludeOneself { get; private set; }
        public bool[] DamageTargetElementFlags { get; private set; }
        public bool[] DamageTargetClassFlags { get; private set; }
        public EConditionType DamageConditionType { get; protected set; }
        public float DamageFactor { get; protected set; }

        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try
            {
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT target_class , target_trademark , target_number , damage_factor , dec_turn , addsub_value , ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("extra_target_trademark , extra_target_class , extra_target_number , damage_value_ratio ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM unit_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader sqlReader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (sqlReader.HasRows)
                {
                    int idx = 0;
                    bool[] checkArrayClass = new bool[15];
                    bool[] checkArrayElem = new bool[6];
                    sqlReader.Read();

                    this.TargetClassFlags = sqlReader.IsDBNull(idx) ? checkArrayClass : DRUtility.Data.BoolListStringToArray(sqlReader.GetString(idx));
                    ++idx;
                    this.TargetElementFlags = sqlReader.IsDBNull(idx) ? checkArrayElem : DRUtility.Data.BoolListStringToArray(sqlReader.GetString(idx));
                    ++idx;
                    this.ConditionType = (EConditionType)(sqlReader.IsDBNull(idx) ? 1 : sqlReader.GetInt32(idx));
                    ++idx;
                    this.ReducedMagnification = sqlReader.IsDBNull(idx) ? 0 : DRUtility.Data.DBIntegerToFloat(sqlReader.GetInt32(idx));
                    ++idx;
                    this.NumSeconds = DRUtility.Data.DBIntegerToFloat(sqlReader.GetInt32(idx));
                    ++idx;
                    this.IsIncludeOneself = sqlReader.IsDBNull(idx) ? false : true;
                    ++idx;
                    this.DamageTargetElementFlags = sqlReader.IsDBNull(idx) ? checkArrayElem : DRUtility.Data.BoolListStringToArray(sqlReader.GetString(idx));
                    ++idx;
                    this.DamageTargetClassFlags = sqlReader.IsDBNull(idx) ? checkArrayClass : DRUtility.Data.BoolListStringToArray(sqlReader.GetString(idx));
                    ++idx;
                    this.DamageConditionType = (EConditionType)(sqlReader.IsDBNull(idx) ? 1 : sqlReader.GetInt32(idx));
                    ++idx;
                    this.DamageFactor = sqlReader.IsDBNull(idx) ? 0 : DRUtility.Data.DBIntegerToFloat(sqlReader.GetInt32(idx));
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
    }
}
