using Boomlagoon.JSON;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRData
{
    public class DRDataActiveSkillActionPlayerShotConversion : DRDataActiveSkillActionPlayer
    {
        public DRDataActiveSkillActionPlayerShotConversion(long id)
            : base(id)
        {

        }

        public EShotConversionType ConversionType { get; private set; }
        public float ConversionRate { get; private set; }
        public SkillLimit Limit { get; private set; }  

        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            DRDatabaseManager dbManager = DRDatabaseManager.Instance;
            try
            {
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT shot_conversion_type, shot_conversion_rate, params FROM unit_skills WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append( ID );

                Mono.Data.Sqlite.SqliteDataReader sqlReader = dbManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if( sqlReader.HasRows) 
                {
                    int idx = 0;
                    sqlReader.Read();
                    
                    // 変換内容の種類の取得
                    this.ConversionType = (EShotConversionType)sqlReader.GetInt32( idx );
                    ++idx;

                    // 変換率の取得
                    this.ConversionRate = DRUtility.Data.DBIntegerToFloat( sqlReader.GetInt32( idx ) );
                    ++idx;

                    // 制限設定取得
                    string skillParamString = sqlReader.IsDBNull( idx ) ? null : sqlReader.GetString( idx );
                    IDictionary<string, object> skillParams = MiniJSON.Json.Deserialize( skillParamString ) as IDictionary<string, object>;
                    SetLimit( skillParams );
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

        private void SetLimit( IDictionary<string, object> skillParams )
        {
            if( skillParams == null ) {
                this.Limit = new SkillLimit( 0, 0, 0 , string.Empty );
                return;
            }

            int group      = skillParams.ContainsKey( "group" )      ? int.Parse( skillParams["group"].ToString() )      : 0;
            int questLimit = skillParams.ContainsKey( "questLimit" ) ? int.Parse( skillParams["questLimit"].ToString() ) : 0;
            int waveLimit  = skillParams.ContainsKey( "waveLimit" )  ? int.Parse( skillParams["waveLimit"].ToString() )  : 0;
            string message = skillParams.ContainsKey("message") ? skillParams["message"].ToString() : Localization.Get("Battle_Skill_Shot_Conversion_Failure");

            this.Limit = new SkillLimit( group, questLimit, waveLimit, message );
        }

        public bool ReachLimitInQuest( int count ) { return this.Limit.ReachLimitInQuest( count ); }
        public bool ReachLimitAtWave( int count ) { return this.Limit.ReachLimitAtWave( count ); }
        public int  SkillGroup() { return this.Limit.SkillGroup; }
        public string Message() { return this.Limit.Message; }

        /// <summary>
        /// 変身制限構造体
        /// </summary>
        public struct SkillLimit
        {
            private int questLimit;
            private int waveLimit;

            public SkillLimit( int skillGroup, int questLimit, int waveLimit, string message )
            {
                this.SkillGroup = skillGroup;
                this.questLimit = questLimit;
                this.waveLimit = waveLimit;
                this.Message = message;
            }

            public string Message { get; private set; }
            public int  SkillGroup { get; private set; }

            /// <summary>
            /// クエスト内で変身制限を上限に達しているかどうか
            /// </summary>
            /// <param name="count"></param>
            /// <returns></returns>
            public bool ReachLimitInQuest( int count )
            {
                return 0 < this.questLimit && count >= this.questLimit;
            }

            /// <summary>
            /// 現在のウェーブで変身制限を上限に達しているかどうか
            /// </summary>
            /// <param name="count"></param>
            /// <returns></returns>
            public bool ReachLimitAtWave( int count )
            {
                return 0 < this.waveLimit && count >= this.waveLimit;
            }
        }
    }
}
