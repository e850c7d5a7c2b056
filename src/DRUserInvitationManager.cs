/*
 * Lays out the invitation screen from the IsVisibleInviteInput layout flag. When it is set, the
 * invite and gift block moves down to the tab position, and the event banner, tabs and invite
 * count label are shown under the first title. When it is clear, the block sits at the origin,
 * those three are hidden and the second title is used.
 */
using UnityEngine;

/// <summary>
/// 招待・特別プレゼント応募の管理クラス
/// </summary>
public class DRUserInvitationManager : MonoBehaviour
{
    //========================================================================================================
    #region 変数

    //-------------------------------------------------------
    // インスペクタ反映
    //-------------------------------------------------------
    /// <summary>
    /// 招待イベントバナーオブジェクト
    /// </summary>
    public GameObject RefEventBannerObj;

    /// <summary>
    /// 招待と送られたプレゼントオブジェクト
    /// </summary>
    public Transform RefInviteAndSpecialGiftTransform;

    /// <summary>
    /// 招待と送られたプレゼントのタブオブジェクト
    /// </summary>
    public GameObject RefTabsObj;

    /// <summary>
    /// 招待人数オブジェクト
    /// </summary>
    public GameObject RefInviteCountLabelObj;

    /// <summary>
    /// タイトルラベル
    /// </summary>
    public UILabel RefTitleLabel;

    /// <summary>
    /// 有効なタブがある時のトランスフォーム情報
    /// </summary>
    private Vector3 EnableTabPosition = new Vector3(0.0f, -140.0f, 0.0f);
    #endregion
    //========================================================================================================

    //========================================================================================================
    #region 関数

    void OnStartScene()
    {
        // The -140 y offset is applied only together with the banner and tabs; without them the
        // block stays at zero.
        this.RefInviteAndSpecialGiftTransform.localPosition = DRData.DRDataManager.Instance.ParameterManager.LayoutParameters.IsVisibleInviteInput ? this.EnableTabPosition : Vector3.zero;
        RefEventBannerObj.SetActive(DRData.DRDataManager.Instance.ParameterManager.LayoutParameters.IsVisibleInviteInput);
        RefTabsObj.SetActive(DRData.DRDataManager.Instance.ParameterManager.LayoutParameters.IsVisibleInviteInput);
        RefInviteCountLabelObj.SetActive(DRData.DRDataManager.Instance.ParameterManager.LayoutParameters.IsVisibleInviteInput);
        // The title key follows the same flag, so each layout gets its own title.
        RefTitleLabel.text = DRData.DRDataManager.Instance.ParameterManager.LayoutParameters.IsVisibleInviteInput ? Localization.Get("UserInvitation_Title") : Localization.Get("UserInvitation_Title_2");
    }
    #endregion
    //========================================================================================================
}
