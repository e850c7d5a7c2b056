/*
 * Holds one row of the battle_items table as a read-only item definition and builds all of them in
 * a single pass. LoadFromDB runs one SELECT, reads each row's columns in the same order as
 * SELECT_ALL, and adds a new instance keyed by its ID to the caller's dictionary. The skill is
 * stored only as an ID at construction and resolved through the skill manager the first time Skill
 * is read, so that skill must be available by then. The owned amount is looked up again on every
 * call rather than stored.
 */
using System;
using System.Text;

namespace DRData
{
    /// <summary>バトルアイテムのデータクラス</summary>
    public class DRDataBattleItem : ADRDatabaseInitializedData
    {
        #region プロパティ
        /// <summary>表示順序</summary>
        public int OrderNumber { get; private set; }

        /// <summary>種類</summary>
        public EBattleItemType Type { get; private set; }

        /// <summary>クールタイム</summary>
        public float CoolTime { get; private set; }

        /// <summary>最大所持数</summary>
        public int MaxAmount { get; private set; }

        /// <summary>編成最大数</summary>   
        public int MaxFormationAmount { get; private set; }

        /// <summary>設定するスキル</summary>
        public DRDataActiveSkillPlayer Skill
        {
            get
            {
                // Resolution happens on first access rather than at construction; if the lookup
                // yields null, every later read repeats it.
                if (this._skill == null)
                {
                    this.LinkDataReferences();
                }
                return this._skill;
            }
        }

        /// <summary>アイコン画像</summary>
        public StringBuilder ImageIconPath { get; private set; }

        /// <summary>名前</summary>
        public string Name { get; private set; }

        #endregion

        #region コンストラクタ

        public DRDataBattleItem(
            long id,
            int orderNumber,
            EBattleItemType type,
            float coolTime,
            int maxAmount,
            int maxFormationAmount,
            long skillId,
            string name,
            int iconId) : base(id)
        {
            this.OrderNumber = orderNumber;
            this.Type = type;
            this.CoolTime = coolTime;
            this.MaxAmount = maxAmount;
            this.MaxFormationAmount = maxFormationAmount;
            this.Name = name;
            // Only the ID is kept here; Skill turns it into the skill object later.
            this._unitSkillId = skillId;

            this.ImageIconPath = new StringBuilder();
            // D4 zero-pads to at least four digits: iconId 7 gives
            // texture/battleitem/tex_battleitem_0007.bin, while 12345 keeps all five digits.
            this.ImageIconPath.AppendFormat("texture/battleitem/tex_battleitem_{0:D4}", iconId);
            this.ImageIconPath.Append(".bin");
        }


        #endregion

        #region スタティック
        private static readonly string SELECT_ALL
            = "SELECT id , order_number , kind , cool_time , max_amount , max_formation_amount ,  unit_skill_id , name , icon_id FROM battle_items ";

        #endregion

        #region メソッド

        /// <summary>
        /// Nothing is read here: every field arrives through the constructor from the bulk query.
        /// </summary>
        public override void InitializeFromDB()
        {
            // nop
        }

        private DRDataActiveSkillPlayer _skill;
        private long _unitSkillId;

        public override void LinkDataReferences()
        {
            this._skill = DRDataManager.Instance.SkillManager.GetPlayerActiveSkill(_unitSkillId);
        }

        /// <summary>現在の所持数を返す</summary>
        public int GetCurrentAmount()
        {
            DRDataBattleItemOwned owned = DRDataManager.Instance.BattleItemManager.GetBattleItemOwned(this.ID, false);
            // An item with no ownership record counts as zero held, so callers need no null check.
            return  owned == null ? 0 : owned.Amount;
        }

        #endregion

        #region クリエイト

        /// <summary>全データを取りだす</summary>
        /// <param name="battleItemDict"></param>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleItem> battleItemDict)
        {
            var dbMgr = DRDatabaseManager.Instance;
            try
            {
                // If the query throws anywhere, the empty catch below ends the load silently and
                // the dictionary keeps the rows added so far.
                using (var reader = dbMgr.ExecuteQuery(SELECT_ALL))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            int cur = 0;    // インデックスずらしミス防止用index整数

                            long id = reader.GetInt64(cur++);     // id
                            int orderNumber = reader.GetInt32(cur++); // order_number
                            EBattleItemType type = (EBattleItemType)reader.GetInt32(cur++);   // kind
                            float coolTime = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(cur++));  // cool_time
                            int maxAmount = reader.GetInt32(cur++);  // max_amount
                            int maxFormationAmount = reader.GetInt32(cur++);  // max_formation_amount
                            // unit_skill_id is read as a 32-bit integer and widened to long for
                            // the constructor.
                            long skillId = reader.GetInt32(cur++); // unit_skill_id
                            string name = reader.GetString(cur++);   // name
                            int iconId = reader.GetInt32(cur++); // icon_id

                            var data = new DRDataBattleItem(id, orderNumber, type, coolTime, maxAmount, maxFormationAmount, skillId, name, iconId);
                            battleItemDict.Add(data.ID, data);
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


     

        #endregion
    }
}
