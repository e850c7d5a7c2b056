/*
 * Holds one unit owned by a player. InitializeFromDB loads its row from user_units by ID.
 * LinkDataReferences then derives the support-unit correction rates and, for units with nonzero
 * Cost, calls ResettingEquipMent. That method looks up the equipment and computes the final HP,
 * Attack and Recovery from the stored grown values, the status-point tables and the equipment
 * bonuses. Most other properties forward to the master PlayerUnitBase, which is fetched from the
 * unit manager by the stored master ID on every access. The constructor's load must come before
 * LinkDataReferences, because linking reads Level, SkillLevel, the equipment id and the doping
 * counts.
 */
using System.Text;
using DRData.DRDataExtension;
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataPlayerUnitInstance : ADRDatabaseInitializedData
    {
        /// <summary>
        /// Row id of the equipped item, or -1 when the column is NULL; it is only used by
        /// ResettingEquipMent to look up UserEquipment.
        /// </summary>
        private long _userEquipmentId;
        /// <summary>
        /// Master unit id from the unit_id column; every forwarding property resolves
        /// PlayerUnitBase through it, so it must be loaded before any of them is read.
        /// </summary>
        private long _masterPlayerUnitBaseID;
        /// <summary>
        /// Owner id from user_id, compared by IsMyPlayerUnit; ClonePlayerUnitInstance overwrites it
        /// after loading.
        /// </summary>
        private long _playerID;

        /// <summary>
        /// The DB load runs before the lists are created, so InitializeFromDB must not touch
        /// PartyList, SupportUnitPartyList or PassiveSkills.
        /// </summary>
        public DRDataPlayerUnitInstance(long id) : base(id)
        {
            InitializeFromDB();
            PartyList = new List<DRDataParty>();
            SupportUnitPartyList = new List<DRDataParty>();
            PassiveSkills = new List<DRLeaderSkillBase>();
        }

        public DateTime? GetUnitDate { get; private set; }
        public int Level { get; private set; }
        /// <summary>
        /// Uses the growth-up limit's MaxLevel when one is set, otherwise the master LevelMax; e.g.
        /// with no GrowthUpLimitId and a master LevelMax of 80, this returns 80.
        /// </summary>
        public int LevelMax { get { return GrowthUpLimit != null ? GrowthUpLimit.MaxLevel : PlayerUnitBase.LevelMax; } }
        public int LevelMaxWithoutGrowthUp { get { return PlayerUnitBase.LevelMax; } }
        /// <summary>
        /// Zero whenever no growth-up limit applies.
        /// </summary>
        public int OverMaxLevelCount { get { return GrowthUpLimit != null ? GrowthUpLimit.OverMaxLevelCount : 0; } }
        private DRDataGrowthUpLimit _growthUpLimit;
        /// <summary>
        /// Cached lookup: the table is fetched again only when the cache is empty or its ID no
        /// longer equals GrowthUpLimitId; with no id set, whatever is cached (initially null) is
        /// returned.
        /// </summary>
        protected DRDataGrowthUpLimit GrowthUpLimit
        {
            get
            {
                if (GrowthUpLimitId.HasValue)
                {
                    if (_growthUpLimit == null || _growthUpLimit.ID != GrowthUpLimitId)
                        _growthUpLimit = DRDataManager.Instance.TableManager.GetGrowthUpLimit(GrowthUpLimitId.Value);
                }
                return _growthUpLimit;
            }
        }
        public int Experience { get; private set; }

        /// <summary> 体力 </summary>
        private int _hp;
        /// <summary>
        /// Final HP including equipment and status-point allocation; like Attack and Recovery it is
        /// set only by ResettingEquipMent and stays 0 until that runs.
        /// </summary>
        public int HP
        {
            get
            {
                return _hp;
            }
        }
        /// <summary> 攻撃力 </summary>
        private int _attack;
        public int Attack
        {
            get
            {
                return _attack;
            }
        }
        /// <summary> 回復力 </summary>
        private int _recovery;
        public int Recovery
        {
            get
            {
                return _recovery;
            }
        }

        /// <summary> 体力基礎値 </summary>
        public int HPBase { get { return PlayerUnitBase.HPBase; } }
        /// <summary> 攻撃力基礎値 </summary>
        public int AttackBase { get { return PlayerUnitBase.AttackBase; } }
        /// <summary> 回復力基礎値 </summary>
        public int RecoveryBase { get { return PlayerUnitBase.RecoveryBase; } }

        /// <summary> 体力成長値 </summary>
        public int HPWithGrown { get; private set; }
        /// <summary> 攻撃力成長値 </summary>
        public int AttackWithGrown { get; private set; }
        /// <summary> 回復力成長値 </summary>
        public int RecoveryWithGrown { get; private set; }
        /// <summary>装備品を除く体力</summary>
        public int HpWithoutEquipment
        {
            get
            {
                // Subtracts the equipped item's Hp from the final HP, e.g. HP 1200 with an item
                // giving 200 yields 1000; with no equipment HP is returned as is.
                var ret = this.HP;
                if (UserEquipment != null)
                {
                    ret -= UserEquipment.MasterEquipMent.Hp;
                }
                return ret;
            }
        }
        /// <summary>装備品を除く攻撃力</summary>
        public int AttackWithoutEquipment
        {
            get
            {
                // Same subtraction as HpWithoutEquipment, using the item's Attack.
                var ret = this.Attack;
                if (UserEquipment != null)
                {
                    ret -= UserEquipment.MasterEquipMent.Attack;
                }
                return ret;
            }
        }
        /// <summary>装備品を除く回復力</summary>
        public int RecoveryWithoutEquipment
        {
            get
            {
                // Same subtraction again, using the item's RecoveryCapacity.
                var ret = this.Recovery;
                if (UserEquipment != null)
                {
                    ret -= UserEquipment.MasterEquipMent.RecoveryCapacity;
                }
                return ret;
            }
        }

        public int DopingNumHP { get; private set; }
        public int DopingNumAttack { get; private set; }
        public int DopingNumRecovery { get; private set; }
        public bool Favorite { get; private set; }

        public int Price { get; private set; }

        public int SkillLevel { get; private set; }
        /// <summary>メダルパワー</summary>
        public int CombineExperience { get; private set; }

        /// <summary> [強化時] 必要コスト </summary>
        public int Cost { get { return PlayerUnitBase.Cost; } }

        /// <summary> [強化時] 最大経験値 </summary>
        public int ExperienceMax { get { return PlayerUnitBase.ExperienceMax; } }

        /// <summary> [強化時] 獲得経験値テーブル </summary>
        public DRDataGrowthUpTable ExpsTable { get { return PlayerUnitBase.ExpsTable; } }

        /// <summary> [強化時] HPテーブル </summary>
        public DRDataGrowthUpTable HPTable { get { return PlayerUnitBase.HPTable; } }

        /// <summary> [強化時] Attackテーブル </summary>
        public DRDataGrowthUpTable AttackTable { get { return PlayerUnitBase.AttackTable; } }

        /// <summary> [強化時] Recoveryテーブル </summary>
        public DRDataGrowthUpTable RecoveryTable { get { return PlayerUnitBase.RecoveryTable; } }

        /// <summary> ギアセット </summary>
        public DRDataGunSet GunSet { get { return PlayerUnitBase.GunSet; } }

        public DRDataGunSet GunSetWithEquipmentData
        {
            get
            {
                DRDataGunSet gs = null;
                // The equipped item's gun set takes precedence; the master GunSet is used when
                // there is no equipment or the item has no gun set.
                if (UserEquipment != null && UserEquipment.MasterEquipMent.GunSet != null)
                {
                    gs = UserEquipment.MasterEquipMent.GunSet;
                }
                else
                {
                    gs = this.GunSet;
                }
                return gs;
            }
        }

        /// <summary> スキルゲージMax </summary>
        public int SkillGaugeMax { get { return PlayerUnitBase.SkillGaugeMax; } }
        /// <summary> リーダースキル </summary>
        public DRDataLeaderSkill LeaderSkill { get { return PlayerUnitBase.LeaderSkill; } }
        /// <summary> リーダースキルリスト </summary>
        public List<DRDataLeaderSkill> LeaderSkills { get { return PlayerUnitBase.LeaderSkills; } }
        /// <summary> アクティブスキル </summary>
        public DRDataActiveSkillPlayer ActiveSkill { get { return PlayerUnitBase.ActiveSkill; } }

		// パッシブスキル
		public List<DRDataLeaderSkill> DataPassiveSkills { get { return PlayerUnitBase.PassiveSkills; } }

        /// <summary>
        /// Created empty in the constructor; distinct from DataPassiveSkills, which forwards the
        /// master's list.
        /// </summary>
        public List<DRLeaderSkillBase> PassiveSkills { get; private set; }

        public int SkillLevelMax { get { return PlayerUnitBase.SkillLevelMax; } }
        public int SkillGetLevel { get { return PlayerUnitBase.SkillGetLevel; } }
        public int CombineExperienceBase { get { return PlayerUnitBase.CombineExperienceBase; } }
        public DRDataGrowthUpTable CombineExperienceTable { get { return PlayerUnitBase.CombineExperienceTable; } }
        public int SellPriceBase { get { return PlayerUnitBase.SellPriceBase; } }
        public DRDataGrowthUpTable SellPriceTable { get { return PlayerUnitBase.SellPriceTable; } }
        public Single SellPriceDopingFactor { get { return PlayerUnitBase.SellPriceDopingFactor; } }
        public DRDataEvolutionTable EvolutionTable { get { return PlayerUnitBase.EvolutionTable; } }
        public int DopingMax { get { return PlayerUnitBase.DopingMax; } }
        public DRDataGrowthUpTable CombineGoldTable { get { return PlayerUnitBase.CombineGoldTable; } }
        public int SortOrder { get { return PlayerUnitBase.SortOrder; } }
        public string Name { get { return PlayerUnitBase.Name; } }
        public int ModelBodyID { get { return PlayerUnitBase.ModelBodyID; } }
        public bool IsUseUniqueModelFaceTexture { get { return PlayerUnitBase.IsUseUniqueModelFaceTexture; } }
        public int SkeletonID { get { return PlayerUnitBase.SkeletonID; } }
        public bool IsHumanoid { get { return PlayerUnitBase.IsHumanoid; } }
        public int Rank { get { return PlayerUnitBase.Rank; } }
        public EElement Element { get { return PlayerUnitBase.Element; } }
        public EClass Class { get { return PlayerUnitBase.Class; } }
        public StringBuilder ImageFullPath { get { return PlayerUnitBase.ImageFullPath; } }
        public StringBuilder ImageFacePath { get { return PlayerUnitBase.ImageFacePath; } }
        public string Description { get { return PlayerUnitBase.Description; } }

        /// <summary>
        /// Parties this unit belongs to, kept sorted by DRDataParty.Order by PartyAdd; the list
        /// object is replaced on each add, so a reference held across calls can go stale.
        /// </summary>
        public List<DRDataParty> PartyList { get; private set; }
        public List<DRDataParty> SupportUnitPartyList { get; private set; }
        public DRDataUnitBase UnitBase { get { return PlayerUnitBase.UnitBase; } }
        /// <summary>
        /// Resolved through the unit manager on every access rather than cached, so all forwarding
        /// properties reflect whatever that manager currently holds for _masterPlayerUnitBaseID.
        /// </summary>
        public DRDataPlayerUnitBase PlayerUnitBase
        {
            get
            {
                return DRDataManager.Instance.UnitManager.GetPlayerUnitBase(_masterPlayerUnitBaseID);
            }
        }

        /// <summary> [強化時] 表示用コスト(基本コストと装備品のコスト) </summary>
        public int TotalCost
        {
            get
            {
                // The item's Cost counts only when something is equipped; e.g. a master Cost of 12
                // plus an item Cost of 3 gives 15.
                int equipmentCost = this.UserEquipment == null ? 0 : this.UserEquipment.MasterEquipMent.Cost;
                return PlayerUnitBase.Cost + equipmentCost;
            }
        }

        /// <summary> 装備品情報 </summary>
        public DRDataUserEquipment UserEquipment { get; private set; }
        /// <summary>装備スキル</summary>
        public List<DRDataEquipmentSkill> EquipmentSkills { get; protected set; }

        /// <summary> キャスト中のキャラモデルのパーツ選択用フラグ </summary>
        public bool IsModelCasting { get { return PlayerUnitBase.IsModelCasting; } }
        /// <summary> サポートスキル </summary>
        public DRDataSupportSkill SupportSkill { get { return PlayerUnitBase.SupportSkill; } }

        /// <summary> サポートユニット用 レベル補正率</summary>
        public float SupportUnitLevelCorrection { get; private set; }
        /// <summary> サポートユニット用 スキルレベル補正率</summary>
        public float SupportUnitSkillLevelCorrection { get; private set; }
        /// <summary> サポートユニット用 レベル補正率 % </summary>
        public float SupportUnitLevelCorrectionPercent { get; private set; }
        /// <summary> サポートユニット用 スキルレベル補正率 % </summary>
        public float SupportUnitSkillLevelCorrectionPercent { get; private set; }

        /// <summary>
        /// ユニット一覧で「nablaマーク」を付けるか？
        /// </summary>
        public bool IsNew
        {
            // The new-mark state is kept by the unit manager, not on this instance.
            get { return DRDataManager.Instance.UnitManager.GetPlayerUnitOwnedIsNew(this); }
        }

        /// <summary>
        /// Looks the master record up again by the master's own ID and reads FragmentSoulValue from
        /// it.
        /// </summary>
        public int FragmentSoulSellValue { get { return DRDataManager.Instance.UnitManager.GetPlayerUnitBase(this.PlayerUnitBase.ID).FragmentSoulValue; } }

        /// <summary>タイタンかどうか</summary>
        public bool IsTitan
        {
            get
            {
                // Computed once per instance from the TitanUnits parameter list and cached; later
                // changes to that list do not affect an instance that has already checked.
                if(_isTitan.HasValue == false)
                {
                    var unitParams = DRDataManager.Instance.ParameterManager.UnitParameters.TitanUnits;
                    _isTitan = unitParams.Any(x => x == this._masterPlayerUnitBaseID);
                }
                return _isTitan.Value;
            }
        }
        private bool? _isTitan = null;
        /// <summary>バーストスキル使用後、DOWNするかどうか</summary>
        public bool DownAfterAS
        {
            get
            {
                // Same one-time cache as IsTitan, using the DownUnitsAfterAs list.
                if (_downAfterAS.HasValue == false)
                {
                    var unitParams = DRDataManager.Instance.ParameterManager.UnitParameters.DownUnitsAfterAs;
                    _downAfterAS = unitParams.Any(x => x == this._masterPlayerUnitBaseID);
                }
                return _downAfterAS.Value;
            }
        }
        private bool? _downAfterAS = null;

        /// <summary>信頼度</summary>
        public int Trusty
        {
            get { return _trusty; }
            private set { _trusty = value; }
        }
        private int _trusty = 0;

        /// <summary>信頼度ランク</summary>
        public ETrustyRank TrustyRank
        {
            // Derived from Trusty through the table manager on every read, so it follows
            // UpdateTrusty immediately.
            get { return DRDataManager.Instance.TableManager.GetTrustyRank(this.Trusty); }
        }

        /// <summary>信頼度を更新する</summary>
        public void UpdateTrusty(int value)
        {
            // The master unit's encyclopedia entry is kept in step with this value when both the
            // master and the entry exist.
            this.Trusty = value;

            if (this.PlayerUnitBase != null && this.PlayerUnitBase.EncyclopediaEntry != null)
            {
                this.PlayerUnitBase.EncyclopediaEntry.UpdateTrusty(value);
            }
        }

        /// <summary>振り分けポイント</summary>
        public int StatusPoint
        {
            get { return _statusPoint; }
            private set { _statusPoint = value; }
        }
        private int _statusPoint = 0;
        /// <summary>振り分けポイント上限値</summary>
        public int StatusPointMax
        {
            get
            {
                // Relies on ETrustyRank ordering: Sapphire and every rank after it double the cap
                // from 999 to 1998.
                if (this.TrustyRank >= ETrustyRank.Sapphire) return 1998;
                return 999;
            }
        }

        public void AddStatusPoint(int value)
        {
            // Adds without comparing against StatusPointMax and without rejecting negative values,
            // so any range check has to happen in the caller.
            this.StatusPoint += value;
        }

        /// <summary>
        /// Nullable because growth_up_limit_id may be NULL in the row; null makes LevelMax fall
        /// back to the master value.
        /// </summary>
        private System.Nullable<long> _growth_up_limit_id = null;
        
        public System.Nullable<long> GrowthUpLimitId
        {
            get { return _growth_up_limit_id; }
            private set { _growth_up_limit_id = value; }
        }

        /// <summary>フェスガチャなどで判別するためのworkaround</summary>
        public bool OverMaxLevelWildcard
        {
            get { return this.PlayerUnitBase.OverMaxLevelWildcard; }
        }

		public DRDataUtmostSkill UtmostSkill
		{
			get
			{
				// The master skill is replaced only at Sapphire rank or above; below it the master
				// UtmostSkill is returned unchanged.
				if (this.TrustyRank >= ETrustyRank.Sapphire)
                {
                    //　奥義スキルが5レベ以前の場合は、5レベ相当のIDを返す 
                    if (this.PlayerUnitBase.UtmostSkill != null && (this.PlayerUnitBase.UtmostSkill.ID % 1000) < 10)
                    {
                        // Worked example: a master skill ID of 4003 gives 4003 % 1000 = 3, which
                        // is below 10, so skill 4013 is fetched; an ID of 4013 gives 13 and skips
                        // this branch.
                        return DRDataManager.Instance.SkillManager.GetUtmostSkill(this.PlayerUnitBase.UtmostSkill.ID + 10);
                    }

                    // レア5以上の場合は、信頼度によって、突破可能の属性一般攻撃に変更
                    if (this.Rank == 5)
                    {
                        // Reached only when the first check did not return; the ID is 1000 plus
                        // the numeric value of Element, so an element value of 2 fetches skill
                        // 1002.
                        return DRDataManager.Instance.SkillManager.GetUtmostSkill(1000 + (int)this.Element);
                    }
                }
                return PlayerUnitBase.UtmostSkill;
			}
		}

        /// <summary>
        /// DBから初期化を行う
        /// </summary>
        public override void InitializeFromDB()
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try
            {
                // The shared static builder is cleared first so that text from a previous query
                // does not remain in front of this one.
                DRDataPlayerUnitInstance.CommandStatementBuilder.Length = 0;
                DRDataPlayerUnitInstance.CommandStatementBuilder.Append("SELECT unit_id , user_id , level , exp , hp , attack , recovery_capacity , ");
                DRDataPlayerUnitInstance.CommandStatementBuilder.Append("hp_plus , attack_plus , recovery_plus , favorite , price , skill_level , composition_exp , ");
                DRDataPlayerUnitInstance.CommandStatementBuilder.Append("created_at , user_equipment_id , trusty , status_point , growth_up_limit_id ");
                DRDataPlayerUnitInstance.CommandStatementBuilder.Append("FROM user_units WHERE id = ");
                // The numeric ID is appended directly into the SQL text.
                DRDataPlayerUnitInstance.CommandStatementBuilder.Append(this.ID);
                using (SqliteDataReader reader = dbManager.ExecuteQuery(DRDataPlayerUnitInstance.CommandStatementBuilder.ToString()))
                {
                    // With no matching row the method returns and every field keeps its default,
                    // e.g. Level 0 and _userEquipmentId 0.
                    if (reader.HasRows)
                    {
                        // Columns are read by a running index, so the read order must match the
                        // SELECT list exactly; a new column needs its read inserted at the same
                        // position.
                        Int32 column = 0;
                        reader.Read();
                        _masterPlayerUnitBaseID = reader.GetInt32(column++);
                        _playerID = (Int32)reader.GetInt32(column++);
                        this.Level = reader.GetInt32(column++);
                        this.Experience = reader.GetInt32(column++);
                        this.HPWithGrown = reader.GetInt32(column++);
                        this.AttackWithGrown = reader.GetInt32(column++);
                        this.RecoveryWithGrown = reader.GetInt32(column++);
                        this.DopingNumHP = reader.GetInt32(column++);
                        this.DopingNumAttack = reader.GetInt32(column++);
                        this.DopingNumRecovery = reader.GetInt32(column++);
                        this.Favorite = reader.GetInt32(column++).DBIntegerToBool();
                        this.Price = reader.GetInt32(column++);
                        this.SkillLevel = reader.GetInt32(column++);
                        this.CombineExperience = reader.GetInt32(column++);
                        // A NULL created_at leaves GetUnitDate null; otherwise the text is
                        // converted by StringToDateTime.
                        this.GetUnitDate = reader.IsDBNull(column) ? (DateTime?)null : reader.GetString(column).StringToDateTime();
                        column ++; // created_at
                        // A NULL user_equipment_id becomes -1, which is later passed to the
                        // equipment lookup in ResettingEquipMent.
                        _userEquipmentId = reader.IsDBNull(column) ? -1 : reader.GetInt64(column);
                        column ++;
                        this.Trusty = reader.GetInt32(column); column++;
                        this.StatusPoint = reader.GetInt32(column); column++;
                        // NULL leaves GrowthUpLimitId empty, so LevelMax uses the master level
                        // cap.
                        this.GrowthUpLimitId = reader.IsDBNull(column) ? (long?)null : reader.GetInt64(column); column++;
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception during the query or the reads is swallowed; fields read before the
                // failure keep their values and the rest stay at their defaults.
                return;
            }
        }

        public int SetData(string jsonString)
        {
            return 0;
        }

        /// <summary>
        /// マスターデータとの紐付け
        /// </summary>
        public override void LinkDataReferences()
        {
            var parameterManager = DRDataManager.Instance.ParameterManager;

            // サポート専用ユニットの特別計算
            this.SupportUnitLevelCorrection = 0;
            this.SupportUnitSkillLevelCorrection = 0;
            this.SupportUnitLevelCorrectionPercent = 0;
            this.SupportUnitSkillLevelCorrectionPercent = 0;
            // The corrections and the stat recalculation run only for units with nonzero Cost;
            // otherwise all four corrections stay 0 and HP, Attack and Recovery are not set here.
            if (this.Cost != 0)
            {
                // サポート用ユニット計算
                float supportUnitLevelCoefficient = parameterManager.SupportUnitParameters.SupportUnitLevelCoefficient;
                float supportUnitSkillLevelCoefficient = parameterManager.SupportUnitParameters.SupportUnitSkillLevelCoefficient;

                // Level correction is Level times the coefficient; e.g. Level 37 with a
                // coefficient of 0.0123 gives 0.4551.
                float supportUnitLevelCorrection = this.Level * supportUnitLevelCoefficient;
                float supportUnitSkillLevelCorrection = 0;
                // Guards against dividing by a zero SkillLevelMax; the skill correction then stays
                // 0.
                if (this.SkillLevelMax != 0)
                {
                    // Skill correction is the skill-level ratio times the coefficient; e.g.
                    // SkillLevel 3 of 10 with a coefficient of 0.5 gives 0.15.
                    supportUnitSkillLevelCorrection = (float)this.SkillLevel / (float)this.SkillLevelMax * supportUnitSkillLevelCoefficient;
                }

                // 小数点３位以下切捨
                this.SupportUnitLevelCorrection = this.CalculateDecimalPlace(supportUnitLevelCorrection, 3);
                // Continuing the example, 0.4551 is truncated to 0.455.
                this.SupportUnitSkillLevelCorrection = this.CalculateDecimalPlace(supportUnitSkillLevelCorrection, 3);

                // %単位に変更
                var supportUnitLevelCorrectionPercent = supportUnitLevelCorrection * 100.0f;
                // The percentages come from the untruncated values, so 0.4551 becomes 45.51 rather
                // than being derived from 0.455.
                var supportUnitSkillLevelCorrectionPercent = supportUnitSkillLevelCorrection * 100.0f;

                // 小数点２位以下切捨
                this.SupportUnitLevelCorrectionPercent = this.CalculateDecimalPlace(supportUnitLevelCorrectionPercent, 1);
                // Continuing the example, 45.51 is truncated to 45.5.
                this.SupportUnitSkillLevelCorrectionPercent = this.CalculateDecimalPlace(supportUnitSkillLevelCorrectionPercent, 1);

                // Called last, so the final stats are recomputed with this unit's current
                // equipment.
                this.ResettingEquipMent();
            }
        }

        /// <summary>
        /// このプレイヤーのユニットか
        /// </summary>
        /// <returns></returns>
        public bool IsMyPlayerUnit()
        {
            // True only when the stored owner id equals the player id held by DRDataUserManager.
            return DRDataUserManager.PlayerID == _playerID;
        }

        /// <summary>
        /// 装備情報とステータスの再設定
        /// </summary>
        public void ResettingEquipMent()
        {
            // Equipment is looked up only for the current player's units; a unit with any other
            // owner is treated as unequipped.
            if (this.IsMyPlayerUnit()) this.UserEquipment = DRDataManager.Instance.EquipmentManager.GetUserEquipment(_userEquipmentId, false);
            else this.UserEquipment = null;

            // A new list replaces the old one on every call, so skills from a previously equipped
            // item do not linger.
            this.EquipmentSkills = new List<DRDataEquipmentSkill>();

            // 装備ごとのボーナスの計算
            if (this.UserEquipment != null)
            {
                // First pass: grown value plus equipment bonus, then clamped so that a negative
                // bonus cannot push a stat below 0; e.g. Attack 300 with an item giving -400
                // becomes 0.
                this._attack = this.AttackWithGrown + this.UserEquipment.MasterEquipMent.Attack;
                this._hp = this.HPWithGrown + this.UserEquipment.MasterEquipMent.Hp;
                this._recovery = this.RecoveryWithGrown + this.UserEquipment.MasterEquipMent.RecoveryCapacity;
                
                this._attack = _attack <= 0 ? 0 : _attack;
                this._hp = _hp <= 0 ? 0 : _hp;
                this._recovery = _recovery <= 0 ? 0 : _recovery;
                
                // 装備スキルを追加
                if (UserEquipment.MasterEquipMent.EquipmentSkills != null)
                {
                    foreach (var skill in UserEquipment.MasterEquipMent.EquipmentSkills)
                    {
                        EquipmentSkills.Add(skill);
                    }
                }
            }
            else
            {
                // Without equipment the grown values are used directly.
                this._attack = AttackWithGrown;
                this._hp = HPWithGrown;
                this._recovery = RecoveryWithGrown;
            }

            // ステータス振り分けポイント計算
            var manager = DRDataManager.Instance.TableManager;

            // HP
            var hpStatusPoint = manager.GetStatusPoint(DRDataStatusPoint.EKind.Hp, DopingNumHP);
            // When the table has a status-point entry for the DopingNumHP count, HP is recomputed
            // from HPWithGrown via GetAllocatedParam and the equipment bonus is added again,
            // replacing the first pass; this path applies no zero clamp. With no entry, the
            // first-pass value stands.
            if(hpStatusPoint != null)
            {
                this._hp = manager.GetAllocatedParam(HPWithGrown, hpStatusPoint);
                // 装備を持たせていたら足す
                if (UserEquipment != null)
                {
                    this._hp += UserEquipment.MasterEquipMent.Hp;
                }
            }

            // 攻撃力
            var attackStatusPoint = manager.GetStatusPoint(DRDataStatusPoint.EKind.Attack, DopingNumAttack);
            // Same replacement for Attack, keyed by DopingNumAttack.
            if (attackStatusPoint != null)
            {
                this._attack = manager.GetAllocatedParam(AttackWithGrown, attackStatusPoint);
                // 装備を持たせていたら足す
                if (UserEquipment != null)
                {
                    this._attack += UserEquipment.MasterEquipMent.Attack;
                }
            }

            // 回復力
            var recoveryStatusPoint = manager.GetStatusPoint(DRDataStatusPoint.EKind.Recovery, DopingNumRecovery);
            // Same replacement for Recovery, keyed by DopingNumRecovery.
            if (recoveryStatusPoint != null)
            {
                this._recovery = DRDataManager.Instance.TableManager.GetAllocatedParam(RecoveryWithGrown, recoveryStatusPoint);
                // 装備を持たせていたら足す
                if (UserEquipment != null)
                {
                    this._recovery += UserEquipment.MasterEquipMent.RecoveryCapacity;
                }
            }
        }

        /// <summary>
        /// パーティへの参加
        /// </summary>
        /// <param name="party"></param>
        public void PartyAdd(DRDataParty party)
        {
            // Null and already-listed parties are ignored, so adding the same party twice leaves
            // one entry.
            if(party != null && PartyList.Contains(party) == false)
            {
                // After each add the list is sorted by Order into a new List; e.g. adding Order 2
                // to [1, 3] yields [1, 2, 3].
                PartyList.Add(party);
                // 編成順ソート
                PartyList = PartyList.OrderBy(x => x.Order).ToList();
            }
        }

        /// <summary>
        /// パーティから脱退
        /// </summary>
        /// <param name="party"></param>
        public void PartyRemove(DRDataParty party)
        {
            // Removing a party that is not in the list does nothing.
            PartyList.Remove(party);
        }

        /// <summary>
        /// パーティを削除したときのクリア
        /// </summary>
        public void PartyClear()
        {
            // Clears this unit's membership only; the parties themselves are not touched.
            PartyList.Clear();
        }

        /// <summary>
        /// サポート枠パーティへの参加
        /// </summary>
        /// <param name="party"></param>
        public void SupportUnitPartyAdd(DRDataParty party)
        {
            // Mirrors PartyAdd for support-slot parties: null and duplicates are ignored, and the
            // list is re-sorted by Order into a new List.
            if (party != null && SupportUnitPartyList.Contains(party) == false)
            {
                SupportUnitPartyList.Add(party);
                // 編成順ソート
                SupportUnitPartyList = SupportUnitPartyList.OrderBy(x => x.Order).ToList();
            }
        }

        /// <summary>
        /// サポート枠パーティから脱退
        /// </summary>
        /// <param name="party"></param>
        public void SupportUnitPartyListRemove(DRDataParty party)
        {
            SupportUnitPartyList.Remove(party);
        }

        /// <summary>
        /// サポート枠パーティを削除したときのクリア
        /// </summary>
        public void SupportUnitPartyClear()
        {
            SupportUnitPartyList.Clear();
        }

        /// <summary>
        /// 小数点を指定した桁で切り捨てる
        /// </summary>
        private float CalculateDecimalPlace(float targetDecimal, float place)
        {
            float calculated = 0.0f;
            // 10 raised to the number of places; 3 places give 1000.
            var potentiate = UnityEngine.Mathf.Pow(10, place);

            // Truncates toward zero: after scaling, positive values are floored and the rest are
            // ceiled. E.g. 0.12345 with 3 places scales to 123.45, floors to 123 and gives 0.123,
            // while -0.12345 ceils to -123 and gives -0.123.
            if (targetDecimal > 0)
            {
                // The floor and the division are done in decimal before the result is converted
                // back to float.
                calculated = (float)(Math.Floor((decimal)(targetDecimal * potentiate)) / (decimal)(potentiate));
            }
            else
            {
                calculated = (float)(Math.Ceiling((decimal)(targetDecimal * potentiate)) / (decimal)(potentiate));
            }

            return calculated;
        }

        /// <summary>
        /// Loads a unit and reassigns its owner, so that equipment is resolved for clone_player_id.
        /// LinkDataReferences runs with the stored owner; then _playerID is replaced and
        /// ResettingEquipMent recomputes equipment and stats, even for a unit whose Cost is 0.
        /// </summary>
        public static DRDataPlayerUnitInstance ClonePlayerUnitInstance(long id, long clone_player_id)
        {
            try
            {
                var instance = new DRDataPlayerUnitInstance(id);
                instance.LinkDataReferences();
                instance._playerID = clone_player_id;
                instance.ResettingEquipMent();
                return instance;
            }
            catch(Exception)
            {
                // If anything above throws, a fresh instance is built and linked without
                // reassigning the owner, so it keeps the owner from its row.
                var instance = new DRDataPlayerUnitInstance(id);
                instance.LinkDataReferences();
                return instance;
            }
        }
    }
}
