/*
 * Loads one row of the messages table, picked by the ID given to the constructor, and splits it
 * into three parts: a description, a start-to-end date range and a platform type. The constructor
 * runs the query at once, so each instance is filled as soon as it exists. When no row matches or
 * the query throws, the properties keep their defaults, and Description and DateRange stay null.
 */
namespace DRData
{
    using Mono.Data.Sqlite;

    /// <summary>
    /// DRDataMessage クラスです。
    /// </summary>
    public class DRDataMessage : ADRDatabaseInitializedData
    {
        #region Constructor

        public DRDataMessage(long id) : base(id)
        {
            this.InitializeFromDB();
        }

        #endregion

        #region Properties

        public string Description
        {
            get;
            protected set;
        }

        public DRDataTimeConditionDateRange DateRange
        {
            get;
            protected set;
        }

        public EPlatformType PlatformType
        {
            get;
            protected set;
        }

        #endregion

        #region Public Methods

        public override void InitializeFromDB()
        {
            DRDatabaseManager DatabaseManager = DRDatabaseManager.Instance;

            try
            {
                // The statement builder is shared at class level, so it is emptied before
                // appending; otherwise text left from an earlier query would be prefixed to this
                // one.
                DRDataMessage.CommandStatementBuilder.Length = 0;
                DRDataMessage.CommandStatementBuilder.Append("SELECT description , start_at , end_at , platform_type ");
                DRDataMessage.CommandStatementBuilder.Append("FROM messages WHERE id = ");
                DRDataMessage.CommandStatementBuilder.Append(this.ID);

                SqliteDataReader Reader = DatabaseManager.ExecuteQuery(DRDataMessage.CommandStatementBuilder.ToString());

                if (Reader.HasRows)
                {
                    // Columns are read by a running index that has to follow the SELECT order:
                    // description, start_at, end_at, platform_type.
                    int ColumnIndex = 0;
                    Reader.Read();

                    this.Description = Reader.GetString(ColumnIndex); ++ColumnIndex;

                    System.DateTime StartDateTime = DRUtility.Data.StringToDateTime(Reader.GetString(ColumnIndex)); ++ColumnIndex;
                    System.DateTime EndDateTime = DRUtility.Data.StringToDateTime(Reader.GetString(ColumnIndex)); ++ColumnIndex;

                    string platformTypeString = Reader.GetString(ColumnIndex); ++ColumnIndex;

                    this.DateRange = new DRDataTimeConditionDateRange(StartDateTime, EndDateTime);
                    this.PlatformType = DRUtility.Data.PlatformTypeFromString(platformTypeString);
                }

                Reader.Dispose();
            }
            catch (System.Exception)
            {
            }
        }

        public override void LinkDataReferences()
        {
        }

        #endregion
    }
}
