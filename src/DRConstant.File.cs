/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    /// <summary>
    /// データベース(Resources のフォルダとユーザーデータのテーブル名)
    /// </summary>
    public static class File
    {
        // Resources 内のデータベース用フォルダ
        public const string Database                            = "Database";

        // ユーザーデータのテーブル
        public const string UserRecordFriend                    = "user_friends";
        /// <summary>
        /// Each value is the exact table-name string in lower snake_case with a user_ prefix and a
        /// plural last word. Code that uses the constant gets the string as is, so an edit here
        /// changes the name for every user.
        /// </summary>
        public const string UserRecordFriendRequest             = "user_friend_requests";
        public const string UserRecordPresent                   = "user_presents";
        public const string UserRecordParty                     = "user_parties";
        public const string UserRecordPartyPossession           = "user_party_possessions";
        public const string UserRecordPartyUnit                 = "user_party_units";
        public const string UserRecordQuest                     = "user_quests";
        public const string UserRecordQuestGroup                = "user_quest_groups";
        /// <summary>
        /// Login bonuses use two separate tables, one for board bonuses and one for total bonuses.
        /// </summary>
        public const string UserRecordLoginBoardBonus           = "user_login_board_bonuses";
        public const string UserRecordLoginTotalBonus           = "user_login_total_bonuses";
        public const string UserRecordTicket                    = "user_tickets";
        /// <summary>
        /// The identifier repeats "Record", but only the string value user_unit_records names the
        /// table.
        /// </summary>
        public const string UserRecordUnitRecord                = "user_unit_records";
        public const string UserRecordGacha                     = "user_gachas";
        public const string UserRecordInvite                    = "user_invites";
        public const string UserRecordTutorial                  = "user_tutorials";
        public const string UserRecordTreasureGroup             = "user_treasure_groups";
        /// <summary>
        /// Quest-group special points and quest reward conditions have their own tables, separate
        /// from user_quest_groups and user_quests.
        /// </summary>
        public const string UserRecordQuestGroupSpecialPoint    = "user_quest_group_special_points";
        public const string UserRecordQuestRewardCondition      = "user_quest_reward_conditions";
        public const string UserRecordTreasure                  = "user_treasures";
    }
}
