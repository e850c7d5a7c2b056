/*
 * Handles the title-scene cache clear button. A click instantiates the caution prefab under this
 * object, wraps its panel in a two-button attachment popup, and records Yes or No in a flag. When
 * that popup closes after Yes, the caches, synthesis history and hero settings are cleared and a
 * one-button completion message is shown. No, or the back key bound to it, does nothing further.
 */
using UnityEngine;

/// <summary>
/// タイトルシーンのキャッシュクリアボタン
/// </summary>
public class DRBootTitleCacheClearButton : MonoBehaviour
{
	/// <summary>
	/// キャッシュクリア確認ポップアッププレハブ
	/// </summary>
	public GameObject RefCacheClearCautionPopUpObj;

	/// <summary>
	/// Written by the click handler and read by the close handler of the same popup. It is reset at
	/// the start of each click and again after clearing, so one Yes triggers exactly one clear.
	/// </summary>
	private bool IsCacheClear;

	/// <summary>
	/// キャッシュ確認ポップアップを開く
	/// </summary>
	public void OnClickCacheClearButton()
	{
		IsCacheClear = false;

		// クリア確認ポップアップを生成
		GameObject clearCheckPopUpObj = DRUtility.Instantiate(RefCacheClearCautionPopUpObj, this.gameObject.transform);

		// 設定を作る
		DRPopUpAttachmentBox.Settings popup = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();

		// ボタンクリック時の処理
		DRCommonPopUpFrameBase.OnClickDelegateType onClick = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType) {
			switch (buttonType) {
				case DRCommonPopUpUIBase.EButtonType.Button1:
					// ポップアップから示されたメッセージに「はい」が押されたので、CacheClear実行
					IsCacheClear = true;
					break;
				case DRCommonPopUpUIBase.EButtonType.Button2:
					IsCacheClear = false;
					break;
			}

			// Close runs for either button, after the flag is set, so the close handler always
			// sees the final choice.
			DRPopUpUtility.Close(popup);
		};

		// 閉じた時の処理
		DRCommonPopUpUIBase.OnCloseDelegateType OnClose = delegate() {
			if (IsCacheClear) {
				CreateFinishedCacheClearPopUp();
				IsCacheClear = false;
			}
		};

		popup.Panel = clearCheckPopUpObj.GetComponent<UIPanel>();
		popup.CenterPanel = false;
		popup.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		popup.Button1Text = Localization.Get("Common_Yes");
		popup.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		popup.Button2Text = Localization.Get("Common_No");
		popup.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		popup.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		popup.PanelPadding = new Vector4(30, 30, 30, 30);
		popup.Location = new Vector2(0, 0);
		popup.OnClickDelegate = onClick;
		popup.OnCloseDelegate = OnClose;

		DRPopUpUtility.Add(popup);
	}

	// クリア完了ポップアップを作る
	private void CreateFinishedCacheClearPopUp()
	{
		// The clearing happens here, before the completion popup is built, so the message appears
		// only after all three clear calls have returned.
		DRNetworkUtility.Data.ClearAllCaches();
		DRSyntheticHistoryPlayerPrefs.DeleteAllHistory();
		DRMyHero.Instance.ClearAllSettings();

		// 設定を作る
		DRCommonPopUpMessageBox.Settings popup = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		// メッセージを作る
		popup.Message = Localization.Get("Common_CacheClear_Complete");
		popup.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		popup.Button1Text = Localization.Get("Common_Close");
		popup.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		popup.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;

		DRPopUpUtility.Add(popup);
	}
}
