/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    /// <summary>
    /// These switches are public static fields rather than const, so other code can flip them at
    /// run time; each starts at the value written here.
    /// </summary>
    public static bool				UnitChangeTimeFreeze				= false;	                        //!< ユニット変更で時間を止めるか(テスト用)
    /// <summary>
    /// Both default to true, the ordinary game rules; false is the debug case.
    /// </summary>
    public static bool              DebugPlayerConsumeSkillGauge        = true;                             //!< スキル発動でスキルゲージを減らすか(デバッグ用)
    public static bool              DebugPlayerCanDie                   = true;                             //!< プレイヤー死亡するか(デバッグ用)
    public static bool              ImprovePlayerMoveSameFinger         = false;                            //!< プレイヤー移動で同指処理を適用するか
    public static bool              ImproveChangeIconAlways             = false;                            //!< プレイヤー交代アイコンを常時表示するか
    public static bool              ImproveSideActiveGauge              = false;                            //!< サイドアクティブゲージを表示するか
    public static bool              ImproveSideActiveGaugeHorizontal    = false;                            //!< サイドアクティブゲージを横に表示するか
    public static float             DebugConnectionTimeOut              = 0.0f;                             //!< 通信タイムアウト時間(デバッグ用)
    public static bool              EnableAppVersionError               = false;                            //!< ビルドバージョンが古い場合のエラー表示を有効にするか

    // セッション切れかどうか
    public static bool              OutOfSession                        = false;

    /// <summary>
    /// Both offsets start at zero, so by default nothing is added to the server date or hour.
    /// </summary>
    public static int               ServerDateAdd	                    = 0;			                    //!< サーバー日付追加
    public static int               ServerHourAdd	                    = 0;			                    //!< サーバー時刻追加

	// 自動サポート編成のログを出力するか(デバッグ用)
	public static bool				DebugAutoSupportFormationLog	    = false;

    // クエストキー
    public const int                QuestKeyDef                         = 0;
    /// <summary>
    /// QuestKeyDef 0 is below QuestKeyMin 1, so a key still at the default value falls outside the
    /// 1 to 10,000,000 range.
    /// </summary>
    public const int                QuestKeyMin                         = 1;
    public const int                QuestKeyMax                         = 10000000;

    // ダミーユーザー情報
    public const string             DummyUserID                         = "";
    public const string             DummyUserName                       = "";
    public const string             DummySecretCode                     = "999999999999999";

    // チュートリアル用
    public const long               TutorialPlayerId                    = 1L;
    public const long               TutorialHelperId                    = 2L;
    public const long               TutorialGachaId                     = 99999L;
    /// <summary>
    /// The amount is a count, kept as an int, while the three tutorial IDs above are long.
    /// </summary>
    public const int                TutorialGachaConsumptionAmount      = 5;

    // サブクエストの期間キー
    public static string[]          SubQuestTermKeyArray                = new string[] { "all", "termA", "termB", "termC" };
}
