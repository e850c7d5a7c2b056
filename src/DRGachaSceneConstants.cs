using DRData;
using static DRConstant;
using UnityEngine;

/// <summary>
/// Message names sent with SendMessage/BroadcastMessage between gacha scene objects. Each string
/// must match the receiving method name exactly, or the call is lost without an error.
/// </summary>
public static class DRGachaSceneConstants
{
	// Message

	/// <summary>
	/// タウチ時の強制停止確認メッセージ
	/// </summary>
	public const string StopSwipeCheckMessage = "OnStopSwipeCheck";

	/// <summary>
	/// 再生開始の確認メッセージ
	/// </summary>
	public const string StartSwipeCheckMessage = "OnStartSwipeCheck";
    
    /// <summary>
    /// レアガチャ１回ボタンをクリックされた時のメッセージ
    /// </summary>
    public const string ClickOnceRareGachaButtonMessage = "OnClickOnceRareGachaButton";

    /// <summary>
    /// レアガチャ複数回ボタンをクリックされた時のメッセージ
    /// </summary>
    public const string ClickContinuityRareGachaButtonMessage = "OnClickContinuityRareGachaButton";

    /// <summary>
    /// フレガチャ１回ボタンをクリックされた時のメッセージ
    /// </summary>
    public const string ClickOnceFriendGachaButtonMessage = "OnClickOnceFriendGachaButton";

    /// <summary>
    /// フレガチャ複数回ボタンをクリックされた時のメッセージ
    /// </summary>
    public const string ClickContinuityFriendGachaButtonMessage = "OnClickContinuityFriendGachaButton";

    /// <summary>
    /// ハイフレガチャボタンをクリックされた時のメッセージ
    /// </summary>
    public const string ClickHighFriendGachaButtonMessage = "OnClickHighFriendGachaButton";

    /// <summary>
    /// ガチャチケットガチャボタンをクリックされた時のメッセージ
    /// </summary>
    public const string ClickTicketGachaButtonMessage = "OnClickTicketGachaButton";

    /// <summary>
    /// ガチャチケットガチャ複数回ボタンをクリックされた時のメッセージ
    /// </summary>
    public const string ClickContinuityTicketGachaButtonMessage = "OnClickContinuityTicketGachaButton";

    /// <summary>
    /// 交換ボタンをクリックされた時のメッセージ
    /// </summary>
    public const string ClickExchangeButtonMessage = "OnClickExchangeButton";

    /// <summary>
    /// フッターボタンが変更された時のメッセージ
    /// </summary>
    public const string ModifiedFutterButtonTypeMessage = "OnModifiedFutterButtonType";

	/// <summary>
	/// タブ右スライドボタンをクリックされた時のメッセージ
	/// </summary>
	public const string ClickTabSlideRightButtonMessage = "OnClickTabSlideRightButton";

	/// <summary>
	/// タブ左スライドボタンをクリックされた時のメッセージ
	/// </summary>
	public const string ClickTabSlideLeftButtonMessage = "OnClickTabSlideLeftButton";

	/// <summary>
	/// 交換ボタンのタブ種別が変更された時のメッセージ
	/// </summary>
	public const string ModifiedExchangeTabTypeMessage = "OnModifiedExchangeTabType";

	/// <summary>
	/// 交換データリストの表示移動が完了した時のメッセージ
	/// </summary>
	public const string CompleteExchangeDataListVisibleMoveMessage = "OnCompleteExchangeDataListVisibleMove";

    /// <summary>
    /// 右スワイプされた時のメッセージ
    /// </summary>
    public const string RightSwipeMessage = "OnRightSwipe";

    /// <summary>
    /// 左スワイプされた時のメッセージ
    /// </summary>
    public const string LeftSwipeMessage = "OnLeftSwipe";

	/// <summary>
	/// ガチャ通信を開始ボタンがした時のメッセージ
	/// </summary>
	public const string StartGachaCommunicationMessage = "OnStartGachaCommunication";

	/// <summary>
	/// ガチャ処理が成功した時のメッセージ
	/// </summary>
	public const string SuccessGachaCommunicationMessage = "OnSuccessGachaCommunication";

	/// <summary>
	/// かけらと交換通信が成功した時のメッセージ
	/// </summary>
	public const string SuccessFragmentSoulExchangeCommunicationMessage = "OnSuccessFragmentSoulExchangeCommunication";

	/// <summary>
	/// 指輪交換通信が成功した時のメッセージ
	/// </summary>
	public const string SuccessRingExchangeCommunicationMessage = "OnSuccessRingExchangeCommunication";

    /// <summary>
    /// ポップアップが開かれた時のメッセージ
    /// </summary>
    public const string OpenAnyPopupMessage = "OnOpenAnyPopup";

    /// <summary>
    /// ポップアップが閉じられた時のメッセージ
    /// </summary>
    public const string CloseAnyPopupMessage = "OnCloseAnyPopup";

    /// <summary>
    /// タブ移動が開始された時のメッセージ
    /// </summary>
    public const string StartTabMoveMessage = "OnStartTabMove";

    /// <summary>
    /// タブ移動が完了した時のメッセージ
    /// </summary>
    public const string CompleteTabMoveMessage = "OnCompleteTabMove";

    /// <summary>
    /// フレポチャージ通信前に飛ぶメッセージ
    /// </summary>
    public const string StartFriendPointChargeCommunicationMessage = "OnStartFriendPointChargeCommunication";

    /// <summary>
    /// フレポチャージ通信完了時のメッセージ
    /// </summary>
    public const string SuccessFriendPointChargeCommunicationMessage = "OnSuccessFriendPointChargeCommunication";

    /// <summary>
    /// フレポ演出開始のメッセージ
    /// </summary>
    public const string StartFriendPointChargeEffectMessage = "OnStartFriendPointChargeEffect";

    /// <summary>
    /// フレポ演出終了のメッセージ
    /// </summary>
    public const string EndFriendPointChargeEffectMessage = "OnEndFriendPointChargeEffect";

	/// <summary>
	/// プレゼントを取得した時に呼ぶメッセージ
	/// </summary>
	public const string AcquiredPresentMessage = "OnAcquiredPresent";

    /// <summary>
    /// フッターボタンのタイプが変更された時のメッセージ引数
    /// </summary>
    public class ModifiedFutterButtonMessageArgument
    {
        public  ModifiedFutterButtonMessageArgument(GachaFutterButtonType oldType, GachaFutterButtonType newType)
        {
            this.OldType = oldType;
            this.NewType = newType;
        }

        public GachaFutterButtonType OldType { get; private set;}
        public GachaFutterButtonType NewType { get; private set;}
    }
}
