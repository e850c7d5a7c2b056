/*
 * Controls the title-screen tap to start. On scene start an advertisement request begins; on
 * success, the mutual event banner is enabled if any banners arrived, and leaving the scene stops
 * the request if one exists. Before a tap the start icon blinks. The first tap switches the icon
 * to a fade and scale tween and starts the pre-download communication, which either moves on to
 * the resource download scene or calls Reset to make the screen tappable again.
 */
using UnityEngine;
using static DRConstant;

public class DRBootTitleStartTap : MonoBehaviour
{
	/// <summary>
	/// タップスタートスプライト
	/// </summary>
	public UISprite RefTapStartIconSprite;

	/// <summary>
	/// ボタンスプライト点滅アニメーションコンポーネント
	/// </summary>
	public TweenAlpha RefBlinkTweenAlpha;

	public TweenScale RefTapTweenScale;
	public TweenAlpha RefTapTweenAlpha;

	public DRMutualEventBanner RefMutualEventBanner;

	/// <summary>
	/// Guards TapScreen so that repeated taps start only one communication, until Reset clears the
	/// flag.
	/// </summary>
	private bool IsTapped = false;

	private DRPreResourceDownloadSceneCommunication PreCommunication;

	private DRGetAdvertisementNetworkCtrl adNetCtrl;

	private bool IsTapTween;


	private void OnStartScene()
	{
		IsTapped = false;
		RefMutualEventBanner.enabled = false;
		PreCommunication = null;

		// 広告取得通信
		adNetCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetAdvertisement, true, true)
			as DRGetAdvertisementNetworkCtrl;

		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = EnableAdvertisement;

		adNetCtrl.Init(networkEvent);
	}

	private void OnFinishScene()
	{
		// そもそもタイトルシーンで広告を呼んでいない場合がある
		if (adNetCtrl != null) {
			DRCommunicationManager.StopCommunication(adNetCtrl);
			adNetCtrl = null;
		}
	}

	private void EnableAdvertisement()
	{
		// そもそも広告エリアにgameObjectが存在しているかチェック
		if (RefMutualEventBanner != null && DRTemporaryGameData.Advertisement.Banners.Count > 0) {

			RefMutualEventBanner.enabled = true;
		}
	}

	private void Update()
	{
		if (IsTapped == false) {
			// Until the tap, the blink tween's value drives the icon alpha. After it, the tap
			// tweens drive both alpha and size, rounded to whole pixels.
			RefTapStartIconSprite.alpha = RefBlinkTweenAlpha.value;
		}

		if (IsTapTween) {
			RefTapStartIconSprite.alpha = RefTapTweenAlpha.value;

			RefTapStartIconSprite.SetDimensions(Mathf.RoundToInt(RefTapTweenScale.value.x), Mathf.RoundToInt(RefTapTweenScale.value.y));
		}
	}

	/// <summary>
	/// リセット
	/// </summary>
	private void Reset()
	{
		IsTapped = false;
		IsTapTween = false;

		RefTapTweenAlpha.ResetToBeginning();
		RefTapTweenScale.ResetToBeginning();
		// The size is applied right after the rewind, so the icon returns to the scale tween's
		// start size before the blink starts again.
		RefTapStartIconSprite.SetDimensions(Mathf.RoundToInt(RefTapTweenScale.value.x), Mathf.RoundToInt(RefTapTweenScale.value.y));

		RefBlinkTweenAlpha.ResetToBeginning();
		RefBlinkTweenAlpha.Play(true);

		RefTapStartIconSprite.enabled = true;
	}

	public void TapScreen()
	{
		if (IsTapped) return;

		IsTapped = true;
		RefBlinkTweenAlpha.enabled = false;

		RefTapTweenAlpha.ResetToBeginning();
		RefTapTweenAlpha.Play(true);

		RefTapTweenScale.ResetToBeginning();
		RefTapTweenScale.Play(true);

		IsTapTween = true;

		PreCommunication = new DRPreResourceDownloadSceneCommunication(ChangeScene, Reset);
		PreCommunication.Init();
	}

	public void ChangeScene()
	{
		PreCommunication = null;

		DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();
		DRSceneTransCtrl.Inst.PushScene("ResourceDownloadScene", DRFadeManager.FadeType.DarkFade, true, true);
	}
}
