/*
 * Animates the home screen's recommended quest button: a default icon, a recommended quest icon
 * loaded from an asset bundle, a shadow and a team-colored glow. On scene start, SetQuestIcon
 * takes one of three paths. If no recommendation is active, it shows the default icon. If the
 * recommendation is unchanged and its texture is loaded, it replays the recommended icon. If the
 * recommendation is new, it shows the default icon with its configured delay while LoadIconTexture
 * fetches the texture. OnLoadIconTexture then swaps to the recommended icon, whose finished tween
 * adds the glow, and OnFinishScene resets the icons and clears the loading flag.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// おすすめクエストのボタン。
/// </summary>
public class RecommendQuestButton : MonoBehaviour
{
	/// <summary>
	/// クエストアイコンのテクスチャ。
	/// </summary>
	[SerializeField]
	private UITexture _icon;

	/// <summary>
	/// デフォルトアイコンのアルファのTween。
	/// </summary>
	[SerializeField]
	private TweenAlpha _defaultIconTweenAlpha;

	/// <summary>
	/// デフォルトアイコンのポジションのTween。
	/// </summary>
	[SerializeField]
	private TweenPosition _defaultIconTweenPosition;

	/// <summary>
	/// おすすめアイコンのアルファのTween。
	/// </summary>
	[SerializeField]
	private TweenAlpha _recommendIconTweenAlpha;

	/// <summary>
	/// おすすめアイコンのポジションのTween。
	/// </summary>
	[SerializeField]
	private TweenPosition _recommendIconTweenPosition;

	/// <summary>
	/// アイコンの影のTween。
	/// </summary>
	[SerializeField]
	private TweenAlpha _shadow;

	[SerializeField]
	private GameObject RefGlowWhite;

	[SerializeField]
	private GameObject RefGlowRed;

	/// <summary>
	/// 現在のおすすめクエスト。
	/// </summary>
	private DRData.DRDataRecommendQuest _recommendQuest;

	/// <summary>
	/// デフォルトアイコンのTweenのdelay。
	/// </summary>
	private float _defaultIconTweenDelay;

	/// <summary>
	/// テクスチャ読み込み中かどうか。
	/// </summary>
	private bool _isLoadingIcon;

	private GameObject _glow;

	#region Overridable methods

	/// <summary>
	/// 開始直後の処理。
	/// </summary>
	private void Awake()
	{
		// Keeps the configured delay, because ShowDefaultIcon overwrites the tween's delay with
		// its argument, which is zero by default.
		_defaultIconTweenDelay = _defaultIconTweenAlpha.delay;
	}

	/// <summary>
	/// ホーム画面の開始後の処理。
	/// </summary>
	private void OnStartScene()
	{
		_isLoadingIcon = false;
		SetQuestIcon();
	}

	/// <summary>
	/// ホーム画面の終了後の処理。
	/// </summary>
	private void OnFinishScene()
	{
		ResetRecommendIcon();
		ResetShadow();
		_isLoadingIcon = false;
	}

	#endregion

	#region Private methods

	/// <summary>
	/// クエストアイコンを表示する。
	/// </summary>
	private void SetQuestIcon()
	{
		// おすすめクエストが無い場合はデフォルトに戻す
		DRData.DRDataRecommendQuest recommendQuest = DRData.DRDataManager.Instance.MiscManager.GetActiveRecommendQuest();
		if (recommendQuest == null || recommendQuest.QuestGroup == null)
		{
			_icon.mainTexture = null;
			ShowDefaultIcon();
			ShowShadow();
			return;	
		}

		// おすすめクエストが変わっていない場合
		if ((_icon.mainTexture != null) && (_recommendQuest != null) && (_recommendQuest.ID == recommendQuest.ID))
		{
			ResetDefaultIcon();
			ShowRecommendIcon();
			ShowShadow();
			return;
		}

		// おすすめクエストが変わった場合
		ShowDefaultIcon(_defaultIconTweenDelay);
		ShowShadow(_defaultIconTweenDelay);
		// Stored before loading because LoadIconTexture passes this field to the loader.
		_recommendQuest = recommendQuest;
		StartCoroutine(this.LoadIconTexture());
	}

	/// <summary>
	/// 指定したおすすめクエストのアイコンを読み込む。
	/// </summary>
	/// <returns>コルーチン</returns>
	private IEnumerator LoadIconTexture()
	{
		_isLoadingIcon = true;

		// 「おすすめクエスト」と「おすすめクエストの残り時間」のラベルの幅調整のため、
		// 先にNGUIが認識する状態にし、幅を更新させる。
		_icon.mainTexture = null;

		// Requests the load and then waits one frame, repeating each frame until _icon.mainTexture
		// has been set.
		while (_icon.mainTexture == null)
		{
		
			// 読み込み開始。
			DRUtility.AsyncLoadAssetBundle(
				DRConstant.DetailedAssetBundleType.TexRecommendQuestIcon,
				_recommendQuest,
				_icon,
				OnLoadIconTexture);

			yield return 0;
		}
	}

	/// <summary>
	/// アイコンを読み込んだ後の処理。
	/// </summary>
	private void OnLoadIconTexture()
	{
		// Only the first callback after LoadIconTexture starts has any effect; scene start and
		// scene finish clear the flag, so a callback arriving after either is ignored.
		if (!_isLoadingIcon)
		{
			return;
		}
		_isLoadingIcon = false;

		ResetDefaultIcon();
		ShowRecommendIcon();
		ShowShadow();
	}

	/// <summary>
	/// デフォルトアイコンを表示する。
	/// </summary>
	/// <param name="delay">Tween開始までのディレイ。</param>
	private void ShowDefaultIcon(float delay = 0.0f)
	{
		_defaultIconTweenAlpha.delay = delay;
		_defaultIconTweenAlpha.enabled = true;
		_defaultIconTweenAlpha.ResetToBeginning();
		_defaultIconTweenAlpha.PlayForward();
		_defaultIconTweenPosition.delay = delay;
		_defaultIconTweenPosition.enabled = true;
		_defaultIconTweenPosition.ResetToBeginning();
		_defaultIconTweenPosition.PlayForward();

		// Removes the glow added after the recommended icon's tween so that it does not show over
		// the default icon.
		if (_glow != null)
		{
			DestroyImmediate(_glow);
		}
		_glow = null;

	}

	/// <summary>
	/// デフォルトアイコンをリセットする。
	/// </summary>
	private void ResetDefaultIcon()
	{
		_defaultIconTweenAlpha.enabled = false;
		_defaultIconTweenPosition.enabled = false;
		UISprite icon = _defaultIconTweenAlpha.GetComponent<UISprite>();
		// Makes the default sprite transparent directly, because the disabled tweens no longer
		// drive its alpha.
		icon.alpha = 0.0f;
	}

	/// <summary>
	/// おすすめアイコンを表示する。
	/// </summary>
	private void ShowRecommendIcon()
	{
		_recommendIconTweenAlpha.enabled = true;
		_recommendIconTweenAlpha.ResetToBeginning();
		_recommendIconTweenAlpha.PlayForward();
		_recommendIconTweenPosition.enabled = true;
		_recommendIconTweenPosition.ResetToBeginning();
		_recommendIconTweenPosition.PlayForward();

		if (_glow != null)
		{
			DestroyImmediate(_glow);
		}
		_glow = null;
	}


	public void OnRecommentIconTweenFinished()
	{
		// Adds the glow prefab for the player's team under the icon, keeping the prefab's local
		// transform; any other team gets no glow.
		switch (DRTemporaryGameData.User.TeamId)
		{
			case (int)DRDataConstant.Team.White:
				_glow = Instantiate(RefGlowWhite) as GameObject;
				_glow.transform.SetParent(_icon.transform, false);
				break;

			case (int)DRDataConstant.Team.Red:
				_glow = Instantiate(RefGlowRed) as GameObject;
				_glow.transform.SetParent(_icon.transform, false);
				break;

			default:
				_glow = null;
				break;
		}
	}


	/// <summary>
	/// おすすめアイコンをリセットする。
	/// </summary>
	private void ResetRecommendIcon()
	{
		_recommendIconTweenAlpha.enabled = false;
		_recommendIconTweenPosition.enabled = false;
		// Hides the recommended quest texture at once, because its tweens are disabled and no
		// longer drive the alpha.
		UITexture icon = _icon.GetComponent<UITexture>();
		icon.alpha = 0.0f;
	}

	/// <summary>
	/// 影を表示する。
	/// </summary>
	/// <param name="delay">Tween開始までのディレイ。</param>
	private void ShowShadow(float delay = 0.0f)
	{
		_shadow.delay = delay;
		_shadow.enabled = true;
		_shadow.ResetToBeginning();
		_shadow.PlayForward();
	}

	/// <summary>
	/// 影をリセットする。
	/// </summary>
	private void ResetShadow()
	{
		_shadow.enabled = false;
		UISprite shadow = _shadow.GetComponent<UISprite>();
		shadow.alpha = 0.0f;
	}

	#endregion
}
