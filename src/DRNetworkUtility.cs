/*
 * Static helpers that keep the client's local state in step with server replies. Master timestamps
 * and quest-resume data live in DRPlayerPrefs. Player, unit, equipment, quest and economy rows are
 * pushed into the DRDataManager managers and DRDatabaseManager tables. Quest.SaveQuestParams
 * stores resume data that Quest.GetQuestResumeNetworkState checks later. After play,
 * Result.ReflectQuestResult (or its tutorial and gate variants) applies the reply, calling
 * Data.UpdateDatabase and then re-reading the managers. Error builds numeric codes for a failed
 * call, Data wipes downloaded files, database files and resume keys, and most of the file
 * deletions swallow their exceptions.
 */
using UnityEngine;
using System;
using static DRConstant;
using DRData;
using DRResourceConstant;
using static DRTemporaryGameData;
using System.IO;
using File = System.IO.File;
using System.Linq;
using System.Collections.Generic;
using WebApi;
using WebApi.Common;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// ネットワークで使用するロジック、データベースのユーティリティクラス
/// </summary>
public
static
class DRNetworkUtility
{
    #region サブクラス - マスタ関連
    /// <summary>
    /// マスタに関するユーティリティ
    /// </summary>
    public static class Master
    {
        /// <summary>
        /// サーバ上の更新時刻
        /// </summary>
        public static DateTime LastServerMasterUpdatedTime = DateTime.MinValue;

        /// <summary>
        /// 最終マスタ更新時刻を得る
        /// </summary>
        /// <returns>最終マスタ更新時刻。一度もローカルマスタを更新したことがない場合はDateTime.MinValue</returns>
        public static DateTime GetLastLocalMasterUpdateTime()
        {
            // Returns DateTime.MinValue both when the key was never written and when its text does
            // not parse, so callers cannot tell the two apart. MinValue also makes
            // IsUpdatedServerMaster treat any real server time as newer.
            if (DRPlayerPrefs.HasKey("LastMasterUpdates") == false)
            {
                return DateTime.MinValue;
            }

            DateTime t;
            if (DateTime.TryParse(DRPlayerPrefs.GetString("LastMasterUpdates"), out t))
            {
                return t;
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// サーバ上のマスタが更新されているか
        /// </summary>
        /// <returns></returns>
        public static bool IsUpdatedServerMaster()
        {
            // True only when the server time is strictly later. Before LastServerMasterUpdatedTime
            // is assigned, both sides are MinValue and this returns false. Once a server time is
            // set and no local time was ever saved, MinValue < server time gives true.
            return DRNetworkUtility.Master.GetLastLocalMasterUpdateTime() < DRNetworkUtility.Master.LastServerMasterUpdatedTime;
        }

        /// <summary>
        /// 最終マスタ更新時刻を保存する
        /// </summary>
        /// <param name="time">時刻</param>
        public static void SaveLastLocalMasterUpdateTime(DateTime time)
        {
            // Stored to whole seconds in a fixed pattern, which GetLastLocalMasterUpdateTime reads
            // back with DateTime.TryParse, so the pattern must stay parseable there. Save is
            // called right away so the value is written out at once.
            DRPlayerPrefs.SetString("LastMasterUpdates", time.ToString("yyyy/MM/dd HH:mm:ss"));
            DRPlayerPrefs.Save();
        }
    }
    #endregion

    #region サブクラス - ユーザ関連
    /// <summary>
    /// プレイヤーに関するユーティリティ
    /// </summary>
    public static class User
    {
        /// <summary>
        /// 該当プレイヤと編成ユニット、装備品をそれぞれ更新する
        /// </summary>
        /// <param name="user">プレイヤCSV</param>
        /// <param name="unit">ユニットCSV</param>
        /// <param name="equipment">装備品CSV</param>
        /// <param name="ignoreCurrentHelper">現在の助っ人の場合は更新を無視する</param>
        public static void ReplaceOtherPlayerData(string user, string unit, string equipment, bool ignoreCurrentHelper = false)
        {
            // Any exception from the managers is swallowed and logged only in debug builds. This
            // can leave a partial update, for example equipment already replaced when the unit or
            // user step throws.
            try
            {
                DRDataUserManager userManager = DRDataManager.Instance.UserManager;
                DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;
                DRDataEquipmentManager equipmentManager = DRDataManager.Instance.EquipmentManager;

                //助っ人選択中のプレイヤか
                long playerID = DRUtility.Data.GetIDFromCsv(user);
                // With ignoreCurrentHelper set, the player currently chosen in DRHelperSelectData
                // is left untouched, so its equipment, unit and user rows keep their present
                // values.
                if (ignoreCurrentHelper)
                {
                    DRDataPlayer player = DRHelperSelectData.SelectPlayerData;
                    if (player != null && player.ID == playerID)
                    {
                        return;
                    }
                }

                //装備品情報更新
                if (!string.IsNullOrEmpty(equipment))
                {
                    // Equipment goes first and is skipped when its CSV is null or empty. The unit
                    // and user CSVs are passed on even when empty.
                    equipmentManager.ReplaceUserEquipments(equipment, false);
                }

                //ユニット情報更新
                unitManager.ReplaceOtherPlayerUnitRecord(unit);

                //プレイヤ情報更新
                userManager.ReplaceOtherPlayerRecord(user);
            }
            catch (Exception e)
            {
                if (Debug.isDebugBuild)
                {
                    Debug.LogWarning("Caught Exception : " + e);
                }
            }
        }

        /// <summary>
        /// 助っ人選択中の追加プレイヤ情報を更新する
        /// </summary>
        /// <param name="alreadyGotPointFriendIds">フレンド申請ポイント付与済みプレイヤ(対象：フレンド)</param>
        /// <param name="notyetGotPointFriendIds">フレンド申請ポイント付与なしプレイヤ(対象：フレンド)</param>
        /// <param name="others">フレンド以外のプレイヤ</param>
        public static void UpdateAssistUsers(long[] alreadyGotPointFriendIds, long[] notyetGotPointFriendIds, NotFriendUser[] others)
        {
            // Builds a map keyed by whether friend-request points were already granted: false
            // holds the not-yet IDs, true the granted ones. SetAssistUser receives this same
            // two-key shape for friends and for others. Both arrays must be non-null, since
            // AddRange is called on them directly.
            DRDataDictionary<bool, List<long>> friendIds = new DRDataDictionary<bool, List<long>>();
            List<long> notYetGotFriendIds = new List<long>();
            notYetGotFriendIds.AddRange(notyetGotPointFriendIds);
            friendIds.Add(false, notYetGotFriendIds);
            List<long> alreadyGotFriendIds = new List<long>();
            alreadyGotFriendIds.AddRange(alreadyGotPointFriendIds);
            friendIds.Add(true, alreadyGotFriendIds);


            List<long> notYetGotOtherIds = new List<long>();
            List<long> alreadyGotOtherIds = new List<long>();
            // Each non-friend's user, leader unit and equipment are stored through
            // ReplaceOtherPlayerData, skipping the currently selected helper, but that helper's ID
            // is still added to a list below. An already_acquired_point of 0 means not yet
            // granted, and any other value, e.g. 1, counts as granted. Friends are only listed by
            // ID here, with no record replacement.
            foreach (NotFriendUser info in others)
            {
                DRNetworkUtility.User.ReplaceOtherPlayerData(info.user, info.leader_unit, info.leader_unit_equipment, true);

                if (info.already_acquired_point == 0)
                {
                    notYetGotOtherIds.Add(DRUtility.Data.GetIDFromCsv(info.user));
                }
                else
                {
                    alreadyGotOtherIds.Add(DRUtility.Data.GetIDFromCsv(info.user));
                }
            }

            DRDataDictionary<bool, List<long>> otherIds = new DRDataDictionary<bool, List<long>>();
            otherIds.Add(false, notYetGotOtherIds);
            otherIds.Add(true, alreadyGotOtherIds);

            DRDataManager.Instance.UserManager.SetAssistUser(friendIds, otherIds);
        }
    }
    #endregion

    #region サブクラス - サーバーエラー関連
    /// <summary>
    /// サーバーエラーに関するユーティリティ
    /// </summary>
    public static class Error
    {
        //=================================
        //エラーメッセージとコード
        //=================================

        /// <summary>
        /// エラーメッセージとエラーコードの生成
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="errorCode">エラーコード</param>
        public static string GetErrorMessageWithErrorCode(string message, int errorCode)
        {
            // The localized Communication_Error_Code text is used as a format string with the code
            // as its first argument. The result is appended to the message on a new line.
            return message + "\n" + string.Format(Localization.Get("Communication_Error_Code"), errorCode);
        }

        /// <summary>
        /// エラーコードの取得
        /// </summary>
        /// <param name="communicationType">通信タイプ</param>
        /// <param name="connectionErrorMessage">通信エラーメッセージ</param>
        /// <param name="json">戻り値のJson</param>
        /// <param name="detail">詳細</param>
        public static int GetErrorCode(ECommunicationType communicationType, string connectionErrorMessage, HttpResponse json, int detail = 0)
        {
            //大分類
            int bigCategory = 2;
            //プログラム種類詳細
            int collCategory = (int)communicationType;

            //発生箇所
            int part = 0;

            //接続エラーメッセージはなく、Jsonもない
            if (string.IsNullOrEmpty(connectionErrorMessage) && json == null)
            {
                //エラーでないのにこっちに来たとき
                part = 1;
            }
            //接続エラーメッセージがある
            else if (!string.IsNullOrEmpty(connectionErrorMessage))
            {
                //後続処理のRestKit内部エラー
                part = 2;

                //エラーメッセージ内の数値をパースしてエラーコードを算出する
                try
                {
                    // The first run of three digits in the message sets detail to its hundreds
                    // digit: "error 503" gives 503 / 100 = 5, and "code 404, retry 200" gives 4,
                    // with later matches only logged. Digits inside longer numbers also match, so
                    // "12345" yields 123 and detail 1. Any exception here leaves detail as passed
                    // in.
                    MatchCollection codeCollection = Regex.Matches(connectionErrorMessage, "\\d\\d\\d");
                    if (codeCollection.Count > 0)
                    {
                        detail = int.Parse(codeCollection[0].Value) / 100;

                        if (Debug.isDebugBuild)
                        {
                            foreach (Match match in codeCollection)
                            {
                                Debug.LogWarning("ErrorCode=" + match.Value);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            //Jsonがない、またはエラーを含む
            else if (json == null || json.isError())
            {
                //サーバ上でエラーが発生した
                part = 3;
            }
            else
            {
                //クライアント上の内部エラー
                part = 4;
            }

            // Packs the parts into decimal places: 2 in the ten-thousands, the communication type
            // in the hundreds, part in the tens and detail in the ones. Example: type 7, a message
            // containing 500 → part 2, detail 5 → 20000 + 700 + 20 + 5 = 20725. Part is 1 with
            // neither message nor JSON, 2 with a message, 3 when the JSON reports isError, and 4
            // otherwise. The digits stay separate only while the type is below 100 and detail
            // below 10.
            return (bigCategory * 10000) + (collCategory * 100) + (part * 10) + (detail * 1);
        }
    }
    #endregion

    #region サブクラス - トランザクション通信関連
    /// <summary>
    /// トランザクション通信に関するユーティリティ
    /// </summary>
    public static class Transaction
    {
        /// <summary>
        /// Saves the current server time as text under the caller's key so
        /// IsOverTimeFromBeforeCommunication can compare against it later. QuestPrepareTime is the
        /// key GetQuestResumeNetworkState checks.
        /// </summary>
        public static void SaveCommunicationTime(string prefsKey)
        {
            DRPlayerPrefs.SetString(prefsKey, DRServerTime.Time.ToString());
            DRPlayerPrefs.Save();
        }

        public static bool IsOverTimeFromBeforeCommunication(string prefsKey)
        {
            DateTime lastParty;
            // A missing or unparseable saved time counts as not expired, so the result is false.
            if (!DateTime.TryParse(DRPlayerPrefs.GetString(prefsKey), out lastParty))
            {
                return false;
            }
            DateTime thisQuestPrepare = DRServerTime.Time;
            // A saved time later than the current server time is treated as expired.
            if (thisQuestPrepare < lastParty)
            {
                return true;
            }
            // Expired means strictly more than 23h55m have passed. Saved 10:00 and now 09:56 the
            // next day is 23h56m, so true; 09:55 the next day is exactly the limit, so false.
            TimeSpan beforeResumeLimit = new TimeSpan(23, 55, 0);
            TimeSpan step = thisQuestPrepare - lastParty;
            if (beforeResumeLimit < step)
            {
                return true;
            }
            return false;
        }
    }
    #endregion

    #region サブクラス - クエスト関連
    /// <summary>
    /// クエストに関するユーティリティ
    /// </summary>
    public static class Quest
    {
        /// <summary>
        /// クエスト復帰関係のキー(リセットの時使用)
        /// </summary>
        private
        static
        readonly
        string[] ResumeKeys =
        {
            "LastQuestClearCount"
            , "LastQuestAssistUserCsv"
            , "LastQuestAssistUserLeaderCsv"
            , "LastQuestQuestId"
            , "LastQuestQuestKey"
            , "LastQuestUserPartyId"
            , "LastQuestRequestSubQuest"
            , "LastQuestSpecialSallyId"
        };

        /// <summary>
        /// クエストキーを取得する
        /// </summary>
        public static int GetQuestKey()
        {
            // A stored 0 or a missing key means no key is active. Random.Range with int bounds
            // excludes the upper one, so a new key is 1..9999999 and never 0. The same key is
            // returned until ResetQuestKey or DeleteQuestParams clears it.
            int keyValue = DRPlayerPrefs.HasKey("LastQuestQuestKey")
                ? DRPlayerPrefs.GetInt("LastQuestQuestKey") : 0;
            if (keyValue == 0)
            {
                keyValue = UnityEngine.Random.Range(1, 10000000);
                DRPlayerPrefs.SetInt("LastQuestQuestKey", keyValue);
                DRPlayerPrefs.Save();
            }
            return keyValue;
        }
        /// <summary>
        /// クエストキーを初期化する
        /// </summary>
        public static void ResetQuestKey()
        {
            // Writing 0 instead of deleting keeps LastQuestQuestKey present, so it still counts
            // toward the full set in GetQuestResumeParametersState. GetQuestKey then mints a fresh
            // value on its next call.
            DRPlayerPrefs.SetInt("LastQuestQuestKey", 0);
            DRPlayerPrefs.Save();
        }
        /// <summary>
        /// クエスト復帰用のパラメータを保存する
        /// </summary>
        /// <param name="assistUserId"></param>
        /// <param name="assistUserUnitId"></param>
        /// <param name="questId"></param>
        /// <param name="userPartyId"></param>
        public static void SaveQuestParams(long assistUserId, long assistUserUnitId, long questId, long userPartyId, bool requestSubQuest, long specialSallyId)
        {
            // Each piece is saved only when it is found. A missing assist player, unit or quest
            // leaves its key absent, or holding a value from an earlier save, and
            // GetQuestResumeParametersState reports an absent key as broken data.
            DRDataPlayer otherUser = DRDataManager.Instance.UserManager.GetPlayer(assistUserId, true);
            //プレイヤが存在するなら保存する。
            if (otherUser != null)
            {
                DRPlayerPrefs.SetString("LastQuestAssistUserCsv", DRDatabaseManager.Instance.SelectRecord("users", assistUserId));
            }
            // The assist leader is looked up among other players' units first, then among the
            // player's own units, so a self-owned unit can also be saved as the leader.
            DRDataPlayerUnitInstance unit = DRDataManager.Instance.UnitManager.GetOtherPlayerUnit(assistUserUnitId, true);
            if (unit == null)
            {
                unit = DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(assistUserUnitId, true);
            }
            if (unit != null)
            {
                DRPlayerPrefs.SetString("LastQuestAssistUserLeaderCsv", DRDatabaseManager.Instance.SelectRecord("user_units", unit.ID));

                // 最後にリトライしたクエストでの助っ人ユニット装備品を保持
                DRDataUserEquipment user_equipment = unit.UserEquipment;
                if(user_equipment != null)
                {
                    // The equipment key is not in ResumeKeys, so it is optional for resuming. It
                    // is deleted when the leader has no equipment, so LoadQuestParams won't hand
                    // back an earlier quest's equipment record.
                    DRPlayerPrefs.SetString("LastQuestAssistUserLeaderEquipmentCsv", DRDatabaseManager.Instance.SelectRecord("user_equipments", user_equipment.ID));
                }
                else
                {
                    // 助っ人にユーザ装備品がないと思われるので、念のため削除しておく
                    DRPlayerPrefs.DeleteKey("LastQuestAssistUserLeaderEquipmentCsv");
                }
            }

            DRDataQuest quest = DRDataManager.Instance.QuestManager.GetQuest(questId);
            if (quest != null)
            {
                // Stores the clear count as it is now. GetQuestResumeNetworkState later treats a
                // higher live count as the quest already cleared.
                DRPlayerPrefs.SetInt("LastQuestClearCount", quest.ClearCount);
            }
            // Longs and bools go through the DRUtility.Data write helpers, and LoadQuestParams
            // reads them back with the matching read helpers. LastQuestQuestKey is not written
            // here; it comes from GetQuestKey.
            DRUtility.Data.PlayerPrefsWriteLong("LastQuestQuestId", questId);
            DRUtility.Data.PlayerPrefsWriteLong("LastQuestUserPartyId", userPartyId);
            DRUtility.Data.PlayerPrefsWriteBool("LastQuestRequestSubQuest", requestSubQuest);
            DRUtility.Data.PlayerPrefsWriteLong("LastQuestSpecialSallyId", specialSallyId);
            // A single Save after all the writes flushes the whole set together.
            DRPlayerPrefs.Save();
        }
        /// <summary>
        /// クエスト復帰用のパラメータを取得する
        /// </summary>
        /// <param name="assistUserCsv"></param>
        /// <param name="assistUserLeaderCsv"></param>
        /// <param name="assistUserEquipmentCsv"></param>
        /// <param name="questId"></param>
        /// <param name="userPartyId"></param>
        public static void LoadQuestParams(ref string assistUserCsv, ref string assistUserLeaderCsv, ref string assistUserEquipmentCsv, ref long questId, ref long userPartyId
            , ref bool requestSubQuest, ref long specialSallyId)
        {
            // Values are read without checking that they are present, so
            // GetQuestResumeNetworkState is the place to confirm the set first. When no equipment
            // CSV is saved, the equipment argument keeps whatever the caller passed in.
            assistUserCsv = DRPlayerPrefs.GetString("LastQuestAssistUserCsv");
            assistUserLeaderCsv = DRPlayerPrefs.GetString("LastQuestAssistUserLeaderCsv");
            if (DRPlayerPrefs.HasKey("LastQuestAssistUserLeaderEquipmentCsv"))
            {
                assistUserEquipmentCsv = DRPlayerPrefs.GetString("LastQuestAssistUserLeaderEquipmentCsv");
            }
            questId = DRUtility.Data.PlayerPrefsReadLong("LastQuestQuestId");
            userPartyId = DRUtility.Data.PlayerPrefsReadLong("LastQuestUserPartyId");
            requestSubQuest = DRUtility.Data.PlayerPrefsReadBool("LastQuestRequestSubQuest");
            specialSallyId = DRUtility.Data.PlayerPrefsReadLong("LastQuestSpecialSallyId");
        }
        /// <summary>
        /// クエスト復帰用のパラメータを消す
        /// </summary>
        public static void DeleteQuestParams()
        {
            // Removes every key in ResumeKeys, including LastQuestQuestKey, so GetQuestKey
            // generates a new key afterwards and GetQuestResumeParametersState reports None. The
            // leader equipment key and LastQuestHistoryId are not in the list and are kept.
            foreach (string key in ResumeKeys)
            {
                DRPlayerPrefs.DeleteKey(key);
            }

            // 再開データ削除
            DRBattleResumeManager.Delete();
        }
        /// <summary>
        /// 復帰用のネットワークパラメータの状態を取得する。
        /// </summary>
        public static EQuestResumeState GetQuestResumeNetworkState()
        {
            // Checks run in a fixed order and the first failure is returned: an incomplete key
            // set, then the 23h55m limit on QuestPrepareTime, then an unknown quest ID, then
            // whether the quest was cleared since saving.
            EQuestResumeState resumeParameterState = GetQuestResumeParametersState();
            if (resumeParameterState != EQuestResumeState.Resumable)
            {
                return resumeParameterState;
            }
            if (DRNetworkUtility.Transaction.IsOverTimeFromBeforeCommunication("QuestPrepareTime"))
            {
                return EQuestResumeState.TimeLimit;
            }
            long questId = DRUtility.Data.PlayerPrefsReadLong("LastQuestQuestId");
            DRDataQuest quest = DRDataManager.Instance.QuestManager.GetQuest(questId);
            if (quest == null)
            {
                return EQuestResumeState.BrokenNetworkData;
            }
            if (quest.QuestGroup.Type != EQuestType.Gate)
            {
                // For non-gate quests, the live ClearCount (left) is compared with the saved one
                // (right), both clamped to at least 0. Saved 2 with live 3 gives Cleared, and
                // equal counts stay resumable. LastQuestClearCount is always present here because
                // the key set was already complete.
                int clearCountBefore = quest.ClearCount < 0 ? 0 : quest.ClearCount;
                int clearCountAfter = DRPlayerPrefs.GetInt("LastQuestClearCount");
                clearCountAfter = clearCountAfter < 0 ? 0 : clearCountAfter;
                if (clearCountAfter < clearCountBefore)
                {
                    return EQuestResumeState.Cleared;
                }
            }
            else
            {
                // Gate quests use the saved party instead. A SortieStatus of Clear or SpecialClear
                // gives GateCleared, while a missing party or a null status stays resumable.
                long userPartyId = DRUtility.Data.PlayerPrefsReadLong("LastQuestUserPartyId");
                DRDataParty userParty = DRDataManager.Instance.UnitManager.GetPlayerParty(userPartyId);
                if (userParty != null && userParty.SortieStatus != null && (userParty.SortieStatus.Value == ESortieStatus.Clear || userParty.SortieStatus.Value == ESortieStatus.SpecialClear))
                {
                    return EQuestResumeState.GateCleared;
                }
            }
            return EQuestResumeState.Resumable;
        }
        /// <summary>
        /// クエスト復帰用のパラメータの状態
        /// </summary>
        /// <returns></returns>
        private static EQuestResumeState GetQuestResumeParametersState()
        {
            // Returns None when no key exists and Resumable only when every key in ResumeKeys is
            // present. Any partial set, e.g. 7 of 8, is BrokenNetworkData. Presence alone counts,
            // so a LastQuestQuestKey holding 0 still counts.
            EQuestResumeState state = EQuestResumeState.None;
            int count = 0;
            foreach (string key in ResumeKeys)
            {
                if (DRPlayerPrefs.HasKey(key))
                {
                    count++;
                }
            }
            if (count == ResumeKeys.Length)
            {
                state = EQuestResumeState.Resumable;
            }
            else if (count > 0)
            {
                state = EQuestResumeState.BrokenNetworkData;
            }
            return state;
        }

        /// <summary>
        /// 最後のクエストの履歴IDを保存
        /// </summary>
        /// <param name="historyId"></param>
        public static void SaveLastQuestHistoryID(long historyId)
        {
            // No Save follows this write or the delete below, unlike SaveQuestParams.
            DRUtility.Data.PlayerPrefsWriteLong("LastQuestHistoryId", historyId);
        }
        /// <summary>
        /// 最後のクエストの履歴IDを削除
        /// </summary>
        public static void RemoveLastQuestHistoryID()
        {
            DRPlayerPrefs.DeleteKey("LastQuestHistoryId");
        }
        /// <summary>
        /// 最後のクエストの履歴IDを取得
        /// </summary>
        public static long GetLastQuestHistoryID()
        {
            return DRUtility.Data.PlayerPrefsReadLong("LastQuestHistoryId");
        }
    }
    #endregion
    #region サブクラス - データ操作
    public static class Data
    {
        /// <summary>
        /// DLキャッシュ削除
        /// </summary>

        public static void ClearAllCaches()
        {
            // Wipes data, then downloaded resources, then the tutorial flag, and finally the quest
            // resume keys and battle resume data.
            ClearAllDataCache();
            ClearAllResourceCache();
            ClearAllTutorialCache();

            //クエスト復帰不可
            DRNetworkUtility.Quest.DeleteQuestParams();
            //再開不可
            DRBattleResumeManager.Delete();
        }
        public static void ClearAllDataCache()
        {
            // Deletes the database files, then resets master download times and table definitions.
            ClearDatabaseCSV();
            ClearDatabaseMasterDownloadTimes();
            ClearDatabaseTableDefinitions();
        }
        public static void ClearAllResourceCache()
        {
            // The manifest goes first, then the resource directories and any leftover .zip files.
            ClearResourceManifest();

            DeleteAllResourceCache();
            ClearAllCompressCache();
        }

        public static void DeleteAllResourceCache()
        {
            // Each path is FileContentPath plus a constant from DRResourceConstant.Const, and all
            // three are removed the same way through DeleteDirAndFiles.
            string content3_path = SysGame.File.FileContentPath + DRResourceConstant.Const.PLATFORM_START_STR_CHECK;
            string zip_path = SysGame.File.FileContentPath + DRResourceConstant.Const.ZIP_STR;
            string zip_tutorial_path = SysGame.File.FileContentPath + DRResourceConstant.Const.TUTORIAL_ZIP_STR;

            //リソースのディレクトリ削除
            DeleteDirAndFiles(content3_path);
            //zipファイルの削除
            DeleteDirAndFiles(zip_path);
            //zipファイル(チュートリアル)の削除
            DeleteDirAndFiles(zip_tutorial_path);
        }

        private static void DeleteDirAndFiles(string path)
        {
            string[] file_names = null;
            string[] directory_names = null;

            // A path that does not exist is left alone.
            if (Directory.Exists(path))
            {
                try
                {
                    // If listing throws, whichever array was not yet filled stays null and its
                    // deletes are skipped.
                    file_names = Directory.GetFiles(path);
                    directory_names = Directory.GetDirectories(path);
                }
                catch (System.Exception)
                {
                    // エラー処理無し
                }

                // Top-level files go first, then each subdirectory recursively, so the
                // non-recursive Directory.Delete below only has to remove an empty folder. If
                // anything is left it throws, and that exception is swallowed.
                if (file_names != null && 0 < file_names.Length)
                {
                    DeleteFiles(file_names);
                }
                if (directory_names != null && 0 < directory_names.Length)
                {
                    DeleteDirectories(directory_names);
                }

                try
                {
                    // 削除前のディレクトリ存在確認
                    if (Directory.Exists(path))
                    {
                        // 削除
                        Directory.Delete(path);
                    }
                }
                catch (System.Exception)
                {
                    // エラー処理無し
                }
            }
        }

        private static void DeleteFiles(string[] paths)
        {
            // Each file is tried on its own, so a failure on one does not stop the rest.
            for (int i = 0; i < paths.Length; i++)
            {
                try
                {
                    if (File.Exists(paths[i]))
                    {
                        File.Delete(paths[i]);
                    }
                }
                catch (System.Exception)
                {
                    // エラー処理無し
                }
            }
        }

        private static void DeleteDirectories(string[] paths)
        {
            // iOS11.2(?)上で上層が消えない不具合が報告されているため、
            // OverLoadで、サブディレクトリも削除する処理に変更。
            // （万一、何らかの不具合ケースで共有領域のファイルが消えるとしたら、
            // 　Deleteコールの前提を満たしていない状況が発生しているはず、となれば、
            // 　共有領域が削除されたらマズイ場面でファイルが消えるわけで、そもそも最初にそちらを直すべき。）
            for (int i = 0; i < paths.Length; i++)
            {
                try
                {
                    if (Directory.Exists(paths[i]))
                    {
                        // Passing true removes the whole subtree in one call. Failures are
                        // swallowed per directory, so the loop goes on to the next one.
                        Directory.Delete(paths[i], true);
                    }
                }
                catch (System.Exception)
                {
                    // エラー処理無し
                }
            }
        }
        
        public static void ClearAllTutorialCache()
        {
			//チュートリアル途中フラグを削除
			if( DRPlayerPrefs.HasKey( "TutorialProgress" ) )
			{
				// Only the TutorialProgress key is removed here.
				DRPlayerPrefs.DeleteKey( "TutorialProgress" );
			}
        }

        //-------------------

        public static void ClearResourceManifest()
        {
            // SysGame.Create runs before SysGame.File.FileContentPath is read. Manif.dat under
            // that path is then deleted if present.
            SysGame.Create();
            String downloaded_file = SysGame.File.FileContentPath + "Manif.dat";
            try
            {
				if (File.Exists(downloaded_file))
				{
					File.Delete(downloaded_file);
				}
            }
            catch (System.Exception)
            {
                // エラー処理無し
            }
        }

        public static void ClearAllCompressCache()
        {
            try
            {
                // Deletes every file whose path contains ".zip" at the top level of zip/ and
                // zip_tutorial/. One try covers the whole loop, so an exception, such as a missing
                // zip/ folder, also skips zip_tutorial/.
                string[] search_paths = { "zip/", "zip_tutorial/" };
			
                foreach( string search in search_paths )
                {
                    string[] files = Directory.GetFiles( SysGame.File.FileContentPath + search);
                    foreach (string filePath in files)
                    {
                        if (filePath.Contains(".zip"))
                        {
                            File.Delete(filePath);
                        }
                    }
                }
            }
            catch(System.Exception)
            {
                // エラー処理無し
            }
        }

        //-------------------

        public static void ClearDatabaseCSV()
        {
            // Each of these three database steps does nothing when DRDatabaseManager.Instance is
            // null.
            DRDatabaseManager db = DRDatabaseManager.Instance;
            if( db != null )
            {
                db.DeleteDatabaseFiles();
            }
        }

        public static void ClearDatabaseMasterDownloadTimes()
        {
            DRDatabaseManager db = DRDatabaseManager.Instance;
            if( db != null )
            {
                db.ResetMasterDownloadTimes();
            }
        }

        public static void ClearDatabaseTableDefinitions()
        {
            DRDatabaseManager db = DRDatabaseManager.Instance;
            if( db != null )
            {
                db.ResetTableDefinitions();
            }
        }
        #endregion

        #region データベース更新
        public static void UpdateDatabase(PutQuestResult api_result)
        {
            // Applies a PutQuestResult to the local managers section by section. Single-record
            // strings are applied only when non-empty, while the array fields walked with foreach
            // must be non-null.
            var manager = DRDataManager.Instance;

            #region プレイヤーデータ要素の更新
            if (string.IsNullOrEmpty(api_result.user) == false)
            {
                manager.UserManager.ReplacePlayerRecord(api_result.user);
            }
            #endregion
            #region クエスト要素の更新
            //デイリークエスト消化履歴の更新
            manager.QuestManager.UpdateDailyQuestClearHistory(api_result.cleared_daily_quest_ids, api_result.not_cleared_daily_quest_ids, DRServerTime.Time);
            if (string.IsNullOrEmpty(api_result.user_quest_group_special_point) == false)
            {
                manager.QuestManager.ReplaceData("user_quest_group_special_points", api_result.user_quest_group_special_point);
            }
            foreach (string item in api_result.user_quest_reward_conditions)
            {
                manager.QuestManager.ReplaceData("user_quest_reward_conditions", item);
            }
            foreach (string item in api_result.user_quest)
            {
                manager.QuestManager.ReplaceData("user_quests", item);
            }
            foreach (string item in api_result.user_quest_groups)
            {
                manager.QuestManager.ReplaceData("user_quest_groups", item);
            }
            #endregion
            #region プレイヤーユニット要素の更新
            // Unit records and units are handed to the manager as whole arrays.
            manager.UnitManager.ReplaceUserUnitRecords(api_result.user_unit_record);
            manager.UnitManager.ReplacePlayerUnits(api_result.user_units);
            #endregion
            #region 装備品要素の更新
            foreach (string item in api_result.user_equipment_records)
            {
                manager.EquipmentManager.ReplaceUserEquipmentRecord(item);
            }
            foreach (string item in api_result.user_equipments)
            {
                // Own equipment is replaced with the flag true, whereas ReplaceOtherPlayerData
                // passes false for other players.
                manager.EquipmentManager.ReplaceUserEquipments(item, true);
            }
            #endregion

            #region 秘宝要素の更新
            if (string.IsNullOrEmpty(api_result.user_treasure) == false)
            {
                manager.EconomyManager.ReplaceData("user_treasures", api_result.user_treasure);
            }
            if (string.IsNullOrEmpty(api_result.user_treasure_group) == false)
            {
                manager.EconomyManager.ReplaceData("user_treasure_groups", api_result.user_treasure_group);
            }
            #endregion


            #region パーティ要素の更新
            // Parties are rebuilt only when at least one of the three party arrays has entries. If
            // all three are null or empty, the existing parties are left as they are.
            if ((api_result.new_user_parties != null && 0 < api_result.new_user_parties.Length)
                || (api_result.new_user_party_units != null && 0 < api_result.new_user_party_units.Length)
                || (api_result.new_user_support_slot_units != null && 0 < api_result.new_user_support_slot_units.Length))
            {
                manager.UnitManager.UpdateParties(api_result.new_user_parties, api_result.new_user_party_units, api_result.new_user_support_slot_units, false);
            }
            #endregion

            #region チケット要素の更新
            foreach (string item in api_result.user_tickets)
            {
                manager.EconomyManager.ReplaceData("user_tickets", item);
            }
            #endregion

            #region バトルアイテム要素の更新
            manager.BattleItemManager.ReplaceRecords("user_battle_items", api_result.user_battle_items);
            #endregion

            #region ミッション要素の更新メイン
            // Missions are reset only when the field is present; null keeps the current missions.
            if (api_result.user_missions != null)
            {
                //消化されているデータが入ってきていたら
                manager.EconomyManager.ResetUserMissions(api_result.user_missions);
            }
            #endregion
        }
    }
    #endregion

    #region サブクラス - クエスト結果
    /// <summary>
    /// クエストの結果に関するユーティリティ
    /// </summary>
    public
    static
    class Result
    {
        /// <summary>
        /// チュートリアル進捗が更新したときにもらえる所持金
        /// </summary>
        private
        static
        readonly
        int TutorialGoldReward = 100;

        /// <summary>
        /// クエスト結果から表示情報に反映させる
        /// </summary>
        public static DRPutQuestResultNetworkData ReflectQuestResult(PutQuestResult putQuestResult, int dropGold, long questID, List<DRData.DRDataBattleItemManager.FormationItem> usedItem, List<long> notHaveUnitIDs, List<long> notHaveEquipmentIDs)
        {
            //1,まずは差分をデータベースに適用する
            DRPutQuestResultNetworkData myResultData = new DRPutQuestResultNetworkData(questID);
            // The before snapshot is taken ahead of UpdateDatabase, and the after snapshot only
            // after the user, unit and economy managers are re-read, so the two calls bracket this
            // result. Moving either call would mix old and new values.
            myResultData.SetBeforeData(dropGold);

            DRNetworkUtility.Data.UpdateDatabase(putQuestResult);
            // Used formation items are recorded first, then consumed locally.
            DRDataManager.Instance.BattleItemManager.SaveUsedItems(usedItem);
            DRDataManager.Instance.BattleItemManager.ConsumeUseItemFromFormation();

            #region クエストTips
            //クエストTipsのURL
            DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Clear();
            //今回受け取ったデータはすべて設定しなおさなければならない。
            for (int i = 0; i < putQuestResult.quest_tip_ids.Length; i++)
            {
                // Every tip ID in the reply must resolve through GetQuestTip, since its URL is
                // read directly. The queue is rebuilt in the reply's order.
                DRData.DRDataQuestTip quest_tip = DRData.DRDataManager.Instance.QuestManager.GetQuestTip(putQuestResult.quest_tip_ids[i]);
                DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Enqueue(quest_tip.URL);
            }
            #endregion

            //表示データ更新
            DRDataManager.Instance.UserManager.ResetFriendMyMax();
            // These re-reads follow UpdateDatabase so the managers hold the new rows before
            // SetAfterData.
            DRDataManager.Instance.UnitManager.InitializeFromDBUser();
            DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
            myResultData.SetAfterData();

            // Gold gain is read from the current quest's route, so PlayerCurrentQuest must be set
            // when this runs.
            myResultData.SetRewardInfo(putQuestResult, notHaveUnitIDs, notHaveEquipmentIDs, DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.GainGold);

            // A null used_units leaves UsedUnits holding its previous value.
            if (putQuestResult.used_units != null)
            {
                // 使用したユニットを保持
                DRTemporaryGameData.User.UsedUnits = putQuestResult.used_units;
            }
            return myResultData;
        }

        public static DRPutQuestResultNetworkData ReflectQuestResultForTutorial(int dropGold, long questID, List<long> tutorialDropUnitEnemyIds)
        {
            //1,まずは差分をデータベースに適用する

            //リザルト情報を作成する
            DRPutQuestResultNetworkData myResultData = new DRPutQuestResultNetworkData(questID);
            myResultData.SetBeforeData(dropGold);

            //チュートリアルマスターデータディレクトリ
            string tutorialMasterDir = string.Empty;

            // Progress01–04 select Result1–4. Any other progress leaves the directory empty, so
            // the loads below use paths such as "/users".
            switch (DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress)
            {
                case ETutorialProgress.Progress01:
                    tutorialMasterDir = "Database/TutorialDatas/Result1";
                    break;
                case ETutorialProgress.Progress02:
                    tutorialMasterDir = "Database/TutorialDatas/Result2";
                    break;
                case ETutorialProgress.Progress03:
                    tutorialMasterDir = "Database/TutorialDatas/Result3";
                    break;
                case ETutorialProgress.Progress04:
                    tutorialMasterDir = "Database/TutorialDatas/Result4";
                    break;
            }

            TextAsset csvAsset = null;
            string[] datas = null;
            string data = null;

            var dataManager = DRDataManager.Instance;
            var databaseManager = DRDatabaseManager.Instance;

            // Name, element and secret type are read before the tutorial users CSV overwrites the
            // player row, and they are written back after it.
            string userName = null;
            if (dataManager.UserManager != null)
            {
                userName = dataManager.UserManager.Player.Name;
            }
            int element = 0;
            if (dataManager.UserManager != null)
            {
                element = (int)dataManager.UserManager.Player.Element;
            }
            int secretType = 0;
            if (dataManager.UserManager != null)
            {
                secretType = dataManager.UserManager.Player.SecretType;
            }


			#region テーブルの削除
			// These four tables are emptied first, so the tutorial rows replace the player's quest
			// and treasure data instead of merging with it.
			databaseManager.ClearTable( "user_quests" );
			databaseManager.ClearTable( "user_quest_groups" );
			databaseManager.ClearTable( "user_treasure_groups" );
			databaseManager.ClearTable( "user_treasures" );
			#endregion
			
            #region プレイヤーデータの更新
            csvAsset = Resources.Load(tutorialMasterDir + "/" + "users") as TextAsset;
            if (csvAsset != null && string.IsNullOrEmpty(csvAsset.text) == false)
            {
                // Each tutorial CSV is split into lines, and blank lines, such as after a trailing
                // newline, are skipped. Each remaining line goes through TutorialDeleteSQLFormat
                // before it is applied.
                datas = csvAsset.text.Split('\n');

                foreach (string userDatas in datas)
                {
                    if (string.IsNullOrEmpty(userDatas))
                    {
                        continue;
                    }

                    data = DRUtility.Data.TutorialDeleteSQLFormat(userDatas);
                    dataManager.UserManager.ReplacePlayerRecord(data);
                }
            }
            #endregion

            #region クエスト更新
            csvAsset = Resources.Load(tutorialMasterDir + "/" + "user_quest_group_special_points") as TextAsset;
            if (csvAsset != null && string.IsNullOrEmpty(csvAsset.text) == false)
            {
                // This file is applied whole, not line by line, so it is taken as a single record.
                data = DRUtility.Data.TutorialDeleteSQLFormat(csvAsset.text);
                dataManager.QuestManager.ReplaceData("user_quest_group_special_points", data);
            }
            csvAsset = Resources.Load(tutorialMasterDir + "/" + "user_quest_groups") as TextAsset;
            if (csvAsset != null && string.IsNullOrEmpty(csvAsset.text) == false)
            {
                datas = csvAsset.text.Split('\n');

                foreach (string userDatas in datas)
                {
                    if (string.IsNullOrEmpty(userDatas))
                    {
                        continue;
                    }

                    data = DRUtility.Data.TutorialDeleteSQLFormat(userDatas);
                    dataManager.QuestManager.ReplaceData("user_quest_groups", data);
                }
            }
            csvAsset = Resources.Load(tutorialMasterDir + "/" + "user_quests") as TextAsset;
            if (csvAsset != null && string.IsNullOrEmpty(csvAsset.text) == false)
            {
                datas = csvAsset.text.Split('\n');

                foreach (string userDatas in datas)
                {
                    if (string.IsNullOrEmpty(userDatas))
                    {
                        continue;
                    }

                    data = DRUtility.Data.TutorialDeleteSQLFormat(userDatas);
                    dataManager.QuestManager.ReplaceData("user_quests", data);
                }
            }
            #endregion

            #region ユニットの更新
            csvAsset = Resources.Load(tutorialMasterDir + "/" + "user_unit_records") as TextAsset;
            if (csvAsset != null && string.IsNullOrEmpty(csvAsset.text) == false)
            {
                datas = csvAsset.text.Split('\n');

                for (int i = 0; i < datas.Length; i++)
                {
                    if (string.IsNullOrEmpty(datas[i]))
                    {
                        continue;
                    }

                    data = DRUtility.Data.TutorialDeleteSQLFormat(datas[i]);
                    // Each unit record line is wrapped in a one-element array for
                    // ReplaceUserUnitRecords.
                    dataManager.UnitManager.ReplaceUserUnitRecords(new string[1] { data });
                }
            }
            #endregion

            #region ユーザーユニットの更新
            csvAsset = Resources.Load(tutorialMasterDir + "/" + "user_units") as TextAsset;
            if (csvAsset != null && string.IsNullOrEmpty(csvAsset.text) == false)
            {
                datas = csvAsset.text.Split('\n');

                foreach (string userDatas in datas)
                {
                    if (string.IsNullOrEmpty(userDatas))
                    {
                        continue;
                    }

                    // The first value after the first '(' is taken as the unit master ID, and its
                    // thousands part is compared with the leader's element. For example, 3012 /
                    // 1000 = 3 is kept only when the leader's element is 3, and IDs 4000–4999 are
                    // always kept. A line without '(' throws.
                    string[] parenSplit = userDatas.Split(new char[] { '(' });
                    string[] columnValues = parenSplit[1].Split(new char[] { ',' });
                    long unitMasterID = long.Parse(columnValues[0]);

                    if (unitMasterID / 1000 != (int)dataManager.UserManager.Player.LeaderUnit.Element && unitMasterID / 1000 != 4 /*無属性*/)
                    {
                        continue;
                    }

                    data = DRUtility.Data.TutorialDeleteSQLFormat(userDatas);
                    dataManager.UnitManager.ReplacePlayerUnit(data);
                }
            }
            #endregion

            DRDataDictionary<string, string> uploadDatas = new DRDataDictionary<string, string>();

            #region チュートリアルのユーザーデータは、ユーザ名を入れておく。
            // Puts the values read before the users CSV was applied back onto the player row, with
            // the element stored under trademark.
            uploadDatas.Add("name", userName.ToString());
            uploadDatas.Add("trademark", element.ToString());
            uploadDatas.Add("secret_type", secretType.ToString());
            dataManager.UserManager.UpdateRecord("users", DRDataUserManager.PlayerID, uploadDatas);
            #endregion

            #region チュートリアルドロップとゴールドの更新
            //ゴールドはドロップ内容と初心者ボーナスを足した所持金
            int afterGold = myResultData.BeforeUserInfo.Gold + dropGold;
			
			// チュートリアル進捗に合わせてゴールド付与
			var tutorial = dataManager.MiscManager.Tutorial.TutorialProgress;
			// Gold is the before-quest amount plus dropGold, plus TutorialGoldReward (100) in
			// Progress01–04: before 500 and drop 30 gives 630. The total is written directly as
			// gold_amount.
			if ( tutorial == ETutorialProgress.Progress01
				|| tutorial == ETutorialProgress.Progress02
                    || tutorial == ETutorialProgress.Progress03
			    || tutorial == ETutorialProgress.Progress04
			)
			{
				afterGold += TutorialGoldReward;
			}
            
            DRDataDictionary<string, string> replace = new DRDataDictionary<string, string>();
            replace.Add("gold_amount", afterGold.ToString());
            dataManager.EconomyManager.UpdateData("users", DRDataUserManager.PlayerID, replace);

            //秘宝の付与
            if (dataManager.MiscManager.Tutorial.TutorialProgress == ETutorialProgress.Progress04)
            {
                // At Progress04 only, two treasure records built by inserting secretType into
                // fixed CSV templates are written to user_treasures and user_treasure_groups.
                string userTreasureCSV = string.Format("1,1,10010{0}01,1", secretType);
                dataManager.EconomyManager.ReplaceData("user_treasures", userTreasureCSV);
                userTreasureCSV = string.Format("1,1,1000010{0},1", secretType);
                dataManager.EconomyManager.ReplaceData("user_treasure_groups", userTreasureCSV);
            }
            #endregion

            //2.最新のデータベースから情報を抜き出して、新しく参照を作る。
            dataManager.QuestManager.TutorialInitializeFromDB();
            // Data is re-read from the database before references are linked, so the link step
            // sees the new tutorial rows.
            dataManager.QuestManager.TutorialLinkDataReferences();

            //クエスト直後の画面描画時にエラーログが出るので、あらかじめリセットしておく
            DRDataManager.Instance.UserManager.ResetFriendMyMax();
            DRDataManager.Instance.UnitManager.InitializeFromDBUser();
            DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

            myResultData.SetAfterData();

            // With no server reply, SetRewardInfo gets null and empty lists, and the drops come
            // from the enemy IDs passed in.
            myResultData.SetRewardInfo(null, new List<long>(), new List<long>(), DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.GainGold);
            myResultData.SetDropInfoForTutorial(tutorialDropUnitEnemyIds);

            return myResultData;
        }

        public static void SetupTutorialAssistantUser()
        {
            var userManager = DRDataManager.Instance.UserManager;

            //フレンドマスター作って適用する
            DRDataDictionary<bool, List<long>> tutorialFriend = new DRDataDictionary<bool, List<long>>();
            List<long> tutorialList = new List<long>();
            // Player ID 2 is the only assist candidate, listed as a friend whose point was already
            // granted. All four lists exist so both dictionaries have the same true/false shape
            // that UpdateAssistUsers builds.
            tutorialList.Add(2);
            tutorialFriend.Add(true, tutorialList);			//フレンドポイント渡し済みにする
            tutorialFriend.Add(false, new List<long>());	//空リスト入れておく

            //アシストユーザマスター作って適用する
            DRDataDictionary<bool, List<long>> tutorialUser = new DRDataDictionary<bool, List<long>>();
            tutorialUser.Add(true, new List<long>());
            tutorialUser.Add(false, new List<long>());

            // Arguments are passed in the same order as UpdateAssistUsers, so id 2 ends up
            // in the friend dictionary.
            userManager.SetAssistUser(tutorialFriend, tutorialUser);
        }

        /// <summary>
        /// リトライの場合はサーバで管理しているのでリザルト結果は
        /// 表示用のみの使用
        /// </summary>
        /// <param name="response"></param>
        public static void ReflectQuestResultForGate(WebApi.PostQuestPartyPossession response)
        {
            //ギミックの所持パーティ
            foreach (var responseData in response.user_party_possessions)
            {
                // Unlike ReflectQuestResult, there is no UpdateDatabase call and no before/after
                // snapshot. Only possessions, parties and battle items are replaced, formation
                // items are consumed, and the tips queue is refilled.
                DRDataManager.Instance.EconomyManager.ReplaceData("user_party_possessions", responseData);
            }
            //パーティ
            foreach (var responseData in response.user_parties)
            {
                DRDataManager.Instance.UnitManager.ReplaceUserParties(responseData);
            }

            // 所持アイテムを反映
            DRDataManager.Instance.BattleItemManager.ReplaceRecords("user_battle_items", response.user_battle_items);

            // 使用済みとしてバフレベルのアイテムをローカルで消費する
            DRDataManager.Instance.BattleItemManager.ConsumeUseItemFromFormation();

            #region クエストTips
            //クエストTipsのURL
            DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Clear();
            //今回受け取ったデータはすべて設定しなおさなければならない。
            for (int i = 0; i < response.quest_tip_ids.Length; i++)
            {
                // Same rebuild as in ReflectQuestResult, so every ID must resolve to a tip.
                DRData.DRDataQuestTip quest_tip = DRData.DRDataManager.Instance.QuestManager.GetQuestTip(response.quest_tip_ids[i]);
                DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Enqueue(quest_tip.URL);
            }
            #endregion
        }
        #endregion
    }
}
