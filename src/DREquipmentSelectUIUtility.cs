using UnityEngine;

/// <summary>
/// 装備選択UIユーティリティ.
/// </summary>
public class DREquipmentSelectUIUtility
{
    /// <summary>
    /// リストの種類ID.
    /// </summary>
    public enum ListTypeID
    {
        // 装備がない場合の処理が異なるため別分けする.

        /// <summary>
        /// 装着する装備.
        /// </summary>
        SelectAttachEquipment,

        /// <summary>
        /// 装備売却.
        /// </summary>
        EquipmentSale,

        /// <summary>
        /// 所持装備一覧.
        /// </summary>
        PossessionEquipment
    }

    /// <summary>
    /// リスト種類プロパティ.
    /// </summary>
    public static ListTypeID ListType { get; protected set; }

    /// <summary>
    /// 前のページ名プロパティ.
    /// </summary>
    public static string PreviousSceneName { get; protected set; }

    /// <summary>
    /// ページタイトルプロパティ.
    /// </summary>
    public static string PageTitleName { get; protected set; }

    /// <summary>
    /// 装備選択UIのセットアップ.
    /// </summary>
    /// <param name="listType">リスト種類.</param>
    /// <param name="previousSceneName">前のページ名.</param>
    /// <param name="pageTitleNameKey">ページタイトル.</param>
    public static void SetUpEquipmentSelectUI(ListTypeID listType, string previousSceneName, string pageTitleNameKey)
    {
        // Static state read by the next equipment select scene; it must be set before that scene
        // starts.
        ListType = listType;
        PreviousSceneName = previousSceneName;
        PageTitleName = pageTitleNameKey;
    }
}
