/// <summary>
/// ユニットリスト画面のUI補助クラス
/// リスト画面を経由するシーンからはこのクラスに値を設定して処理する.
/// </summary>
public class DRFormationDataListUIUtility
{
    /// <summary>
    /// リストタイプ
    /// </summary>
    public enum ListTypeID
    {
        Unit = 0,
        Equipment,
    }

    /// <summary>
    /// 選択用リスト開始元
    /// </summary>
    public enum SelectTypeID
    {
        SoloParty = 0,

        ReinforcedSyntheticBase,        // 強化ベースユニット選択
        ReinforcedSyntheticMaterial,    // 強化素材ユニット選択
        EvolutionBase,
        Sale,

        Posession,      // 所持ユニットリスト
        PictorialBook,  // 図鑑

        AttachEquipmentBase,     // 装備合成ベースユニット選択

        SupportUnit,    // サポートユニット編成

        EvolutionMaterial,  // 進化素材選択
        QuestHelperUnit,    // クエストヘルパーユニット
    }

    /// <summary>
    /// ユニットリスト画面のUI区別
    /// </summary>
    public enum UITypeID
    {
        PartyUnitSelect = 0,  // パーティユニット選択
        BaseUnitSelect,   // ベースユニット選択（強化と進化で使用）
        MaterialUnitSelect,   // 素材ユニット選択
        SaleUnitSelect,   // 売却素材ユニット選択
        PossessionUnitList,   // 所持ユニットリスト
        PictorialBook,    // 図鑑
        QuestHelperUnitSelect,  // クエストヘルパーユニット

    }

    /// <summary>
    /// リストの種類
    /// </summary>
    public static ListTypeID ListType { get; protected set; }

    /// <summary>
    /// UIの種類
    /// </summary>
    public static UITypeID UIType { get; protected set; }

    /// <summary>
    /// 選択時の処理
    /// </summary>
    public static SelectTypeID SelectType { get; protected set; }

    /// <summary>
    /// 前回のシーン
    /// </summary>
    public static string PreviousSceneName { get; protected set; }

    /// <summary>
    /// ページ名のキー
    /// </summary>
    public static string PageTitleName { get; protected set; }

    /// <summary>
    /// ユニットリスト生成時に必要な情報を登録する.
    /// (リストを経由する全ての画面はこれを呼ぶ)
    /// </summary>
    /// <param name="listType"></param>
    /// <param name="uiType"></param>
    /// <param name="selectType"></param>
    /// <param name="previousSceneName"></param>
    /// <param name="pageTitleNameKey"></param>
    public static void SetUpUnitSelectUI(ListTypeID listType, UITypeID uiType, SelectTypeID selectType, string previousSceneName, string pageTitleNameKey)
    {
        // These values are static and outlive the scene; every caller must set all five before
        // pushing the list scene, or the previous caller's values remain.
        DRFormationDataListUIUtility.ListType = listType;
        DRFormationDataListUIUtility.UIType = uiType;
        DRFormationDataListUIUtility.SelectType = selectType;
        DRFormationDataListUIUtility.PreviousSceneName = previousSceneName;
        DRFormationDataListUIUtility.PageTitleName = pageTitleNameKey;
    }

    /// <summary>
    /// リセット
    /// </summary>
    public static void Reset()
    {
        // Only the UI type is reset; list type, select type, previous scene and title keep their
        // last values.
        UIType = UITypeID.PartyUnitSelect;
    }
}
