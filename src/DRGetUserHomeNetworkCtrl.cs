/*
 * Downloads the player's full state and rebuilds the local user database and temporary game data
 * from it. Init resets the temporary data and starts the request, and connection errors are
 * retried through Retry. When the response checks out as WebApi.GetUser, Finish adds Success to
 * SuccessEvent and calls OnSuccess, so Success later reads the shared json field. Success
 * refreshes the user tables through UpdateUserDatas and LoadUserDatabaseDataRecords, then copies
 * the bonus and assist counters, and only then notifies the caller's event.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class DRGetUserHomeNetworkCtrl : DRNetworkCtrl
{
    /// <summary>
    /// One template instance builds the request and parses the response, so GetWWW and
    /// DeserializeJSON stay paired for the same API.
    /// </summary>
    WWWTemplete.GetUser template = new WWWTemplete.GetUser();

    public void Init(DRNetworkEventDefault eventData, bool checkMasterUpdate = false)
    {
        // Temporary data is reset before the request starts, so the values Success writes come
        // from this response alone.
        DRTemporaryGameData.Reset();

        EventData = eventData;
        // Connection failures are retried rather than reported; Retry below reissues the same
        // request.
        ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;
        StartCommunication();
    }


    public override void Retry()
    {
        base.Retry();
        // base.Retry runs first, then the request is rebuilt from GetWWW.
        StartCommunication();
    }

    protected override UnityEngine.WWW GetWWW()
    {
        return template.GetWWW();
    }

    protected override WebApi.HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON(www);
    }

    protected override void Finish()
    {
        // A null json, or a response that does not check out as WebApi.GetUser, goes to OnFailed
        // and no local data is touched.
        if (null != json && json.isOk<WebApi.GetUser>())
        {
            // Success is added to SuccessEvent before OnSuccess is called; because Success casts
            // json, json must still hold this response when the event fires.
            SuccessEvent += Success;
            OnSuccess(true, false, true);
        }
        else
        {
            OnFailed();
        }
    }

    private void Success()
    {
        WebApi.GetUser data = json as WebApi.GetUser;

        // ユーザデータを更新
        UpdateUserDatas(data);

		//ログインボーナスを取得したか取得
		DRTemporaryGameData.BonusData.GotLoginBoardBonus = data.login_board_bonus_receive;
		DRTemporaryGameData.BonusData.GotLoginTotalBonus = data.login_total_bonus_receive;

        //ボス戦援助回数更新
        DRTemporaryGameData.BonusData.AssistFriendCount = data.assist_count_friend_only;
        DRTemporaryGameData.BonusData.AssistOtherCount = data.assist_count_without_friend;

        (EventData as DRNetworkEventDefault).OnSuccess();
    }

    private void UpdateUserDatas(WebApi.GetUser data)
    {
        // The player ID is the first comma-separated field of the user CSV row, so "1234,xyz,..."
        // gives 1234; a non-numeric first field makes long.Parse throw.
        DRData.DRDataUserManager.SetPlayerID(long.Parse(data.user.Split(',')[0]));

        DRData.DRDataUserManager.SetAlreadyTransmittedYellUserIDs(data.already_transmitted_yell_user_ids);

        DRData.DRDataUserManager.SetUserRole(data.user_type);

        // The user tables are cleared and refilled here, before any of the temporary data below is
        // written.
        LoadUserDatabaseDataRecords(data);

        // DB→Tempデータ作成
        DRTemporaryGameData.DataSystem.InvitedFlag = data.invited_flag;
        DRTemporaryGameData.DataSystem.TotalLoginCount = data.total_login_count;
        DRTemporaryGameData.DataSystem.cleared_daily_quest_ids = data.cleared_daily_quest_ids;
        DRTemporaryGameData.DataSystem.not_cleared_daily_quest_ids = data.not_cleared_daily_quest_ids;

		// Cleared first so the true and false keys added below start from an empty dictionary; a
		// key stays absent when the server sends null for that list.
		DRTemporaryGameData.NormalBattleAssists.FriendIDDict.Clear();

        if (data.already_acquired_point_friend_user_ids != null)
        {
            List<long> tempList = new List<long>(data.already_acquired_point_friend_user_ids);
            // Key true holds friends whose points were already acquired; key false, below, holds
            // those not yet acquired.
            DRTemporaryGameData.NormalBattleAssists.FriendIDDict.Add(true, tempList);
        }

        if (data.not_yet_acquired_point_friend_user_ids != null)
        {
            List<long> tempList = new List<long>(data.not_yet_acquired_point_friend_user_ids);
            DRTemporaryGameData.NormalBattleAssists.FriendIDDict.Add(false, tempList);
        }


        // Unlike the friend lists, these two lists are always stored under both keys, and they
        // stay empty when no non-friend users arrive.
        List<long> alreadyOtherList = new List<long>();
        List<long> notYetOtherList = new List<long>();

        if(data.not_friend_users != null)
        {
            foreach (WebApi.GetUser.Not_Friend_Users user in data.not_friend_users)
            {
                // These inserts run after LoadUserDatabaseDataRecords has committed its
                // transaction, adding each non-friend user's user row, leader unit and leader
                // equipment.
                DRDatabaseManager.Instance.InsertRecord(DRData.DRDataUserManager.TableName, user.user, true);
                DRDatabaseManager.Instance.InsertRecord(DRData.DRDataUnitManager.UserUnitTableName, user.leader_unit, true);
                DRDatabaseManager.Instance.InsertRecord(DRData.DRDataEquipmentManager.TableName, user.leader_unit_equipment, true);

                // A zero already_acquired_point puts the user in the not-yet list, and any other
                // value counts as already acquired: 0 goes to notYet, 1 goes to already.
                if (user.already_acquired_point == 0)
                {
                    notYetOtherList.Add(DRUtility.Data.GetIDFromCsv(user.user));
                }
                else
                {
                    alreadyOtherList.Add(DRUtility.Data.GetIDFromCsv(user.user));
                }
            }
        }

        // A new dictionary replaces the previous one instead of being cleared.
        DRTemporaryGameData.NormalBattleAssists.OtherIDDict = new DRData.DRDataDictionary<bool, List<long>>();

        DRTemporaryGameData.NormalBattleAssists.OtherIDDict.Add(false, notYetOtherList);
        DRTemporaryGameData.NormalBattleAssists.OtherIDDict.Add(true, alreadyOtherList);

        DRTemporaryGameData.User.TeamId = data.team_id;
        DRTemporaryGameData.User.UsedUnits = data.used_units;
    }

    /// <summary>
    /// Replaces every user table with the server's copy inside one transaction: all listed tables
    /// are cleared first, then rows are inserted table by table, and the commit comes last.
    /// </summary>
    private void LoadUserDatabaseDataRecords(WebApi.GetUser data)
    {
        DRDatabaseManager manager = DRDatabaseManager.Instance;

        // Begin and commit bracket all clearing and inserting; an exception in between means the
        // commit is never reached.
        manager.TransactionBegin();

        string[] tableName = new string[]
        { 
            DRData.DRDataUserManager     .TableName,
            DRData.DRDataUnitManager     .UserUnitTableName,
            DRData.DRDataEquipmentManager.TableName,
                                                        DRConstant.File.UserRecordFriend,
                                                        DRConstant.File.UserRecordFriendRequest,
                                                        DRConstant.File.UserRecordPresent,
            DRData.DRDataUserManager     .OptionTableName,
                                                        DRConstant.File.UserRecordParty,
                                                        DRConstant.File.UserRecordPartyPossession,
                                                        DRConstant.File.UserRecordPartyUnit,
                                                        DRConstant.File.UserRecordQuest,
                                                        DRConstant.File.UserRecordQuestGroup,
                                                        DRConstant.File.UserRecordLoginBoardBonus,
                                                        DRConstant.File.UserRecordLoginTotalBonus,
                                                        DRConstant.File.UserRecordTicket,
                                                        DRConstant.File.UserRecordUnitRecord,
                                                        "user_equipment_records",
                                                        DRConstant.File.UserRecordGacha,
                                                        DRConstant.File.UserRecordInvite,
                                                        DRConstant.File.UserRecordTutorial,
                                                        DRConstant.File.UserRecordTreasureGroup,
                                                        DRConstant.File.UserRecordQuestGroupSpecialPoint,
                                                        DRConstant.File.UserRecordQuestRewardCondition,
                                                        DRConstant.File.UserRecordTreasure,
            DRData.DRDataUnitManager     .SupportSlotTableName,
            DRData.DRDataNormalBattleItemManager     .TableName,
            DRData.DRDataManager   .UserFragmentSoulExchangeRewardsTableName,        //ソウル交換聖域上限データ
            DRData.DRDataManager   .UserRingExchangeRewardsTableName,        //リング交換聖域上限データ
            DRData.DRDataManager   .UserShopItemSetBonusesTableName,
        };

        // USERテーブル内容初期化
        foreach (string name in tableName)
        {
            // Clearing before inserting makes the response the only source of these rows, so rows
            // the server no longer sends do not stay behind locally.
            manager.ClearTable(name);
        }

        // Rows for other players from the friend and request loops also go into users, user_units
        // and user_equipments, so these tables hold more than the player's own records.
        manager.InsertRecord("users", data.user, true);
        InsertRecords("user_units", data.user_units);
        InsertRecords("user_equipments", data.user_equipments);


        // Outgoing friend requests are walked without a null check, so user_friend_requests and
        // its requesting array must be present in every response.
        foreach (WebApi.GetUser.UserFriendRequests.Record user in data.user_friend_requests.requesting)
        {
            manager.InsertRecord("user_friend_requests", user.user_friend_request, true);
            manager.InsertRecord("users", user.user, true);
            manager.InsertRecord("user_equipments", user.leader_unit_equipment, true);

            foreach (string unit in user.leader_units)
            {
                manager.InsertRecord("user_units", unit, true);
            }
        }

        // ユーザーの友達作成
        if (data.hasFriend)
        {
            // Friends and pending requests are read only when hasFriend is set; each friend adds
            // its friendship row, user row and leader units but no leader equipment, unlike the
            // request loops.
            foreach (WebApi.Common.Friend.User_friends user in data.friends.user_friends)
            {
                manager.InsertRecord("user_friends", user.user_friend, true);
                manager.InsertRecord("users", user.user, true);

                foreach (string units in user.leader_units)
                {
                    manager.InsertRecord("user_units", units, true);
                }
            }

            foreach (WebApi.Common.Friend.Pending_user_friend_requests user in data.friends.pending_user_friend_requests)
            {
                manager.InsertRecord("user_friend_requests", user.user_friend_request, true);

                manager.InsertRecord("users", user.user, true);
                manager.InsertRecord("user_equipments", user.leader_unit_equipment, true);

                foreach (string unit in user.leader_units)
                {
                    manager.InsertRecord("user_units", unit, true);
                }
            }
        }

        // 叫び,プレゼント情報
        DRTemporaryGameData.Network.YellCount = data.yell_items_count;
        DRTemporaryGameData.Network.PresentCount = data.user_presents_count;
        DRTemporaryGameData.Network.SerialCodeCount = data.user_collabo_serial_codes_count;

        // Each InsertRecords call needs a non-null array, and an empty array inserts nothing.
        InsertRecords("user_options", data.user_options);
        InsertRecords("user_parties", data.user_parties);
        InsertRecords("user_party_possessions", data.user_party_possessions);
        InsertRecords("user_party_units", data.user_party_units);

        InsertRecords("user_quests", data.user_quests);
        InsertRecords("user_quest_groups", data.user_quest_groups);

        InsertRecords("user_login_board_bonuses", data.user_login_board_bonuses);
        InsertRecords("user_login_total_bonuses", data.user_login_total_bonuses);

        InsertRecords("user_tickets", data.user_tickets);

        InsertRecords("user_shop_item_set_bonuses", data.user_shop_item_set_bonuses);

        InsertRecords("user_unit_records", data.user_unit_records);
        InsertRecords("user_equipment_records", data.user_equipment_records);

        InsertRecords("user_gachas", data.user_gachas);

        InsertRecords("user_invites", data.user_invites);

        // Tutorial progress arrives as one record, so it is inserted directly rather than through
        // InsertRecords.
        manager.InsertRecord("user_tutorials", data.user_tutorial, true);

        InsertRecords("user_quest_group_special_points", data.user_quest_group_special_points);

        InsertRecords("user_quest_reward_conditions", data.user_quest_reward_conditions);

        InsertRecords("user_treasure_groups", data.user_treasure_groups);

        InsertRecords("user_treasures", data.user_treasures);

        InsertRecords("user_support_slot_units", data.user_support_slot_units);

        InsertRecords("user_battle_items", data.user_battle_items);

        InsertRecords("user_fragment_soul_exchange_rewards", data.user_fragment_soul_exchange_rewards);

        InsertRecords("user_ring_exchange_rewards", data.user_ring_exchange_rewards);

        manager.TransactionCommit();
    }

    /// <summary>
    /// Inserts each CSV row of records into tableName in array order; a null array throws at
    /// records.Length.
    /// </summary>
    private void InsertRecords(string tableName, string[] records)
    {
        DRDatabaseManager manager = DRDatabaseManager.Instance;

        for (int i = 0; i < records.Length; i++)
        {
            manager.InsertRecord(tableName, records[i], true);
        }
    }
}
