/*
 * Holds in-memory caches of miscellaneous master and user data and answers queries about which
 * records are active now. Loading runs in phases. PreInitializeFromDB reads only tips and the
 * tutorial, and InitializeFromDB clears and reloads every cache. LinkDataReferences then lets each
 * loaded record resolve its references, so it has to come after loading. The time-based queries
 * compare records with DRServerTime.Time, and some also filter by the running device's platform.
 * ReplaceRecord writes one row to the database and then refreshes the cached object for the
 * user_invites and user_options tables.
 */
namespace DRData
{
    using System.Collections.Generic;
    using UnityEngine;
    using Mono.Data.Sqlite;

    public class DRDataMiscManager :
        IDRDatabaseInitialized,
        IDRDatabaseInitializedManager,
        IDRDatabasePreInitialized
    {
        #region Constructor

        public DRDataMiscManager()
        {
            // The grid is indexed [row, column], that is [y, x]. Every cell is null until
            // InitializeBattleField fills it.
            this.BattleFields = new DRDataBattleField[DRConstant.FieldHeight, DRConstant.FieldWidth];
        }

        #endregion

        #region Member Variables

        private DRDataDictionary<long, DRDataTip> _tipDict = new DRDataDictionary<long, DRDataTip>();
        private DRDataDictionary<long, DRDataKumaTip> _kumaTipsDict = new DRDataDictionary<long, DRDataKumaTip>();
        private DRDataDictionary<long, DRDataEvent> _eventDict = new DRDataDictionary<long, DRDataEvent>();
        private DRDataDictionary<long, DRDataEventTopics> _eventTopicsDict = new DRDataDictionary<long, DRDataEventTopics>();
        private DRDataDictionary<long, DRDataHomeEvent> _homeEventDict = new DRDataDictionary<long, DRDataHomeEvent>();
        private DRDataDictionary<long, DRDataRecommendQuest> _recommendQuestDict = new DRDataDictionary<long, DRDataRecommendQuest>();
        private DRDataDictionary<long, DRDataCompositionEvent> _compositionEventDict = new DRDataDictionary<long, DRDataCompositionEvent>();
        private DRDataDictionary<long, DRDataTimeConditionGroup> _timeConditionGroupDict = new DRDataDictionary<long, DRDataTimeConditionGroup>();
        private DRDataDictionary<long, DRDataTimeConditionGroupSet> _timeConditionGroupSetDict = new DRDataDictionary<long, DRDataTimeConditionGroupSet>();
        private DRDataDictionary<long, DRDataOption> _optionDict = new DRDataDictionary<long, DRDataOption>();
        private DRDataDictionary<long, DRDataOptionSetting> _optionSettingDict = new DRDataDictionary<long, DRDataOptionSetting>();
        /// <summary>
        /// Holds the option settings whose UserID is the player's, keyed by option type. They are
        /// the same objects that are stored in _optionSettingDict.
        /// </summary>
        private DRDataDictionary<EOptionSettingType, DRDataOptionSetting> _playerOptionSettingDict = new DRDataDictionary<EOptionSettingType, DRDataOptionSetting>();
        private DRDataDictionary<long, DRDataUserInvites> _userInvitesDict = new DRDataDictionary<long, DRDataUserInvites>();
        private DRDataDictionary<long, DRDataInvites> _invitesDict = new DRDataDictionary<long, DRDataInvites>();

        #endregion

        #region Properties

        public DRDataBattleField[,] BattleFields;

        public DRDataDictionary<long, DRDataTip> TipDict
        {
            get { return _tipDict; }
        }

        public DRDataDictionary<long, DRDataKumaTip> KumaTipsDict
        {
            get { return _kumaTipsDict; }
        }

        public DRDataDictionary<EOptionSettingType, DRDataOptionSetting> PlayerOptionSettingDict
        {
            get { return _playerOptionSettingDict; }
        }

        /// <summary>
        /// Null until InitializeFromDBTutorial runs, so every method that calls into Tutorial needs
        /// PreInitializeFromDB, InitializeFromDB or TutorialInitializeFromDB to have run first.
        /// </summary>
        public DRDataTutorial Tutorial
        {
            get;
            private set;
        }

        public DRDataDictionary<long, DRDataUserInvites> UserInvitesDict
        {
            get { return _userInvitesDict; }
        }

        /// <summary>
        /// Only the first entry of GetActiveInvite is used. That list is in dictionary enumeration
        /// order, so with several active invites the one counted is not chosen by any priority. The
        /// count comes from the first user invite whose Invites.ID equals that invite's ID. The
        /// result is 0 when no invite is active or none matches.
        /// </summary>
        public int GetNowInviteCount()
        {
            List<DRDataInvites> activeInvites = this.GetActiveInvite();

            if (activeInvites != null && 0 < activeInvites.Count)
            {
                foreach (DRDataUserInvites userInviteData in this.UserInvitesDict.Values)
                {
                    if (activeInvites[0].ID == userInviteData.Invites.ID)
                    {
                        return userInviteData.InviteCount;
                    }
                }
            }
            return 0;
        }


        /// <summary>
        /// Uses the platform of the running device. On any runtime other than Android or iPhone
        /// that is All, which lets Android-only and iOS-only events through as well.
        /// </summary>
        public List<DRDataEvent> GetActiveEvents()
        {
            return GetActiveEvents(DetectPlatformType());
        }

        private List<DRDataEvent> GetActiveEvents(EPlatformType platformType)
        {
            List<DRDataEvent> activeEvents = new List<DRDataEvent>();
            System.DateTime currentDateTime = DRServerTime.Time;

            foreach(DRDataEvent item in this._eventDict.Values)
            {

                // item.PlatformType is the parent. An Android event passes on an Android device or
                // where the device type is All, but not on iOS.
                bool isConditionMeet = DoesPlatformTypeContainPlatformType(item.PlatformType, platformType);

                if (isConditionMeet)
                {
                    if (item.IsAvailable(currentDateTime))
                    {
                        activeEvents.Add(item);
                    }
                }
                
            }

            // Subtracting element1 from element2 sorts by descending priority, so priorities 3 and
            // 10 come out as 10, 3. List.Sort is not stable, so events of equal priority have no
            // fixed order.
            activeEvents.Sort((DRDataEvent element1, DRDataEvent element2) => {
                return element2.Priority - element1.Priority;
            });

            return activeEvents;
        } 

        public List<DRDataHomeEvent> GetActiveHomeEvents()
        {
            return GetActiveHomeEvents(DetectPlatformType());
        }

        /// <summary>
        /// Applies the same platform filter and descending-priority sort as GetActiveEvents, but to
        /// the home events.
        /// </summary>
        private List<DRDataHomeEvent> GetActiveHomeEvents(EPlatformType platformType)
        {
            List<DRDataHomeEvent> activeHomeEvents = new List<DRDataHomeEvent>();
            System.DateTime currentDateTime = DRServerTime.Time;

            foreach (DRDataHomeEvent item in this._homeEventDict.Values)
            {

                bool isConditionMeet = DoesPlatformTypeContainPlatformType(item.PlatformType, platformType);

                if (isConditionMeet)
                {
                    if (item.IsAvailable(currentDateTime))
                    {
                        activeHomeEvents.Add(item);
                    }
                }

            }

            activeHomeEvents.Sort((DRDataHomeEvent element1, DRDataHomeEvent element2) => {
                return element2.Priority - element1.Priority;
            });

            return activeHomeEvents;
        }

        public DRDataRecommendQuest GetActiveRecommendQuest()
        {
            List<DRDataRecommendQuest> activeRecommendQuestList = new List<DRDataRecommendQuest>();
            System.DateTime currentDateTime = DRServerTime.Time;

            foreach (DRDataRecommendQuest item in this._recommendQuestDict.Values)
            {
                // 配信期間中
                if (item.IsAvailable(currentDateTime))
                {
                    activeRecommendQuestList.Add(item);
                }
            }

            // 優先度順に並び替え
            activeRecommendQuestList.Sort((DRDataRecommendQuest q1, DRDataRecommendQuest q2) =>
                {
                    return q2.Priority - q1.Priority;
                });

            // Returns only the top-priority quest that is available at server time, or null when
            // none is. No platform filter applies here.
            return (activeRecommendQuestList.Count > 0) ? activeRecommendQuestList[0] : null;
        }

        /// <summary>
        /// Unlike the event queries, this applies no platform filter and no sort. Items come in
        /// dictionary enumeration order.
        /// </summary>
        public List<DRDataEventTopics> GetActiveEventTopics()
        {
            List<DRDataEventTopics> activeEventList = new List<DRDataEventTopics>();
            System.DateTime currentDateTime = DRServerTime.Time;

            foreach (DRDataEventTopics item in this._eventTopicsDict.Values)
            {

                if (item.IsAvailable(currentDateTime))
                {
                    activeEventList.Add(item);
                }
               
            }

            return activeEventList;
        }

        public List<DRDataEventTopics> GetAllEventTopics()
        {
            // Returns a new list, so callers may change it without touching the cache, though the
            // topic objects themselves are shared.
            return new List<DRDataEventTopics>(this._eventTopicsDict.Values);
        }

        /// <summary>
        /// Evaluated on every access. Returns the first composition event, in enumeration order,
        /// whose date range contains the server time, or null if none does.
        /// </summary>
        public DRDataCompositionEvent ActiveCompositionEvent
        {
            get
           {
               System.DateTime currentDateTime = DRServerTime.Time;
               foreach (DRDataCompositionEvent item in this._compositionEventDict.Values)
               {
                   if (item.DateRange.IsConditionMet(currentDateTime)) return item;
               }
               return null;
           }
        }

        public List<DRDataInvites> GetActiveInvite()
        {
            return GetActiveInvite(DetectPlatformType());
        }

        /// <summary>
        /// Filters only by availability at server time, and the result keeps the dictionary's
        /// order.
        /// </summary>
        private List<DRDataInvites> GetActiveInvite(EPlatformType platformType)
        {
            List<DRDataInvites> activeInvites = new List<DRDataInvites>();
            System.DateTime currentDateTime = DRServerTime.Time;

            foreach (DRDataInvites item in this._invitesDict.Values)
            {
                if (item.IsAvailable(currentDateTime))
                {
                    activeInvites.Add(item);
                }
            }

            return activeInvites;
        }

        public DRDataTimeConditionGroup GetTimeConditionGroup(long id)
        {
            return this._timeConditionGroupDict.DRGetValue(id, true);
        }

        public DRDataTimeConditionGroupSet GetTimeConditionGroupSet(long id)
        {
            return this._timeConditionGroupSetDict.DRGetValue(id, true);
        }

        public void SetTutorialProgress(ETutorialProgress progress)
        {
            this.Tutorial.WritePlayerPrefsTutorialProgress(progress);
        }

        public void SetFinishedTutorialProgress()
        {
            this.Tutorial.SetFinishedTutorialProgress();
        }

        #endregion

        #region IDRDatabasePreInitialized Members

        /// <summary>
        /// Loads only what is needed before full initialization. InitializeFromDB reads tips and
        /// the tutorial again later and replaces the Tutorial object.
        /// </summary>
        public void PreInitializeFromDB()
        {
            this.InitializeFromDBTips();

            // 新規ユーザーの判定を確実に行うためにデフォルトのチュートリアル情報を読み込む必要がある
            this.InitializeFromDBTutorial();
        }

        public void PreInitializeFromNonThreadSafe()
        {
            this.Tutorial.InitializeFromNonThreadSafe();
        }

        /// <summary>
        /// Pairs with PreInitializeFromDB and links only the records that method loaded.
        /// </summary>
        public void PreLinkDataReferences()
        {
            foreach (DRDataTip item in this.TipDict.Values)
            {
                item.LinkDataReferences();
            }

            this.Tutorial.LinkDataReferences();
        }

        public void PrePostInitialization()
        {
        }

        #endregion

        #region Public Invites Methods

        public DRDataInvites GetInvites(long id)
        {
            return this._invitesDict.DRGetValue(id, true);
        }

        /// <summary>
        /// Entries added by ReplaceUserInvites are keyed by InviteID, so for those entries the id
        /// passed here must be that key rather than the record ID.
        /// </summary>
        public DRDataUserInvites GetUserInvites(long id)
        {
            return this.UserInvitesDict.DRGetValue(id, true);
        }

        #endregion

        #region IDRDatabaseInitializedManager Members

        public void InitializeFromDB()
        {
            this.InitializeFromDBEvents();
            this.InitializeFromDBTopEvents();
            this.InitializeFromDBRecommendQuests();
            this.InitializeFromDBEventTopics();
            this.InitializeFromDBCompositionEvents();
            this.InitializeFromDBTips();
            this.InitializeFromDBTimeConditionGroups();
            this.InitializeFromDBTimeConditionGroupSets();
            this.InitializeBattleField();
            this.InitializeFromDBOptions();
            // This step splits out the player's settings by comparing each one with
            // DRDataUserManager.PlayerID, so that ID must already be set when it runs.
            this.InitializeFromDBOptionSettings();
            this.InitializeFromDBTutorial();
            this.InitializeFromDBInvites();
            this.InitializeFromDBUserInvites();
            // Must come after InitializeFromDBTutorial, which replaces Tutorial with a freshly
            // loaded object; this call then initializes that object.
            this.Tutorial.InitializeFromDB();
            this.InitializeFromDBKumaTips();
        }

        public void InitializeFromNonThreadSafe()
        {
            this.Tutorial.InitializeFromNonThreadSafe();
        }

        /// <summary>
        /// Must run after InitializeFromDB, so that every record exists before references between
        /// records are resolved.
        /// </summary>
        public void LinkDataReferences()
        {
            foreach (DRDataEvent item in this._eventDict.Values)
            {
                item.LinkDataReferences();
            }

            foreach (DRDataHomeEvent item in this._homeEventDict.Values)
            {
                item.LinkDataReferences();
            }

            foreach (DRDataRecommendQuest item in this._recommendQuestDict.Values)
            {
                item.LinkDataReferences();
            }

            foreach (DRDataEventTopics item in this._eventTopicsDict.Values)
            {
                item.LinkDataReferences();
            }

            foreach (DRDataCompositionEvent item in this._compositionEventDict.Values)
            {
                item.LinkDataReferences();
            }

            foreach (DRDataTip item in this.TipDict.Values)
            {
                item.LinkDataReferences();
            }

            foreach (DRDataTimeConditionGroup item in this._timeConditionGroupDict.Values)
            {
                item.LinkDataReferences();
            }

            foreach (DRDataTimeConditionGroupSet item in this._timeConditionGroupSetDict.Values)
            {
                item.LinkDataReferences();
            }

            foreach (DRDataOption item in this._optionDict.Values)
            {
                item.LinkDataReferences();
            }

            // Only the player's option settings are visited here, not the whole of
            // _optionSettingDict.
            foreach (DRDataOptionSetting item in this.PlayerOptionSettingDict.Values)
            {
                item.LinkDataReferences();
            }

            foreach (DRDataInvites item in this._invitesDict.Values)
            {
                item.LinkDataReferences();
            }

            foreach (DRDataUserInvites item in this.UserInvitesDict.Values)
            {
                item.LinkDataReferences();
            }

            this.Tutorial.LinkDataReferences();
        }

        public void PostInitialization()
        {
        }

        #endregion

        #region Private Initialize Methods

        /// <summary>
        /// Each loader clears its dictionary and refills the same instance through LoadFromDB, so a
        /// reload replaces the entries instead of adding to them.
        /// </summary>
        private void InitializeFromDBEvents()
        {
            this._eventDict.Clear();
            DRDataEvent.LoadFromDB(ref this._eventDict);
        }

        private void InitializeFromDBTopEvents()
        {
            this._homeEventDict.Clear();
            DRDataHomeEvent.LoadFromDB(ref this._homeEventDict);
        }

        private void InitializeFromDBRecommendQuests()
        {
            this._recommendQuestDict.Clear();
            DRDataRecommendQuest.LoadFromDB(ref this._recommendQuestDict);
        }

        private void InitializeFromDBEventTopics()
        {
            this._eventTopicsDict.Clear();
            DRDataEventTopics.LoadFromDB(ref this._eventTopicsDict);
        }

        private void InitializeFromDBCompositionEvents()
        {
            this._compositionEventDict.Clear();
            DRDataCompositionEvent.LoadFromDB(ref this._compositionEventDict);
        }

        private void InitializeFromDBTips()
        {
            this._tipDict.Clear();
            DRDataTip.LoadFromDB(ref this._tipDict);
        }

        private void InitializeFromDBKumaTips()
        {
            this._kumaTipsDict.Clear();
            DRDataKumaTip.LoadFromDB(ref this._kumaTipsDict);
        }

        private void InitializeBattleField()
        {
            // Cell [y, x] sits at (-5.5 + x, 0, 9.5 - y). Columns step +1 along X and rows step -1
            // along Z, so cell [2, 3] is at (-2.5, 0, 7.5).
            Vector3 initPos = new Vector3(-5.5f, 0.0f, 9.5f);
            //長さ最大２０の配列を生成
            for (int y = 0; y < DRConstant.FieldHeight; y++)
            {
                for (int x = 0; x < DRConstant.FieldWidth; x++)
                {
                    Vector3 battlePosition = new Vector3(initPos.x + x * 1.0f, 0.0f, initPos.z - y * 1.0f);
                    this.BattleFields[y, x] = new DRDataBattleField(y, x, battlePosition);
                }
            }
        }

        private void InitializeFromDBTimeConditionGroups()
        {
            this._timeConditionGroupDict.Clear();
            DRDataTimeConditionGroup.LoadFromDB(ref this._timeConditionGroupDict);
        }

        private void InitializeFromDBTimeConditionGroupSets()
        {
            this._timeConditionGroupSetDict.Clear();
            DRDataTimeConditionGroupSet.LoadFromDB(ref this._timeConditionGroupSetDict);
        }

        private void InitializeFromDBOptions()
        {
            this._optionDict.Clear();
            DRDataOption.LoadFromDB(ref this._optionDict);
        }

        private void InitializeFromDBOptionSettings()
        {
            this._optionSettingDict.Clear();
            DRDataOptionSetting.LoadFromDB(ref this._optionSettingDict);

            // A new dictionary replaces the old one instead of clearing it, so a reference to
            // PlayerOptionSettingDict taken before a reload still holds the old entries.
            this._playerOptionSettingDict = new DRDataDictionary<EOptionSettingType, DRDataOptionSetting>();

            foreach (DRDataOptionSetting item in this._optionSettingDict.Values)
            {
                if (item.UserID == DRDataUserManager.PlayerID)
                {
                    // Entries are assigned by indexer, so if the player has two settings of the
                    // same option type, the one enumerated last wins. Any option_id outside the
                    // known set maps to UnKnown and shares that key.
                    this._playerOptionSettingDict[item.OptionType] = item;
                }
            }
        }

        private void InitializeFromDBTutorial()
        {
            // Replaces the Tutorial object on every call, so state set on the previous object is
            // not carried over.
            this.Tutorial = DRDataTutorial.LoadFromDB();
        }

        private void InitializeFromDBInvites()
        {
            this._invitesDict.Clear();
            DRDataInvites.LoadFromDB(ref this._invitesDict);
        }

        private void InitializeFromDBUserInvites()
        {
            this._userInvitesDict.Clear();
            DRDataUserInvites.LoadFromDB(ref this._userInvitesDict);
        }

        #endregion

        #region Public Replace Methods

        /// <summary>
        /// An empty table name, empty data or a failed database write leaves the caches untouched.
        /// After a successful write, the record ID is taken from the CSV data. Only user_invites
        /// and user_options have their cached objects refreshed; rows of other tables change only
        /// in the database.
        /// </summary>
        public void ReplaceRecord(string tableName, string data)
        {
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(data))
            {
                return;
            }

            bool isSuccess = DRDatabaseManager.Instance.ReplaceRecord(tableName, data);

            if (!isSuccess)
            {
                return;
            }

            long recordID = DRUtility.Data.GetIDFromCsv(data);

            switch (tableName)
            {
                case "user_invites":
                    ReplaceUserInvites(recordID);
                    break;
                case "user_options":
                    ReplaceOptionSetting(recordID);
                    break;
                default:
                    break;
            }
        }

        # endregion

        #region Private Replace Methods

        /// <summary>
        /// Searches by record ID with a linear scan because new entries are keyed by InviteID, not
        /// by record ID. A cached record is reloaded and relinked in place. Otherwise a new one is
        /// built from the ID, linked, and added under its InviteID.
        /// </summary>
        private void ReplaceUserInvites(long id)
        {
            DRDataUserInvites userInvites = null;

            foreach (DRDataUserInvites item in this.UserInvitesDict.Values)
            {
                if (item.ID == id)
                {
                    userInvites = item;
                }
            }

            if (userInvites != null)
            {
                userInvites.InitializeFromDB();
                userInvites.LinkDataReferences();
            }
            else
            {
                userInvites = new DRDataUserInvites(id);
                userInvites.LinkDataReferences();
                this.UserInvitesDict.Add(userInvites.InviteID, userInvites);
            }
        }

        /// <summary>
        /// A known setting is reloaded in place, and because PlayerOptionSettingDict holds the same
        /// object, the player's view sees the new value without re-indexing. A new setting is read
        /// from the database by its constructor and added to the cache. It is also added to the
        /// player's dictionary when it belongs to the player.
        /// </summary>
        private void ReplaceOptionSetting(long id)
        {
            // DRGetValue returns null for a missing key, where the indexer would throw.
            DRDataOptionSetting record = this._optionSettingDict.DRGetValue(id, false);

            if (record != null)
            {
                this._optionSettingDict[id].InitializeFromDB();
                this._optionSettingDict[id].LinkDataReferences();
            }
            else
            {
                record = new DRDataOptionSetting(id);
                record.LinkDataReferences();
                this._optionSettingDict.Add(id, record);

                if (record.UserID == DRDataUserManager.PlayerID)
                {
                    this.PlayerOptionSettingDict.Add(record.OptionType, record);
                }
            }
        }

        #endregion

        #region Tutorial Public Method

        /// <summary>
        /// Replaces Tutorial with a newly loaded object. The two methods below act on whichever
        /// object this call last set.
        /// </summary>
        public void TutorialInitializeFromDB()
        {
            this.InitializeFromDBTutorial();
        }

        public void TutorialInitializeFromNonThreadSafe()
        {
            this.Tutorial.InitializeFromNonThreadSafe();
        }

        public void TutorialLinkDataReferences()
        {
            this.Tutorial.LinkDataReferences();
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Android and iPhone players map to their own type, and every other runtime maps to All.
        /// </summary>
        private EPlatformType DetectPlatformType()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return EPlatformType.Android;
                case RuntimePlatform.IPhonePlayer:
                    return EPlatformType.iOS;
                default:
                    return EPlatformType.All;

            }
        }

        /// <summary>
        /// Returns true when a record for platformParent should show on a device of type
        /// platformChild. Android and iOS records match their own type and All, All records match
        /// all three types, and any other parent value gives false.
        /// </summary>
        private bool DoesPlatformTypeContainPlatformType(EPlatformType platformParent, EPlatformType platformChild)
        {
            bool isContain = false;

            switch (platformParent)
            {
                case EPlatformType.Android:
                    isContain = (platformChild == EPlatformType.All ||
                                platformChild == EPlatformType.Android);
                    break;
                case EPlatformType.iOS:
                    isContain = (platformChild == EPlatformType.All ||
                                platformChild == EPlatformType.iOS);
                    break;
                case EPlatformType.All:
                    isContain = (platformChild == EPlatformType.All ||
                                platformChild == EPlatformType.Android ||
                                platformChild == EPlatformType.iOS);
                    break;
            }

            return isContain;
        }

        #endregion
    }
}
