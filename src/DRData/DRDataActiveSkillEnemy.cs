/*
 * Creates enemy skill records from enemy_skills and links each one to its skill action.
 * CreateInstance builds a record from the id, name, kind and is_fever columns. The bulk LoadFromDB
 * reads every row, initializes each record and adds it to the caller's dictionary, while the
 * single-ID LoadFromDB also calls LinkDataReferences. Action is resolved lazily through the data
 * manager's skill manager on first access.
 */
using System;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// 敵スキルのデータ.
    /// </summary>
    public class DRDataActiveSkillEnemy : DRDataActiveSkill
	{
        public DRDataActiveSkillEnemy(long id) : base (id) {}

        /// <summary>
        /// マスターデータベースから全データを参照するためのSELECT文型.
        /// 後で WHERE 句を追加しているので実体は不変.
        /// </summary>
        private static readonly string SELECT_ALL = "SELECT id , name , kind , is_fever FROM enemy_skills ";

        /// <summary>種別.</summary>
        public EEnemySkillType Type { get; private set; }

        /// <summary>フィーバーモード専用か否か.</summary>
        public bool IsFeverSkill { get; private set; }


        /// <summary>スキルアクション.</summary>
        private DRDataActiveSkillActionEnemy _action;
        public DRDataActiveSkillActionEnemy Action {
            get {
                // If the lookup returns null, every later access repeats it.
                if (_action == null) {
                    LinkSkillAcition();
                }

                return _action;
            }
        }


		/// <summary>マスターデータベースから自身のインスタンスを生成し、辞書へ登録するファクトリメソッド.</summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataActiveSkillEnemy> _activeSkillEnemyDict)
		{
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

			try
			{
                using (Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(DRDataActiveSkillEnemy.SELECT_ALL)) {
			        if (reader.HasRows) {
				        // Records loaded here are initialized but not linked with
				        // LinkDataReferences, unlike in the single-ID overload. An exception stops
				        // the loop and is discarded, so the dictionary keeps only the records
				        // added before it.
				        while(reader.Read()) {
                            DRDataActiveSkillEnemy skill = CreateInstance(reader);
					        skill.InitializeFromDB();

					        _activeSkillEnemyDict.Add(skill.ID, skill);
				        }
			        }
			        else {
			        }
		        }
			}
            catch (Exception) {
            }
        }


		/// <summary>
		/// マスターデータベースから指定IDのインスタンスを生成するファクトリメソッド.
		/// </summary>
		public static DRDataActiveSkillEnemy LoadFromDB(long id)
		{
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

			DRDataActiveSkillEnemy ret = null;

			try
			{
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(DRDataActiveSkillEnemy.SELECT_ALL);
                // SELECT_ALL ends with a space, so the appended WHERE clause forms valid SQL; the
                // shared builder is emptied first.
                ADRDatabaseInitializedData.CommandStatementBuilder.AppendFormat("WHERE id = {0} ", id);

                using (Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString())) {
                    if (reader.HasRows)	{
				        reader.Read();

                        ret = CreateInstance(reader);

                        ret.InitializeFromDB();
				        ret.LinkDataReferences();
			        }
			        else {
			        }
		        }
			}
			catch (Exception) {
			}

			// Returns null when no row matches or when an exception occurs.
			return ret;
        }


        private static DRDataActiveSkillEnemy CreateInstance(Mono.Data.Sqlite.SqliteDataReader reader)
        {
            int readIndex = 0;

            // Reads by position, so the columns must match SELECT_ALL: id, name, kind, is_fever. A
            // NULL is_fever gives false, and kind is cast straight to EEnemySkillType.
            DRDataActiveSkillEnemy ret = new DRDataActiveSkillEnemy(reader.GetInt64(readIndex++));
            ret.Name = reader.IsDBNull(readIndex) ? null : reader.GetString(readIndex); readIndex++;
            ret.Type = (EEnemySkillType)reader.GetInt32(readIndex); readIndex++;
            ret.IsFeverSkill = reader.IsDBNull(readIndex) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(readIndex)); readIndex++;

            return ret;
        }


		/// <summary>初期化（マスターデータベースから参照されるデータのみ）.</summary>
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
		}


		/// <summary>データ間の参照リンク付け.</summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
        }


        /// <summary>スキルアクションを紐づけ.</summary>
        public override void LinkSkillAcition()
        {
            base.LinkSkillAcition();

            DRDataManager dataMgr = DRDataManager.Instance;

            // Called from Action while _action is null, using this skill's ID as the lookup key.
            _action = dataMgr.SkillManager.GetEnemyActiveSkillAction(ID);
        }
    }
}
