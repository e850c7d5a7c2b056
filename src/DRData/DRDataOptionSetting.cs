/*
 * Represents one row of user_options: a stored value, the owning user ID and the option it applies
 * to. Each instance queries its own row in the constructor. LoadFromDB therefore reads all IDs
 * first and then runs one further query per ID through the constructor. A missing row or a failed
 * query leaves Value, UserID and the option ID at 0, and OptionType then reports UnKnown.
 */
namespace DRData
{
    using Mono.Data.Sqlite;

    /// <summary>
    /// DRDataOptionSetting クラスです。
    /// </summary>
    public class DRDataOptionSetting : ADRDatabaseInitializedData
    {
        #region Constructor

        public DRDataOptionSetting(long id) : base(id)
        {
            this.InitializeFromDB();
        }

        #endregion

        #region Member Variables

        private long _optionID;

        #endregion

        #region Properties

        /// <summary>
        /// Maps the stored option_id to the enum. Values 1 to 5 give the five named types, for
        /// example option_id 3 gives YellPushNotification, and any other value gives UnKnown.
        /// </summary>
        public EOptionSettingType OptionType
        {
            get
            {
                switch (this._optionID)
                {
                    case 1:
                        return EOptionSettingType.PushNotification;
                    case 2:
                        return EOptionSettingType.GachaWinnerUserName;
                    case 3:
                        return EOptionSettingType.YellPushNotification;
                    case 4:
                        return EOptionSettingType.StaminaPushNotification;
                    case 5:
                        return EOptionSettingType.TrustyEffect;
                    default:
                        return EOptionSettingType.UnKnown;
                }
            }
        }

        public int Value
        {
            get;
            protected set;
        }

        public long UserID
        {
            get;
            protected set;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// ReplaceOptionSetting also calls this to refresh an existing object. The properties
        /// change only when the row is found.
        /// </summary>
        public override void InitializeFromDB()
        {
            DRDatabaseManager DatabaseManager = DRDatabaseManager.Instance;

            try
            {
                // The builder is shared at class level, so it is emptied first to keep earlier
                // statement text out of this query.
                DRDataOptionSetting.CommandStatementBuilder.Length = 0;
                DRDataOptionSetting.CommandStatementBuilder.Append("SELECT value, user_id, option_id ");
                DRDataOptionSetting.CommandStatementBuilder.Append("FROM user_options ");
                DRDataOptionSetting.CommandStatementBuilder.Append("WHERE id = ");
                DRDataOptionSetting.CommandStatementBuilder.Append(this.ID);

                using (SqliteDataReader Reader = DatabaseManager.ExecuteQuery(DRDataOptionSetting.CommandStatementBuilder.ToString()))
                {
                    if (Reader.HasRows)
                    {
                        Reader.Read();

                        // Ordinals 0 to 2 match the SELECT order: value, user_id, option_id.
                        this.Value = Reader.GetInt32(0);
                        this.UserID = Reader.GetInt64(1);
                        this._optionID = Reader.GetInt64(2);
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        public override void LinkDataReferences()
        {
        }

        #endregion

        #region Public Static Methods

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataOptionSetting> optionSettingDict)
        {
            DRDatabaseManager DatabaseManager = DRDatabaseManager.Instance;

            try
            {
                using (SqliteDataReader Reader = DatabaseManager.ExecuteQuery("SELECT id FROM user_options "))
                {
                    if (Reader.HasRows)
                    {
                        while (Reader.Read())
                        {
                            // The constructor runs its own query for this ID while this reader is
                            // still open.
                            DRDataOptionSetting Data = new DRDataOptionSetting(Reader.GetInt64(0));

                            optionSettingDict.Add(Data.ID, Data);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        #endregion

    }
}
