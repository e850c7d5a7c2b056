/*
 * Shows a recommended-quest balloon on scene start. When the active quest has an image, the image
 * balloon is shown; otherwise a text balloon sized to its label is shown. Every part is hidden
 * when there is no quest, no quest group, or neither a message nor an image.
 */
using UnityEngine;
using System.Collections;

public class DRRecommendQuestBalloonMessage : MonoBehaviour
{
	[SerializeField] private UILabel _label;
	[SerializeField] private UISprite _bg;
	[SerializeField] private TweenPosition _tween;
	[SerializeField] private UITexture _balloonImg;
	private DRData.DRDataRecommendQuest _quest;

	private void OnStartScene()
	{
		_quest = DRData.DRDataManager.Instance.MiscManager.GetActiveRecommendQuest();
		
		if(_quest == null || _quest.QuestGroup == null || (_quest.Message == string.Empty && !_quest.HasBalloonImage))
		{
			Hide();
		}
		else
		{
			if (_quest.HasBalloonImage)
				ShowImageBalloon();
			else
				ShowTextBalloon(_quest.Message);
		}
	}

	// ロード状態が完了するまで待機
	private IEnumerator LoadIconTexture()
	{
		// The texture is cleared, then the asset bundle load is requested again each frame until a
		// texture is set; the coroutine keeps looping while none arrives.
		_balloonImg.mainTexture = null;
		
		while(_balloonImg.mainTexture == null)
		{
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexRecommendQuestBalloon, _quest, _balloonImg);
			yield return 0;
		}
	}
	
	private void ShowImageBalloon()
	{
		StartCoroutine(LoadIconTexture());

		if (_label.gameObject.activeSelf)
			_label.gameObject.SetActive(false);
		if (_bg.gameObject.activeSelf)
			_bg.gameObject.SetActive(false);
		if (!_tween.enabled)
			_tween.enabled = true;
		if (!_balloonImg.gameObject.activeSelf)
			_balloonImg.gameObject.SetActive(true);
	}

	private void ShowTextBalloon(string message)
	{
		_label.text = message;
		ResizeBalloon();

		if (!_label.gameObject.activeSelf)
			_label.gameObject.SetActive(true);
		if (!_bg.gameObject.activeSelf)
			_bg.gameObject.SetActive(true);
		if (!_tween.enabled)
			_tween.enabled = true;
		if (_balloonImg.gameObject.activeSelf)
			_balloonImg.gameObject.SetActive(false);
	}

	private void Hide()
	{
		if (_label.gameObject.activeSelf)
			_label.gameObject.SetActive(false);
		if (_bg.gameObject.activeSelf)
			_bg.gameObject.SetActive(false);
		if (_tween.enabled)
			_tween.enabled = false;
		if (_balloonImg.gameObject.activeSelf)
			_balloonImg.gameObject.SetActive(false);
	}

	private void ResizeBalloon()
	{
		// The background pads the label by 30 in width and 50 in height; e.g. a 200×40 label gets
		// a 230×90 background.
		_bg.width = _label.width + 30;
		_bg.height = _label.height + 50;
	}
}
