/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    // マニフェストファイル名
    public const string ManifestName = "Manif.dat";

    // 暗号化キー
    public const string ManifestEncryptKey = "<MANIFEST_ENCRYPT_KEY>";

    // 暗号化キー
    public const string CryptoKey = "<CRYPTO_KEY>";

    // アセットバンドルの拡張子
    public const string AssetBundleExtension = ".bin";

    // アセットバンドルの開始パス
    public const string AssetBundleStartPath = "a/";

    // エラーコード
    public enum EDownloadResultType
    {
        /// <summary>
        /// Success is 0, the enum's default value, so an EDownloadResultType that was never
        /// assigned reads as Success.
        /// </summary>
        Success,
        /// <summary>
        /// Download failures take the values 1 through 7, ending with FailDownloadUnknown.
        /// </summary>
        FailDownloadDataReceivingNetClose,
        FailDownloadServerDataReceive,
        FailDownloadStatusCodeNotPartialContent,
        FailDownloadDataNone,
        FailDownloadCreateMemory,
        FailDownloadException,
        FailDownloadUnknown,

        /// <summary>
        /// Save failures take the values 8 through 19. The names from FailSaveArgument to
        /// FailSaveSecurity match .NET exception types such as ArgumentException,
        /// PathTooLongException and UnauthorizedAccessException. Inserting a member anywhere shifts
        /// every later value, which matters wherever these numbers are stored or compared as
        /// integers.
        /// </summary>
        FailSaveDecompress,
        FailSaveCompressEmpty,
        FailSaveCapacity,
        FailSaveArgument,
        FailSaveArgumentNull,
        FailSavePathTooLong,
        FailSaveDirectoryNotFound,
        FailSaveIO,
        FailSaveUnauthorizedAccess,
        FailSaveNotSupported,
        FailSaveSecurity,
        FailSaveUnknown
    }

    /// <summary>
    /// DummyDownloadResult starts as Success, the enum's zero value, and both fields can be
    /// reassigned at run time.
    /// </summary>
    public static EDownloadResultType       DummyDownloadResult = EDownloadResultType.Success;
    public static string                    DummyIp = string.Empty;

    // マスターデータの更新チェック種別
    public enum EMasterUpdateCheckType
    {
        /// <summary>
        /// Default is 0, the same state that the MasterUpdateCheckType initializer below sets.
        /// </summary>
        Default,
        ForceMasterUpdate,
        IgnoreMasterUpdate
    }

    public static EMasterUpdateCheckType MasterUpdateCheckType = EMasterUpdateCheckType.Default;

    // 通信の種類
    public enum ECommunicationType
    {
        /// <summary>
        /// Unknown is fixed at 0 and the rest count up from 1 in declaration order, so PostLogin is
        /// 2. Adding a new call at the end keeps all existing values; inserting one in the middle
        /// renumbers everything after it.
        /// </summary>
        Unknown = 0,
        GetAvailableServer,
        PostLogin,
        GetUpdateMasterTable,
        GetMasterTable,
        PutUser,
        PutComment,
        PutUserStaminaRecover,
        PutUserReviewVersion,
        GetUserSearchByInviteCode,
        PutUserParty,
        PutUserPartyPossession,
        PostUserPartyFeedback,
        DeleteFriend,
        PutFriendFavorite,
        PostFriendRequest,
        PutFriendRequestCancel,
        PutFriendRequestAccept,
        PutFriendRequestReject,
        GetUserHome,
        PutUserInfo,
        GetUserPresents,
        PutUserPresentsReceive,
        PutQuestPrepare,
        PutQuestResult,
        PutQuestContinue,
        PostVideoUploadInfo,
        PostVideoViewInfo,
        PutTreasureGroupComplete,
        GetUserMission,
        PutUnitsGrown,
        PutUnitsEvolved,
        PutUnitsLimitBreak,
        PutUnitsOvermaxLevel,
        PutUnitsFavorite,
        DeleteUnit,
        PostUserInviteRegistNetwork,
        PostCooperationIncentive,
        PostMagicStonePurchase,
        PostShopExchange,
        PostGachaFreeResult,
        PostGachaPaidResult,
        PostGachaTicketResult,
        GetGachaWinner,
        GetMigrateUserInfo,
        PutMigrateRegist,
        PutMigrateExecute,
        GetSecretQuestions,
        PostMigrateMission,
        GetResourceManifest,
        PutOptionSettingRegist,
        GetSettings,
        PutTutorial,
        PutTutorialInitialUnit,
        PostTutorialGachaResult,
        GetServerState,
        GetUserSupportContact,
        PutUserFragmentSoulExchange,
        PutUserRingExchange,
        PutUserFriendPointCharge,
        PutUnitsEquipment,
        DeleteEquipment,
        PostFriendYell,
        PutUserExchangeFriendPoint,
        PostUserBattleItemDisposal,
        GetAdvertisement,
        PutUseStatusPoint,
        PutResetStatusPoint,
        PutClearUsedUnits,
        /// <summary>
        /// GetSportsDayRanking is the last member, with the value 69.
        /// </summary>
        GetSportsDayRanking,
    }

    // エラーコード 通信処理の種類
    public enum EErrorCodeCommunicationProcessType
    {
        /// <summary>
        /// The three error-code enums each reserve 0 for Unknown, so a zero or unset value maps to
        /// Unknown.
        /// </summary>
        Unknown = 0,
        Validation,
        Connection,
        Server,
        Database,
    }

    // エラーコード 発生フェーズ
    public enum EErrorCodePhase
    {
        Unknown = 0,
        FailResourceDownload,
        FailCommunicationApi,
    }

    // エラーコード リソースダウンロードのコンテンツ種類
    public enum EErrorCodeResourceDownloadContentsType
    {
        Unknown = 0,
        Animation,
        Prefab,
        ScriptObject,
        Sound,
        Texture,
    }

    // アセットバンドルタイプ
    public enum RoughAssetBundleType
    {
        /// <summary>
        /// Texture is 0 and Prefab 1 here, but 5 and 2 in EErrorCodeResourceDownloadContentsType,
        /// so a value cast from one enum to the other lands on a different member.
        /// </summary>
        Texture = 0,
        Prefab,
        AnimationClip,
        ScriptableObject,
    }

    // アセットバンドルタイプ
    public enum DetailedAssetBundleType
    {
        /// <summary>
        /// Values run from TexUnitFull 0 to TexRecommendQuestBalloon 44, and Max is 45, the count
        /// of real members, so it can size arrays or bound loops over them; new members belong
        /// before Max.
        /// </summary>
        TexUnitFull = 0,                // ユニット立ち絵
        TexUnitFace,                    // ユニット顔アイコン
        TexUnitSkill,                   // ユニットスキル画像

		TexUnitModelBody,				// ユニットモデルテクスチャ(本体部)
        TexUnitModelHead,				// ユニットモデルテクスチャ(頭部)

        TexUnitModelFace,				// ユニットモデルテクスチャ(表情差分部)
		TexGachaTicketImage,			// チケットガチャの図
		TexGachaFriendImage,			// フレンドガチャの図
		TexGachaRareImage,				// レアガチャの図
		TexGachaRareRecommend,			// レアガチャのおすすめ画像
		TexGachaRareBlurb,				// レアガチャの説明画像
        TexGachaRareListImage,          // レアガチャ詳細画像
        TexGachaFragmentSoulExchangeImage,	// かけらと魂の交換の図
        TexGachaRingExchangeImage,          // 輪の交換の図
        TexEquipmentFull,
        TexEquipmentIcon,
        TexEvent,
        TexInvite,
        TexSpecialPoint,
        TexItem,
        TexNavi,
        TexHomeEvent,
		TexBattleItemRecipe,
		TexBattleItem,
		TexBattleMaterial,
        TexExtremeSkill,
        TexAdBanner,                    // バナー広告
        TexQuestGroup,                  // クエスト一覧で使われる画像
        TexPathImageIcon,               // アイコン画像
        TexBackground,                  // 背景 

        /// <summary>
        /// Prefab, animation, script and sound types follow the textures with the values 30 through
        /// 41.
        /// </summary>
        PrefUnitModelBody,				// ユニットモデルプレハブ(本体部)
        PrefUnitModelHead,				// ユニットモデルプレハブ(頭部)


        PrefBG,							// 共通背景
        PrefDemoBG,                     // デモ用の背景プレハブ
        PrefStartDemo,					// クエスト開始デモ背景プレハブ
		PrefGodSkill,					// スペシャルスキルのプレハブ


		AnimUnitModelBody,				// ユニットモデルアニメーション(本体部)
        AnimUnitModelFace,				// ユニットモデルアニメーション（顔部）

        ScriptUnitModelBody,            // ユニットモデルスクリプト(本体部)
        ScriptUnitModelFace,            // ユニットモデルスクリプト(顔部)

        SoundBGM,
        SoundSE,

        /// <summary>
        /// These three texture types come after the sound types, at 42 to 44, so the Tex values do
        /// not form one contiguous block, and a range test against the first non-texture value
        /// misses them.
        /// </summary>
        TexDropItemChange,              // ドロップアイテム交換所の図
        TexRecommendQuestIcon,          // おすすめクエストアイコンパネル
        TexRecommendQuestBalloon,       // おすすめクエストアイコンフキダシ

        Max
    }

    // プリロードのタイプ
    public enum PreLoadType
    {
        /// <summary>
        /// WhenInstantiateSceneMg is 0, the default, ahead of WhenBootTitle 1 and WhenHome 2.
        /// </summary>
        WhenInstantiateSceneMg = 0, // SceneManagerを作ったとき
        WhenBootTitle,              // タイトルに起動したとき
        WhenHome,                   // ホームシーンに遷移したとき
    }

    // データベースに保存されているアセットバンドルのカテゴリタイプ
    public enum LoadAssetBundleTexType
    {
        /// <summary>
        /// This enum numbers its categories separately from DetailedAssetBundleType: UnitFace is 1
        /// in both, but GachaTicketIllust is 2 here while TexGachaTicketImage is 6 there.
        /// </summary>
        UnitFull = 0,                // ユニット立ち絵
        UnitFace,                    // ユニット顔アイコン

        GachaTicketIllust,           // チケットガチャの図
        FriendCachaIllust,

        RareGachaIllust,
        RareGachaRecommendIllust,
        RareGachaTiltTextIllust,

        EventBanner,                 // イベントバナー
        QuestSpecialPointIcon,       // クエストスペシャルポイントアイコン
        ItemIcon,                    // アイテムアイコン
    }

    // データベースに保存されているアセットバンドルのカテゴリタイプ
    public enum LoadAssetBundleUnitAnimationType
    {
        UnitBodyAnimation = 0,       // ユニット体部アニメーション
        UnitFaceAnimation,           // ユニット顔アニメーション
    }

    // データベースに保存されているアセットバンドルのカテゴリタイプ
    public enum LoadAssetBundleUnitMaterialType
    {
        /// <summary>
        /// Head is 0 and body 1 in both the material and model enums, but the face material at 2
        /// has no model counterpart.
        /// </summary>
        UnitHeadMaterial = 0,       // ユニット顔マテリアル
        UnitBodyMaterial,           // ユニット体マテリアル
        UnitFaceMaterial,           // ユニット表情差分マテリアル

    }

    // データベースに保存されているアセットバンドルのカテゴリタイプ
    public enum LoadAssetBundleUnitModelType
    {
        UnitHeadModel = 0,          // ユニット頭部モデル
        UnitBodyModel,              // ユニット体部分モデル
    }

    // データベースに保存されているアセットバンドルのカテゴリタイプ
    public enum LoadAssetBundleBossProductionType
    {
        /// <summary>
        /// These category enums each set their first member to 0 explicitly, which is also the
        /// value C# would assign.
        /// </summary>
        StartProduction = 0, // 開始演出
        AppearanceProduction, // 出現演出
        SpecialProduction, // 必殺技演出
    }

    // データベースに保存されているアセットバンドルのカテゴリタイプ
    public enum LoadAssetBundleFieldModelType
    {
        FieldStartModel = 0, // フィールド開始モデル
        FieldModel,          // フィールドモデル
    }
}
