/*
 * Represents an entry of the options table as an ID and a name. Records are created only by
 * LoadFromDB, which reads every row in one query and adds each to the given dictionary. The
 * instance methods do nothing, so a record never reloads itself. If reading throws, rows added
 * before the failure stay in the dictionary.
 */
namespace DRData
{
    using Mono.Data.Sqlite;

    /// <summary>
    /// DRDataOption クラスです。
    /// </summary>
    public class DRDataOption : ADRDatabaseInitializedData
    {
        #region Constructor

        public DRDataOption(long id, string name) : base(id)
        {
            this.Name = name;
        }

        #endregion

        #region Properties

        public string Name
        {
            get;
            protected set;
        }
        #endregion

        #region Public Methods

        public override void InitializeFromDB()
        {
        }

        public override void LinkDataReferences()
        {
        }

        #endregion

        #region Public Static Methods

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataOption> optionDict)
        {
            DRDatabaseManager DatabaseManager = DRDatabaseManager.Instance;

            try
            {
                using (SqliteDataReader reader = DatabaseManager.ExecuteQuery("SELECT id, name FROM options"))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {

                            // Column indices follow the SELECT order: id, then name.
                            int columnIndex = 0;

                            long id = reader.GetInt64(columnIndex); ++columnIndex;
                            string name = reader.GetString(columnIndex); ++columnIndex;

                            DRDataOption data = new DRDataOption(id, name);
                            optionDict.Add(data.ID, data);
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
