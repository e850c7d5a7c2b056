/*
 * Loads every key and value of the settings table into one string dictionary and builds typed
 * parameter groups from it. InitializeFromDB clears the dictionary, reads the table, then
 * constructs each group from the shared dictionary. The groups are built even when the query
 * throws, from whatever keys were read before the failure. QuestParameters parses its quest keys
 * and falls back to defaults set before parsing. It also combines a URL format with the player's
 * invite code and a time condition set to decide whether a ranking link is shown.
 */
namespace DRData
{
    using Mono.Data.Sqlite;

    public class DRDataParameterManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
    {
        private DRDataDictionary<string, string> _tableDictSettings;

        #region Constructor

        public DRDataParameterManager()
        {
            this._tableDictSettings = new DRDataDictionary<string, string>();
        }

        #endregion

        #region Properties

        public QuestParameters QuestParameters
        {
            get;
            private set;
        }

        public BattleParameters BattleParameters
        {
            get;
            private set;
        }

        public BoostParameters BoostParameters
        {
            get;
            private set;
        }

        public CombineParameters CombineParameters
        {
            get;
            private set;
        }

        public UserParameters UserParameters
        {
            get;
            private set;
        }

        public UnitParameters UnitParameters
        {
            get;
            private set;
        }

        public GachaParameters GachaParameters
        {
            get;
            private set;
        }

        public SNSParameters SNSParameters
        {
            get;
            private set;
        }

        public EconomyParameters EconomyParameters
        {
            get;
            private set;
        }

        public ServerInfos ServerInfos
        {
            get;
            private set;
        }

        public RevisionParameters RevisionParameters
        {
            get;
            private set;
        }

        public YellParameters YellParameters
        {
            get;
            private set;
        }

        public SupportUnitParameters SupportUnitParameters
        {
            get;
            private set;
        }

        public LayoutParameters LayoutParameters
        {
            get;
            private set;
        }
        #endregion

        #region IDRDatabaseInitializedManager Members

        public void InitializeFromNonThreadSafe()
        { 
        }

        public void InitializeFromDB()
        {
            // Cleared before reading, so a repeat call does not meet keys from the previous load.
            this._tableDictSettings.Clear();

            DRDatabaseManager DatabaseManager = DRDatabaseManager.Instance;

            try
            {
                SqliteDataReader reader = DatabaseManager.ExecuteQuery("SELECT * FROM settings");

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Columns are read by name, so the column order of the table does not
                        // matter. Values are kept as text, and each parameter class parses its
                        // own.
                        string key = reader["key"].ToString();
                        string value = reader["value"].ToString();
                        this._tableDictSettings.Add(key, value);
                    }
                }
                reader.Dispose();
            }
            catch (System.Exception)
            {
            }

            this.QuestParameters = new QuestParameters(this._tableDictSettings);
            this.BattleParameters = new BattleParameters(this._tableDictSettings);
            this.BoostParameters = new BoostParameters(this._tableDictSettings);
            this.CombineParameters = new CombineParameters(this._tableDictSettings);
            this.UserParameters = new UserParameters(this._tableDictSettings);
            this.UnitParameters = new UnitParameters(this._tableDictSettings);
            this.GachaParameters = new GachaParameters(this._tableDictSettings);
            this.SNSParameters = new SNSParameters(this._tableDictSettings);
            this.EconomyParameters = new EconomyParameters(this._tableDictSettings);
            this.ServerInfos = new ServerInfos(this._tableDictSettings);
            this.RevisionParameters = new RevisionParameters(this._tableDictSettings);
            this.YellParameters = new YellParameters(this._tableDictSettings);
            this.SupportUnitParameters = new SupportUnitParameters(this._tableDictSettings);
            this.LayoutParameters = new LayoutParameters(this._tableDictSettings);
        }

        public void LinkDataReferences()
        {
        }

        public void PostInitialization()
        {
        }

        #endregion
    }

    public class QuestParameters : ParameterCommonFunction
    {
        /// <summary>
        /// Template in which each "{0}" is replaced with the player's invite code by
        /// TimeAttackRankingUrl.
        /// </summary>
        public string _timeAttackRankingUrlFormat;
        public long _timeAttackRankingUrlTimeConditionSetID;

        #region Consractor
        public QuestParameters(DRDataDictionary<string, string> SettingsDict)
        {
            // Defaults are set before parsing because a failed parse leaves the try block, so
            // every setting read after it keeps its default. QuestHightLightWords has no default
            // here and stays null in that case.
            this.NotifyGuerrillaQuestGroupID = 0;
            this.DoSortieConditionCheck = false;
            _timeAttackRankingUrlTimeConditionSetID = 0;
            _timeAttackRankingUrlFormat = string.Empty;
            this.RankLimitToShowUserGrade = 0;

            try
            {
                this.NotifyGuerrillaQuestGroupID = long.Parse(SettingsDict.DRGetValue("notify_guerrilla_quest_group_id", true));
                // bool.Parse accepts true or false in any letter case. Any other text throws and
                // ends the remaining parsing.
                this.DoSortieConditionCheck = bool.Parse(SettingsDict.DRGetValue("check_client_quest_sortie_condition", true));
                _timeAttackRankingUrlFormat = SettingsDict.DRGetValue("time_attack_url_format", true);

                long parsedNumber = 0;

                // TryParse keeps this ID at 0 on bad text without leaving the try block, unlike
                // the Parse calls around it.
                if(long.TryParse(SettingsDict.DRGetValue("time_attack_url_time_condition_set_id", true), out parsedNumber))
                {
                    _timeAttackRankingUrlTimeConditionSetID = parsedNumber;
                }

                this.RankLimitToShowUserGrade = int.Parse(SettingsDict.DRGetValue("rank_limit_to_show_user_grade", true));

                string highlightWords = SettingsDict.DRGetValue("quest_highlight_words", true);
                if (highlightWords != null)
                {
                    // Splits on commas without trimming: "a, b" gives "a" and " b", and an empty
                    // string gives one empty entry.
                    string[] results = highlightWords.Split(',');
                    this.QuestHightLightWords = new System.Collections.Generic.List<string>(results);
                }
                else
                {
                    // A missing key gives an empty list and a logged warning instead of null.
                    this.QuestHightLightWords = new System.Collections.Generic.List<string>();
                    DRDataDebug.LogWarning("[QuestParameters] quest_highlight_words data error");
                }
            }
            catch (System.Exception)
            {
            }
        }
        #endregion

        #region Properties
        public long NotifyGuerrillaQuestGroupID
        {
            get;
            private set;
        }
        public bool DoSortieConditionCheck
        {
            get;
            private set;
        }
        public string TimeAttackRankingUrl
        {
            get
            {
                string inviteCode = DRDataManager.Instance.UserManager.Player.InviteCode;
                // Uses string.Replace rather than string.Format, so other braces are left as they
                // are. A format "rank?c={0}" with code "AB12" gives "rank?c=AB12".
                return _timeAttackRankingUrlFormat.Replace("{0}", inviteCode);
            }
        }
        public bool IsEnableTimeAttackRankingURL()
        {
            // An empty or missing format turns the link off regardless of time conditions.
            if (string.IsNullOrEmpty(_timeAttackRankingUrlFormat))
                return false;

            DRDataTimeConditionGroupSet GroupSet = DRDataManager.Instance.MiscManager.GetTimeConditionGroupSet(_timeAttackRankingUrlTimeConditionSetID);
            // When the group-set lookup yields null, the link is on whenever a format exists.
            // Otherwise it is on only while the set's condition holds at server time.
            return (GroupSet == null || GroupSet.IsConditionMet(DRServerTime.Time));
        }
        public int RankLimitToShowUserGrade
        {
            get;
            private set;
        }
        
        public System.Collections.Generic.List<string> QuestHightLightWords
        {
            get;
            private set;
        }

        #endregion
    }


}
