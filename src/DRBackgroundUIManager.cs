/*
 * Drives the shared background UI: it swaps the background texture to match a scene and slides the
 * background transform between two positions. ChangeBackgroundUI looks the scene up in
 * SceneBackgroundList and loads the texture asynchronously; IsTextureLoading stays true until the
 * load callback. MoveBackGroundUI runs one move coroutine at a time and can send a message to a
 * receiver when the move ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 共通UIの背景(00_CommonBackgroundUIRoot)
/// シーンごとの背景テクスチャと、クエストのマップの移動を持つ
/// </summary>
public class DRBackgroundUIManager : MonoBehaviour
{
	/// <summary>
	/// シーンの背景
	/// </summary>
	[System.Serializable]
	public class SceneBackgroundData
	{
		/// <summary>シーン名</summary>
		public string SceneName;
		/// <summary>背景テクスチャのパス(空なら背景を出さない)</summary>
		public string TexturePath;
	}

	#region インスペクター

	/// <summary>背景のテクスチャ</summary>
	public UITexture RefBackgroundTexture;
	/// <summary>動かす背景(マップ)</summary>
	public Transform RefBackgroundTransform;
	/// <summary>マップのフォーカス矢印</summary>
	public GameObject RefMapFocusArrowObj;
	/// <summary>マップ移動してからシーン遷移する処理</summary>
	public DRBackgroundMapMover RefMapMover;
	/// <summary>ホームの魔法陣エフェクト</summary>
	public GameObject RefHomeMagicCircleEffect;
	/// <summary>シーンごとの背景</summary>
	public List<SceneBackgroundData> SceneBackgroundList = new List<SceneBackgroundData>();
	/// <summary>背景の移動の時間</summary>
	public float MoveTime = 0.3f;

	#endregion

	/// <summary>背景テクスチャを読み込み中か</summary>
	public bool IsTextureLoading { get; private set; }

	/// <summary>表示中の背景テクスチャのパス</summary>
	private string NowTexturePath = null;

	/// <summary>
	/// シーンに合わせた背景に変える
	/// </summary>
	public void ChangeBackgroundUI(string sceneName)
	{
		SceneBackgroundData data = SceneBackgroundList.Find(d => d.SceneName == sceneName);
		string path = (data != null) ? data.TexturePath : null;
		// A scene with no entry gives a null path. A path equal to the one already shown skips the
		// reload, so a second call for the same scene does nothing.
		if (RefBackgroundTexture == null || path == NowTexturePath)
		{
			return;
		}
		NowTexturePath = path;

		if (string.IsNullOrEmpty(path))
		{
			RefBackgroundTexture.gameObject.SetActive(false);
			return;
		}

		RefBackgroundTexture.gameObject.SetActive(true);
		IsTextureLoading = true;
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexBackground, path, RefBackgroundTexture, OnLoadedTexture, true);
	}

	private void OnLoadedTexture()
	{
		IsTextureLoading = false;
	}

	/// <summary>
	/// 背景を from から to へ動かし、終わったら receiver に callWhenFinished を送る
	/// </summary>
	public void MoveBackGroundUI(Vector3 from, Vector3 to, GameObject receiver, string callWhenFinished)
	{
		// Any running move stops first, so the new move starts from its own from position and the
		// stopped move's receiver is never messaged.
		StopAllCoroutines();
		StartCoroutine(MoveBackground(from, to, receiver, callWhenFinished));
	}

	private IEnumerator MoveBackground(Vector3 from, Vector3 to, GameObject receiver, string callWhenFinished)
	{
		float elapsed = 0.0f;
		// The position is set before each frame's time is added, so the first frame shows from
		// exactly, and the line after the loop snaps to to. With MoveTime 0.3 and 0.1 s frames,
		// the steps are roughly 0, 1/3 and 2/3 of the way, then to. A MoveTime of zero or less
		// skips the loop.
		while (elapsed < MoveTime)
		{
			RefBackgroundTransform.localPosition = Vector3.Lerp(from, to, elapsed / MoveTime);
			yield return 0;
			elapsed += Time.deltaTime;
		}
		RefBackgroundTransform.localPosition = to;

		if (receiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			receiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>背景の位置</summary>
	public Vector3 GetBackgroundPos()
	{
		return RefBackgroundTransform.localPosition;
	}

	/// <summary>マップのフォーカス矢印を出すか</summary>
	public void EnableMapFocusArrow(bool enable)
	{
		if (RefMapFocusArrowObj != null)
		{
			RefMapFocusArrowObj.SetActive(enable);
		}
	}
}
