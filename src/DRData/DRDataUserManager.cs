/*
 * Keeps the in-memory view of the local player, all known players, friends, friend requests and
 * assist users, loads it from the local SQLite tables, and patches it when single records are
 * replaced, updated or deleted. Loading has three steps: InitializeFromDB fills the collections
 * with raw objects, LinkDataReferences links them and derives Player, OtherPlayerDict, assists and
 * yell flags, and PostInitialization trims the checked-friend list, which
 * InitializeFromNonThreadSafe reads from player prefs. The static PlayerID is concatenated into
 * most SQL filters here, so it has to be set before anything loads. Most record methods write to
 * the database first and change memory only after that write succeeds.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// Static members (PlayerID, MyUserGroup, the yell IDs and UserRole) are shared by every
    /// instance and can be set before one exists, as SetPlayerID does. The instance methods read
    /// them without checking.
    /// </summary>
    public class DRDataUserManager :
        IDRDatabaseInitialized,
        IDRDatabaseInitializedManager
    {
        /// <summary>The player's user row and the option settings.</summary>
        public const string TableName = "users";
        public const string OptionTableName = "user_options";

        // ====================================================================================================
        // 変数.

        private static Dictionary<string, int> _priorityTableA = null;
        private static Dictionary<string, int> _priorityTableB = null;
        private static Dictionary<string, int> _priorityTableC = null;

        // 確認済フレンドIDリスト.
        // フレンドリストで確認済になったものがリストされる.
        private List<long> _accessedFriendIDs = new List<long>();

        // ====================================================================================================
        // 関数.

        // プレイヤーデータの一覧を取得する.
        public DRDataDictionary<long, DRDataPlayer> AllPlayerDict { get; private set; }

        // その他のプレイヤーデータの一覧を取得する.
        public DRDataDictionary<long, DRDataPlayer> OtherPlayerDict { get; private set; }


        /// <summary>
        /// When communication is off, PlayerID is forced to 1, so the player-filtered queries below
        /// look up id 1. Because PlayerID is static, this also replaces any value that SetPlayerID
        /// stored earlier.
        /// </summary>
        public DRDataUserManager()
        {
            // プレイヤーIDを常に1とする場合の処理.
            if (!SysGame.CommunicationEnabled)
            {
                PlayerID = 1;
            }

            // All collections start empty, so the loaders' Clear calls and the Find and foreach
            // calls elsewhere never meet null, even before InitializeFromDB runs.
            AllPlayerDict = new DRDataDictionary<long, DRDataPlayer>();
            OtherPlayerDict = new DRDataDictionary<long, DRDataPlayer>();
            FriendDict = new DRDataDictionary<long, DRDataFriend>();
            FriendRequestIncomingList = new List<DRDataFriendRequest>();
            FriendRequestOutgoingList = new List<DRDataFriendRequest>();
            AssistUserDict = new DRDataDictionary<long, DRAssistUser>();
        }


        /// <summary>
        /// PlayerID defaults to 0 until SetPlayerID or the offline constructor assigns it. Every
        /// comparison that separates self from others in this class reads this value.
        /// </summary>
        public static long PlayerID { get; private set; }

        /// <summary>自身のプレイヤー情報を取得</summary>
        public DRDataPlayer Player { get; private set; }

        // 指定したIDのプレイヤーデータを取得する.
        public DRDataPlayer GetPlayer(long id, bool logWarning = true)
        {
            // logWarning is passed through so that lookups expecting a miss can stay quiet, such
            // as the new-player checks in ReplaceFriendRecord and ReplaceOtherPlayerRecord.
            return AllPlayerDict.DRGetValue(id, logWarning);
        }

        // 指定したIDのその他のプレイヤーデータを取得する.
        public DRDataPlayer GetOtherPlayer(long id)
        {
            return OtherPlayerDict.DRGetValue(id);
        }

        // 指定したユーザーIDのフレンドデータを取得する.
        public DRDataFriend GetFriend(long id)
        {
            // This lookup always warns on a miss, even for callers such as UpdateUser,
            // SetAssistUser and UpdateYellInformation that treat a miss as normal and check for
            // null.
            return FriendDict.DRGetValue(id, true);
        }


        // 自身のユーザーグループ.
        public static int MyUserGroup { get; set; }

        /// <summary>
        /// FriendDict is keyed by the friend's user ID, while each DRDataFriend is built from its
        /// user_friends row ID; see InitializeFromDBFriends.
        /// </summary>
        public DRDataDictionary<long, DRDataFriend> FriendDict { get; private set; }

        // 自分が送ったフレンド申請のリスト.
        public List<DRDataFriendRequest> FriendRequestIncomingList { get; private set; }

        // 自分が受け取ったフレンド申請のリスト.
        public List<DRDataFriendRequest> FriendRequestOutgoingList { get; private set; }

        /// <summary>
        /// FriendCountMyMax is read from max_friend_amount of the player's users row by
        /// InitializeFromDBAllPlayer and ResetFriendMyMax. UpdateUser also changes it when that
        /// column comes in with the player's update.
        /// </summary>
        public int FriendCountMyMax { get; private set; }

        public int FriendCountServerMax
        {
            get
            {
                // This limit comes from the parameter manager, not from the users table, so player
                // updates don't change it.
                return DRDataManager.Instance.ParameterManager.UserParameters.FriendCountServerMax;
            }
        }

        /// <summary>
        /// FriendPendingCount is set only by InitializeFromDBAllPlayer, from friend_pending_amount;
        /// no other method here changes it.
        /// </summary>
        public int FriendPendingCount { get; private set; }


        // 現在支援に設定しているユーザー.
        public DRDataDictionary<long, DRAssistUser> AssistUserDict { get; private set; }


        /// <summary>
        /// 未確認のフレンドの場合、 true を返す
        /// </summary>
        public bool GetFriendIsNew(DRDataFriend friend)
        {
            // A friend counts as new until its ID is in the checked list. An empty list, for
            // example after ResetFriendIsNew, marks every friend new.
            return !this._accessedFriendIDs.Contains(friend.ID);
        }

        /// <summary>
        /// フレンドの確認済状態を変更する
        /// </summary>
        public void SetFriendIsNew(DRDataFriend friend, bool isNew)
        {
            var id = friend.ID;

            // The ID is removed first in both branches, so each ID appears at most once. When a
            // friend is marked checked, the ID is then appended, so the list ends up ordered by
            // when each friend was last checked.
            if (isNew)
            {
                this._accessedFriendIDs.Remove(id);
            }
            else
            {
                // 確認済にしたフレンドは末尾に寄せる
                this._accessedFriendIDs.Remove(id);
                this._accessedFriendIDs.Add(id);
            }

            // Each change is written to player prefs at once, under the same key that
            // InitializeFromNonThreadSafe reads back.
            DRUtility.Data.PlayerPrefsWriteIDList(this._accessedFriendIDs, "AccessedFriendIDs");
        }

        /// <summary>確認済フレンドを全てリセットする</summary>
        public void ResetFriendIsNew()
        {
            this._accessedFriendIDs.Clear();

            DRUtility.Data.PlayerPrefsWriteIDList(this._accessedFriendIDs, "AccessedFriendIDs");
        }

        /// <summary>
        /// The result depends on FriendDict already being loaded, because an empty FriendDict would
        /// strip every ID. Example: checked list [5, 9] and FriendDict keys {9}, so 5 is removed
        /// and [9] is saved.
        /// </summary>
        public void TrimPlayerUnitOwnedIsNew()
        {
            // The IDs to drop are collected first because removing items from a List inside a
            // foreach over the same list throws InvalidOperationException.
            var keysToRemove = new List<long>();
            foreach (var id in this._accessedFriendIDs)
            {
                if (!this.FriendDict.ContainsKey(id))
                {
                    // フレンドでなくなったIDは確認済から外す
                    keysToRemove.Add(id);
                }
            }
            foreach (var key in keysToRemove)
            {
                this._accessedFriendIDs.Remove(key);
            }

            DRUtility.Data.PlayerPrefsWriteIDList(this._accessedFriendIDs, "AccessedFriendIDs");
        }

        // ====================================================================================================
        // DBからプレイヤー情報を取得する.

        // 確認済フレンドIDリストをPlayerPrefsから取得する
        public void InitializeFromNonThreadSafe()
        {
            // The loaded list replaces the current one wholesale, so any changes made in memory
            // before this call are lost.
            this._accessedFriendIDs = DRUtility.Data.PlayerPrefsReadIDList("AccessedFriendIDs");
        }

        public void PostInitialization()
        {
            // The trim uses FriendDict as it stands when this runs, so stale IDs are dropped only
            // if the friend data has been loaded by then.
            this.TrimPlayerUnitOwnedIsNew();
        }

        /// <summary>
        /// These loaders create objects only and link none of them. LinkDataReferences must follow
        /// before Player, OtherPlayerDict or any request's Player is used.
        /// </summary>
        public void InitializeFromDB()
        {
            InitializeFromDBAllPlayer();
            InitializeFromDBFriends();
            InitializeFromDBFriendRequestsSend();
            InitializeFromDBFriendRequestsRecv();
        }

        private void InitializeFromDBAllPlayer()
        {
            // Clearing first lets this loader run again, as TutorialInitializeFromDB does, without
            // adding duplicate keys.
            AllPlayerDict.Clear();

            var dbm = DRDatabaseManager.Instance;
            var idList = new List<long>();
            // Any exception, such as a missing table or a bad value, ends loading silently and
            // keeps whatever was added before it.
            try
            {
                // すべてのユーザー情報を読み込む.
                var reader = dbm.ExecuteQuery("SELECT id FROM users");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        idList.Add(reader.GetInt64(0));
                    }
                }
                else
                {
                }
                reader.Dispose();

                for (var i = 0; i < idList.Count; ++i)
                {
                    var id = idList[i];
                    var player = new DRDataPlayer(id);
                    AllPlayerDict.Add(id, player);
                }

                // プレイヤー情報を個別に読み込む.
                reader = dbm.ExecuteQuery("SELECT max_friend_amount, friend_pending_amount FROM users WHERE id = " + PlayerID);
                // If the player's row is missing, FriendCountMyMax and FriendPendingCount keep
                // their previous values.
                if (reader.HasRows)
                {
                    reader.Read();
                    // Each value goes through ToString and then Convert.ToInt32. A NULL column
                    // becomes DBNull, whose string is empty, so the conversion throws and control
                    // goes to the catch.
                    FriendCountMyMax = Convert.ToInt32(reader["max_friend_amount"].ToString());
                    FriendPendingCount = Convert.ToInt32(reader["friend_pending_amount"].ToString());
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

        private void InitializeFromDBFriends()
        {
            FriendDict.Clear();

            var dbm = DRDatabaseManager.Instance;
            var idList = new List<long>();
            var friendUserIDList = new List<long>();
            try
            {
                // Two parallel lists keep each row's id and friend_user_id at the same index, and
                // the loop below pairs them by that index.
                var reader = dbm.ExecuteQuery("SELECT id, friend_user_id from user_friends WHERE user_id = " + PlayerID);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        idList.Add(reader.GetInt64(0));
                        friendUserIDList.Add(reader.GetInt64(1));
                    }
                }
                reader.Dispose();

                for (var i = 0; i < idList.Count; ++i)
                {
                    var id = idList[i];
                    var friendUserID = friendUserIDList[i];
                    var friend = new DRDataFriend(id);
                    // Example: row 12 for friend user 3005 gives an object built from 12 and
                    // stored under key 3005, which is why UpdateUserFriend matches on the row ID.
                    FriendDict.Add(friendUserID, friend);
                }
            }
            catch (Exception)
            {
            }
        }

        // 自分が送ったフレンド申請を取得する.
        private void InitializeFromDBFriendRequestsSend()
        {
            // FriendRequestIncomingList gets the rows whose user_id equals PlayerID and whose
            // status is Send.
            FriendRequestIncomingList.Clear();

            var dbm = DRDatabaseManager.Instance;
            var idList = new List<long>();
            try
            {
                // 送ったフレンド申請と受け取ったフレンド申請があり、自分としてフィルタしているので今、見ているユーザーIDは必要ない.
                var command = "SELECT id FROM user_friend_requests WHERE user_id = " + PlayerID + " AND status = " + (int)DRDataFriendRequest.Status.Send;
                var reader = dbm.ExecuteQuery(command);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        idList.Add(reader.GetInt64(0));
                    }
                }
                reader.Dispose();

                for (var i = 0; i < idList.Count; ++i)
                {
                    var id = idList[i];
                    var friendRequest = new DRDataFriendRequest(id);
                    FriendRequestIncomingList.Add(friendRequest);
                }
            }
            catch (Exception)
            {
            }
        }

        // 自分が受け取ったフレンド申請を取得する.
        private void InitializeFromDBFriendRequestsRecv()
        {
            // FriendRequestOutgoingList gets the rows from any other user_id whose status is Send.
            // Together the two loaders split all Send rows by user_id.
            FriendRequestOutgoingList.Clear();

            var dbm = DRDatabaseManager.Instance;
            var idList = new List<long>();
            try
            {
                // 送ったフレンド申請と受け取ったフレンド申請があり、自分としてフィルタしているので今、見ているユーザーIDは必要ない.
                var command = "SELECT id FROM user_friend_requests WHERE user_id != " + PlayerID + " AND status = " + (int)DRDataFriendRequest.Status.Send;
                var reader = dbm.ExecuteQuery(command);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        idList.Add(reader.GetInt64(0));
                    }
                }
                reader.Dispose();

                for (var i = 0; i < idList.Count; ++i)
                {
                    var id = idList[i];
                    var friendRequest = new DRDataFriendRequest(id);
                    FriendRequestOutgoingList.Add(friendRequest);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Player is looked up with a warning, so a missing own row is logged. Every player in
        /// AllPlayerDict is then linked, and after them the friends and the requests in both lists.
        /// </summary>
        public void LinkDataReferences()
        {
            // プレイヤーID.
            Player = GetPlayer(PlayerID, true);
            foreach (var player in AllPlayerDict.Values)
            {
                player.LinkDataReferences();
            }

            // 参照情報の更新.
            foreach (var friend in FriendDict.Values)
            {
                friend.LinkDataReferences();
            }

            // フレンド申請.
            foreach (var friendRequest in FriendRequestIncomingList)
            {
                friendRequest.LinkDataReferences();
            }

            // フレンド申請.
            foreach (var friendRequest in FriendRequestOutgoingList)
            {
                friendRequest.LinkDataReferences();
            }

            // 自分のフレンドでは無い、自分のプレイヤーでもない、その他のプレイヤー.
            OtherPlayerDict.Clear();
            // OtherPlayerDict is rebuilt from scratch. Example: PlayerID 1, players {1, 2, 3} and
            // friend keys {2} leave only player 3.
            foreach (var player in AllPlayerDict.Values)
            {
                var playerID = player.ID;
                if (playerID != PlayerID && !FriendDict.ContainsKey(playerID))
                {
                    OtherPlayerDict.Add(playerID, player);
                }
            }

            // 支援ユーザー.
            SetAssistUser(DRTemporaryGameData.NormalBattleAssists.FriendIDDict,
                DRTemporaryGameData.NormalBattleAssists.OtherIDDict);
            // The pending assist IDs are cleared once applied, so each filled set reaches
            // AssistUserDict only once. A later call works from whatever has been put in them
            // since.
            DRTemporaryGameData.NormalBattleAssists.FriendIDDict.Clear();
            DRTemporaryGameData.NormalBattleAssists.OtherIDDict.Clear();

            // Yell flags are set last, on the FriendDict objects linked above.
            UpdateYellInformation();
        }

        /// <summary>
        /// Only FriendCountMyMax is refreshed. A missing row or any exception leaves it unchanged.
        /// </summary>
        public void ResetFriendMyMax()
        {
            var dbm = DRDatabaseManager.Instance;
            try
            {
                var reader = dbm.ExecuteQuery("SELECT max_friend_amount FROM users WHERE id = " + PlayerID);
                if (reader.HasRows)
                {
                    reader.Read();
                    FriendCountMyMax = Convert.ToInt32(reader["max_friend_amount"].ToString());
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

        /// <summary>自分が送ったフレンド申請テーブルを更新</summary>
        public void ResetFriendRequestsSend(List<string> UserFriendRequests)
        {
            // Every request row whose user_id is the player's is deleted, the given CSV rows are
            // inserted, and the list is reloaded from the table rather than parsed from the
            // strings. The list therefore holds exactly the stored own rows with status Send.
            var command = "DELETE FROM user_friend_requests WHERE user_id = " + PlayerID;
            DRDatabaseManager.Instance.ExecuteNonQuery(command);
            FriendRequestIncomingList.Clear();
            foreach (var data in UserFriendRequests)
            {
                DRDatabaseManager.Instance.InsertRecord("user_friend_requests", data, true);
            }
            InitializeFromDBFriendRequestsSend();

            // 参照情報の更新.
            foreach (var friendRequest in FriendRequestIncomingList)
            {
                // Objects from the reload are unlinked, so each one is linked here in the same way
                // LinkDataReferences would link it.
                friendRequest.LinkDataReferences();
            }
        }

        /// <summary>自分が受け取ったフレンド申請テーブルを更新</summary>
        public void ResetFriendRequestsRecv(List<string> UserFriendRequests)
        {
            // Mirror of ResetFriendRequestsSend: it deletes every request row whose user_id is not
            // the player's and then fills FriendRequestOutgoingList from the reload.
            var command = "DELETE FROM user_friend_requests WHERE user_id != " + PlayerID;
            DRDatabaseManager.Instance.ExecuteNonQuery(command);
            FriendRequestOutgoingList.Clear();
            foreach (var data in UserFriendRequests)
            {
                DRDatabaseManager.Instance.InsertRecord("user_friend_requests", data, true);
            }
            InitializeFromDBFriendRequestsRecv();

            // 参照情報の更新.
            foreach (var friendRequest in FriendRequestOutgoingList)
            {
                friendRequest.LinkDataReferences();
            }
        }

        /// <summary>
        /// Rows for users are skipped here. ReplacePlayerRecord, ReplaceFriendRecord and
        /// ReplaceOtherPlayerRecord handle them and also refresh the player objects.
        /// </summary>
        public void ReplaceRecord(string tableName, string data)
        {
            if (tableName.Equals("users"))
            {
                return;
            }

            // The ID is parsed from the CSV before writing so the in-memory step works on the same
            // row.
            var id = DRUtility.Data.GetIDFromCsv(data);
            DRDatabaseManager.Instance.ReplaceRecord(tableName, data);

            // Only friend requests get an in-memory update; rows for any other table are just
            // written to the database.
            switch (tableName)
            {
                case "user_friend_requests":
                    InsertUserFriendRequest(id);
                    break;
                default:
                    break;
            }
        }

        // フレンド申請.
        private void InsertUserFriendRequest(long id)
        {
            // The request is linked right away because the branch below reads IsMyRequest and
            // Player.
            var friendRequest = new DRDataFriendRequest(id);
            friendRequest.LinkDataReferences();

            if (friendRequest.IsMyRequest)
            {
                // 送ったフレンド申請.
                // 送ったフレンド申請と受け取ったフレンド申請があり、自分としてフィルタしているので今、見ているユーザーIDは必要ない.

                // 既に送ったフレンド申請として登録されていたら降ろしちゃう.
                var request = FriendRequestIncomingList.Find(v => v.ID == id);
                // Replacing a request with the same row ID drops the old object, so the list never
                // holds one row twice.
                if (request != null)
                {
                    FriendRequestIncomingList.Remove(request);
                }

                // 多重フレンド申請されてたら昔のを降ろす.
                var userId = friendRequest.Player.ID;
                // Example: sent request 40 to user 77 is in the list and request 41 to 77 arrives.
                // Request 40 goes through DeleteUserFriendRequest, which also removes user 77 from
                // OtherPlayerDict and AllPlayerDict, and then 41 is added.
                var multipleRequest = FriendRequestIncomingList.Find(v => v.Player.ID == userId);
                if (multipleRequest != null)
                {
                    DeleteUserFriendRequest(multipleRequest.ID);
                }
                FriendRequestIncomingList.Add(friendRequest);
            }
            else
            {
                // 受け取ったフレンド申請.

                // 既に受け取ったフレンド申請として登録されていたら降ろしちゃう.
                var request = FriendRequestOutgoingList.Find(v => v.ID == id);
                // Received requests are deduplicated by row ID only; two requests from the same
                // sender can both stay.
                if (request != null)
                {
                    FriendRequestOutgoingList.Remove(request);
                }
                FriendRequestOutgoingList.Add(friendRequest);
            }
        }

        /// <summary>
        /// Only the local player's row is accepted. Any other ID returns before anything is
        /// written.
        /// </summary>
        public void ReplacePlayerRecord(string data)
        {
            var id = DRUtility.Data.GetIDFromCsv(data);
            if (PlayerID != id)
            {
                return;
            }

            // If the write fails, memory is left untouched. On success, Player re-reads itself
            // from the table and relinks.
            var result = DRDatabaseManager.Instance.ReplaceRecord("users", data);
            if (!result)
            {
                return;
            }

            Player.InitializeFromDB();
            Player.LinkDataReferences();
        }

        /// <summary>
        /// The friend's users row and user_friends row arrive together. id is the user_friends row
        /// ID and user_id is the friend's user ID, which matches how FriendDict is keyed.
        /// </summary>
        public void ReplaceFriendRecord(string users, string user_friends)
        {
            // フレンド.

            var id = DRUtility.Data.GetIDFromCsv(user_friends);
            // The result of this write is not checked; only the users write below decides whether
            // memory is updated.
            DRDatabaseManager.Instance.ReplaceRecord("user_friends", user_friends);

            // プレイヤー.
            var user_id = DRUtility.Data.GetIDFromCsv(users);
            var result = DRDatabaseManager.Instance.ReplaceRecord("users", users);
            if (!result)
            {
                return;
            }

            // No warning is logged because a new friend may not be known yet. An unknown user gets
            // a new, linked player added to AllPlayerDict.
            var player = GetPlayer(user_id, false);
            if (player != null)
            {
                player.InitializeFromDB();
                player.LinkDataReferences();
            }
            else
            {
                player = new DRDataPlayer(user_id);
                player.LinkDataReferences();
                AllPlayerDict.Add(user_id, player);
            }

            {
                // As in InitializeFromDBFriends, the friend is found and stored by user ID but
                // built from the user_friends row ID.
                var friend = FriendDict.DRGetValue(user_id);
                if (friend != null)
                {
                    friend.InitializeFromDB();
                    friend.LinkDataReferences();
                }
                else
                {
                    friend = new DRDataFriend(id);
                    friend.LinkDataReferences();
                    FriendDict.Add(user_id, friend);
                }
            }

            // フレンド申請削除.
            var deleteRequest = FriendRequestIncomingList.Find(v => v.Player.ID == user_id);
            // A sent request to the new friend is removed through DeleteUserFriendRequest, which
            // also drops that user from both player dictionaries. The player is then added back to
            // AllPlayerDict.
            if (deleteRequest != null)
            {
                DeleteUserFriendRequest(deleteRequest.ID);
                AllPlayerDict.Add(user_id, player);
            }
        }

        /// <summary>
        /// The row is written first, and only on success does memory change. An existing player
        /// re-reads and relinks without changing dictionary membership; a new one is added to both
        /// AllPlayerDict and OtherPlayerDict.
        /// </summary>
        public void ReplaceOtherPlayerRecord(string data)
        {
            var result = DRDatabaseManager.Instance.ReplaceRecord("users", data);
            if (!result)
            {
                return;
            }
            var id = DRUtility.Data.GetIDFromCsv(data);
            var player = GetPlayer(id, false);
            if (player != null)
            {
                player.InitializeFromDB();
                player.LinkDataReferences();
            }
            else
            {
                player = new DRDataPlayer(id);
                player.LinkDataReferences();
                AllPlayerDict.Add(id, player);
                OtherPlayerDict.Add(id, player);
            }
        }

        // レコードを更新する.
        public void UpdateRecord(string tableName, long id, DRDataDictionary<string, string> data)
        {
            // The database update decides whether anything else happens. Only users and
            // user_friends have objects to refresh.
            var result = DRDatabaseManager.Instance.UpdateRecord(tableName, id, data);
            if (!result)
            {
                return;
            }

            switch (tableName)
            {
                case "users":
                    UpdateUser(id, data);
                    break;
                case "user_friends":
                    UpdateUserFriend(id, data);
                    break;
                default:
                    break;
            }
        }

        // プレイヤー.
        private void UpdateUser(long id, DRDataDictionary<string, string> data)
        {
            // 対象となるプレイヤー.
            var player = id == PlayerID ? Player : GetOtherPlayer(id);
            // Friends are not in OtherPlayerDict, so this fallback finds them through FriendDict,
            // which is keyed by user ID.
            if (player == null)
            {
                var friend = GetFriend(id);
                if (friend != null)
                {
                    player = friend.Player;
                }
            }
            if (player != null)
            {
                player.InitializeFromDB();
                player.LinkDataReferences();

                // 自分の場合フレンドの最大数も変えよう.
                var friendCountMax = data.DRGetValue("max_friend_amount", false);
                // max_friend_amount is applied only for the local player and only when present.
                // Example: data {max_friend_amount: "50"} for PlayerID sets FriendCountMyMax to
                // 50.
                if (id == PlayerID && !string.IsNullOrEmpty(friendCountMax))
                {
                    FriendCountMyMax = Convert.ToInt32(friendCountMax);
                }
            }
        }

        // フレンド.
        private void UpdateUserFriend(long id, DRDataDictionary<string, string> data)
        {
            // id here is a user_friends row ID, not the dictionary key, so every friend is scanned
            // and matched on friend.ID.
            foreach (var friend in FriendDict.Values)
            {
                if (friend.ID == id)
                {
                    friend.InitializeFromDB();
                    friend.LinkDataReferences();
                }
            }
        }

        /// <summary>
        /// A user_friends deletion changes only the database. DeleteFriendRecord removes friend
        /// objects from memory separately.
        /// </summary>
        public void DeleteRecord(string tableName, long id)
        {
            // 削除.
            var result = DRDatabaseManager.Instance.DeleteRecord(tableName, id);
            if (!result)
            {
                return;
            }
            switch (tableName)
            {
                case "user_friends":
                    break;
                case "user_friend_requests":
                    DeleteUserFriendRequest(id);
                    break;
                default:
                    break;
            }
        }

        /// <summary>フレンド削除したプレイヤーの処理</summary>
        public void DeleteFriendRecord(long user_id)
        {
            // This step works on memory only. The friend leaves FriendDict, and its player is kept
            // in OtherPlayerDict, added there only if it is missing.
            var friend = GetFriend(user_id);
            if (friend != null)
            {
                // その他のプレイヤーとして残しておく
                var player = friend.Player;
                FriendDict.Remove(user_id);
                if (!OtherPlayerDict.ContainsKey(user_id))
                {
                    OtherPlayerDict.Add(user_id, player);
                }
            }
        }

        // フレンド申請を削除する.
        private void DeleteUserFriendRequest(long id)
        {
            // 送ったフレンド申請から削除.
            {
                // 送ったフレンド申請.
                // 送ったフレンド申請と受け取ったフレンド申請があり、自分としてフィルタしているので今、見ているユーザーIDは必要ない.
                var request = FriendRequestIncomingList.Find(item => item.ID == id);
                // Both lists are searched because the row ID comes without a direction. Each match
                // also removes the other user from OtherPlayerDict and AllPlayerDict.
                if (request != null)
                {
                    FriendRequestIncomingList.Remove(request);
                    OtherPlayerDict.Remove(request.Player.ID);
                    AllPlayerDict.Remove(request.Player.ID);
                }
            }

            // 受け取ったフレンド申請.
            {
                var request = FriendRequestOutgoingList.Find(item => item.ID == id);
                if (request != null)
                {
                    FriendRequestOutgoingList.Remove(request);
                    OtherPlayerDict.Remove(request.Player.ID);
                    AllPlayerDict.Remove(request.Player.ID);
                }
            }
        }

        /// <summary>
        /// The tutorial loads players only; friends and requests keep their current contents.
        /// </summary>
        public void TutorialInitializeFromDB()
        {
            InitializeFromDBAllPlayer();
        }

        /// <summary>
        /// This repeats the player linking and the OtherPlayerDict rebuild from LinkDataReferences,
        /// without friends, requests, assists or yells. FriendDict is still read, so any user it
        /// holds is left out.
        /// </summary>
        public void TutorialLinkDataReferences()
        {
            // プレイヤーID.
            Player = GetPlayer(PlayerID, true);
            foreach (var player in AllPlayerDict.Values)
            {
                player.LinkDataReferences();
            }

            // 自分のフレンドでは無い、自分のプレイヤーでもない、その他のプレイヤー.
            OtherPlayerDict.Clear();
            foreach (var player in AllPlayerDict.Values)
            {
                var playerID = player.ID;
                if (playerID != PlayerID && !FriendDict.ContainsKey(playerID))
                {
                    OtherPlayerDict.Add(playerID, player);
                }
            }
        }

        /// <summary>
        /// The new ID is compared with the one saved in player prefs. A different saved ID means
        /// another account, so the previous account's prefs and quest params are wiped before the
        /// new ID is saved. With no saved key, as on first run, nothing is wiped.
        /// </summary>
        public static void SetPlayerID(long id)
        {
            PlayerID = id;
            if (DRPlayerPrefs.HasKey("PlayerID"))
            {
                var savedId = DRUtility.Data.PlayerPrefsReadLong("PlayerID");
                if (savedId != id)
                {
                    // アカウントが変わっていたら、前のユーザーデータは削除
                    DeletePlayerPrefs();
                    DRNetworkUtility.Quest.DeleteQuestParams();
                }
            }
            DRUtility.Data.PlayerPrefsWriteLong("PlayerID", PlayerID);
        }

        /// <summary>
        /// Removes the stored per-user settings: battle item formation and history, video capture
        /// settings, splash and check dates, checked mission IDs, and the list tabs, sorts, sort
        /// orders and filters.
        /// </summary>
        private static void DeletePlayerPrefs()
        {
            DRPlayerPrefs.DeleteKey("BattleItemFormation");
            DRPlayerPrefs.DeleteKey("BattleItemUseHistory");

            // 動画撮影.
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.VideoCapturingSettingSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.VideoCapturingActivationSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LobiVideoTitleSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LobiVideoMetaDataSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LobiVideoQuestIDSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LobiSortieRecEnableSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LobiSortieMicEnableSaveKey);

            // イベントスプラッシュ.
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LastEventStartSplashDateSaveKey);

            // 最後に豪華ガチャに行った日.
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LastRareGachaCheckDateSaveKey);

            // 最後に交換情報を見に行った日.
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LastExchangeRewardCheckDateSaveKey);

            // 確認済条件達成ミッションID.
            DRPlayerPrefs.DeleteKey("AcccessedConditionMissionIDs");

            // キャラクター一覧.
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.PossessionUnitListTabTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.ReinforcedBaseUnitListTabTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.ReinforcedMaterialUnitListTabTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.SaleUnitListTabTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.QuestHelperListTabTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.UnitDataListSortTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.PictorialBookListSortTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.ReinforcedSyntheticBaseListSortTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.ReinforcedSyntheticMaterialListSortTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FriendListSortTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.QuestHelperListSortTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.EquipmentListSortTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.QuestHelperUnitListSortTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.UnitDataListSortOrderTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.PictorialBookListSortOrderTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.ReinforcedSyntheticBaseListSortOrderTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.ReinforcedSyntheticMaterialListSortOrderTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.FriendListSortOrderTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.QuestHelperListSortOrderTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.EquipmentListSortOrderTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.QuestHelperUnitListSortOrderTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.UnitDataListFilterClassTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.UnitDataListFilterElementTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.PictorialBookListFilterClassTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.PictorialBookListFilterElementTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.ReinforcedSyntheticBaseListFilterClassTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.ReinforcedSyntheticBaseListFilterElementTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.ReinforcedSyntheticMaterialListFilterClassTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.ReinforcedSyntheticMaterialListFilterElementTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.QuestHelperListFilterClassTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.QuestHelperListFilterElementTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.QuestHelperUnitListFilterClassTypeSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.QuestHelperUnitListFilterElementTypeSaveKey);
        }

        // ====================================================================================================
        // エール.

        public static long[] YellTransmittedUserIDs { get; private set; }

        public static void SetAlreadyTransmittedYellUserIDs(long[] ids)
        {
            // The array is stored as given. UpdateYellInformation reads it later, and if it is
            // null that method logs a warning and leaves every flag false.
            YellTransmittedUserIDs = ids;
        }

        public static DRUserRole UserRole { get; private set; }

        /// <summary>
        /// The raw user type is kept; DRUserRole.IsHero interprets it.
        /// </summary>
        public static void SetUserRole(int userType)
        {
            UserRole = new DRUserRole(userType);
        }

        public void UpdateYellInformation()
        {
            // All flags are reset first so that users who are no longer in the array lose their
            // mark. IDs that are not in FriendDict are ignored.
            foreach (var friend in FriendDict.Values)
            {
                friend.IsYellTransmited = false;
            }

            if (YellTransmittedUserIDs == null)
            {
                Debug.LogWarning("YellTransmittedUserIDs is null.");
                return;
            }

            foreach (var id in YellTransmittedUserIDs)
            {
                var friend = GetFriend(id);
                if (friend != null)
                {
                    friend.IsYellTransmited = true;
                }
            }
        }

        public void ClearYellInformation()
        {
            // An empty array is passed rather than null, so the update clears every flag without
            // the null warning.
            SetAlreadyTransmittedYellUserIDs(new long[0]);
            UpdateYellInformation();
        }

        /// <summary>
        /// AssistUserDict is rebuilt from two maps keyed by a helper flag: false lists are normal
        /// assists and true lists are helpers, and DRAssistUser gets the inverse of that key.
        /// Friend IDs are resolved through FriendDict and the others through OtherPlayerDict, and
        /// IDs not found are skipped. Example: friend map {false: [7]} with 7 a friend adds
        /// DRAssistUser(friend 7, true).
        /// </summary>
        public void SetAssistUser(DRDataDictionary<bool, List<long>> friendUserIDDict, DRDataDictionary<bool, List<long>> otherUserIDDict)
        {
            AssistUserDict.Clear();

            // フレンド.
            if (friendUserIDDict != null)
            {
                List<long> useridlist;
                // ノーマル.
                useridlist = friendUserIDDict.DRGetValue(false);
                if (useridlist != null)
                {
                    foreach (var userid in useridlist)
                    {
                        // フレンドを調べる.
                        var data = GetFriend(userid);
                        if (data != null)
                        {
                            AssistUserDict.Add(userid, new DRAssistUser(data, true));
                        }
                    }
                }
                // ヘルパー（お助けキャラ）.
                useridlist = friendUserIDDict.DRGetValue(true);
                if (useridlist != null)
                {
                    foreach (var userid in useridlist)
                    {
                        // フレンドを調べる.
                        var data = GetFriend(userid);
                        if (data != null)
                        {
                            AssistUserDict.Add(userid, new DRAssistUser(data, false));
                        }
                    }
                }
            }

            // 自分のフレンドでは無い、自分のプレイヤーでもない、その他のプレイヤー.
            if (otherUserIDDict != null)
            {
                List<long> useridlist;
                // ノーマル.
                useridlist = otherUserIDDict.DRGetValue(false);
                if (useridlist != null)
                {
                    foreach (var userid in useridlist)
                    {
                        // 自分のフレンドでは無い、自分のプレイヤーでもない、その他のプレイヤーを調べる.
                        var data = GetOtherPlayer(userid);
                        if (data != null)
                        {
                            AssistUserDict.Add(userid, new DRAssistUser(data, true));
                        }
                    }
                }
                // ヘルパー（お助けキャラ）.
                useridlist = otherUserIDDict.DRGetValue(true);
                if (useridlist != null)
                {
                    foreach (var userid in useridlist)
                    {
                        // 自分のフレンドでは無い、自分のプレイヤーでもない、その他のプレイヤーを調べる.
                        var data = GetOtherPlayer(userid);
                        if (data != null)
                        {
                            AssistUserDict.Add(userid, new DRAssistUser(data, false));
                        }
                    }
                }
            }
        }

        public void UpdateActiveFriends()
        {
        }
    }

    /// <summary>
    /// Wraps a user type number. IsHero is true only when the number equals HeroUserGroup, which is
    /// 8.
    /// </summary>
    public class DRUserRole
    {
        private const int HeroUserGroup = 8;

        public DRUserRole(int type)
        {
            Type = type;
        }

        private int Type { get; set; }

        public bool IsHero
        {
            get
            {
                return Type == HeroUserGroup;
            }
        }
    }
}
