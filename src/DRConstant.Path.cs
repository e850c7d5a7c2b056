/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    /// <summary>
    /// A non-static class holding only constants and one static array; its members are reached as
    /// DRConstant.Database.Name.
    /// </summary>
    public class Database
    {
        public const int MasterDataInsertStatementCount =   100;
        /// <summary>
        /// The folder, file name and script paths are relative strings with forward slashes and no
        /// extension.
        /// </summary>
        public const string DataFolder                  =   "data";
        public const string FileName                    =   "DrifData";
        public const string TestDataScriptPath          =   "Database/TestData";

        // データベースのセットアップ
        public const string DataSetupScriptFolder       =   "Database/DataInserts";
        /// <summary>
        /// Table creation scripts live in a sibling folder of the insert scripts under Database.
        /// </summary>
        public const string DataTableCreatesFolder      =   "Database/TableCreates";

        // チュートリアル用 データベース
        public const string Tutorial0DataSetupScriptFolder  = "Database/TutorialDatas/0";
        /// <summary>
        /// Tutorial setup folders are numbered 0 to 4, while the result folders below run from 1 to
        /// 4, so stage 0 has setup data but no result folder.
        /// </summary>
        public const string Tutorial1DataSetupScriptFolder  = "Database/TutorialDatas/1";
        public const string Tutorial2DataSetupScriptFolder  = "Database/TutorialDatas/2";
        public const string Tutorial3DataSetupScriptFolder  = "Database/TutorialDatas/3";
        public const string Tutorial4DataSetupScriptFolder  = "Database/TutorialDatas/4";

        // チュートリアル用 結果
        public const string Tutorial1ResultScriptFolder     = "Database/TutorialDatas/Result1";
        /// <summary>
        /// Result folders add a Result prefix to the stage number inside the same TutorialDatas
        /// folder as the setup folders.
        /// </summary>
        public const string Tutorial2ResultScriptFolder     = "Database/TutorialDatas/Result2";
        public const string Tutorial3ResultScriptFolder     = "Database/TutorialDatas/Result3";
        public const string Tutorial4ResultScriptFolder     = "Database/TutorialDatas/Result4";
			
        /// <summary>
        /// This is an int 1, while DRConstant.TutorialPlayerId is a long 1L; the two are separate
        /// constants.
        /// </summary>
        public const int    TutorialPlayerID    = 1;

        // 無効ID
        public const int InvalidID              = -1;

        // DateTime フォーマット
        public const string DateTimeFormat      = "yyyy/MM/dd HH:mm:ss";

        // フォーマット配列
        public static string[] DateTimeFormats  = new string[] {
            DateTimeFormat,
            "M/d/yyyy h:mm:ss tt"
        };

        // APIプラットフォーム用定数
        public const string     PlatformIOS     = "ios";
        /// <summary>
        /// Platform strings are lowercase literals, and PlatformAll is a third value beside the two
        /// platform names.
        /// </summary>
        public const string     PlatformAndroid = "android";
        public const string     PlatformAll     = "all";

        /* ダミーユーザーID */
        public const long DummyUserIdMin        = 2000000000L;
    }

    // PlayerPrefsキー
    public class PlayerPrefsKeys
    {
        /// <summary>
        /// Each string is the key under which a value is stored in player prefs. Changing a string
        /// means values saved under the old key are no longer read through this constant.
        /// </summary>
        public const string PlayerID                                = "PlayerID";                               // プレイヤーID
        public const string AccessedQuestEventIDs                   = "AccessedQuestEventIDs";                  // 閲覧済みクエストイベントID群
        public const string AccessedTreasureIDs                     = "AccessedTreasureIDs";                    // 閲覧済みトレジャー群
        public const string AccessedGachaTableIDs                   = "AccessedGachaTableIDs";                  // 閲覧済みガチャ群
        public const string AccessedOwnedUnitIDs                    = "AccessedOwnedUnitIDs";                   // 閲覧済み所持ユニット群
        public const string AccessedOwnedEquipmentIDs               = "AccessedOwnedEquipmentIDs";              // 閲覧済み所持装備群
        public const string AccessedFriendIDs                       = "AccessedFriendIDs";                      // 閲覧済みフレンド
        public const string AccessedSpecialQuestGroupIDs            = "AccessedSpecialQuestGroupIDs";           // 閲覧済みスペシャルクエストグループID群
        public const string MasterDataUpdateTimes                   = "MasterDataUpdateTimes";                  // マスターデータごとの更新日時
        public const string TableDefinitions                        = "TableDefinitions";                       // テーブル定義
        /// <summary>
        /// The constant LastServerMasterUpdate maps to the string LastMasterUpdates, so the stored
        /// key differs from the field name.
        /// </summary>
        public const string LastServerMasterUpdate                  = "LastMasterUpdates";                      // サーバーのマスターデータを最後に更新した日時
        public const string TutorialProgress                        = "TutorialProgress";                       // チュートリアル進行度
        /// <summary>
        /// EditorGUID and DeviceID are separate keys with identical comments; they hold different
        /// values under different names.
        /// </summary>
        public const string EditorGUID                              = "EditorGUID";                             // ユニークID
        public const string DeviceID                                = "DeviceID";                               // ユニークID
        /// <summary>
        /// ShopTransactionID maps to CommunicationShopTransactionID, and transactionIDForRetry
        /// starts with a lowercase letter.
        /// </summary>
        public const string ShopTransactionID                       = "CommunicationShopTransactionID";         // 課金用IDの保存キー
        public const string GoldAmount                              = "GoldAmount";                             // ゴールドを保存
        public const string transactionIDForRetry                   = "transactionIDForRetry";                  // リトライ用の課金用ID
        /// <summary>
        /// The LastQuest keys hold values from two different calls: PutQuestResult for the clear
        /// count, and PutQuestPrepare for the quest key and the assist CSVs.
        /// </summary>
        public const string LastQuestClearCount                     = "LastQuestClearCount";                    // クエストクリア通信(PutQuestResult)でサーバから返却されたクリア回数
        public const string LastQuestQuestKey                       = "LastQuestQuestKey";                      // クエスト開始通信(PutQuestPrepare)で取得したクエストキー
        public const string LastQuestAssistUserCsv                  = "LastQuestAssistUserCsv";                 // クエスト開始通信(PutQuestPrepare)で取得した支援ユーザIDのCSV
        public const string LastQuestAssistUserLeaderCsv            = "LastQuestAssistUserLeaderCsv";           // クエスト開始通信(PutQuestPrepare)で取得した支援リーダーのCSV
        public const string LastQuestAssistUserLeaderEquipmentCsv   = "LastQuestAssistUserLeaderEquipmentCsv";  // クエスト開始通信(PutQuestPrepare)で取得した支援リーダーの装備のCSV
        public const string LastQuestQuestId                        = "LastQuestQuestId";                       // クエストID
        public const string LastQuestUserPartyId                    = "LastQuestUserPartyId";                   // ユーザーパーティーID
        public const string LastQuestRequestSubQuest                = "LastQuestRequestSubQuest";               // サブクエスト
        public const string LastQuestSpecialSallyId                 = "LastQuestSpecialSallyId";                // イベントクエストの突入ID
        public const string LastQuestHistoryId                      = "LastQuestHistoryId";                     // クエスト履歴ID
        /// <summary>
        /// The time keys from GachaTime to GachaWinnerTime each name a separate last-update time,
        /// one per feature.
        /// </summary>
        public const string GachaTime                               = "GachaTime";                              // ガチャ最終更新時間
        public const string QuestPrepareTime                        = "QuestPrepareTime";                       // クエストスタンバイ最終更新時間
        public const string QuestResultTime                         = "QuestResultTime";                        // クエスト結果最終更新時間
        public const string QuestContinueTime                       = "QuestContinueTime";                      // クエストコンティニュー最終更新時間
        public const string StaminaRecoverTime                      = "StaminaRecoverTime";                     // スタミナ回復最終更新時間
        public const string ResetStatusPointTime                    = "ResetStatusPointTime";                   // ステータスポイントリセット最終更新時間
        public const string FragmentSoulExchangeTime                = "FragmentSoulExchangeTime";               // かけらと魂の交換最終更新時間
        public const string RingExchangeTime                        = "RingExchangeTime";                       // 輪の交換最終更新時間
        public const string GachaWinnerTime                         = "GachaWinnerTime";                        // 当選者情報更新時間
        public const string BattleResumeKey                         = "BattleResumeKey";                        // 中断データ取得に必要なキー
        public const string NotifyLastBokoVitanBDateKey             = "NotifyLastBokoVitanBDateKey";            // 通知情報更新を行った日付
		public const string ShowTitleAdBanner						= "ShowTitleAdBanner";						// タイトル画面にバナー広告を表示するかどうかを判定する為のフラグ
        public const string BattleItemFormation                     = "BattleItemFormation";                    // 遺物のフォーメーション情報
        public const string BattleItemUseHistory                    = "BattleItemUseHistory";                   // 遺物の使用履歴
        /// <summary>
        /// UnAcccessed and Acccessed keep their triple c in both the field names and the stored
        /// strings, so lookups must use the constants rather than retyped text.
        /// </summary>
        public const string UnAcccessedOwnedBattleItemRecipeIDs     = "UnAcccessedOwnedBattleItemRecipeIDs";    // 未閲覧の遺物レシピ群
        public const string AcccessedConditionMissionIDs            = "AcccessedConditionMissionIDs";           // 閲覧済み条件ミッションIDの一覧
        public const string InviteCode                              = "InviteCode";                             // 招待コード
    }

	// Shot
	public class Shot
	{
		/// <summary>
		/// (0, 0, 1) is a unit vector along +Z, the same as Vector3.forward.
		/// </summary>
		public static readonly UnityEngine.Vector3 ComboDirVec		= new UnityEngine.Vector3( 0.0f, 0.0f, 1.0f );    	    // コンボの方向ベクトル
	}

    // アセットバンドル圧縮マネージャー
    public class AssetBundleCompress
    {
        // 圧縮ファイル拡張子
        public const string CompressExtension           = ".zip";

        // 圧縮情報ファイル格納ディレクトリ
        public const string CompressInfoDir             = "zip/";
        /// <summary>
        /// The tutorial variant differs only by a _tutorial suffix; both directory strings end in a
        /// slash, so a file name can be appended directly.
        /// </summary>
        public const string CompressInfoDirTutorial     = "zip_tutorial/";

        // 圧縮情報ファイル暗号化キー
        public const string CompressInfoEncryptKey      = "<COMPRESS_INFO_ENCRYPT_KEY>";
    }

    // データ連携マネージャー
    public class DataMigrate
    {
        /// <summary>
        /// The alphabet holds 47 characters: 18 uppercase, 23 lowercase and 6 digits. At length 10
        /// that allows 47^10, about 5.3 × 10^16, passwords. Characters such as 0, 1, I, O and l are
        /// absent.
        /// </summary>
        public const string PasswordWords   = "ACEFGHJKLMNPQRTWXYabcdefghijkmnopqrstwxyz345679";
        public const int PasswordLength     = 10;
    }

}
