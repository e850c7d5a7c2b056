/*
 * Holds the client's economy data (currencies, owned items and tickets, treasures, present box,
 * gacha tables and their pricing rules, shops, login bonuses, missions and exchange rewards),
 * loaded from a local database and refreshed by server responses. Setup has two phases.
 * InitializeFromDB rebuilds every dictionary from database rows, mostly by reading IDs and
 * building one data object per ID. LinkDataReferences must run afterwards to resolve
 * cross-references and to derive the shop expansion products and the time-service gacha ranges.
 * After setup, ReplaceData, UpdateData and DeleteData first write a record through
 * DRDatabaseManager and then refresh, add or remove the matching object in memory. Query
 * properties filter the loaded data by DRServerTime.Time, by tutorial state and by per-gacha draw
 * counts kept in DRTemporaryGameData, while seen treasure and gacha IDs are saved as ID lists
 * after each change.
 */
using System;
using System.Collections.Generic;
using DRData;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// 通貨、アイテム、宝箱、ショップ、ガチャ、報酬などのデータマネージャ
    /// </summary>
    public class DRDataEconomyManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
    {
        /// <summary>
        /// Reward sets keyed by ID, filled by DRDataRewardSet.LoadFromDB in InitializeRewardSetDict
        /// and returned by GetRewardSet.
        /// </summary>
        private DRDataDictionary<long, DRDataRewardSet> _rewardSetDict = new DRDataDictionary<long, DRDataRewardSet>();

        /// <summary>
        /// Individual rewards keyed by their own ID; the same objects are also grouped per reward
        /// set in the dictionary below, and DRDataReward.LoadFromDB fills both together.
        /// </summary>
        private DRDataDictionary<long, DRDataReward> _rewardDict = new DRDataDictionary<long, DRDataReward>();
        /// <summary>
        /// Rewards grouped by reward set ID, backing GetRewardList.
        /// </summary>
        private DRDataDictionary<long, List<DRDataReward>> _rewardDictByRewardSetID = new DRDataDictionary<long, List<DRDataReward>>();

        // チュートリアル用ガチャテーブル
        public DRDataGachaTable GachaTutorialTable;
        // ガチャ系
        private DRDataDictionary<long, DRDataGachaTable> _allGachaTableDict = new DRDataDictionary<long, DRDataGachaTable>();
        /// <summary>
        /// Paid-currency gacha tables, a subset of _allGachaTableDict split out by type in
        /// InitializeFromDBGachaTables; GetActivePaidGachaTable filters these for
        /// ActiveGachaPaidTableList.
        /// </summary>
        private DRDataDictionary<long, DRDataGachaTable> _gachaPaidTableDict = new DRDataDictionary<long, DRDataGachaTable>();
        /// <summary>
        /// Friend-point gacha tables; ActiveGachaFriendPointTable returns the first active one
        /// found in here.
        /// </summary>
        private DRDataDictionary<long, DRDataGachaTable> _gachaFriendPointTableDict = new DRDataDictionary<long, DRDataGachaTable>();
        /// <summary>
        /// HighFriendPoint-type tables, read through ActiveGachaHighFriendPointTable in the same
        /// first-active way.
        /// </summary>
        private DRDataDictionary<long, DRDataGachaTable> _gachaHighFriendPointTableDict = new DRDataDictionary<long, DRDataGachaTable>();

        /// <summary>
        /// Featured units keyed by their own ID, loaded together with the per-gacha grouping below.
        /// </summary>
        private DRDataDictionary<long, DRDataGachaFeaturedUnit> _gachaFeaturedUnitDict = new DRDataDictionary<long, DRDataGachaFeaturedUnit>();
        /// <summary>
        /// Featured units grouped by gacha ID for GetGachaFeaturedUnitByGachaID.
        /// </summary>
        private DRDataDictionary<long, List<DRDataGachaFeaturedUnit>> _gachaFeaturedUnitDictByGachaID = new DRDataDictionary<long, List<DRDataGachaFeaturedUnit>>();

        // チケットガチャテーブル キー=チケットの種類
        private DRDataDictionary<ETicketType, DRDataDictionary<long, DRDataGachaTable>> _gachaTicketTableDictDict = new DRDataDictionary<ETicketType, DRDataDictionary<long, DRDataGachaTable>>();

        /// <summary>
        /// Specific-gacha entries keyed by ID, read by GetSpecificGacha and linked in
        /// LinkDataReferences.
        /// </summary>
        private DRDataDictionary<long, DRDataSpecificGacha> _specificGachaDict = new DRDataDictionary<long, DRDataSpecificGacha>();
        /// <summary>
        /// Specific-gacha entries grouped by gacha ID for GetSpecificGachaByGachaID.
        /// </summary>
        private DRDataDictionary<long, List<DRDataSpecificGacha>> _specificGachaDictByGachaID = new DRDataDictionary<long, List<DRDataSpecificGacha>>();

        /// <summary>
        /// Consumption-amount sets keyed by ID. Each set pairs a consume type and a batch draw
        /// count with a loop rule and a trial maximum; CalculateGachaConsumptionAmount reads them
        /// through the table's own set list.
        /// </summary>
        private DRDataDictionary<long, DRDataGachaConsumptionAmountSet> _gachaConsumptionAmountSetDict = new DRDataDictionary<long, DRDataGachaConsumptionAmountSet>();
        /// <summary>
        /// The same sets grouped by gacha ID.
        /// </summary>
        private DRDataDictionary<long, List<DRDataGachaConsumptionAmountSet>> _gachaConsumptionAmountSetDictByGachaID = new DRDataDictionary<long, List<DRDataGachaConsumptionAmountSet>>();

        /// <summary>
        /// Per-trial prices keyed by ID; an entry's NumberOfTrials decides which draw number its
        /// price applies to.
        /// </summary>
        private DRDataDictionary<long, DRDataGachaConsumptionAmount> _gachaConsumptionAmountDict = new DRDataDictionary<long, DRDataGachaConsumptionAmount>();
        /// <summary>
        /// Per-trial prices grouped by the ID of the consumption-amount set they belong to.
        /// </summary>
        private DRDataDictionary<long, List<DRDataGachaConsumptionAmount>> _gachaConsumptionAmountDictByGachaConsumptionAmountSetID = new DRDataDictionary<long, List<DRDataGachaConsumptionAmount>>();

        /// <summary>
        /// Bonus steps keyed by ID, loaded with the per-gacha grouping below.
        /// </summary>
        private DRDataDictionary<long, DRDataGachaBonusStep> _gachaBonusStepDict = new DRDataDictionary<long, DRDataGachaBonusStep>();
        /// <summary>
        /// Bonus steps grouped by gacha ID for GetGachaBonusStepByGachaID.
        /// </summary>
        private DRDataDictionary<long, List<DRDataGachaBonusStep>> _gachaBonusStepDictByGachaID = new DRDataDictionary<long, List<DRDataGachaBonusStep>>();

        // ショップ系
        private List<DRGachaWinner> _gachaWinnerList = new List<DRGachaWinner>();
        /// <summary>
        /// Shop bonuses keyed by bonus ID; IsShopBonusExchangedWIthOtherOS looks up neighbouring
        /// IDs (id - 1, id + 1) in this dictionary.
        /// </summary>
        private DRDataDictionary<long, DRDataShopBonus> _shopBonusDict = new DRDataDictionary<long, DRDataShopBonus>();
        /// <summary>
        /// Shop products keyed by product ID, loaded with the per-shop grouping below.
        /// </summary>
        private DRDataDictionary<long, DRDataShopProduct> _shopProductDict = new DRDataDictionary<long, DRDataShopProduct>();
        /// <summary>
        /// Products grouped by shop ID for GetShopProductByShopID.
        /// </summary>
        private DRDataDictionary<long, List<DRDataShopProduct>> _shopProductDictByShopID = new DRDataDictionary<long, List<DRDataShopProduct>>();

        /// <summary>
        /// Login boards that had not ended at load time, keyed by ID; ActiveLoginBonusTable picks
        /// one whose date range contains the current server time.
        /// </summary>
        private DRDataDictionary<long, DRDataLoginBonusTable> _loginBonusTableDict = new DRDataDictionary<long, DRDataLoginBonusTable>();
        /// <summary>
        /// Cumulative login rewards keyed by ID; GetSortedLoginTotalBonus returns them ordered by
        /// Count.
        /// </summary>
        private DRDataDictionary<long, DRDataLoginTotalBonus> _loginTotalBonusDict = new DRDataDictionary<long, DRDataLoginTotalBonus>();
        /// <summary>
        /// Item master data, used by GetItem and by both reward factories to wrap currencies as
        /// item rewards.
        /// </summary>
        private DRDataDictionary<long, DRDataItem> _itemDict = new DRDataDictionary<long, DRDataItem>();
        /// <summary>
        /// Ticket master data keyed by ticket ID, used by GetTicket and the ticket reward
        /// factories.
        /// </summary>
        private DRDataDictionary<long, DRDataTicket> _ticketDict = new DRDataDictionary<long, DRDataTicket>();
        /// <summary>
        /// Shops keyed by ID; LinkDataReferences reads the fixed IDs 1, 2 and 3 from it.
        /// </summary>
        private DRDataDictionary<long, DRDataShop> _shopDict = new DRDataDictionary<long, DRDataShop>();
        /// <summary>
        /// Per-user gacha records keyed by gacha_id, used for the daily-reset check during price
        /// calculation.
        /// </summary>
        private DRDataDictionary<long, DRDataUserGacha> _userGacha = new DRDataDictionary<long, DRDataUserGacha>();
        /// <summary>
        /// Mission master data, passed by reference to DRDataMissionStatus.LoadFromDB each time the
        /// mission status list is built.
        /// </summary>
        private DRDataDictionary<long, DRDataMission> _missionDict = new DRDataDictionary<long, DRDataMission>();
        /// <summary>
        /// Treasure IDs the player has already seen; a treasure counts as New while its ID is
        /// absent. Restored in the constructor and saved again on every change.
        /// </summary>
        private List<long> _accessedTreasureIDs = new List<long>();
        /// <summary>
        /// Gacha table IDs already seen, kept the same way as the treasure list but under its own
        /// key.
        /// </summary>
        private List<long> _accessedGachaTableIDs = new List<long>();
        /// <summary>
        /// Clock ranges for the Morning, Lunch and Dinner divisions, copied from GachaParameters at
        /// the end of LinkDataReferences.
        /// </summary>
        private DRDataDictionary<ETimeServiceGachaDivision, DRDataTimeConditionClockRange> _timeServiceGachaDict = new DRDataDictionary<ETimeServiceGachaDivision, DRDataTimeConditionClockRange>();
        /// <summary>
        /// Rebirth table data keyed by ID, loaded in InitializeFromDB.
        /// </summary>
        private DRDataDictionary<long, DRDataRebirthsTable> _reBirthsDict = new DRDataDictionary<long, DRDataRebirthsTable>();
        /// <summary>
        /// Fragment-soul exchange rewards keyed by ID; GetFragmentSoulExchangeRewardList filters
        /// and sorts them.
        /// </summary>
        private DRDataDictionary<long, DRDataFragmentSoulExchangeReward> _fragmentSoulExchangeRewardDict = new DRDataDictionary<long, DRDataFragmentSoulExchangeReward>();
        /// <summary>
        /// Ring exchange rewards keyed by ID, handled the same way as the fragment-soul ones.
        /// </summary>
        private DRDataDictionary<long, DRDataRingExchangeReward> _ringExchangeRewardDict = new DRDataDictionary<long, DRDataRingExchangeReward>();
        /// <summary>
        /// Party possession records keyed by row ID, kept in step with user_party_possessions by
        /// ReplaceData and DeleteData.
        /// </summary>
        private DRDataDictionary<long, DRDataPartyPossession> _partyPossessionDict = new DRDataDictionary<long, DRDataPartyPossession>();

        /// <summary>
        /// Creates empty containers for the public dictionaries, so they are never null before
        /// InitializeFromDB runs, and restores the seen-ID lists saved in earlier sessions.
        /// </summary>
        public DRDataEconomyManager()
        {
            TreasureDict = new DRDataDictionary<long, DRDataTreasure>();
            TreasureSetDict = new DRDataDictionary<long, DRDataTreasureSet>();
            ItemOwnedDict = new DRDataDictionary<long, DRDataItemOwned>();
            TicketOwnedDict = new DRDataDictionary<long, DRDataTicketOwned>();
            PresentBox = new DRDataDictionary<long, DRDataPresent>();
            SerialCodes = new List<DRSerialCode>();
            ProductExpansionFriendsDict = new DRDataDictionary<EPlatformType, DRDataShopProduct>();
            ProductExpansionUnitsDict = new DRDataDictionary<EPlatformType, DRDataShopProduct>();
            ProductExpansionEquipmentsDict = new DRDataDictionary<EPlatformType, DRDataShopProduct>();
            ProductExpansionPartiesDict = new DRDataDictionary<EPlatformType, DRDataShopProduct>();

            // Replaces the empty list from the field initializer with the saved list; the key
            // string must match the one used by SetTreasureIsNew and ResetTreasureIsNew.
            _accessedTreasureIDs = DRUtility.Data.PlayerPrefsReadIDList("AccessedTreasureIDs");
            // Same restore for gacha tables, under the key shared with SetGachaTableIsNew and
            // ResetGachaTableIsNew.
            _accessedGachaTableIDs = DRUtility.Data.PlayerPrefsReadIDList("AccessedGachaTableIDs");
        }

        /// <summary>
        /// 宝箱データ
        /// </summary>
        public DRDataDictionary<long, DRDataTreasure> TreasureDict { get; private set; }

        /// <summary>
        /// 宝箱セットデータ
        /// </summary>
        public DRDataDictionary<long, DRDataTreasureSet> TreasureSetDict { get; private set; }

        /// <summary>
        /// 所有アイテムデータ
        /// </summary>
        public DRDataDictionary<long, DRDataItemOwned> ItemOwnedDict { get; private set; }

        /// <summary>
        /// 所有チケットデータ
        /// </summary>
        public DRDataDictionary<long, DRDataTicketOwned> TicketOwnedDict { get; private set; }

        /// <summary>
        /// プレボックスデータ
        /// </summary>
        public DRDataDictionary<long, DRDataPresent> PresentBox { get; private set; }

        /// <summary>
        /// シリアルコードデータ
        /// </summary>
        public List<DRSerialCode> SerialCodes { get; private set; }

        /// <summary>
        /// ゴールド所持数
        /// </summary>
        public int Gold { get; private set; }

        /// <summary>
        /// Gold cap, read from the user parameters on every access rather than stored here.
        /// </summary>
        public int GoldMax
        {
            get { return DRDataManager.Instance.ParameterManager.UserParameters.GoldMax; }
        }

        /// <summary>
        /// フレンドポイント所持数
        /// </summary>
        public int FriendPoints { get; private set; }

        /// <summary>
        /// フレンドポイント満タンになる時刻
        /// </summary>
        public DateTime FriendPointCompleteChargeTime { get; private set; }


        /// <summary>
        /// Overrides the friend point full-charge time so NowChargeFriendPoints and
        /// IsChargeFriendPointMax can be tried at other charge states; the next
        /// InitializeFromDBCurrencyParameters call replaces the value.
        /// </summary>
        public void DebugFriendPointCompleteChargeTime(DateTime value)
        {
            FriendPointCompleteChargeTime = value;
        }


        /// <summary>
        /// 魔法石 無償＋有償 所持数（汎用)
        /// </summary>
        public int MagicStones { get; private set; }

        /// <summary>
        /// 魔法石 有償 所持数
        /// </summary>
        public int PaidMagicStones { get; private set; }

        /// <summary>
        /// 魔法石 無償 所持数
        /// </summary>
        public int FreeMagicStones { get; private set; }

        /// <summary>
        /// 断片ソウル 所持数
        /// </summary>
        public int FragmentSoul { get; private set; }

        /// <summary>
        /// 出撃番数パーツ 所持数
        /// </summary>
        public int SortieNumberParts { get; private set; }

        /// <summary>
        /// 中ボスメダル 所持数
        /// </summary>
        public int MagicCoins { get; private set; }

        /// <summary>
        /// 指輪 所持数
        /// </summary>
        public int Ring { get; private set; }


        /// <summary>
        /// 魔法石ショップ
        /// </summary>
        public DRDataShop ShopPaidCurrency { get; private set; }

        /// <summary>
        /// フィードバックストーンショップ
        /// </summary>
        public DRDataShop ShopFeedbackStone { get; private set; }

        /// <summary>
        /// コンティニュー価格
        /// </summary>
        public int CostContinue { get { return DRDataManager.Instance.ParameterManager.EconomyParameters.CostContinue; } }

        /// <summary>
        /// 必殺コンティニュー有効フラグ
        /// </summary>
        public bool IsUseSpecialContinue { get { return DRDataManager.Instance.ParameterManager.EconomyParameters.IsUseSpecialContinue; } }

        /// <summary>
        /// 必殺コンティニュー価格
        /// </summary>
        public int CostSpecialContinue { get { return DRDataManager.Instance.ParameterManager.EconomyParameters.CostSpecialContinue; } }

        /// <summary>
        /// 必殺コンティニュー回復値
        /// </summary>
        public int SpecialContinueRecoverSkillGauge { get { return DRDataManager.Instance.ParameterManager.EconomyParameters.SpecialContinueRecoverSkillGauge; } }

        /// <summary>
        /// スタミナ回復価格
        /// </summary>
        public int CostStaminaRecover { get { return DRDataManager.Instance.ParameterManager.EconomyParameters.CostStaminaRecover; } }

        /// <summary>
        /// ステータスポイント初期化価格(ステータス振り直し)
        /// </summary>
        public int StatusPointResetCost { get { return DRDataManager.Instance.ParameterManager.EconomyParameters.StatusPointResetCost; } }

        /// <summary>
        /// 現在プラットフォーム用のフレンド枠拡張商品
        /// </summary>
        public DRDataDictionary<EPlatformType, DRDataShopProduct> ProductExpansionFriendsDict { get; private set; }

        /// <summary>
        /// 現在プラットフォーム用のユニット枠拡張商品
        /// </summary>
        public DRDataDictionary<EPlatformType, DRDataShopProduct> ProductExpansionUnitsDict { get; private set; }

        /// <summary>
        /// 現在プラットフォーム用の装備枠拡張商品
        /// </summary>
        public DRDataDictionary<EPlatformType, DRDataShopProduct> ProductExpansionEquipmentsDict { get; private set; }

        /// <summary>
        /// 現在プラットフォーム用のパーティ枠拡張商品
        /// </summary>
        public DRDataDictionary<EPlatformType, DRDataShopProduct> ProductExpansionPartiesDict { get; private set; }

        /// <summary>
        /// Last total login count handed over from DRTemporaryGameData; stays 0 until a value has
        /// arrived.
        /// </summary>
        private int _loginTotalCount = 0;

        /// <summary>
        /// 現在ログイン累計回数
        /// </summary>
        public int LoginTotalCount
        {
            get
            {
                // ログイン累計取得
                if (DRTemporaryGameData.DataSystem.TotalLoginCount != null)
                {
                    // Takes the pending value once and clears the source. Later reads return this
                    // cached copy until a new count is placed there.
                    _loginTotalCount = DRTemporaryGameData.DataSystem.TotalLoginCount.Value;
                    DRTemporaryGameData.DataSystem.TotalLoginCount = null;
                }

                return _loginTotalCount;
            }
        }

        /// <summary>
        /// 現在のログインボーナステーブル
        /// </summary>
        public DRDataLoginBonusTable ActiveLoginBonusTable
        {
            get
            {
                // Returns the first board in dictionary enumeration order whose DateRange contains
                // the server time, or null when none does. If ranges overlap, whichever board
                // comes first wins.
                var now = DRServerTime.Time;
                foreach (var table in _loginBonusTableDict.Values)
                {
                    if (table.DateRange.IsConditionMet(now))
                    {
                        return table;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// ソート済みログイン累計報酬リスト
        /// </summary>
        /// <returns>ソート済みログイン累計報酬リスト</returns>
        public List<DRDataLoginTotalBonus> GetSortedLoginTotalBonus()
        {
            // Copies the values so that sorting never touches the dictionary. The comparer orders
            // by Count ascending, so bonuses at 30, 7 and 14 logins come back as 7, 14, 30.
            var bonusList = new List<DRDataLoginTotalBonus>(_loginTotalBonusDict.Values);
            bonusList.Sort((x, y) => x.Count - y.Count);
            return bonusList;
        }

        /// <summary>
        /// 現在受け取れるシリアルコード
        /// </summary>
        public List<DRSerialCode> ActiveSerialCodeList
        {
            get
            {
                // Evaluated against the current server time on each read, so two reads can differ;
                // each read builds a new list.
                return SerialCodes.FindAll(data => data.IsActive(DRServerTime.Time) == true);
            }
        }

        #region(有償魔法石付近のガチャ関係（ポップアップ含む）)
        /// <summary>
        /// 注目タブにチェックが入っているガチャテーブル
        /// </summary>
        public List<DRDataGachaTable> ActiveAnnouncementGachaPaidTableList
        {
            get
            {
                // Until the tutorial ends, only the tutorial table is offered, matching
                // ActiveGachaPaidTableList.
                if (DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
                {
                    var allActiveList = ActiveGachaPaidTableList;
                    // Keeps only the active, drawable paid tables flagged Announcement; the result
                    // may be empty.
                    return allActiveList.FindAll(t => t.Announcement == true);
                }
                else
                {
                    // A one-element list holding GachaTutorialTable, which
                    // InitializeFromDBGachaTables sets when it meets a Tutorial-type table.
                    return new List<DRDataGachaTable>() { GachaTutorialTable };
                }
            }
        }

        /// <summary>
        /// 現在の魔法石ガチャテーブル一覧
        /// </summary>
        public List<DRDataGachaTable> ActiveGachaPaidTableList
        {
            get
            {
                // This tutorial gate makes every paid-gacha listing show only the tutorial table
                // until the tutorial is finished.
                if (DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
                {
                    // Applies the active, rank and draw-count filters of GetActivePaidGachaTable.
                    return GetActivePaidGachaTable(_gachaPaidTableDict);
                }
                else
                {
                    return new List<DRDataGachaTable>() { GachaTutorialTable };
                }
            }
        }

        /// <summary>
        /// 現在のフレンドガチャテーブル
        /// </summary>
        public DRDataGachaTable ActiveGachaFriendPointTable
        {
            get
            {
                // Only one friend-point table is shown: the first active one, or null.
                return GetActiveGachaTable(_gachaFriendPointTableDict);
            }
        }

        /// <summary>
        /// 現在の貢献ポイントガチャテーブル
        /// </summary>
        public DRDataGachaTable ActiveGachaHighFriendPointTable
        {
            get
            {
                return GetActiveGachaTable(_gachaHighFriendPointTableDict);
            }
        }

        /// <summary>
        /// 現在イベント以外で開催中のガチャテーブル
        /// </summary>
        /// <param name="tableDict"></param>
        /// <returns></returns>
        private DRDataGachaTable GetActiveGachaTable(DRDataDictionary<long, DRDataGachaTable> tableDict)
        {
            // Returns the first table in enumeration order that is active at the current server
            // time. If several overlap, dictionary order decides the winner; null means none is
            // open.
            var now = DRServerTime.Time;
            foreach (var table in tableDict.Values)
            {
                if (table.IsActive(now))
                {
                    return table;
                }
            }

            return null;
        }

        /// <summary>
        /// 現在有償石で開催中のガチャテーブル
        /// </summary>
        /// <param name="tableDict"></param>
        /// <returns></returns>
        private List<DRDataGachaTable> GetActivePaidGachaTable(DRDataDictionary<long, DRDataGachaTable> tableDict)
        {
            var now = DRServerTime.Time;
            var resultList = new List<DRDataGachaTable>();

            // A table is listed only if it is active now and passes both the rank limit and the
            // draw-count limit.
            foreach (var table in tableDict.Values)
            {
                // 非開催
                if (!table.IsActive(now))
                {
                    continue;
                }
                // Skips tables whose rank limit is above zero and below the player level; -1 and 0
                // mean no limit. With a limit of 10, a level 10 player still sees the table and a
                // level 11 player does not.
                if (table.DrawLimitRank != null
                    && table.DrawLimitRank.Value > 0  // 無制限-1, 0
                    && table.DrawLimitRank.Value < DRDataManager.Instance.UserManager.Player.Level)
                {
                    continue;
                }
                // Skips tables where one more draw would pass the draw limit. With limit 3 and 2
                // draws, 3 < 3 is false and the table stays; with 3 draws, 3 < 4 drops it.
                if (table.DrawLimitCount != null
                    && table.DrawLimitCount.Value > 0  // 無制限-1, 0
                    && table.DrawLimitCount.Value < (GetGachaDrewCount(table.ID) + 1))
                {
                    continue;
                }
                // Tables that pass every filter keep their enumeration order.
                resultList.Add(table);
            }

            return resultList;
        }
        #endregion(有償魔法石付近のガチャ関係（ポップアップ含む）)

        /// <summary>
        /// 現在のチケットガチャテーブル
        /// </summary>
        public Dictionary<ETicketType, DRDataGachaTable> ActiveGachaTicketTableDict
        {
            get
            {
                var now = DRServerTime.Time;
                var resultDict = new Dictionary<ETicketType, DRDataGachaTable>();

                // Builds at most one entry per ticket type: the first table of that type whose
                // cost ticket is held in positive amount and still valid, and whose gacha is
                // active.
                foreach (var tableDict in _gachaTicketTableDictDict)
                {
                    foreach (var table in tableDict.Value.Values)
                    {
                        // Treats CostPerDraw of a ticket gacha as a DRRewardTicket. The ticket
                        // type value is then used as a key into TicketOwnedDict, whose keys are
                        // ticket IDs, so type values and ticket IDs are treated as the same
                        // numbers, as InitializeFromDBGachaTables also does.
                        var costPerDraw = table.CostPerDraw as DRRewardTicket;
                        var ticketOwned = GetTicketOwned((int)costPerDraw.Ticket.Type);
                        if (ticketOwned != null && 0 < ticketOwned.Amount && ticketOwned.Ticket.IsValid(now) && table.IsActive(now))
                        {
                            resultDict.Add(tableDict.Key, table);
                            // Stops at the first qualifying table, so each ticket type key is
                            // added only once.
                            break;
                        }
                    }
                }

                return resultDict;
            }
        }

        /// <summary>
        /// ガチャ当選者表示用リストを取得
        /// </summary>
        public List<DRGachaWinner> GetGachaWinnerList
        {
            // Returns a new list, so callers can add or remove entries without changing the stored
            // one; the winner objects themselves are shared.
            get { return new List<DRGachaWinner>(_gachaWinnerList); }
        }

        /// <summary>
        /// ミッション個別表示用情報リストを取得
        /// </summary>
        public List<DRDataMissionStatus> GetMissionStatuses()
        {
            // 初期化
            var missionStatuses = new List<DRDataMissionStatus>();
            // Filled by DRDataMissionStatus.LoadFromDB from the mission master data and the IDs
            // saved by AddAccessedMissionID.
            var userMissionStatuses = new DRDataDictionary<long, DRDataMissionStatus>();

            // DBからユーザデータ取得
            var accessedConditionMissionIDs = GetAccessMissionIDs();
            DRDataMissionStatus.LoadFromDB(ref userMissionStatuses, ref _missionDict, ref accessedConditionMissionIDs);

            // 非表示を除いたリストを作成
            foreach (var userMissionStatus in userMissionStatuses.Values)
            {
                // 非開放を除く
                if (userMissionStatus.IsOpened)
                {
                    // Only statuses with IsOpened set reach the result; the rest are left out of
                    // the display list.
                    missionStatuses.Add(userMissionStatus);
                }
            }

            // Orders by mission ID ascending.
            missionStatuses.Sort((x, y) => x.ID > y.ID ? 1 : -1);

            return missionStatuses;
        }

        /// <summary>
        /// 断片ソウル交換報酬リストの取得
        /// </summary>
        /// <param name="type">交換報酬の種類</param>
        /// <returns>条件にあう交換報酬リスト</returns>
        public List<DRDataFragmentSoulExchangeReward> GetFragmentSoulExchangeRewardList(EExchangeType type, bool isCheckType = true)
        {
            var resultList = new List<DRDataFragmentSoulExchangeReward>();

            foreach (var data in _fragmentSoulExchangeRewardDict.Values)
            {
                // With isCheckType false the type filter is skipped and every exchange type is
                // listed.
                if (data.ExchangeType != type && isCheckType)
                {
                    continue;
                }

                // Drops rewards whose IsHolding is false.
                if (!data.IsHolding)
                {
                    continue;
                }

                // Drops rewards already exchanged up to their allowed count under the current
                // condition, as judged by ExchangeRewardChecker.
                if (ExchangeRewardChecker.ExchangedItemForMaxCountInCurrentCondition<IExchangeReward>(data))
                {
                    continue;
                }

                resultList.Add(data);
            }

            // Lower Priority comes first, so priorities 5, 1 and 3 are returned as 1, 3, 5.
            resultList.Sort((x, y) => x.Priority - y.Priority);

            return resultList;
        }

        /// <summary>
        /// 断片ソウル交換報酬リストが空かどうか
        /// </summary>
        public bool IsFragmentSoulExchangeRewardEmpty
        {
            get
            {
                // Tests the unfiltered dictionary, so this can be false while
                // GetFragmentSoulExchangeRewardList returns an empty list after filtering.
                return _fragmentSoulExchangeRewardDict.Count == 0;
            }
        }

        /// <summary>
        /// 指輪交換報酬リストの取得
        /// </summary>
        /// <param name="type">交換報酬の種類</param>
        /// <returns>条件にあう交換報酬リスト</returns>
        public List<DRDataRingExchangeReward> GetRingExchangeRewardList(EExchangeType type, bool isCheckType = true)
        {
            // Same type, holding and exchange-limit filters and the same Priority sort as the
            // fragment-soul list, applied to ring exchange rewards.
            var resultList = new List<DRDataRingExchangeReward>();

            foreach (var data in _ringExchangeRewardDict.Values)
            {
                if (data.ExchangeType != type && isCheckType)
                {
                    continue;
                }

                if (!data.IsHolding)
                {
                    continue;
                }

                if (ExchangeRewardChecker.ExchangedItemForMaxCountInCurrentCondition<IExchangeReward>(data))
                {
                    continue;
                }

                resultList.Add(data);
            }

            resultList.Sort((x, y) => x.Priority - y.Priority);

            return resultList;
        }

        /// <summary>
        /// 指輪交換報酬リストが空かどうか
        /// </summary>
        public bool IsRingExchangeRewardEmpty
        {
            get
            {
                // Like the fragment-soul check, this looks only at the unfiltered dictionary.
                return _ringExchangeRewardDict.Count == 0;
            }
        }

        #region Method

        /// <summary>
        /// フレンドポイントチャージ数を計算して取得
        /// </summary>
        public int NowChargeFriendPoints
        {
            get
            {
                // Stays 0, and 0 is returned, when DRDataManager, its ParameterManager or the
                // economy parameters are missing.
                float result = 0;
                var dataMgr = DRDataManager.Instance;
                if (dataMgr != null)
                {
                    var paramMgr = dataMgr.ParameterManager;
                    if (paramMgr != null && paramMgr.EconomyParameters != null)
                    {
                        // Seconds left until the full charge; the int cast drops any fraction of a
                        // second.
                        var timeDiff = FriendPointCompleteChargeTime - DRServerTime.Time;
                        int sec = (int)timeDiff.TotalSeconds;

                        // At or past the full-charge time the count is capped at MaxFriendPoints.
                        if (sec <= 0)
                        {
                            result = paramMgr.EconomyParameters.MaxFriendPoints;
                        }
                        else
                        {
                            // Each OneChargeFriendPointSecond still to wait is one point missing
                            // from the max. With a max of 100, one point per 60 s and 150 s left,
                            // this gives 100 - 150/60 = 97.5.
                            result = paramMgr.EconomyParameters.MaxFriendPoints - ((float)sec / (float)paramMgr.EconomyParameters.OneChargeFriendPointSecond);
                        }
                    }
                }

                // Floors the fractional value, so 97.5 is reported as 97 and a point counts only
                // once it has fully charged.
                return Mathf.FloorToInt(result);
            }
        }

        /// <summary>
        /// フレポ満タンかどうか
        /// </summary>
        public bool IsChargeFriendPointMax
        {
            get
            {
                // True only once NowChargeFriendPoints reaches the max, which happens when the
                // full-charge time has passed.
                return NowChargeFriendPoints >= DRDataManager.Instance.ParameterManager.EconomyParameters.MaxFriendPoints;
            }
        }

        /// <summary>
        /// 宝箱New取得
        /// </summary>
        /// <param name="treasure">宝箱マスタデータ</param>
        /// <returns>true:未取得(New), false:取得済み</returns>
        public bool GetTreasureIsNew(DRDataTreasure treasure)
        {
            // A treasure is New while its ID is missing from the seen list, which SetTreasureIsNew
            // and ResetTreasureIsNew change.
            return !(_accessedTreasureIDs.Contains(treasure.ID));
        }

        /// <summary>
        /// 宝箱New設定
        /// </summary>
        /// <param name="treasure">宝箱データ</param>
        /// <param name="isNew">true:未取得(New), false:取得済み</param>
        public void SetTreasureIsNew(DRDataTreasure treasure, bool isNew)
        {
            var id = treasure.ID;
            if (isNew)
            {
                // Marking as New just removes the ID from the seen list.
                _accessedTreasureIDs.Remove(id);
            }
            else
            {
                // Removing before adding keeps at most one copy of each ID in the list.
                _accessedTreasureIDs.Remove(id);
                _accessedTreasureIDs.Add(id);
            }
            // The whole list is saved after every change, so the New state survives restarts.
            DRUtility.Data.PlayerPrefsWriteIDList(_accessedTreasureIDs, "AccessedTreasureIDs");
        }

        /// <summary>
        /// 宝箱New解除
        /// </summary>
        public void ResetTreasureIsNew()
        {
            // Clearing the seen list makes every treasure New again, and the empty list is saved.
            _accessedTreasureIDs.Clear();
            DRUtility.Data.PlayerPrefsWriteIDList(_accessedTreasureIDs, "AccessedTreasureIDs");
        }

        /// <summary>
        /// ガチャNew取得
        /// </summary>
        /// <param name="gachaTable">ガチャテーブルデータ</param>
        /// <returns>true:未取得(New), false:取得済み</returns>
        public bool GetGachaTableIsNew(DRDataGachaTable gachaTable)
        {
            // A gacha table is New while its ID is missing from the seen gacha list.
            return !(_accessedGachaTableIDs.Contains(gachaTable.ID));
        }

        /// <summary>
        /// ガチャNew設定
        /// </summary>
        /// <param name="gachaTable">ガチャテーブルデータ</param>
        /// <param name="isNew">true:未取得(New), false:取得済み</param>
        public void SetGachaTableIsNew(DRDataGachaTable gachaTable, bool isNew)
        {
            var id = gachaTable.ID;
            if (isNew)
            {
                // Marking as New just removes the ID from the seen list.
                _accessedGachaTableIDs.Remove(id);
            }
            else
            {
                _accessedGachaTableIDs.Remove(id);
                // Removing first keeps each ID in the list at most once.
                _accessedGachaTableIDs.Add(id);
            }
            // Saves the full list after each change under the gacha key.
            DRUtility.Data.PlayerPrefsWriteIDList(_accessedGachaTableIDs, "AccessedGachaTableIDs");
        }

        /// <summary>
        /// ガチャNew解除
        /// </summary>
        public void ResetGachaTableIsNew()
        {
            // Clearing makes every gacha table New again, and the empty list is saved.
            _accessedGachaTableIDs.Clear();
            DRUtility.Data.PlayerPrefsWriteIDList(_accessedGachaTableIDs, "AccessedGachaTableIDs");
        }

        /// <summary>
        /// ミッション達成IDを追加
        /// </summary>
        /// <param name="id">ミッション達成ID</param>
        public static void AddLatestCompleteMissionID(long id)
        {
            // 通知が届いた順に達成IDを保存
            DRTemporaryGameData.Network.AchievedMissionIDs.Enqueue(id);

            // 未受取達成報酬が1つ以上あるなら赤い感嘆符を表示
            ++DRTemporaryGameData.Network.PresentCount;
        }

        /// <summary>
        /// ミッション証明書を使ったミッションIDのリストを取得
        /// </summary>
        /// <returns>使用済みミッションIDのリスト</returns>
        public List<long> GetAccessMissionIDs()
        {
            // Reads the mission IDs saved by AddAccessedMissionID; the key string must match the
            // one written there.
            return DRUtility.Data.PlayerPrefsReadIDList("AcccessedConditionMissionIDs");
        }

        /// <summary>
        /// ミッション証明書の使用をセット
        /// </summary>
        /// <param name="id">ミッションID</param>
        public void AddAccessedMissionID(long id)
        {
            // Reads, appends and writes back the full list; the ID is appended without checking
            // whether it is already present.
            var ids = GetAccessMissionIDs();
            ids.Add(id);
            DRUtility.Data.PlayerPrefsWriteIDList(ids, "AcccessedConditionMissionIDs");
        }

        #endregion Method


        #region IDRDatabaseInitialized

        /// <summary>
        /// DBを参照して初期化処理
        /// </summary>
        public void InitializeFromDB()
        {
            // Runs in a fixed order, and each step clears and refills its own dictionaries, so
            // calling this again rebuilds everything. Cross-references are not resolved here, so
            // LinkDataReferences must follow.
            InitializeFromDBLoginBonusTables();
            InitializeFromDBLoginTotalBonuses();
            InitializeFromDBRewards();
            InitializeFromDBTreasures();
            InitializeFromDBTreasureSets();
            InitializeFromDBTickets();
            InitializeFromDBRewardsOwned();
            InitializeFromDBTicketsOwned();
            InitializeFromDBPresentBox();

            // Gacha tables load before their featured units, pricing sets, per-trial prices and
            // bonus steps, which are all grouped per gacha.
            InitializeFromDBGachaTables();
            InitializeFromDBGachaFeaturedUnits();
            InitializeFromDBGachaConsumptionAmountSet();
            InitializeFromDBGachaConsumptionAmount();
            InitializeFromDBGachaBonusStep();

            // Rewards and reward sets load after the gacha data and before the shops.
            InitializeRewardDict();
            InitializeRewardSetDict();

            InitializeFromDBShops();
            InitializeFromDBShopProducts();

            InitializeFromDBShopBonus();

            // Reads the player's currency balances from the users row.
            InitializeFromDBCurrencyParameters();

            InitializeFromDBRebirths();
            InitializeFromDBFragmentSoulExchangeReward();
            InitializeFromDBRingExchangeReward();

            // Missions, per-user gacha records and party possessions are loaded last.
            InitializeFromDBMission();
            InitializeFromDBUserGacha();
            InitializeFromDBPartyPossession();
        }

        /// <summary>
        /// スレッドセーフ外 from all()
        /// </summary>
        public void InitializeFromNonThreadSafe()
        {
            // ガチャ当選者表示用リストを作成(ここでは自運営 API 情報を元に作る)
            if (DRTemporaryGameData.DataSystem.gacha_winners != null)
            {
                // Rebuilds the winner list from scratch whenever fresh winner data is pending.
                ResetGachaWinners();
                for (int i = 0, icnt = DRTemporaryGameData.DataSystem.gacha_winners.Length; i < icnt; ++i)
                {
                    var g = DRTemporaryGameData.DataSystem.gacha_winners[i];
                    // AddGachaWinner drops entries whose unit cannot be resolved, so the list may
                    // be shorter than the array.
                    AddGachaWinner(g.user_name, g.base_unit_id);
                }
                // Clearing the pending array keeps the next call from rebuilding the same list.
                DRTemporaryGameData.DataSystem.gacha_winners = null;
            }
        }

        /// <summary>
        /// データ間の参照関係解決
        /// </summary>
        public void LinkDataReferences()
        {
            // ログインボーナス
            foreach (var table in _loginBonusTableDict.Values)
            {
                // Every loaded object resolves its own references here, which needs
                // InitializeFromDB to have filled all the dictionaries first.
                table.LinkDataReferences();
            }
            // ログイン累計報酬
            foreach (var bonus in _loginTotalBonusDict.Values)
            {
                bonus.LinkDataReferences();
            }
            // 宝箱
            foreach (var treasure in TreasureDict.Values)
            {
                treasure.LinkDataReferences();
            }
            // 宝箱セット
            foreach (var treasureSet in TreasureSetDict.Values)
            {
                treasureSet.LinkDataReferences();
            }
            // アイテムリンク
            foreach (var item in _itemDict.Values)
            {
                item.LinkDataReferences();
            }
            // チケットリンク
            foreach (var ticket in _ticketDict.Values)
            {
                ticket.LinkDataReferences();
            }
            // アイテム所持リンク
            foreach (var itemOwned in ItemOwnedDict.Values)
            {
                itemOwned.LinkDataReferences();
            }
            // チケット所持リンク
            foreach (var ticketOwned in TicketOwnedDict.Values)
            {
                ticketOwned.LinkDataReferences();
            }
            // プレボックス
            foreach (var present in PresentBox.Values)
            {
                present.LinkDataReferences();
            }
            // ガチャに登場するユニット
            foreach (var featuredUnit in _gachaFeaturedUnitDict.Values)
            {
                featuredUnit.LinkDataReferences();
            }
            // 魔法石ガチャテーブル
            foreach (var gacha in _gachaPaidTableDict.Values)
            {
                // The typed gacha dictionaries share their objects with _allGachaTableDict, so
                // these loops link the paid, friend-point and HighFriendPoint tables.
                gacha.LinkDataReferences();
            }
            // フレンドポイントガチャテーブル
            foreach (var gacha in _gachaFriendPointTableDict.Values)
            {
                gacha.LinkDataReferences();
            }
            // 貢献ポイントガチャテーブル
            foreach (var gacha in _gachaHighFriendPointTableDict.Values)
            {
                gacha.LinkDataReferences();
            }
            // 指定ガチャ
            foreach (var gacha in _specificGachaDict.Values)
            {
                gacha.LinkDataReferences();
            }
            // 報酬リンク
            foreach (var reward in _rewardDict.Values)
            {
                reward.LinkDataReferences();
            }
            // 報酬セットリンク
            foreach (var rewardSet in _rewardSetDict.Values)
            {
                rewardSet.LinkDataReferences();
            }
            // ショップリンク
            foreach (var shop in _shopDict.Values)
            {
                shop.LinkDataReferences();
            }
            // ショップボーナスリンク
            foreach (var bonus in _shopBonusDict.Values)
            {
                bonus.LinkDataReferences();
            }
            // ショップ商品リンク
            foreach (var product in _shopProductDict.Values)
            {
                product.LinkDataReferences();
            }
            // チケットガチャテーブル
            foreach (var ticketTableDict in _gachaTicketTableDictDict.Values)
            {
                // Ticket and Equipment gacha tables are nested one level deeper, one dictionary
                // per ticket type.
                foreach (var gacha in ticketTableDict.Values)
                {
                    gacha.LinkDataReferences();
                }
            }
            // The tutorial table is linked directly; this expects InitializeFromDBGachaTables to
            // have found a Tutorial-type table.
            GachaTutorialTable.LinkDataReferences();
            // 断片ソウル交換報酬リンク
            foreach (var fragmentSoulExchangeReward in _fragmentSoulExchangeRewardDict.Values)
            {
                fragmentSoulExchangeReward.LinkDataReferences();
            }
            // 指輪交換報酬リンク
            foreach (var ringExchangeReward in _ringExchangeRewardDict.Values)
            {
                ringExchangeReward.LinkDataReferences();
            }
            // ガチャ消費金額リンク
            foreach (var gachaConsumptionAmount in _gachaConsumptionAmountDict.Values)
            {
                gachaConsumptionAmount.LinkDataReferences();
            }
            // ガチャ消費金額セットリンク
            foreach (var gachaConsumptionAmountSet in _gachaConsumptionAmountSetDict.Values)
            {
                gachaConsumptionAmountSet.LinkDataReferences();
            }
            // ガチャボーナスリンク
            foreach (var gachaBonusStep in _gachaBonusStepDict.Values)
            {
                gachaBonusStep.LinkDataReferences();
            }
            // ガチャユーザデータリンク
            foreach (var userGacha in _userGacha.Values)
            {
                userGacha.LinkDataReferences();
            }

            // パーティ禁止設定
            foreach (var partyPossession in _partyPossessionDict.Values)
            {
                partyPossession.LinkDataReferences();
            }

            // 魔法石ショップ
            ShopPaidCurrency = this._shopDict.DRGetValue(1);
            // 課金販売以外のアイテム[フィードバックストーン]
            ShopFeedbackStone = this._shopDict.DRGetValue(3);


            // Shops 1 and 3 above and shop 2 here are looked up by fixed ID. Shop 2 holds the
            // slot-expansion products, whose per-platform product lists are sorted into the four
            // dictionaries below.
            var shopPropositionPack = this._shopDict.DRGetValue(2);

            // Cleared first so that linking again does not meet keys left from an earlier pass.
            ProductExpansionFriendsDict.Clear();
            ProductExpansionUnitsDict.Clear();
            ProductExpansionEquipmentsDict.Clear();
            ProductExpansionPartiesDict.Clear();

            foreach (var productListKVP in shopPropositionPack.ProductListDict)
            {
                var platformType = productListKVP.Key;
                foreach (var product in productListKVP.Value)
                {
                    // The product's item ID is read as an EItemType value; products of any other
                    // item type are ignored.
                    var itemType = (EItemType)product.Item.Item.ID;
                    switch (itemType)
                    {
                        case EItemType.FriendIncrease:
                            // One product per platform for each expansion kind is expected here.
                            ProductExpansionFriendsDict.Add(platformType, product);
                            break;

                        case EItemType.UnitIncrease:
                            ProductExpansionUnitsDict.Add(platformType, product);
                            break;

                        case EItemType.EquipmentIncrease:
                            ProductExpansionEquipmentsDict.Add(platformType, product);
                            break;

                        case EItemType.PartyRangeExpansion:
                            ProductExpansionPartiesDict.Add(platformType, product);
                            break;
                    }
                }
            }

            // 時間条件サービスガチャ関係設定
            if (DRDataManager.Instance.ParameterManager != null)
            {
                // The three time-service divisions are refreshed from GachaParameters on each run;
                // without a ParameterManager the previous entries remain.
                var gachaParams = DRDataManager.Instance.ParameterManager.GachaParameters;

                _timeServiceGachaDict.Clear();
                _timeServiceGachaDict.Add(ETimeServiceGachaDivision.Morning, gachaParams.TimeServiceGachaMorning);
                _timeServiceGachaDict.Add(ETimeServiceGachaDivision.Lunch, gachaParams.TimeServiceGachaLunch);
                _timeServiceGachaDict.Add(ETimeServiceGachaDivision.Dinner, gachaParams.TimeServiceGachaDinner);
            }
        }

        /// <summary>
        /// デリゲート登録後に通る初期化処理
        /// </summary>
        public void PostInitialization()
        {

        }

        #endregion IDRDatabaseInitialized

        #region Getter

        /// <summary>
        /// IDでの宝箱情報を取得
        /// </summary>
        /// <param name="id">宝箱ID</param>
        /// <returns>宝箱データ</returns>
        public DRDataTreasure GetTreasure(long id)
        {
            // Looks up by treasure master ID, which is the TreasureDict key.
            return this.TreasureDict.DRGetValue(id);
        }

        /// <summary>
        /// 所有宝箱IDでの宝箱情報を取得
        /// </summary>
        /// <param name="userTreasureId">所有宝箱ID</param>
        /// <returns>宝箱データ</returns>
        public DRDataTreasure GetTreasureFromUserTreasureID(long userTreasureId)
        {
            // Scans every treasure for a matching UserTreasureID rather than using the master-ID
            // key; returns the first match, or null.
            foreach (var treasure in this.TreasureDict.Values)
            {
                if (treasure.UserTreasureID == userTreasureId)
                {
                    return treasure;
                }
            }
            return null;
        }

        /// <summary>
        /// IDでの宝箱セットを取得
        /// </summary>
        /// <param name="id">宝箱セットID</param>
        /// <returns>宝箱セットデータ</returns>
        public DRDataTreasureSet GetTreasureSet(long id)
        {
            return this.TreasureSetDict.DRGetValue(id);
        }

        /// <summary>
        /// 所有ID宝箱セットを取得
        /// </summary>
        /// <param name="userTreasureSetId">所有宝箱セットID</param>
        /// <returns>宝箱セットデータ</returns>
        public DRDataTreasureSet GetTreasureSetFromUserTreasureSetID(long userTreasureSetId)
        {
            // Same linear scan for treasure sets, matching on UserTreasureGroupID.
            foreach (var treasureSet in this.TreasureSetDict.Values)
            {
                if (treasureSet.UserTreasureGroupID == userTreasureSetId)
                {
                    return treasureSet;
                }
            }
            return null;
        }

        /// <summary>
        /// IDでのログインボーナステーブルを取得
        /// </summary>
        /// <param name="id">ログインボーナステーブルID</param>
        /// <returns>ログインボーナステーブルデータ</returns>
        public DRDataLoginBonusTable GetLoginBonusTable(long id)
        {
            return this._loginBonusTableDict.DRGetValue(id);
        }

        /// <summary>
        /// IDでのログイン累計報酬情報を取得
        /// </summary>
        /// <param name="id">ログイン累計報酬ID</param>
        /// <returns>ログイン累計報酬データ</returns>
        public DRDataLoginTotalBonus GetLoginTotalBonus(long id)
        {
            return this._loginTotalBonusDict.DRGetValue(id);
        }

        /// <summary>
        /// IDでのアイテム情報を取得
        /// </summary>
        /// <param name="id">アイテムID</param>
        /// <returns>アイテムデータ</returns>
        public DRDataItem GetItem(long id)
        {
            return this._itemDict.DRGetValue(id);
        }

        /// <summary>
        /// チケット情報を取得
        /// </summary>
        /// <param name="id">チケットID</param>
        /// <returns>チケットデータ</returns>
        public DRDataTicket GetTicket(long id)
        {
            return this._ticketDict.DRGetValue(id);
        }

        /// <summary>
        /// IDの所持アイテム情報を取得
        /// </summary>
        /// <param name="id">所持アイテムID</param>
        /// <returns>所持アイテムデータ</returns>
        public DRDataItemOwned GetItemOwned(long id, bool logWarnings = false)
        {
            // logWarnings is passed through to DRGetValue for a missing ID.
            return this.ItemOwnedDict.DRGetValue(id, logWarnings);
        }

        /// <summary>
        /// チケット所持情報を取得
        /// </summary>
        /// <param name="id">チケットID</param>
        /// <returns>所持チケットデータ</returns>
        public DRDataTicketOwned GetTicketOwned(long id, bool logWarnings = false)
        {
            // TicketOwnedDict is keyed by the ticket_id column of user_tickets, not by the row ID,
            // so id here is a ticket ID.
            return this.TicketOwnedDict.DRGetValue(id, logWarnings);
        }

        /// <summary>
        /// IDのガチャテーブル情報を取得
        /// </summary>
        /// <param name="id">ガチャID</param>
        /// <returns>ガチャテーブル</returns>
        public DRDataGachaTable GetGachaTable(long id)
        {
            // Looks in the dictionary that holds every gacha table regardless of type, tutorial
            // and ticket tables included.
            return this._allGachaTableDict.DRGetValue(id);
        }

        /// <summary>
        /// IDの指定ガチャ情報を取得
        /// </summary>
        /// <param name="id">指定ガチャID</param>
        /// <returns>指定ガチャ情報</returns>
        public DRDataSpecificGacha GetSpecificGacha(long id)
        {
            return this._specificGachaDict.DRGetValue(id);
        }

        /// <summary>
        /// ガチャIDの指定ガチャ情報リストを取得
        /// </summary>
        /// <param name="GachaID">ガチャID</param>
        /// <returns>指定ガチャ情報リスト</returns>
        public List<DRDataSpecificGacha> GetSpecificGachaByGachaID(long GachaID, bool logWarning = false)
        {
            // logWarning defaults to false, so a gacha without specific entries is looked up
            // quietly.
            return _specificGachaDictByGachaID.DRGetValue(GachaID, logWarning);
        }

        /// <summary>
        /// IDのガチャに登場するユニット情報を取得
        /// </summary>
        /// <param name="id">ガチャに登場するユニットID</param>
        /// <returns>ガチャに登場するユニット情報</returns>
        public DRDataGachaFeaturedUnit GetGachaFeaturedUnit(long id)
        {
            return this._gachaFeaturedUnitDict.DRGetValue(id);
        }

        /// <summary>
        /// ガチャIDのガチャに登場するユニット情報リストを取得
        /// </summary>
        /// <param name="GachaID">ガチャID</param>
        /// <returns>ガチャに登場するユニット情報リスト</returns>
        public List<DRDataGachaFeaturedUnit> GetGachaFeaturedUnitByGachaID(long GachaID, bool logWarning = false)
        {
            return _gachaFeaturedUnitDictByGachaID.DRGetValue(GachaID, logWarning);
        }

        /// <summary>
        /// IDのガチャ消費金額セット情報を取得
        /// </summary>
        /// <param name="id">ガチャ消費金額セットID</param>
        /// <returns>ガチャ消費金額セット情報</returns>
        public DRDataGachaConsumptionAmountSet GetGachaConsumptionAmountSet(long id)
        {
            return this._gachaConsumptionAmountSetDict.DRGetValue(id);
        }

        /// <summary>
        /// ガチャIDのガチャ消費金額セット情報リストを取得
        /// </summary>
        /// <param name="GachaID">ガチャID</param>
        /// <returns>ガチャ消費金額セット情報リスト</returns>
        public List<DRDataGachaConsumptionAmountSet> GetGachaConsumptionAmountSetByGachaID(long GachaID, bool logWarning = false)
        {
            return _gachaConsumptionAmountSetDictByGachaID.DRGetValue(GachaID, logWarning);
        }

        /// <summary>
        /// IDのガチャ消費金額情報を取得
        /// </summary>
        /// <param name="id">ガチャ消費金額ID</param>
        /// <returns>ガチャ消費金額情報</returns>
        public DRDataGachaConsumptionAmount GetGachaConsumptionAmount(long id)
        {
            return this._gachaConsumptionAmountDict.DRGetValue(id);
        }

        /// <summary>
        /// ガチャ消費金額セットIDのガチャ消費金額情報リストを取得
        /// </summary>
        /// <param name="GachaConsumptionAmountSetID">ガチャ消費金額セットID</param>
        /// <returns>ガチャ消費金額情報リスト</returns>
        public List<DRDataGachaConsumptionAmount> GetGachaConsumptionAmountByGachaConsumptionAmountSetID(long GachaConsumptionAmountSetID, bool logWarning = false)
        {
            return _gachaConsumptionAmountDictByGachaConsumptionAmountSetID.DRGetValue(GachaConsumptionAmountSetID, logWarning);
        }

        /// <summary>
        /// IDのガチャボーナス情報を取得
        /// </summary>
        /// <param name="id">ガチャボーナスID</param>
        /// <returns>ガチャボーナス情報</returns>
        public DRDataGachaBonusStep GetGachaBonusStep(long id)
        {
            return this._gachaBonusStepDict.DRGetValue(id);
        }

        /// <summary>
        /// ガチャIDのガチャボーナス情報リストを取得
        /// </summary>
        /// <param name="GachaID">ガチャID</param>
        /// <returns>ガチャボーナス情報リスト</returns>
        public List<DRDataGachaBonusStep> GetGachaBonusStepByGachaID(long GachaID, bool logWarning = false)
        {
            return _gachaBonusStepDictByGachaID.DRGetValue(GachaID, logWarning);
        }

        /// <summary>
        /// IDのユーザガチャ情報を取得
        /// </summary>
        /// <param name="id">ガチャID</param>
        /// <returns>ガチャユーザデータ</returns>
        public DRDataUserGacha GetUserGacha(long id, bool logWarnings = false)
        {
            return _userGacha.DRGetValue(id, logWarnings);
        }

        /// <summary>
        /// 指定ガチャの引いた回数を取得
        /// </summary>
        public int GetGachaDrewCount(long gachaId, bool multiple = true)
        {
            var result = 0;
            // multiple chooses between the multi-draw and single-draw counters kept in
            // DRTemporaryGameData; the default is the multi-draw one.
            var countList = multiple ? DRTemporaryGameData.DisplayGachasCount.multipleCountList : DRTemporaryGameData.DisplayGachasCount.singleCountList;
            // A gacha never drawn has no entry and counts as 0.
            if (countList.ContainsKey(gachaId))
            {
                result = countList[gachaId];
            }
            return result;
        }

        /// <summary>
        /// ガチャ消費金額情報を計算
        /// </summary>
        public void CalculateGachaConsumptionAmount(long id, EGachaConsumptionAmountConsumeType consumeType, int continuousCount, out bool outIsVariable, out int outTotalConsumptionAmount, out bool outIsDiscount, out bool outIsDailyReset)
        {
            // The price below is built from this table's per-draw costs and consumption-amount
            // sets.
            var gachaData = GetGachaTable(id);

            var isVariable = false;
            var totalConsumptionAmount = 0;
            var origTotal = 0;
            var isDailyReset = false;

            // Starting price is a fixed tutorial amount, or the per-draw cost (the ring cost for
            // Ring) times the batch size. origTotal keeps this undiscounted price; in the tutorial
            // it stays 0.
            if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
            {
                totalConsumptionAmount = DRConstant.TutorialGachaConsumptionAmount;     // チュートリアル中の指輪ガチャ
            }
            else if (consumeType == EGachaConsumptionAmountConsumeType.Ring)
            {
                // A ring cost of 30 per draw with continuousCount 10 gives 300 for both the price
                // and origTotal.
                totalConsumptionAmount = gachaData.RingCostPerDraw.Amount * continuousCount;
                origTotal = gachaData.RingCostPerDraw.Amount * continuousCount;
            }
            else
            {
                totalConsumptionAmount = gachaData.CostPerDraw.Amount * continuousCount;
                origTotal = gachaData.CostPerDraw.Amount * continuousCount;
            }

            // Tables without amount sets keep the plain price, with isVariable and isDailyReset
            // left false.
            if (gachaData.GachaConsumptionAmountSetList.Count > 0)
            {
                // Pricing follows the number of the draw about to happen, so a gacha drawn 4 times
                // uses trial 5.
                var nextDraw = (GetGachaDrewCount(gachaData.ID) + 1);

                // 消費金額セットを求める
                var consumptionAmountSet = gachaData.GachaConsumptionAmountSetList.Find(element => {
                    // The set must match both the consume type and the batch size; if none does,
                    // the plain price stands and only a log line is written.
                    return (element.ConsumeType == consumeType) && (element.DrawCount == continuousCount);
                });

                if (consumptionAmountSet == null)
                {
                    Debug.Log(string.Format("DRDataGachaConsumptionAmountSet に一致する「まとめて引く回数」がありません. continuousCount=[{0}].", continuousCount));
                }
                else
                {
                    // Stays 0 when the loop type is neither LastOne nor All, so only a price entry
                    // for trial 0 could then match.
                    int targetTrialCount = 0;

                    // 1つ目リフレインの場合
                    if (consumptionAmountSet.LoopType == EGachaConsumptionAmountLoopType.LastOne)
                    {
                        // LastOne: draws past the maximum reuse the last trial's price. With
                        // TrialNumberMax 3, draws 1 to 3 use trials 1 to 3 and draw 5 uses trial
                        // 3.
                        if (consumptionAmountSet.TrialNumberMax < nextDraw)
                        {
                            // 最大試行回数に達していた場合はその値を使う
                            targetTrialCount = consumptionAmountSet.TrialNumberMax;
                        }
                        else
                        {
                            // 今の引き回数を使う
                            targetTrialCount = nextDraw;
                        }
                    }
                    // 全回リフレインの場合
                    else if (consumptionAmountSet.LoopType == EGachaConsumptionAmountLoopType.All)
                    {
                        // 余りを求める
                        targetTrialCount = nextDraw % consumptionAmountSet.TrialNumberMax;

                        // All: the trial number cycles. With TrialNumberMax 3, draw 5 gives
                        // remainder 2 and draw 6 gives 0, which maps to trial 3, so prices repeat
                        // every three draws.
                        if (targetTrialCount == 0)
                        {
                            // 余りが0ならば最後(最大試行回数)に達していたのでその値を使う
                            targetTrialCount = consumptionAmountSet.TrialNumberMax;
                        }
                    }

                    // 消費金額を求める
                    var consumptionAmount = consumptionAmountSet.ConsumptionAmountList.Find(element => {
                        // Finds the price for that trial; when none exists the plain price is kept
                        // and isVariable stays false.
                        return element.NumberOfTrials == targetTrialCount;
                    });

                    if (consumptionAmount == null)
                    {
                        Debug.Log(string.Format("DRDataGachaConsumptionAmount に一致する試行回数がありません. targetTrialCount=[{0}].", targetTrialCount));
                    }
                    else
                    {
                        // The set's amount replaces the whole batch price, not the per-draw price.
                        totalConsumptionAmount = consumptionAmount.ConsumptionAmount;
                        isVariable = true;
                    }

                    // The daily-reset flag is reported only while the user's gacha record shows no
                    // reset yet; a gacha with no record counts as not reset.
                    if (!IsAlreadyDailyResetGachaDraw(gachaData.ID))
                    {
                        isDailyReset = consumptionAmountSet.IsDailyReset;
                    }
                }
            }

            outIsVariable = isVariable;
            outTotalConsumptionAmount = totalConsumptionAmount;
            // Discount means the final price is below the undiscounted one, such as 270 against
            // 300; in the tutorial origTotal is 0, so the comparison is against zero.
            outIsDiscount = totalConsumptionAmount < origTotal;
            outIsDailyReset = isDailyReset;
        }

        /// <summary>
        /// ガチャボーナス名称を取得
        /// </summary>
        public string GetNextGachaBonusName(long gachaId)
        {
            var gachaData = GetGachaTable(gachaId);
            // Bonus names are chosen by upcoming draw number, the same counting
            // CalculateGachaConsumptionAmount uses.
            var nextDraw = (GetGachaDrewCount(gachaId) + 1);
            return gachaData.GetBonusName(nextDraw);
        }

        /// <summary>
        /// ガチャボーナスの日替わり時間にリセットされたかどうかを取得
        /// </summary>
        public bool IsAlreadyDailyResetGachaDraw(long gachaId)
        {
            var userGacha = GetUserGacha(gachaId);

            // No user record means the gacha has not been drawn, so no reset is reported.
            if (userGacha == null)
            {
                return false;
            }

            return userGacha.IsAlreadyDailyResetGachaDraw();
        }

        /// <summary>
        /// ガチャ当選者表示用リストをリセットする
        /// </summary>
        public void ResetGachaWinners()
        {
            _gachaWinnerList.Clear();
        }

        /// <summary>
        /// ガチャ当選者表示用リストにユーザを追加する
        /// </summary>
        public void AddGachaWinner(string userName, long baseUnitId)
        {
            var gachaWinner = new DRGachaWinner(userName, baseUnitId);
            // Entries whose base unit does not resolve to a unit are left out.
            if (gachaWinner.GotUnit != null)
            {
                _gachaWinnerList.Add(gachaWinner);
            }
        }

        /// <summary>
        /// ミッションデータを取得
        /// </summary>
        public DRDataMission GetMission(long id, bool logWarning = true)
        {
            return _missionDict.DRGetValue(id, logWarning);
        }

        /// <summary>
        /// プレボックスを取得
        /// </summary>
        public DRDataPresent GetPresent(long id, bool logWarning = true)
        {
            // logWarning defaults to true here; ReplaceUserPresent passes false because a missing
            // ID there just means a new present.
            return PresentBox.DRGetValue(id, logWarning);
        }

        /// <summary>
        /// ショップのボーナスを取得
        /// </summary>
        public DRDataShopBonus GetShopBonus(long id)
        {
            return _shopBonusDict.DRGetValue(id);
        }

        /// <summary>
        /// 「OSバージョンアップで登録された新しいセット or 前の登録」を判定する
        /// </summary>
        /// <param name="bonusA"></param>
        /// <param name="bonusB"></param>
        /// <returns></returns>
        private bool IsOtherOSBonus(DRDataShopBonus bonusA, DRDataShopBonus bonusB)
        {
            // All seven must hold: bonus IDs one apart, shop item set IDs one apart, and identical
            // period type, start date, duration, text and amount. Bonus 10 with set 20 pairs with
            // bonus 11 with set 21 when the rest match.
            return
                Math.Abs(bonusA.ID - bonusB.ID) == 1 &&  //////////////////////////////////////////////////////// bonus idが前後１違い
                Math.Abs(bonusA.ShopItemSetId - bonusB.ShopItemSetId) == 1 &&   ///////////////////////////////// shop item set idが前後１違い
                bonusA._periodType == bonusB._periodType &&  //////////////////////////////////////////////////// 期間の種類が同じ
                bonusA.DateStart == bonusB.DateStart &&  //////////////////////////////////////////////////////// 開始日が同じ
                bonusA.DurationHour == bonusB.DurationHour &&  ////////////////////////////////////////////////// 期間(時間)が同じ
                bonusA.BonusText == bonusB.BonusText &&  //////////////////////////////////////////////////////// ボーナス文言が同じ
                bonusA.AddAmount == bonusB.AddAmount;  ////////////////////////////////////////////////////////// 増加量が同じ
        }

        /// <summary>
        /// 対象のボーナスが、OSバージョンアップによるボーナスのすり替えが起きたかどうかを判定する
        /// 購入数0＝交換済みとして扱うため、購入数カウントなどでは参照しない
        /// </summary>
        public bool IsShopBonusExchangedWIthOtherOS(long id)
        {
            // Looks for a paired bonus one ID below and one ID above this one.
            DRDataShopBonus shopBonus = GetShopBonus(id);
            DRDataShopBonus otherShopBonus = null;

            // 前の登録
            if (_shopBonusDict.ContainsKey(id - 1))
            {
                DRDataShopBonus tmp = _shopBonusDict[id - 1];

                // condition check
                if (IsOtherOSBonus(shopBonus, tmp))
                {
                    otherShopBonus = tmp;
                }
            }

            // 新しい登録
            if (_shopBonusDict.ContainsKey(id + 1))
            {
                DRDataShopBonus tmp = _shopBonusDict[id + 1];

                // condition check
                if (IsOtherOSBonus(shopBonus, tmp))
                {
                    // When both neighbours pair up, this later match replaces the earlier one, so
                    // the id + 1 bonus wins.
                    otherShopBonus = tmp;
                }
            }

            if (otherShopBonus != null)
            {
                // Counts as exchanged when the paired bonus has a purchase count of 0.
                return otherShopBonus.PurchaseCount == 0;
            }

            // No pairing neighbour means no exchange.
            return false;
        }

        /// <summary>
        /// 商品を取得
        /// </summary>
        public DRDataShopProduct GetShopProduct(long id)
        {
            return this._shopProductDict.DRGetValue(id);
        }

        /// <summary>
        /// ショップIDの商品情報リストを取得
        /// </summary>
        /// <param name="ShopID">ショップID</param>
        /// <returns>商品情報リスト</returns>
        public List<DRDataShopProduct> GetShopProductByShopID(long ShopID, bool logWarning = true)
        {
            // Defaults to a warning when the shop ID is missing.
            return _shopProductDictByShopID.DRGetValue(ShopID, logWarning);
        }

        /// <summary>
        /// 報酬セットを取得
        /// </summary>
        public DRDataRewardSet GetRewardSet(long dbid)
        {
            return _rewardSetDict.DRGetValue(dbid);
        }

        /// <summary>
        /// 報酬セットIDの報酬情報リストを取得
        /// </summary>
        /// <param name="RewardSetID">報酬セットID</param>
        /// <returns>報酬情報リスト</returns>
        public List<DRDataReward> GetRewardList(long RewardSetID, bool logWarning = false)
        {
            // The lists come from the grouping filled by DRDataReward.LoadFromDB; logWarning
            // defaults to false.
            return _rewardDictByRewardSetID.DRGetValue(RewardSetID, logWarning);
        }

        /// <summary>
        /// 報酬インスタンスを取得
        /// </summary>
        public DRReward GenerateReward(ERewardType type, long id, int amount)
        {
            // Wraps the matching master object in its reward class, taking unit, equipment and
            // battle item data from the other managers. Unknown types return null, so callers must
            // check.
            switch (type)
            {
                case ERewardType.Item:
                    return new DRRewardItem(this.GetItem(id), amount);

                case ERewardType.Ticket:
                    return new DRRewardTicket(this.GetTicket(id), amount);

                case ERewardType.Unit:
                    return new DRRewardUnit(DRDataManager.Instance.UnitManager.GetPlayerUnitBase(id), amount);

                case ERewardType.DopedUnit:
                    return new DRRewardDopedUnit(DRDataManager.Instance.UnitManager.GetDopedUnit(id), amount);

                case ERewardType.Equipment:
                    return new DRRewardEquipment(DRDataManager.Instance.EquipmentManager.GetEquipment(id, false), amount);

                case ERewardType.BattleItem:
                    return new DRRewardBattleItem(DRDataManager.Instance.BattleItemManager.GetBattleItem(id), amount);

                case ERewardType.BattleItemMaterial:
                    return new DRRewardBattleItemMaterial(DRDataManager.Instance.BattleItemManager.GetBattleItemMaterial(id), amount);

                case ERewardType.BattleItemRecipe:
                    return new DRRewardBattleItemRecipe(DRDataManager.Instance.BattleItemManager.GetBattleItemRecipe(id), amount);

                default:
                    return null;
            }
        }

        /// <summary>
        /// 消費タイプから総合報酬クラスを取得
        /// </summary>
        public DRReward GenerateRewardFromConsume(EConsumeType type, int amount, long? ticket_id = null)
        {
            // Maps each currency consume type to an item reward by using its EItemType value as
            // the item ID. Ticket needs ticket_id and reads its Value; an unlisted type returns
            // null.
            DRReward rewardData = null;
            switch (type)
            {
                case EConsumeType.FriendPoint:
                    rewardData = new DRRewardItem(GetItem((long)EItemType.FriendPoint), amount);
                    break;

                case EConsumeType.PaidCurrency:
                    rewardData = new DRRewardItem(GetItem((long)EItemType.PaidCurrency), amount);
                    break;

                case EConsumeType.Gold:
                    rewardData = new DRRewardItem(GetItem((long)EItemType.Gold), amount);
                    break;

                case EConsumeType.Ticket:
                    rewardData = new DRRewardTicket(GetTicket(ticket_id.Value), amount);
                    break;

                case EConsumeType.MagicCoin:
                    rewardData = new DRRewardItem(GetItem((long)EItemType.MagicCoin), amount);
                    break;

                case EConsumeType.Ring:
                    rewardData = new DRRewardItem(GetItem((long)EItemType.Ring), amount);
                    break;
            }

            return rewardData;
        }

        /// <summary>
        /// パーティ禁止設定を取得
        /// </summary>
        public DRDataPartyPossession GetPartyPossession(long dbid)
        {
            // Looks up without warnings, so ReplaceUserPartyPossessions can test for new records
            // quietly.
            return _partyPossessionDict.DRGetValue(dbid, false);
        }

        #endregion Getter

        #region LoadFromDB

        /// <summary>
        /// DBからログインボーナステーブルの初期化
        /// 開始には日付をまたぐこともあるため開始日時は無視する場合がある
        /// </summary>
        private void InitializeFromDBLoginBonusTables()
        {
            // Cleared first so that a reload keeps no boards from an earlier load.
            this._loginBonusTableDict.Clear();
            var databaseManager = DRDatabaseManager.Instance;

            var ids = new List<long>();   // 教えてもらったID

            // Any exception during the query ends reading quietly; the objects are then built from
            // whatever IDs were read before it.
            try
            {
                // Only boards whose end_at is not before the current server time are selected,
                // compared against the formatted time string; the start time is not part of the
                // query.
                var reader = databaseManager.ExecuteQuery("SELECT id FROM login_boards WHERE '" + DRUtility.Data.DateTimeToString(DRServerTime.Time) + "' <= end_at");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt64((int)EDataLoginBonusTablePosition.ID));
                    }
                }
                else
                {

                }
                // IDs are collected and the reader disposed before any data object is constructed.
                reader.Dispose();
            }
            catch (System.Exception)
            {

            }

            // IDの数だけクラスを作る
            for (int i = 0; i < ids.Count; i++)
            {
                var id = ids[i];
                // One object per ID, built from the ID alone.
                this._loginBonusTableDict.Add(id, new DRDataLoginBonusTable(id));
            }
        }

        /// <summary>
        /// DBからログイン累計報酬の初期化
        /// </summary>
        private void InitializeFromDBLoginTotalBonuses()
        {
            this._loginTotalBonusDict.Clear();
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            var ids = new List<long>();   // 教えてもらったID

            try
            {
                // Every cumulative login bonus row, with no date filter.
                var reader = databaseManager.ExecuteQuery("SELECT id FROM login_total_bonuses");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt64((int)EDataLoginTotalBonusPosition.ID));
                    }
                }
                else
                {

                }
                reader.Dispose();
            }
            catch (System.Exception)
            {

            }

            // IDの数だけクラスを作る
            for (int i = 0; i < ids.Count; i++)
            {
                var id = ids[i];
                this._loginTotalBonusDict.Add(id, new DRDataLoginTotalBonus(id));
            }
        }

        /// <summary>
        /// 宝箱をDBから初期化
        /// </summary>
        private void InitializeFromDBTreasures()
        {
            this.TreasureDict.Clear();
            var databaseManager = DRDatabaseManager.Instance;

            var ids = new List<long>();   // 教えてもらったID

            try
            {
                // Every treasure row; TutorialInitializeFromDB also calls this to reload treasures
                // on their own.
                var reader = databaseManager.ExecuteQuery("SELECT id FROM treasures");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt64((int)EDataTreasurePosition.ID));
                    }
                }
                else
                {

                }
                reader.Dispose();
            }
            catch (System.Exception)
            {

            }

            // IDの数だけクラスを作る
            for (int i = 0; i < ids.Count; i++)
            {
                var id = ids[i];
                this.TreasureDict.Add(id, new DRDataTreasure(id));
            }
        }

        /// <summary>
        /// 宝箱セットをDBから初期化
        /// </summary>
        private void InitializeFromDBTreasureSets()
        {
            this.TreasureSetDict.Clear();
            var databaseManager = DRDatabaseManager.Instance;

            var ids = new List<long>();   // 教えてもらったID

            try
            {
                // treasure_groups rows back the treasure set objects.
                var reader = databaseManager.ExecuteQuery("SELECT id FROM treasure_groups");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt64((int)EDataTreasureSetPosition.ID));
                    }
                }
                else
                {

                }
                reader.Dispose();
            }
            catch (System.Exception)
            {

            }

            // IDの数だけクラスを作る
            for (int i = 0; i < ids.Count; i++)
            {
                var id = ids[i];
                this.TreasureSetDict.Add(id, new DRDataTreasureSet(id));
            }
        }

        /// <summary>
        /// アイテムDBを初期化
        /// </summary>
        private void InitializeFromDBRewards()
        {
            // Loads item master data into _itemDict through DRDataItem.LoadFromDB.
            _itemDict.Clear();
            DRDataItem.LoadFromDB(ref _itemDict);
        }

        /// <summary>
        /// チケットをDBから初期化
        /// </summary>
        private void InitializeFromDBTickets()
        {
            // Loads ticket master data into _ticketDict, which GetTicket and the ticket rewards
            // read.
            _ticketDict.Clear();
            DRDataTicket.LoadFromDB(ref _ticketDict);
        }

        /// <summary>
        /// 所有アイテムDBを初期化
        /// </summary>
        private void InitializeFromDBRewardsOwned()
        {
            this.ItemOwnedDict.Clear();
            var databaseManager = DRDatabaseManager.Instance;

            var ids = new List<long>();   // 教えてもらったID

            try
            {
                // One DRDataItemOwned per user_items row, keyed by that row's ID.
                var reader = databaseManager.ExecuteQuery("SELECT id FROM user_items");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt64((int)EDataUserItemPosition.ID));
                    }
                }
                reader.Dispose();
            }
            catch (System.Exception)
            {

            }

            // IDの数だけクラスを作る
            for (int i = 0; i < ids.Count; i++)
            {
                var id = ids[i];
                this.ItemOwnedDict.Add(id, new DRDataItemOwned(id));
            }
        }

        /// <summary>
        /// 所有チケットDBを初期化
        /// </summary>
        private void InitializeFromDBTicketsOwned()
        {
            this.TicketOwnedDict.Clear();
            var databaseManager = DRDatabaseManager.Instance;

            var ids = new List<long>();   // 教えてもらったID
            var ticketIds = new List<long>();   // 教えてもらったチケットID

            try
            {
                // Both the row ID and the ticket ID are read, because the dictionary key and the
                // object's own ID differ.
                var reader = databaseManager.ExecuteQuery("SELECT id , ticket_id FROM user_tickets");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt64((int)EDataUserTicketPosition.ID));
                        // These line up by index with ids.
                        ticketIds.Add(reader.GetInt64((int)EDataUserTicketPosition.TicketID));
                    }
                }
                reader.Dispose();
            }
            catch (System.Exception)
            {

            }

            // IDの数だけクラスを作る
            for (int i = 0; i < ids.Count; i++)
            {
                var id = ids[i];
                var ticketId = ticketIds[i];
                // Keyed by ticket ID while the object gets the user_tickets row ID, which is why
                // ReplaceUserTicket searches the values by u.ID.
                this.TicketOwnedDict.Add(ticketId, new DRDataTicketOwned(id));
            }
        }

        /// <summary>
        /// プレボックスをDBから初期化
        /// </summary>
        private void InitializeFromDBPresentBox()
        {
            PresentBox.Clear();
            var databaseManager = DRDatabaseManager.Instance;

            var ids = new List<long>();   // 教えてもらったID

            try
            {
                // Rebuilds from user_presents; ResetPresentBox calls this after rewriting that
                // table.
                var reader = databaseManager.ExecuteQuery("SELECT id FROM user_presents");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt64((int)EDataUserPresentPosition.ID));
                    }
                }
                reader.Dispose();
            }
            catch (System.Exception)
            {

            }

            // IDの数だけクラスを作る
            for (int i = 0; i < ids.Count; i++)
            {
                var id = ids[i];
                this.PresentBox.Add(id, new DRDataPresent(id));
            }
        }

        /// <summary>
        /// ガチャテーブルDBを初期化
        /// </summary>
        private void InitializeFromDBGachaTables()
        {
            // Clears the full dictionary and every per-type index before reloading, so no table
            // lingers in an old category.
            this._allGachaTableDict.Clear();
            this._gachaPaidTableDict.Clear();
            this._gachaFriendPointTableDict.Clear();
            this._gachaHighFriendPointTableDict.Clear();
            this._gachaTicketTableDictDict.Clear();

            // Loads every gacha table; the switch below also files each one into a type index.
            DRDataGachaTable.LoadFromDB(ref _allGachaTableDict);

            foreach (var table in _allGachaTableDict.Values)
            {
                // Types not named below stay only in _allGachaTableDict and are reachable through
                // GetGachaTable.
                switch (table.Type)
                {
                    // 魔法石ガチャテーブル
                    case EGachaType.Paid:
                        this._gachaPaidTableDict.Add(table.ID, table);
                        break;

                    // フレンドポイントガチャテーブル
                    case EGachaType.FriendPoint:
                        this._gachaFriendPointTableDict.Add(table.ID, table);
                        break;

                    // 貢献ポイントガチャテーブル
                    case EGachaType.HighFriendPoint:
                        this._gachaHighFriendPointTableDict.Add(table.ID, table);
                        break;

                    // チケットガチャテーブル
                    case EGachaType.Equipment:
                    case EGachaType.Ticket:
                        var TicketGachaTableDict = default(DRDataDictionary<long, DRDataGachaTable>);
                        // Ticket and Equipment tables are grouped by the consumed ticket ID read
                        // as an ETicketType; the nested dictionary for a type is created on first
                        // use.
                        var key = (ETicketType)(int)table.consumeTicketID.Value;
                        this._gachaTicketTableDictDict.TryGetValue(key, out TicketGachaTableDict);
                        if (TicketGachaTableDict == null)
                        {
                            TicketGachaTableDict = new DRDataDictionary<long, DRDataGachaTable>();
                            this._gachaTicketTableDictDict.Add(key, TicketGachaTableDict);
                        }

                        TicketGachaTableDict.Add(table.ID, table);
                        break;

                    // チュートリアルガチャテーブル
                    case EGachaType.Tutorial:
                        // If several Tutorial-type rows exist, the last one enumerated is kept.
                        GachaTutorialTable = table;
                        break;
                }
            }
        }

        /// <summary>
        /// ガチャに登場するユニットをDBから初期化
        /// </summary>
        private void InitializeFromDBGachaFeaturedUnits()
        {
            this._gachaFeaturedUnitDict.Clear();
            this._gachaFeaturedUnitDictByGachaID.Clear();

            DRDataGachaFeaturedUnit.LoadFromDB(ref _gachaFeaturedUnitDict, ref _gachaFeaturedUnitDictByGachaID);
        }

        /// <summary>
        /// ガチャ消費金額セットをDBから初期化
        /// </summary>
        private void InitializeFromDBGachaConsumptionAmountSet()
        {
            _gachaConsumptionAmountSetDict.Clear();
            _gachaConsumptionAmountSetDictByGachaID.Clear();

            DRDataGachaConsumptionAmountSet.LoadFromDB(ref _gachaConsumptionAmountSetDict, ref _gachaConsumptionAmountSetDictByGachaID);
        }

        /// <summary>
        /// ガチャ消費金額をDBから初期化
        /// </summary>
        private void InitializeFromDBGachaConsumptionAmount()
        {
            _gachaConsumptionAmountDict.Clear();
            _gachaConsumptionAmountDictByGachaConsumptionAmountSetID.Clear();

            DRDataGachaConsumptionAmount.LoadFromDB(ref _gachaConsumptionAmountDict, ref _gachaConsumptionAmountDictByGachaConsumptionAmountSetID);
        }

        /// <summary>
        /// ガチャボーナス情報をDBから初期化
        /// </summary>
        private void InitializeFromDBGachaBonusStep()
        {
            _gachaBonusStepDict.Clear();
            _gachaBonusStepDictByGachaID.Clear();

            DRDataGachaBonusStep.LoadFromDB(ref _gachaBonusStepDict, ref _gachaBonusStepDictByGachaID);
        }

        /// <summary>
        /// ガチャユーザデータDBを初期化
        /// </summary>
        private void InitializeFromDBUserGacha()
        {
            this._userGacha.Clear();
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            var ids = new List<long>();

            try
            {
                // Reads gacha_id, so user gacha records are keyed by gacha rather than by row.
                var reader = databaseManager.ExecuteQuery("SELECT gacha_id FROM user_gachas");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Column 0 is gacha_id, the only column selected.
                        ids.Add(reader.GetInt64(0));
                    }
                }
                else
                {

                }
                reader.Dispose();
            }
            catch (System.Exception)
            {

            }

            // IDの数だけクラスを作る
            for (int i = 0; i < ids.Count; i++)
            {
                var id = ids[i];
                // The gacha ID is both the key and the constructor argument.
                this._userGacha.Add(id, new DRDataUserGacha(id));
            }
        }

        /// <summary>
        /// ミッションデータをDBから初期化
        /// </summary>
        private void InitializeFromDBMission()
        {
            _missionDict.Clear();
            DRDataMission.LoadFromDB(ref _missionDict);
        }

        /// <summary>
        /// パーティ禁止設定をDBから初期化
        /// </summary>
        private void InitializeFromDBPartyPossession()
        {
            this._partyPossessionDict.Clear();
            var databaseManager = DRDatabaseManager.Instance;

            var ids = new List<long>();   // 教えてもらったID

            try
            {
                // One DRDataPartyPossession per user_party_possessions row, keyed by row ID.
                var reader = databaseManager.ExecuteQuery("SELECT id FROM user_party_possessions");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt64((int)EDataUserPartyPossessionPosition.ID));
                    }
                }
                reader.Dispose();
            }
            catch (System.Exception)
            {

            }

            // IDの数だけクラスを作る
            for (int i = 0; i < ids.Count; i++)
            {
                var id = ids[i];
                this._partyPossessionDict.Add(id, new DRDataPartyPossession(id));
            }
        }

        /// <summary>
        /// ショップをDBから初期化
        /// </summary>
        private void InitializeFromDBShops()
        {
            _shopDict.Clear();
            DRDataShop.LoadFromDB(ref _shopDict);
        }

        /// <summary>
        /// ショップボーナスをDBから初期化
        /// </summary>
        private void InitializeFromDBShopBonus()
        {
            this._shopBonusDict.Clear();
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            var ids = new List<long>();   // 教えてもらったID

            try
            {
                // Every shop bonus row; each object is built from its ID cast to int.
                var reader = databaseManager.ExecuteQuery("SELECT id FROM shop_item_set_bonuses");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt64((int)EDataShopBonusPosition.ID));
                    }
                }
                else
                {

                }
                reader.Dispose();
            }
            catch (System.Exception)
            {

            }

            // IDの数だけクラスを作る
            foreach (var id in ids)
            {
                this._shopBonusDict.Add(id, new DRDataShopBonus((int)id));
            }
        }

        /// <summary>
        /// ショップ商品をDBから初期化
        /// </summary>
        private void InitializeFromDBShopProducts()
        {
            this._shopProductDict.Clear();
            this._shopProductDictByShopID.Clear();

            DRDataShopProduct.LoadFromDB(ref _shopProductDict, ref _shopProductDictByShopID);
        }

        /// <summary>
        /// 報酬情報をDBから初期化
        /// </summary>
        public void InitializeRewardDict()
        {
            // Public so that rewards can be reloaded on their own; both reward dictionaries are
            // cleared and refilled together.
            _rewardDict.Clear();
            _rewardDictByRewardSetID.Clear();

            DRDataReward.LoadFromDB(ref _rewardDict, ref _rewardDictByRewardSetID);
        }

        /// <summary>
        /// Reloads reward sets alone, in the same way as InitializeRewardDict.
        /// </summary>
        public void InitializeRewardSetDict()
        {
            _rewardSetDict.Clear();

            DRDataRewardSet.LoadFromDB(ref _rewardSetDict);
        }

        /// <summary>
        /// 転生DBを初期化
        /// </summary>
        private void InitializeFromDBRebirths()
        {
            this._reBirthsDict.Clear();

            DRDataRebirthsTable.LoadFromDB(ref _reBirthsDict);
        }

        /// <summary>
        /// 交換所DBを初期化
        /// </summary>
        private void InitializeFromDBFragmentSoulExchangeReward()
        {
            this._fragmentSoulExchangeRewardDict.Clear();
            var databaseManager = DRDatabaseManager.Instance;

            var ids = new List<long>();

            try
            {
                // Every fragment-soul exchange reward row, with no holding filter;
                // GetFragmentSoulExchangeRewardList filters later.
                var reader = databaseManager.ExecuteQuery("SELECT id FROM fragment_soul_exchange_rewards");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt64((int)EDataFragmentSoulExchangeRewardPosition.ID));
                    }
                }
                else
                {

                }
                reader.Dispose();
            }
            catch (System.Exception)
            {

            }

            // Builds one exchange reward object per collected ID.
            int icnt = ids.Count;
            for (int i = 0; i < icnt; i++)
            {
                long id = ids[i];
                this._fragmentSoulExchangeRewardDict.Add(id, new DRDataFragmentSoulExchangeReward(id));
            }
        }

        /// <summary>
        /// Loads ring exchange rewards with the same collect-then-construct pattern as the
        /// fragment-soul ones.
        /// </summary>
        private void InitializeFromDBRingExchangeReward()
        {
            this._ringExchangeRewardDict.Clear();
            var databaseManager = DRDatabaseManager.Instance;

            var ids = new List<long>();

            try
            {
                var reader = databaseManager.ExecuteQuery("SELECT id FROM ring_exchange_rewards");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt64((int)EDataRingExchangeRewardPosition.ID));
                    }
                }
                else
                {

                }
                reader.Dispose();
            }
            catch (System.Exception)
            {

            }

            int icnt = ids.Count;
            for (int i = 0; i < icnt; i++)
            {
                long id = ids[i];
                this._ringExchangeRewardDict.Add(id, new DRDataRingExchangeReward(id));
            }
        }

        /// <summary>
        /// プレイヤー通貨情報をDBから初期化
        /// </summary>
        private void InitializeFromDBCurrencyParameters()
        {
            DRDatabaseManager db = DRDatabaseManager.Instance;

            // A failure is swallowed, leaving any balance not yet assigned at its previous value.
            try
            {
                // プレイヤー情報取得
                long id = DRDataUserManager.PlayerID;
                // Reads the player's own row from users by PlayerID.
                string sql = "SELECT * FROM users WHERE id = " + id.ToString();
                var reader = db.ExecuteQuery(sql);
                if (reader.HasRows)
                {
                    // Only the first row is read; with no row, the current balances are left
                    // unchanged.
                    reader.Read();
                    // Each column falls back to 0 when NULL. Gold, friend points and magic stones
                    // go through ToString before conversion; the rest are converted directly.
                    Gold = reader.IsDBNull(reader.GetOrdinal("gold_amount")) ? 0 : Convert.ToInt32(reader["gold_amount"].ToString());
                    FriendPoints = reader.IsDBNull(reader.GetOrdinal("friend_point")) ? 0 : Convert.ToInt32(reader["friend_point"].ToString());
                    // MagicStones is the combined count; the free and paid split is set separately
                    // through SetMagicStonesDetail.
                    MagicStones = reader.IsDBNull(reader.GetOrdinal("magic_stone_amount")) ? 0 : Convert.ToInt32(reader["magic_stone_amount"].ToString());
                    FragmentSoul = reader.IsDBNull(reader.GetOrdinal("fragment_soul_amount")) ? 0 : Convert.ToInt32(reader["fragment_soul_amount"]);
                    Ring = reader.IsDBNull(reader.GetOrdinal("ring_amount")) ? 0 : Convert.ToInt32(reader["ring_amount"]);
                    SortieNumberParts = reader.IsDBNull(reader.GetOrdinal("sortie_number_parts_amount")) ? 0 : Convert.ToInt32(reader["sortie_number_parts_amount"]);
                    MagicCoins = reader.IsDBNull(reader.GetOrdinal("magic_coin_amount")) ? 0 : Convert.ToInt32(reader["magic_coin_amount"]);

                    // A NULL completion time is set to one minute after DateTime.Now.
                    FriendPointCompleteChargeTime = reader.IsDBNull(reader.GetOrdinal("friend_point_complete_at")) ? DateTime.Now.AddMinutes(1) : DRUtility.Data.StringToDateTime(reader["friend_point_complete_at"].ToString());
                }
                else
                {

                }
                reader.Dispose();
            }
            catch (Exception)
            {

            }

        }

        #endregion LoadFromDB

        #region Reset

        /// <summary>
        /// プレイヤー通貨情報をリセット
        /// </summary>
        public void ResetCurrencyParameters()
        {
            // Re-reads the balances from the users row, with the same NULL defaults as the initial
            // load.
            InitializeFromDBCurrencyParameters();
        }

        /// <summary>
        /// ミッションステータスをリセット
        /// </summary>
        public void ResetUserMissions(string[] user_mission_csv)
        {
            // Replaces all user_missions rows with the given CSV records; GetMissionStatuses loads
            // statuses through DRDataMissionStatus.LoadFromDB on every call.
            DRDatabaseManager.Instance.ClearTable("user_missions");

            for (int i = 0; i < user_mission_csv.Length; ++i)
            {
                DRDatabaseManager.Instance.InsertRecord("user_missions", user_mission_csv[i]);
            }
        }

        #endregion Reset

        #region UpdateByResponses

        /// <summary>
        /// プレボックスを差し替え
        /// </summary>
        private void ReplaceUserPresent(long id)
        {
            // A known present is re-read and relinked in place, so existing references to it see
            // the new data; a new ID gets a fresh, linked object.
            var present = GetPresent(id, false);
            if (present == null)
            {
                present = new DRDataPresent(id);
                present.LinkDataReferences();
                PresentBox.Add(id, present);
            }
            else
            {
                present.InitializeFromDB();
                present.LinkDataReferences();
            }
        }

        /// <summary>
        /// 宝箱情報を差し替え
        /// </summary>
        /// <param name="id">宝箱ID</param>
        private void ReplaceUserTreasure(long id)
        {
            // ReplaceData passes the treasure master ID read from the CSV, which is the
            // TreasureDict key.
            var treasure = GetTreasure(id);
            if (treasure == null)
            {
                treasure = new DRDataTreasure(id);
                treasure.LinkDataReferences();
                TreasureDict.Add(id, treasure);
            }
            else
            {
                treasure.InitializeFromDB();
                treasure.LinkDataReferences();
            }
        }

        /// <summary>
        /// 宝箱セット情報を差し替え
        /// </summary>
        /// <param name="id">宝箱セットID</param>
        private void ReplaceUserTreasureGroup(long id)
        {
            // ReplaceData passes the treasure group master ID, the TreasureSetDict key; updates
            // happen in place, new IDs get a new linked object.
            var treasureSet = GetTreasureSet(id);
            if (treasureSet == null)
            {
                treasureSet = new DRDataTreasureSet(id);
                treasureSet.LinkDataReferences();
                TreasureSetDict.Add(id, treasureSet);
            }
            else
            {
                treasureSet.InitializeFromDB();
                treasureSet.LinkDataReferences();
            }
        }

        /// <summary>
        /// チケット情報を差し替え
        /// </summary>
        private void ReplaceUserTicket(long id)
        {
            var ticketOwned = default(DRDataTicketOwned);
            // TicketOwnedDict is keyed by ticket ID, so the row ID can only be found by scanning
            // the values.
            foreach (var u in TicketOwnedDict.Values)
            {
                if (id == u.ID)
                {
                    ticketOwned = u;
                    break;
                }
            }

            if (ticketOwned == null)
            {
                // For a new row, its ticket_id is queried to get the dictionary key; ticketId
                // keeps its default of 0 when no row is returned or the query fails.
                var databaseManager = DRDatabaseManager.Instance;
                long ticketId = default(long);
                try
                {
                    var reader = databaseManager.ExecuteQuery("SELECT ticket_id FROM user_tickets WHERE id = " + id);
                    if (reader.HasRows)
                    {
                        reader.Read();
                        // Column 0 is ticket_id, the only selected column.
                        ticketId = reader.GetInt64(0);
                    }
                    reader.Dispose();
                }
                catch (System.Exception)
                {

                }
                ticketOwned = new DRDataTicketOwned(id);
                // Stored under the ticket ID, matching InitializeFromDBTicketsOwned, and then
                // linked.
                TicketOwnedDict.Add(ticketId, ticketOwned);
                ticketOwned.LinkDataReferences();
            }
            else
            {
                // Known rows are refreshed in place.
                ticketOwned.InitializeFromDB();
                ticketOwned.LinkDataReferences();
            }
        }

        /// <summary>
        /// 所持アイテム情報を差し替え
        /// </summary>
        private void ReplaceUserItem(long id)
        {
            // Keyed by user_items row ID, the same ID ReplaceData takes from the CSV's first
            // field.
            var itemOwned = GetItemOwned(id, false);
            if (itemOwned == null)
            {
                itemOwned = new DRDataItemOwned(id);
                itemOwned.LinkDataReferences();
                ItemOwnedDict.Add(id, itemOwned);
            }
            else
            {
                itemOwned.InitializeFromDB();
                itemOwned.LinkDataReferences();
            }
        }

        /// <summary>
        /// 所持ガチャ情報を差し替え
        /// </summary>
        /// <param name="id">所持ガチャID</param>
        private void ReplaceUserGacha(long id)
        {
            // Keyed by gacha ID, which ReplaceData takes from the GachaID column of the CSV.
            var userGacha = GetUserGacha(id);
            if (userGacha == null)
            {
                userGacha = new DRDataUserGacha(id);
                userGacha.LinkDataReferences();
                _userGacha.Add(id, userGacha);
            }
            else
            {
                userGacha.InitializeFromDB();
                userGacha.LinkDataReferences();
            }
        }

        /// <summary>
        /// パーティ禁止設定を差し替え
        /// </summary>
        /// <param name="id">パーティ禁止設定ID</param>
        private void ReplaceUserPartyPossessions(long id)
        {
            // Keyed by row ID; a known record is refreshed in place, a new one is created and
            // linked.
            var partyPossession = GetPartyPossession(id);
            if (partyPossession == null)
            {
                partyPossession = new DRDataPartyPossession(id);
                partyPossession.LinkDataReferences();
                _partyPossessionDict.Add(id, partyPossession);
            }
            else
            {
                partyPossession.InitializeFromDB();
                partyPossession.LinkDataReferences();
            }
        }

        /// <summary>
        /// 断片ソウル交換報酬情報を差し替え
        /// </summary>
        /// <param name="id">断片ソウル交換報酬ID</param>
        private void ReplaceUserFragmentSoulExchangeRewards(long id)
        {
            // Looked up without warnings, since a missing ID simply means a new record.
            var fragmentSoulExchangeReward = _fragmentSoulExchangeRewardDict.DRGetValue(id, false);
            if (fragmentSoulExchangeReward == null)
            {
                fragmentSoulExchangeReward = new DRDataFragmentSoulExchangeReward(id);
                fragmentSoulExchangeReward.LinkDataReferences();
                _fragmentSoulExchangeRewardDict.Add(id, fragmentSoulExchangeReward);
            }
            else
            {
                fragmentSoulExchangeReward.InitializeFromDB();
                fragmentSoulExchangeReward.LinkDataReferences();
            }
        }

        /// <summary>
        /// Adds or refreshes a ring exchange reward in the same way as the fragment-soul version.
        /// </summary>
        private void ReplaceUserRingExchangeRewards(long id)
        {
            var ringExchangeReward = _ringExchangeRewardDict.DRGetValue(id, false);
            if (ringExchangeReward == null)
            {
                ringExchangeReward = new DRDataRingExchangeReward(id);
                ringExchangeReward.LinkDataReferences();
                _ringExchangeRewardDict.Add(id, ringExchangeReward);
            }
            else
            {
                ringExchangeReward.InitializeFromDB();
                ringExchangeReward.LinkDataReferences();
            }
        }

        /// <summary>
        /// [] の情報を差し替え
        /// </summary>
        /// <param name="tableName">差し替え対象テーブル名称</param>
        /// <param name="data">差し替えるレコード(CSV)</param>
        public void ReplaceData(string tableName, string data)
        {
            // A null or empty table name or record leaves both the database and memory untouched.
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(data))
            {
                return;
            }

            // The database record is written first, so the data objects re-read below see the new
            // values.
            DRDatabaseManager.Instance.ReplaceRecord(tableName, data);

            // The first CSV field is taken as the row ID and used directly by tables whose
            // dictionaries are keyed by row ID.
            var id = DRUtility.Data.GetIDFromCsv(data);
            // Tables not listed change only in the database.
            switch (tableName)
            {
                case "user_presents":
                    ReplaceUserPresent(id);
                    break;

                case "user_tickets":
                    ReplaceUserTicket(id);
                    break;

                case "user_items":
                    ReplaceUserItem(id);
                    break;

                case "user_party_possessions":
                    ReplaceUserPartyPossessions(id);
                    break;

                case "user_treasures":
                    // user_treasures objects are keyed in memory by treasure master ID, so that
                    // column is parsed from the CSV instead of the row ID.
                    var treasureId = long.Parse(DRUtility.Data.GetParamFromCsv(data, (int)EResponseUserTreasures.TreasureID));
                    ReplaceUserTreasure(treasureId);
                    break;

                case "user_treasure_groups":
                    var treasureSetId = long.Parse(DRUtility.Data.GetParamFromCsv(data, (int)EResponseUserTreasureGroups.TreasureGroupID));
                    ReplaceUserTreasureGroup(treasureSetId);
                    break;

                case "user_gachas":
                    var gachaId = long.Parse(DRUtility.Data.GetParamFromCsv(data, (int)EResponseUserGacha.GachaID));
                    ReplaceUserGacha(gachaId);
                    break;

                case "user_fragment_soul_exchange_rewards":
                    var fragmentSoulExchangeRewardsId = long.Parse(DRUtility.Data.GetParamFromCsv(data, (int)EResponseUserFragmentSoulExchangeRewards.FragmentSoulExchangeRewardID));
                    ReplaceUserFragmentSoulExchangeRewards(fragmentSoulExchangeRewardsId);
                    break;

                case "user_ring_exchange_rewards":
                    var ringExchangeRewardsId = long.Parse(DRUtility.Data.GetParamFromCsv(data, (int)EResponseUserRingExchangeRewards.RingExchangeRewardID));
                    ReplaceUserRingExchangeRewards(ringExchangeRewardsId);
                    break;

                // ショップ系
                case "user_shop_item_set_bonuses":
                    {
                        // Shop bonus rows refresh an existing bonus found by its bonus ID; no new
                        // bonus object is created here.
                        var shopItemBonusId = long.Parse(DRUtility.Data.GetParamFromCsv(data, (int)EResponseUserShopBonus.ShopItemSetBonusID));
                        var shopItemBonus = GetShopBonus(shopItemBonusId);
                        shopItemBonus.InitializeFromDB();
                        shopItemBonus.LinkDataReferences();
                    }
                    break;

            }
        }

        /// <summary>
        /// [] の情報を更新
        /// </summary>
        /// <param name="tableName">更新対象テーブル名称</param>
        /// <param name="id">更新対象ID</param>
        /// <param name="data">更新する属性と値</param>
        public void UpdateData(string tableName, long id, DRDataDictionary<string, string> data)
        {
            // Nothing happens for an empty table name or a null or empty field set.
            if (string.IsNullOrEmpty(tableName) || data == null || data.Count == 0)
            {
                return;
            }

            // Memory is refreshed only if the database update reports success.
            bool result = DRDatabaseManager.Instance.UpdateRecord(tableName, id, data);
            if (!result)
            {
                return;
            }

            switch (tableName)
            {
                case "users":
                    UpdateUserData(id, data);
                    break;

                case "user_treasures":
                    // Here id is the user treasure row ID, so the treasure is found by scanning
                    // UserTreasureID.
                    var userTreasure = GetTreasureFromUserTreasureID(id);
                    userTreasure.InitializeFromDB();
                    userTreasure.LinkDataReferences();
                    break;

                case "user_treasure_groups":
                    // Likewise the treasure set is found by scanning UserTreasureGroupID for the
                    // row ID.
                    var userTreasureGroup = GetTreasureSetFromUserTreasureSetID(id);
                    userTreasureGroup.InitializeFromDB();
                    userTreasureGroup.LinkDataReferences();
                    break;
            }
        }

        /// <summary>
        /// user情報を更新
        /// </summary>
        public void UpdateUserData(long id, DRDataDictionary<string, string> data)
        {
            // プレイヤー以外の情報は取得しない
            if (DRDataUserManager.PlayerID != id)
            {
                return;
            }

            // Only gold_amount and magic_stone_amount are mirrored in memory; any other key is
            // ignored here.
            foreach (var key in data.Keys)
            {
                switch (key)
                {
                    case "gold_amount":
                        // int.Parse throws on a value that is not an integer.
                        Gold = int.Parse(data[key]);
                        break;

                    case "magic_stone_amount":
                        // Updates only the combined count; the free and paid split stays as it
                        // was.
                        MagicStones = int.Parse(data[key]);
                        break;

                    default:
                        break;
                }
            }
        }

        #endregion UpdateByResponses

        #region DeleteByResponses

        /// <summary>
        /// DB情報を削除
        /// </summary>
        /// <param name="tableName">削除対象テーブル名称</param>
        /// <param name="id">削除対象ID</param>
        public void DeleteData(string tableName, long id)
        {
            // The database record is deleted before the in-memory entry.
            if (string.IsNullOrEmpty(tableName))
            {
                return;
            }

            DRDatabaseManager.Instance.DeleteRecord(tableName, id);

            // Only presents and party possessions have in-memory entries removed; other tables
            // change in the database only.
            switch (tableName)
            {
                case "user_presents":
                    DeleteUserPresent(id);
                    break;

                case "user_party_possessions":
                    DeleteUserPartyPossessions(id);
                    break;
            }
        }

        /// <summary>
        /// プレボックス情報を削除
        /// </summary>
        /// <param name="id">プレゼントID</param>
        private void DeleteUserPresent(long id)
        {
            PresentBox.Remove(id);
        }

        /// <summary>
        /// パーティ禁止設定情報を削除
        /// </summary>
        /// <param name="id">パーティ禁止設定ID</param>
        private void DeleteUserPartyPossessions(long id)
        {
            _partyPossessionDict.Remove(id);
        }

        #endregion DeleteByResponses

        #region SpecificReset

        /// <summary>
        /// プレボックスをリセット
        /// </summary>
        public void ResetPresentBox(string[] user_presents, string[] yell_items)
        {
            var table = DRDatabaseManager.Instance;
            // Rewrites user_presents from scratch with both arrays, then rebuilds PresentBox from
            // the table.
            table.ClearTable("user_presents");

            foreach (var present in user_presents)
            {
                table.InsertRecord("user_presents", present);
            }
            // yell_items records go into the same user_presents table as the presents.
            foreach (var yell in yell_items)
            {
                table.InsertRecord("user_presents", yell);
            }

            InitializeFromDBPresentBox();
            // InitializeFromDBPresentBox builds unlinked objects, so each one is linked here.
            foreach (var itemOwned in PresentBox.Values)
            {
                itemOwned.LinkDataReferences();
            }
        }

        /// <summary>
        /// 魔法石の詳細の設定
        /// </summary>
        public void SetMagicStonesDetail(int free, int paid)
        {
            // Sets the free and paid split kept alongside the combined MagicStones count.
            FreeMagicStones = free;
            PaidMagicStones = paid;
        }


        #endregion SpecificReset

        #region TutorialMethods

        /// <summary>
        /// チュートリアル用にDBを読み込みなおす
        /// </summary>
        public void TutorialInitializeFromDB()
        {
            // Reloads only balances, treasures and treasure sets; TutorialLinkDataReferences must
            // follow to link the rebuilt treasure objects.
            InitializeFromDBCurrencyParameters();
            InitializeFromDBTreasures();
            InitializeFromDBTreasureSets();
        }

        /// <summary>
        /// データ間の参照関係解決 チュートリアル用
        /// </summary>
        public void TutorialLinkDataReferences()
        {
            // 宝箱リンク
            foreach (var treasure in TreasureDict.Values)
            {
                // Links only the two treasure dictionaries rebuilt by TutorialInitializeFromDB.
                treasure.LinkDataReferences();
            }
            // 宝箱セットリンク
            foreach (var treasureSet in TreasureSetDict.Values)
            {
                treasureSet.LinkDataReferences();
            }
        }

        #endregion TutorialMethods
    }
}
