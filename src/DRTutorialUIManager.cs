/*
 * Drives the shared tutorial overlay. StartTutorial stores a conversation list and shows entry 0.
 * Each conversation is left through OnClickNextButton, called either from the next button or from
 * OnClickFocusButton when the highlighted button is pressed. A conversation's events fire at Start
 * when it is shown, at PushButton when its focus button is pressed, and at End when it is left.
 * Passing the last entry hides the overlay, destroys the spawned decoration objects and clears
 * DRTutorialUtility.IsTutorialMode.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアルの表示(04_CommonTutorialRoot)
/// 会話を1つずつ表示し、フォーカスしたボタンか次へボタンで進める
/// </summary>
public class DRTutorialUIManager : MonoBehaviour
{
	#region インスペクター

	/// <summary>チュートリアルを映すカメラ</summary>
	public Camera RefTutorialCamera;
	/// <summary>チュートリアル中に後ろの入力を止めるマスク</summary>
	public GameObject RefInputMaskObj;
	/// <summary>会話ウィンドウ</summary>
	public GameObject RefWindowObj;
	public UISprite RefWindowSprite;
	public UILabel RefMessageLabel;
	/// <summary>ナビキャラのアイコン</summary>
	public UITexture RefNaviTexture;
	/// <summary>フォーカスの矢印</summary>
	public GameObject RefFocusArrowObj;
	/// <summary>次へボタン</summary>
	public GameObject RefNextButtonObj;
	/// <summary>複製した立ち絵等を置く場所</summary>
	public Transform RefSpawnDecoParent;
	/// <summary>バトルのフィーバー矢印</summary>
	public GameObject RefFeverArrowPrefab;

	#endregion

	/// <summary>チュートリアル中のシーン</summary>
	public string SceneName { get; private set; }

	/// <summary>会話の一覧</summary>
	private List<DRTutorialData.TutorialConversationData> ConversationDataList = null;

	/// <summary>表示中の会話の番号</summary>
	public int NowIndex { get; private set; }

	/// <summary>プログラムから進めることを許可されたか</summary>
	private bool IsAllowProgramExec = false;

	private List<GameObject> SpawnDecoObjList = new List<GameObject>();
	private GameObject FeverArrowObj = null;

	void Awake()
	{
		// -1 marks that no conversation is showing, and IsEndTutorialData treats that as ended.
		NowIndex = -1;
		SetVisible(false);
	}

	/// <summary>
	/// チュートリアル開始
	/// </summary>
	public void StartTutorial(string sceneName, List<DRTutorialData.TutorialConversationData> conversationDataList)
	{
		SceneName = sceneName;
		ConversationDataList = conversationDataList;
		NowIndex = 0;
		SetVisible(true);
		ShowConversation();
	}

	/// <summary>
	/// シーンの会話データを入れ替える(表示は始めない)
	/// </summary>
	public void ResetTutorialData(string sceneName, List<DRTutorialData.TutorialConversationData> conversationDataList)
	{
		SceneName = sceneName;
		ConversationDataList = conversationDataList;
		// -1 keeps the new data idle until StartTutorial or RestartTutorial begins it.
		NowIndex = -1;
	}

	/// <summary>
	/// 会話が全て終わっているか(始まっていない場合も)
	/// </summary>
	public bool IsEndTutorialData()
	{
		// True when there is no data, when nothing has started (-1), or when the index is past the
		// last entry; with 3 entries, index 3 counts as ended.
		return ConversationDataList == null || NowIndex < 0 || ConversationDataList.Count <= NowIndex;
	}

	/// <summary>
	/// プログラムから進めることを許可する
	/// </summary>
	public void AllowProgramExec()
	{
		IsAllowProgramExec = true;
	}

	/// <summary>
	/// 次へボタン: 今の会話を終えて次の会話へ
	/// </summary>
	public void OnClickNextButton()
	{
		if (IsEndTutorialData())
		{
			return;
		}
		DRTutorialData.TutorialConversationData nowData = ConversationDataList[NowIndex];
		// A conversation that waits for the program stays on screen until AllowProgramExec is
		// called. ShowConversation clears that permission for every new entry.
		if (nowData.IsWaitProgram && !IsAllowProgramExec)
		{
			return;
		}

		// End events run before the index moves, so they belong to the conversation being left.
		CallEvents(nowData, DRTutorialData.EventType.End);

		++NowIndex;
		if (IsEndTutorialData())
		{
			EndTutorial();
		}
		else
		{
			ShowConversation();
		}
	}

	/// <summary>
	/// フォーカスしたボタンが押された
	/// </summary>
	public void OnClickFocusButton()
	{
		if (IsEndTutorialData())
		{
			return;
		}
		// PushButton events fire first. Permission is granted next, so even a conversation that
		// waits for the program moves on when its focus button is pressed.
		CallEvents(ConversationDataList[NowIndex], DRTutorialData.EventType.PushButton);
		AllowProgramExec();
		OnClickNextButton();
	}

	/// <summary>
	/// 最初の会話からやり直す
	/// </summary>
	public void RestartTutorial()
	{
		if (ConversationDataList == null || ConversationDataList.Count == 0)
		{
			return;
		}
		NowIndex = 0;
		SetVisible(true);
		// Turns tutorial mode back on, since EndTutorial cleared it.
		DRTutorialUtility.IsTutorialMode = true;
		ShowConversation();
	}

	/// <summary>フォーカスの矢印の位置</summary>
	public void SetFocusArrowPosition(Vector3 localPos)
	{
		if (RefFocusArrowObj == null)
		{
			return;
		}
		RefFocusArrowObj.transform.localPosition = localPos;
		RefFocusArrowObj.SetActive(true);
	}

	/// <summary>チュートリアルの表示を引っ込める</summary>
	public void SlideOutTutorial()
	{
		SetVisible(false);
	}

	/// <summary>チュートリアルの表示を戻す</summary>
	public void SlideInTutorial()
	{
		// The overlay comes back only if a conversation is still current.
		SetVisible(!IsEndTutorialData());
	}

	/// <summary>会話ウィンドウの色</summary>
	public void SetTutorialWindowColor(Color color)
	{
		if (RefWindowSprite != null)
		{
			RefWindowSprite.color = color;
		}
	}

	/// <summary>
	/// オブジェクトを複製してチュートリアルの表示の上に置く(チュートリアル終了時に消す)
	/// </summary>
	public GameObject CreateSpawnDecoObj(GameObject src)
	{
		GameObject decoObj = Object.Instantiate(src) as GameObject;
		Transform trans = decoObj.transform;
		// The copy keeps the source's world position and scale and sits under the spawn parent, or
		// under this object when there is none. Every copy is destroyed in EndTutorial.
		trans.parent = (RefSpawnDecoParent != null) ? RefSpawnDecoParent : transform;
		trans.position = src.transform.position;
		trans.localScale = src.transform.localScale;
		SpawnDecoObjList.Add(decoObj);
		return decoObj;
	}

	/// <summary>フィーバー矢印を出す</summary>
	public void CreateFeverArrow()
	{
		// Only one fever arrow exists at a time; a second call does nothing.
		if (FeverArrowObj != null || RefFeverArrowPrefab == null)
		{
			return;
		}
		FeverArrowObj = DRUtility.Instantiate(RefFeverArrowPrefab, transform);
	}

	/// <summary>フィーバー矢印を消す</summary>
	public void RemoveFeverArrow()
	{
		if (FeverArrowObj == null)
		{
			return;
		}
		Destroy(FeverArrowObj);
		FeverArrowObj = null;
	}

	/// <summary>
	/// 今の会話を表示
	/// </summary>
	private void ShowConversation()
	{
		// Permission granted for an earlier conversation never carries into the new one.
		IsAllowProgramExec = false;
		DRTutorialData.TutorialConversationData data = ConversationDataList[NowIndex];

		if (RefMessageLabel != null)
		{
			RefMessageLabel.text = string.IsNullOrEmpty(data.MessageKey) ? string.Empty : Localization.Get(data.MessageKey);
		}
		if (RefNaviTexture != null)
		{
			DRUtility.AsyncLoadAssetBundle(RefNaviTexture, data.IconType);
		}

		// A conversation with a focus button hides the next button, so the player moves on by
		// pressing the focused button.
		bool isFocus = (data.FocusButtonObj != null);
		if (RefNextButtonObj != null)
		{
			RefNextButtonObj.SetActive(!isFocus);
		}
		if (RefFocusArrowObj != null)
		{
			RefFocusArrowObj.SetActive(isFocus);
			if (isFocus && data.CalcCamera != null && RefTutorialCamera != null)
			{
				// 対象を映すカメラの画面位置から、チュートリアルのカメラでの位置へ
				Vector3 screenPos = data.CalcCamera.WorldToScreenPoint(data.FocusButtonObj.transform.position);
				RefFocusArrowObj.transform.position = RefTutorialCamera.ScreenToWorldPoint(screenPos);
			}
		}

		CallEvents(data, DRTutorialData.EventType.Start);
	}

	/// <summary>
	/// 会話のタイミングに合ったイベントを呼ぶ
	/// </summary>
	private void CallEvents(DRTutorialData.TutorialConversationData data, DRTutorialData.EventType timing)
	{
		// The loop runs over a copy, so a listener that changes CallEvents during SendMessage does
		// not break it.
		foreach (DRTutorialData.TutorialEventFunction ev in data.CallEvents.ToArray())
		{
			// Events for another timing, or without a listener or a function name, are skipped.
			// DontRequireReceiver means a listener that lacks the method is not an error.
			if (ev.Timing != timing || ev.EventListener == null || string.IsNullOrEmpty(ev.FunctionName))
			{
				continue;
			}
			ev.EventListener.SendMessage(ev.FunctionName, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// チュートリアル終了
	/// </summary>
	private void EndTutorial()
	{
		SetVisible(false);
		// Null entries are skipped, so objects that were already destroyed do not stop the
		// cleanup.
		foreach (GameObject decoObj in SpawnDecoObjList)
		{
			if (decoObj != null)
			{
				Destroy(decoObj);
			}
		}
		SpawnDecoObjList.Clear();
		DRTutorialUtility.IsTutorialMode = false;
	}

	private void SetVisible(bool visible)
	{
		if (RefWindowObj != null)
		{
			RefWindowObj.SetActive(visible);
		}
		if (RefInputMaskObj != null)
		{
			RefInputMaskObj.SetActive(visible);
		}
		// Showing the overlay never turns the arrow on; ShowConversation decides that for each
		// conversation.
		if (!visible && RefFocusArrowObj != null)
		{
			RefFocusArrowObj.SetActive(false);
		}
	}
}
