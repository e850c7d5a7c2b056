/*
 * Represents a treasure group: its name, description, reward set and member treasures, plus a
 * completion status derived from the user's progress. InitializeFromDB reads the group row, the
 * ordered member treasure IDs and the user's reward_obtained flag. LinkDataReferences then
 * resolves those IDs into DRDataTreasure objects through the economy manager, checks whether every
 * member is collected and looks up the reward set. As with single treasures, the getters run both
 * steps lazily when PreloadData is off.
 */
using System.Collections.Generic;
using System;
using System.Text;
using System.Data;
using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataTreasureSet : ADRDatabaseInitializedData
    {
        /// <summary>
        /// Incomplete until every member treasure is collected, then CompleteRewardAvailable. The
        /// status becomes CompleteRewardCollected once the user's group row says the reward was
        /// obtained.
        /// </summary>
        public enum EStatus
        {
            Incomplete                          =0,
            CompleteRewardAvailable             =1,
            CompleteRewardCollected             =2
        }


        private bool _initialized;

        private long _rewardSetID;
        /// <summary>
        /// Member treasure IDs in ascending ID order; cleared at the start of each InitializeFromDB
        /// so a reload does not duplicate entries.
        /// </summary>
        private List<long> _treasureIDList = new List<long>();

        private string _name;
        private string _description;
        private List<DRDataTreasure> _treasureList;
        private DRDataRewardSet _rewardSet;
        private EStatus _status;
        private long _userTreasureGroupID;


        public DRDataTreasureSet (long id) : base (id)
        {
            // Created before the possible eager load, so TreasureList is not null even when
            // LinkDataReferences has not run yet.
            _treasureList = new List<DRDataTreasure>();

            // Preloading only reads the database and sets _initialized. TreasureList, RewardSet
            // and the CompleteRewardAvailable status stay unset until LinkDataReferences is
            // called.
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


        public string Description {
            get {
                if (!_initialized) {
                    PostInitialize ();
                }
                return _description;
            }
        }


        public List<DRDataTreasure> TreasureList {
            get {
                if (!_initialized) {
                    PostInitialize ();
                }
                return _treasureList;
            }
        }


        public DRDataRewardSet RewardSet {
            get {
                if (!_initialized) {
                    PostInitialize ();
                }
                return _rewardSet;
            }
        }


        public EStatus Status {
            get {
                if (!_initialized) {
                    PostInitialize ();
                }
                return _status;
            }
        }

        public bool IsNew
        {
            get
            {
                if (!_initialized)
                {
                    PostInitialize ();
                }

                // Stops at the first new treasure; each member's IsNew may trigger that treasure's
                // own lazy load.
                foreach (DRDataTreasure treasure in TreasureList)
                {
                    if (treasure.IsNew)
                    {
                        return true;
                    }
                }

                return false;
            }
        }


        /// <summary>
        /// Example: a set of four treasures of which three report Collected gives 3.
        /// </summary>
        public int CollectedCount
        {
            get
            {
                if (!_initialized)
                {
                    PostInitialize ();
                }

                int collected = 0;
                foreach (DRDataTreasure treasure in TreasureList)
                {
                    if (treasure.Collected)
                    {
                        collected++;
                    }
                }
                return collected;
            }
        }

        public long UserTreasureGroupID
        {
            get
            {
                if (!_initialized)
                {
                    PostInitialize ();
                }
                return _userTreasureGroupID;
            }
        }


        protected void PostInitialize ()
        {
            InitializeFromDB ();
            LinkDataReferences ();
        }


        public override void InitializeFromDB ()
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            _treasureIDList.Clear ();
            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append ("SELECT name , description , reward_set_id FROM treasure_groups WHERE id = ");
                CommandStatementBuilder.Append (this.ID);

                SqliteDataReader reader = databaseManager.ExecuteQuery (CommandStatementBuilder.ToString ());

                if (reader.HasRows)
                {
                    reader.Read ();
                    int index = 0;
                    _name = reader.GetString (index);
                    index++;
                    _description = reader.GetString (index);
                    index++;
                    _rewardSetID = reader.GetInt64 (index);
                    index++;
                }
                else
                {
                }
                reader.Dispose ();



                reader = databaseManager.ExecuteQuery ("SELECT treasures.id FROM treasures WHERE treasures.treasure_group_id = " + this.ID + " ORDER BY treasures.id");
                if (reader.HasRows)
                {
                    while (reader.Read ())
                    {
                        _treasureIDList.Add (reader.GetInt64 (0));
                    }
                }
                reader.Dispose ();



                // Defaults to Incomplete, and only a user row with reward_obtained true raises it
                // here. LinkDataReferences decides later between Incomplete and
                // CompleteRewardAvailable.
                _status = EStatus.Incomplete;
                reader = databaseManager.ExecuteQuery ("SELECT id, reward_obtained FROM user_treasure_groups WHERE treasure_group_id = " + this.ID);
                if (reader.HasRows)
                {
                    reader.Read ();
                    // Updated only when the user has a group row; otherwise the previous value
                    // stays.
                    _userTreasureGroupID = reader.GetInt64 (0);
                    bool rewardCollected = DRUtility.Data.DBIntegerToBool (reader.GetInt32 (1));
                    if (rewardCollected)
                    {
                        _status = EStatus.CompleteRewardCollected;
                    }
                }
                reader.Dispose ();
            }
            catch (Exception)
            {
            }

            // Set even after a caught exception, so fields read before the failure are kept and
            // the getters do not reload.
            _initialized = true;
        }


        public override void LinkDataReferences ()
        {
            if (!_initialized)
            {
                return;
            }

            DRDataEconomyManager economyManager = DRDataManager.Instance.EconomyManager;

            // Rebuilt from the ID list on each call so that linking again does not append
            // duplicates.
            _treasureList.Clear ();
            // Starts true, so an empty set counts as fully collected and becomes
            // CompleteRewardAvailable unless the reward was already obtained.
            bool allCollected = true;
            for (int i = 0; i < _treasureIDList.Count; i++)
            {
                DRDataTreasure currentTreasure = economyManager.GetTreasure (_treasureIDList [i]);
                if (!currentTreasure.Collected)
                {
                    allCollected = false;
                }
                _treasureList.Add (economyManager.GetTreasure (_treasureIDList [i]));
            }

            // A collected reward is final. Otherwise, for example, 3 of 3 collected gives
            // CompleteRewardAvailable and 2 of 3 gives Incomplete.
            if (this.Status != EStatus.CompleteRewardCollected)
            {
                _status = (allCollected == true) ? EStatus.CompleteRewardAvailable : EStatus.Incomplete;
            }

            _rewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet (_rewardSetID);
        }
    }
}
