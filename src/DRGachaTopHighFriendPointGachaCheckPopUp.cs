/*
 * Popup that shows a description with yes and no buttons and records in IsYesButtonClick which of
 * the two closed it. A third button opens the high friend point gacha's info page in a web view.
 */
using UnityEngine;

/// <summary>
/// フレンドガチャの説明を表示するポップアップ
/// </summary>
public class DRGachaTopHighFriendPointGachaCheckPopUp : DRPopUpWindowBase
{
    [SerializeField]
    private UILabel RefDescriptionLabel;
    [SerializeField]
    private GameObject RefWebViewPopUpObj;

    /// <summary>
    /// はいボタンを押したかどうか
    /// </summary>
    public bool IsYesButtonClick { get; private set; }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="description">説明</param>
    public void Initialize(string description)
    {
        RefDescriptionLabel.text = description;
    }

    /// <summary>
    /// はいボタンを押した時の処理
    /// </summary>
    public void OnYesButtonClick()
    {
        // The flag is set before the popup closes, so code that reads it after closing sees the
        // choice.
        IsYesButtonClick = true;
        ClosePopUpWindow();
    }

    /// <summary>
    /// いいえボタンを押した時の処理
    /// </summary>
    public void OnNoButtonClick()
    {
        IsYesButtonClick = false;
        ClosePopUpWindow();
    }

    /// <summary>
    /// ガチャリストボタンを押した時の処理
    /// </summary>
    public void OnGachaInfoButtonClick()
    {
        // With no active high friend point table there is no page to open, so the tap is ignored.
        if(DRData.DRDataManager.Instance.EconomyManager.ActiveGachaHighFriendPointTable== null)
            return;

        // Opens the table's Url in a web view popup built from RefWebViewPopUpObj and parented
        // under this popup's transform, titled with the Gacha_GoTo_GachaInfo localization.
        DRWebViewSceneController.CreateWebViewPopUp(DRData.DRDataManager.Instance.EconomyManager.ActiveGachaHighFriendPointTable.Url, Localization.Get("Gacha_GoTo_GachaInfo"), RefWebViewPopUpObj, this.gameObject.transform);
    }
}
