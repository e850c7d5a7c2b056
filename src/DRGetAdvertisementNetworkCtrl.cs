/*
 * Fetches the title-screen advertisement banners into DRTemporaryGameData.Advertisement. Init
 * stores the callback, makes connection errors finish without a dialog, and starts the request.
 * When the response is a valid banner response, Success replaces the banner list, saves the show
 * flag to PlayerPrefs under "ShowTitleAdBanner", and calls the caller's OnSuccess if it is set.
 */
using UnityEngine;
using WebApi;

/// <summary>
/// タイトル画面の広告バナー取得
/// </summary>
public class DRGetAdvertisementNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.GetAdvertisement template = new WWWTemplete.GetAdvertisement();

	public void Init(DRNetworkEventDefault eventData)
	{
		EventData = eventData;

		// 広告は取れなくてもタイトルは進むのでダイアログは出さない
		ConnectionErrorBefavior = EConnectionErrorBehavior.Finish;

		StartCommunication();
	}

	public override void Retry()
	{
		base.Retry();
		StartCommunication();
	}

	protected override WWW GetWWW()
	{
		return template.GetWWW();
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		if (json != null && json.isOk<GetAdvertisementBanner>())
		{
			// The handler is attached just before OnSuccess, so Success runs inside the base
			// class's success path.
			SuccessEvent += Success;
			OnSuccess(true, false, false);
		}
		else
		{
			OnFailed();
		}
	}

	/// <summary>
	/// バナー情報を一時データに入れ替える
	/// </summary>
	private void Success()
	{
		GetAdvertisementBanner resp = json as GetAdvertisementBanner;

		// 次回ログイン時にも使うので保存しておく
		DRTemporaryGameData.Advertisement.ViewTitleBanner = resp.show_ad;
		DRUtility.Data.PlayerPrefsWriteBool("ShowTitleAdBanner", resp.show_ad);
		// Clearing first leaves only this response's banners, in the order the server sent them.
		DRTemporaryGameData.Advertisement.Banners.Clear();
		foreach (GetAdvertisementBanner.Banner banner in resp.banners)
		{
			DRTemporaryGameData.Advertisement.Banners.Add(new DRTemporaryGameData.Advertisement.Banner(banner.url, banner.resource_path));
		}

		if ((EventData as DRNetworkEventDefault).OnSuccess != null)
			(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
