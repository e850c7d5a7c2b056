/*
 * Loads one treasure's name, the user's ownership record, and the element and quest of the quest
 * group it belongs to from the local SQLite database. The load runs in the constructor when
 * DRDataManager.PreloadData is set; otherwise it runs on first access through any getter. The lazy
 * path goes through PostInitialize, which reads the database and then resolves the stored quest ID
 * into a DRDataQuest through the quest manager. IsNew combines the collected flag with the economy
 * manager's per-treasure new state.
 */
using System;
using System.Text;
using System.Data;
using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataTreasure : ADRDatabaseInitializedData
    {
        private bool _initialized;
        /// <summary>
        /// Read by InitializeFromDB and turned into _quest only by LinkDataReferences; stays 0 when
        /// no quest row matches.
        /// </summary>
        private long _questID;
        private string _name;
        private bool _collected;
        /// <summary>
        /// Cast from the quest group's trademark column; keeps its default when the treasure has no
        /// linked quest.
        /// </summary>
        private EElement _element;
        private DRDataQuest _quest;
        /// <summary>
        /// Row ID in user_treasures; set only when the user has a row for this treasure, otherwise
        /// it keeps its previous value, 0 on a new object.
        /// </summary>
        private long _userTreasureID;


        public DRDataTreasure (long id) : base (id)
        {
            // With preload only the database read runs here, and _initialized is then true. The
            // getters therefore never link _quest, so LinkDataReferences must be called separately
            // before Quest is set.
            if (DRDataManager.PreloadData)
            {
                InitializeFromDB ();
            }
            else
            {
                _initialized = false;
            }
        }


        public string Name {
            get {
                if (!_initialized) {
                    PostInitialize ();
                }
                return _name;
            }
        }


        public bool Collected {
            get {
                if (!_initialized) {
                    PostInitialize ();
                }
                return _collected;
            }
        }


        public EElement Element {
            get {
                if (!_initialized) {
                    PostInitialize ();
                }
                return _element;
            }
        }


        public DRDataQuest Quest
        {
            get
            {
                if (!_initialized)
                {
                    PostInitialize ();
                }
                return _quest;
            }
        }

        public bool IsNew
        {
            get
            {
                // Short-circuits: an uncollected treasure is never new, and the economy manager is
                // asked only once Collected is true. Reading Collected may itself trigger the lazy
                // load.
                return Collected && DRDataManager.Instance.EconomyManager.GetTreasureIsNew (this);
            }
        }

        public long UserTreasureID
        {
            get
            {
                if (!_initialized)
                {
                    PostInitialize ();
                }
                return _userTreasureID;
            }
        }


        /// <summary>
        /// Order matters: LinkDataReferences does nothing unless InitializeFromDB has already set
        /// _initialized.
        /// </summary>
        protected void PostInitialize ()
        {
            InitializeFromDB ();
            LinkDataReferences ();
        }


        public override void InitializeFromDB ()
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            try
            {
                // The builder is reused between queries, so it is emptied first to keep earlier
                // text out of this statement.
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append ("SELECT name FROM treasures ");
                CommandStatementBuilder.Append ("WHERE treasures.id = ");
                CommandStatementBuilder.Append (this.ID);

                SqliteDataReader reader = databaseManager.ExecuteQuery (CommandStatementBuilder.ToString ());

                if (reader.HasRows)
                {
                    reader.Read ();
                    _name = reader.GetString (0);
                }
                else
                {
                    UnityEngine.Debug.LogWarning (string.Format ("could not load Treasure data from database for id=[{0}]", ID));
                }
                reader.Dispose ();


                // Only the first matching row is read; the amount column becomes the collected
                // flag through DBIntegerToBool. With no user row the treasure counts as
                // uncollected.
                reader = databaseManager.ExecuteQuery ("SELECT id , user_treasures.amount FROM user_treasures WHERE user_treasures.treasure_id = " + this.ID);
                if (reader.HasRows)
                {
                    reader.Read ();
                    _userTreasureID = reader.GetInt64 (0);
                    _collected = DRUtility.Data.DBIntegerToBool (reader.GetInt32 (1));
                }
                else
                {
                    _collected = false;
                }
                reader.Dispose ();


                // Joins the treasure through quest_treasures and quests to its quest group to get
                // the trademark and the quest ID; if several quests match, only the first row is
                // used.
                reader = databaseManager.ExecuteQuery ("SELECT quest_groups.trademark , quests.id " + 
                                                        "FROM treasures , quest_treasures , quests , quest_groups " +
                                                        "WHERE treasures.id = " + this.ID + " " +
                                                        "AND treasures.id = quest_treasures.treasure_id " +
                                                        "AND quest_treasures.quest_id = quests.id " +
                                                        "AND quests.quest_group_id = quest_groups.id");

                if (reader.HasRows)
                {
                    reader.Read ();
                    int index = 0;
                    _element = (EElement)reader.GetInt32 (index);
                    index++;
                    _questID = reader.GetInt64 (index);
                    index++;
                }
                else
                {
                }
                reader.Dispose ();
            }
            catch (Exception)
            {
            }

            // Set even when a query threw, because the catch block swallows the exception; fields
            // read before the failure are kept and the getters do not load again.
            _initialized = true;
        }


        public override void LinkDataReferences ()
        {
            if (!_initialized)
            {
                return;
            }

            _quest = DRDataManager.Instance.QuestManager.GetQuest (_questID);
        }
    }
}
