/*
 * Shows mutual-event banners from DRTemporaryGameData.Advertisement on the title screen, rotates
 * through them every ChangeBannerTime seconds, and opens the current banner's link on tap. Each
 * change starts a coroutine that downloads the image and applies it only if that banner is still
 * current.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// タイトル画面の相互イベント広告バナー。
/// 有効になった時にバナーを表示し、複数ある場合は一定時間ごとに切り替える。タップでリンク先を開く
/// </summary>
public class DRMutualEventBanner : MonoBehaviour
{
	/// <summary>バナー表示の親</summary>
	public GameObject RefBannerObj;

	/// <summary>バナー画像</summary>
	public UITexture RefBannerTexture;

	/// <summary>バナー切り替え時間</summary>
	public float ChangeBannerTime = 5.0f;

	private int NowBannerIndex = 0;

	private float BannerTimer = 0.0f;

	void OnEnable()
	{
		if (DRTemporaryGameData.Advertisement.Banners.Count <= 0)
		{
			// With no banners the component turns itself off and nothing is loaded.
			enabled = false;
			return;
		}

		RefBannerObj.SetActive(true);
		NowBannerIndex = 0;
		BannerTimer = 0.0f;
		StartCoroutine(LoadBannerTexture(NowBannerIndex));
	}

	void OnDisable()
	{
		RefBannerObj.SetActive(false);
	}

	void Update()
	{
		// With a single banner there is nothing to rotate; its texture was already requested in
		// OnEnable.
		if (DRTemporaryGameData.Advertisement.Banners.Count <= 1)
		{
			return;
		}

		BannerTimer += Time.deltaTime;
		if (BannerTimer < ChangeBannerTime)
		{
			return;
		}

		BannerTimer = 0.0f;
		// Wraps around. For example, with three banners index 2 moves back to 0.
		NowBannerIndex = (NowBannerIndex + 1) % DRTemporaryGameData.Advertisement.Banners.Count;
		StartCoroutine(LoadBannerTexture(NowBannerIndex));
	}

	/// <summary>
	/// バナーがタップされた時、リンク先を開く
	/// </summary>
	public void OnBannerClick()
	{
		// Guards against the banner list having shrunk since NowBannerIndex was set.
		if (NowBannerIndex >= DRTemporaryGameData.Advertisement.Banners.Count)
		{
			return;
		}

		string url = DRTemporaryGameData.Advertisement.Banners[NowBannerIndex].url;
		if (!string.IsNullOrEmpty(url))
		{
			Application.OpenURL(url);
		}
	}

	private IEnumerator LoadBannerTexture(int index)
	{
		string path = DRTemporaryGameData.Advertisement.Banners[index].bannerPath;
		if (string.IsNullOrEmpty(path))
		{
			// A banner without an image path leaves the previous texture showing.
			yield break;
		}

		using (WWW www = new WWW(path))
		{
			yield return www;

			// 読み込み中にバナーが切り替わった場合は反映しない
			if (string.IsNullOrEmpty(www.error) && index == NowBannerIndex)
			{
				RefBannerTexture.mainTexture = www.texture;
			}
		}
	}
}
