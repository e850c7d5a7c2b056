/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    // <summary>
    // 敵の当たり判定
    // </summary>
    public const float EnemyCollisionCenterY = 0.4f;  //!< 判定の中心の高さ
    /// <summary>
    /// The collision sphere sits 0.4 up and 0.6 toward the player, with a radius of 0.5.
    /// </summary>
    public const float EnemyCollisionCenterZ = -0.6f; //!< 判定の中心の奥行き
    /// <summary>
    /// Radius of the enemy collision sphere.
    /// </summary>
    public const float EnemyCollisionRadius = 0.5f;   //!< 半径

    //----

    public const long ComboStartID = 100000000L;       // コンボの開始ID
    /// <summary>
    /// Object name matched as text.
    /// </summary>
    public const string ShotName   = "Shot";
    /// <summary>
    /// Effect file names loaded by name.
    /// </summary>
    public const string GetGoldFileName = "eff_01_000_goldget_xx_01";
    public const string GetSPFileName   = "eff_01_000_spget_xx_01";
    public const string GetHPFileName   = "eff_01_000_hpget_xx_01";

    //アイテムの定数
    public const float ItemCollisionRadius = 2.25f;            // アイテム 判定

    // 移動
    public const float ItemInitialMinX		= -4.0f;					//!< アイテム 出現 初速度 X 下限
    /// <summary>
    /// The initial X speed of an item is taken between -4 and 4.
    /// </summary>
    public const float ItemInitialMaxX		= 4.0f;						//!< アイテム 出現 初速度 X 上限
    /// <summary>
    /// The initial Z speed is 10 with up to 5 of jitter.
    /// </summary>
    public const float ItemInitialZ			= 10.0f;					//!< アイテム 出現 初速度 Z
    /// <summary>
    /// Jitter added to the initial Z speed.
    /// </summary>
    public const float ItemInitialRandZ 		= 5.0f;                		//!< アイテム 出現 初速度 Z ぶれ
    /// <summary>
    /// Each step adds -0.4 to Z speed and multiplies the amounts moved in X and Z by 0.99, with Z
    /// capped at 15.
    /// </summary>
    public const float ItemAccelZ				= -0.4f;					//!< アイテム Z加速度
    /// <summary>
    /// Z movement is multiplied by 0.99 each step.
    /// </summary>
    public const float ItemAttenuatedZ 		= 0.99f;                	//!< アイテム Z移動量減衰率
    /// <summary>
    /// X movement is multiplied by 0.99 each step.
    /// </summary>
    public const float ItemAttenuatedX 		= 0.99f;                	//!< アイテム X移動量減衰率
    /// <summary>
    /// Cap on Z movement.
    /// </summary>
    public const float ItemSpeedMaxZ			= 15.0f;					//!< アイテム Zの最大移動量
    /// <summary>
    /// Maximum speed while homing.
    /// </summary>
    public const float ItemHomingSpeedMax		= 40.0f;					//!< アイテム ホーミング移動 最大速度

    // オートGET
    public const float AutoItemSpeed			= 22.0f;					//!< アイテム オートゲット時の移動速度
    /// <summary>
    /// Wait before auto pickup starts moving the item.
    /// </summary>
    public const float AutoItemWaitTime		= 0.5f;						//!< アイテム オートゲット時の待機時間

    /// <summary>
    /// Lifetime in seconds.
    /// </summary>
    public const float GetComboItemLifeTime	= 0.4f;
    /// <summary>
    /// Items are kept within X from -20 to 20.
    /// </summary>
    public const float ITEM_LIMIT_MINX 		= -20.0f;
    /// <summary>
    /// Upper X limit for items.
    /// </summary>
    public const float ITEM_LIMIT_MAXX 		=  20.0f;

    /// <summary>
    /// At most 4 drop items are created in each frame.
    /// </summary>
    public const int CreateDropItemPerFrame	= 4;

    /// <summary>
    /// Present lists show at most 50 entries.
    /// </summary>
    public const int MaxViewPresentsCount 	= 50;	// 表示個数最大値を設定

    // オート・フィーバー時のアイテム状態
    public enum AutoAndFeverItemState
    {
        /// <summary>
        /// A stored or cast number changes if members are reordered.
        /// </summary>
        Wait = 0,
        /// <summary>
        /// Follows Wait as 1.
        /// </summary>
        Move,
    }

    // アイテム取得エフェクトの種類
    public enum ChatchItemEffectType
    {
        /// <summary>
        /// Starts at 1, so zero is not a member.
        /// </summary>
        Gold = 1,
        /// <summary>
        /// Values continue 2 to 5 in order.
        /// </summary>
        SP,
        /// <summary>
        /// Recover is 3.
        /// </summary>
        Recover,
        /// <summary>
        /// Unit is 4.
        /// </summary>
        Unit,
        /// <summary>
        /// Fever is 5.
        /// </summary>
        Fever,
    }

    // アイテムの移動状態
    public enum ItemMoveState
    {
        /// <summary>
        /// Numbers run 0 to 3 in this order.
        /// </summary>
        Voluntarily = 0,
        /// <summary>
        /// Auto is 1.
        /// </summary>
        Auto,
        /// <summary>
        /// Fever is 2.
        /// </summary>
        Fever,
        /// <summary>
        /// Homing is 3.
        /// </summary>
        Homing,
    }

    // アイテムの種類
    public enum ItemType
    {
        /// <summary>
        /// -1 means no item, and 0 is unused.
        /// </summary>
        NoSetting = -1,
        /// <summary>
        /// The gold items run 1 to 5; everything after them shifts if a member is inserted here.
        /// </summary>
        Gold1G = 1,
        /// <summary>
        /// Gold5G is 2.
        /// </summary>
        Gold5G,
        /// <summary>
        /// Gold10G is 3.
        /// </summary>
        Gold10G,
        /// <summary>
        /// Gold50G is 4.
        /// </summary>
        Gold50G,
        /// <summary>
        /// Gold100G is 5.
        /// </summary>
        Gold100G,
        /// <summary>
        /// SkillResource is 6.
        /// </summary>
        SkillResource,
        /// <summary>
        /// RecoverResourceSmall is 7.
        /// </summary>
        RecoverResourceSmall,
        /// <summary>
        /// RecoverResourceLarge is 8.
        /// </summary>
        RecoverResourceLarge,
        /// <summary>
        /// Unit is 9.
        /// </summary>
        Unit,
        /// <summary>
        /// Fever is 10.
        /// </summary>
        Fever,
    }
}
