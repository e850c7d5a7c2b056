/*
 * Holds rows of enemy_react_skills, each pairing an enemy skill with the player condition under
 * which it is used, and decides at construction which condition applies. Both LoadFromDB overloads
 * share CreateInstance, which reads the columns in SELECT_ALL order and passes the nullable
 * unit_skill_kind and unit_trademark values to the constructor, where their presence selects the
 * ReactType. The bulk overload fills a caller dictionary; the ID overload appends a WHERE clause
 * and returns one instance or null. The enemy skill itself is kept as an ID and resolved through
 * the skill manager on the first read of ActiveSkillEnemy.
 */
using System;


using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>
    /// enemy_react_skills テーブルのデータを保持するクラス
    /// </summary>
    /// <remarks>
    /// このクラスは他のDRDataDataクラスのように
    /// データベースを開いている状態で、クラスを保持し続けることができないため、
    /// DBから値を取りだし、プロパティがなるべく LinkDataReferences済みの状態になるように実装してある。
    /// </remarks>
    public class DRDataEnemyReactSkill : ADRDatabaseInitializedData
    {
        /// <summary>
        /// Which player action the enemy skill reacts to, chosen by the constructor from which
        /// condition columns are non-null.
        /// </summary>
        public enum EReactType
        {
            Always,           // 必ずスキル発動
            Skill,            // 主人公のスキル使用時
            Element,          // プレイヤーユニット属性使用時
            SkillAndElement,  // 主人公のスキルかつプレイヤーユニット属性使用時
        }
        #region プロパティ
        /// <summary>このスキルが属するグループID</summary>
        public long GroupID { get; private set; }

        /// <summary>Reactするスキルタイプ</summary>
        public EPlayerSkillType ActiveSkillPlayerType { get; private set; }

        /// <summary>Reactする属性</summary>
        public EElement PlayerUnitElementType { get; private set; }

        /// <summary>発動する場合の敵スキル</summary>
        public DRDataActiveSkillEnemy ActiveSkillEnemy
        {
            get
            {
                // Lazy link: if the skill manager returns null, the lookup is repeated on every
                // later read.
                if (this._activeSkillEnemy == null)
                {
                    this.LinkDataReferences();
                }
                return this._activeSkillEnemy;
            }
        }

        /// <summary>スキル名</summary>
        public string Name { get; private set; }

        /// <summary>Reactタイプ</summary>
        public EReactType ReactType { get; private set; }

        #endregion

        #region コンストラクタ

        public DRDataEnemyReactSkill(long id,
                                     long groupID,
                                     int? playerElement,
                                     int? playerSkillType,
                                     long skillID,
                                     string name)
            : base(id)
        {
            this.GroupID = groupID;
            this._activeSkillEnemyID = skillID;
            this.Name = name;

            // 値からReactTypeを決める
            this.ReactType = EReactType.Always;

            // Both null falls through every branch and leaves Always with neither condition
            // property set. With both present, a skill type of 0 still yields Always, yet the
            // element is stored anyway: skill 0 and element 3 give Always with
            // PlayerUnitElementType 3, while skill 2 and element 3 give SkillAndElement with both
            // set.
            if (playerSkillType != null && playerElement != null)
            {
                // 両方条件が有る
                if (playerSkillType == 0) // なら全体スキルにしておく
                {
                    this.ReactType = EReactType.Always;
                }
                else
                {
                    this.ReactType = EReactType.SkillAndElement;
                    this.ActiveSkillPlayerType = (EPlayerSkillType)playerSkillType;
                }
                this.PlayerUnitElementType = (EElement)playerElement;
            }
            else if(playerSkillType != null && playerElement == null)
            {
                // Same zero rule with no element: skill type 0 gives Always, any other value gives
                // Skill with that type stored.
                if (playerSkillType == 0) // なら全体スキルにしておく
                {
                    this.ReactType = EReactType.Always;
                }
                else
                {
                    this.ReactType = EReactType.Skill;
                    this.ActiveSkillPlayerType = (EPlayerSkillType)playerSkillType;
                }
            }
            else if (playerSkillType == null && playerElement != null)
            {
                // Element alone has no zero check, so every element value, 0 included, gives
                // Element.
                this.ReactType = EReactType.Element;
                this.PlayerUnitElementType = (EElement)playerElement;
            }
        }

  

        #endregion

        #region クラスメソッド

        private static readonly string SELECT_ALL
            = "SELECT id , group_id , unit_skill_kind , unit_trademark , enemy_skill_id , name FROM enemy_react_skills ";

        #endregion

        #region メソッド

        /// <summary>
        /// Empty because the constructor receives every column directly from CreateInstance.
        /// </summary>
        public override void InitializeFromDB()
        {
        }
        private DRDataActiveSkillEnemy _activeSkillEnemy;
        private long _activeSkillEnemyID;
        /// <summary>
        /// このクラスがもつ他のDRDataDataクラスへの参照を設定する
        /// このメソッドを呼ぶ前にDRDataManagerから各種Managerクラスが初期化されていること
        /// </summary>
        public override void LinkDataReferences()
        {
            this._activeSkillEnemy = DRDataManager.Instance.SkillManager.GetEnemyActiveSkill( this._activeSkillEnemyID);
        }

        #endregion

        #region クリエイト

        /// <summary>DBから全データを取りだす</summary>
        /// <param name="reactSkillDict"></param>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataEnemyReactSkill> reactSkillDict)
        {
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
            try
            {
                // The reader is disposed by the using block even when a row fails; the empty catch
                // then ends the load with the rows added so far left in place.
                using (SqliteDataReader reader = dbMgr.ExecuteQuery(SELECT_ALL))
                {
                    if (reader.HasRows)
                    {
                        // DBから読み出し
                        while (reader.Read())
                        {
                            DRDataEnemyReactSkill reactSkill = CreateInstance(reader);
                            reactSkillDict.Add(reactSkill.ID, reactSkill);
                        }
                    }
                    else
                    {
                        // 存在しない
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>IDで指定して、データベースから取りだす</summary>
        /// <param name="id"></param>
        public static DRDataEnemyReactSkill LoadFromDB(long id)
        {
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
            DRDataEnemyReactSkill ret = null;
            try
            {
                // SELECT文は staticなメンバ変数として用意する
                System.Text.StringBuilder sb = new System.Text.StringBuilder(SELECT_ALL);
                // SELECT_ALL ends with a space, so the clause follows FROM enemy_react_skills
                // without running into the table name.
                sb.AppendFormat(" WHERE id={0} ", id);

                using (SqliteDataReader reader = dbMgr.ExecuteQuery(sb.ToString()))
                {
                    if (reader.HasRows)
                    {
                        // DBから読み出し
                        reader.Read();
                        // Only the first matching row is used; if none match or anything throws,
                        // null is returned.
                        ret = CreateInstance(reader);
                    }
                    else
                    {
                        // 存在しない
                    }
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }

        private static DRDataEnemyReactSkill CreateInstance(SqliteDataReader reader)
        {
            int cur = 0; // インデックスずらしミス防止用index整数

            long id = reader.GetInt64(cur++);   // id
            long groupId = reader.GetInt64(cur++);    // group_id
            // NULL in either condition column becomes a null int?, which the constructor treats as
            // no condition of that kind.
            int? playerSkillType = (reader.IsDBNull(cur) == true) ? null : (int?)reader.GetInt32(cur); cur++;    // unit_skill_kind
            int? playerElement = (reader.IsDBNull(cur) == true) ? null : (int?)reader.GetInt32(cur); cur++;     // unit_trademark
            long skillId =  reader.GetInt64(cur++);     // enemy_skill_id
            // name may be NULL and is then stored as null.
            string name =   (reader.IsDBNull(cur) == true) ? null : reader.GetString(cur); cur++;          // name

            // Arguments follow the constructor's order, element before skill type, which is the
            // reverse of the column order read above.
            DRDataEnemyReactSkill data = new DRDataEnemyReactSkill(  id,
                                                                    groupId,
                                                                    playerElement,
                                                                    playerSkillType,
                                                                    skillId,
                                                                    name);
            return data;
        }
        #endregion
    }
}
