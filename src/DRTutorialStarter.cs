/*
 * At scene start, picks the conversation data that matches the saved tutorial progress and starts
 * it through DRTutorialUtility. The other two methods let scene objects move on to the next
 * conversation.
 */
using UnityEngine;

/// <summary>
/// シーンの開始時に、チュートリアルの進行度に合った会話データでチュートリアルを始める
/// (会話データは進行度の順に並べる)
/// </summary>
public class DRTutorialStarter : MonoBehaviour
{
	/// <summary>進行度ごとの会話データ(DRTutorialData を持つオブジェクト)</summary>
	public GameObject[] RefTutorialConversationDatas;

	/// <summary>今の会話データの番号</summary>
	public int TutorialIndex { get; protected set; }

	public virtual void OnStartScene()
	{
		// When every tutorial is finished, the starter does nothing.
		if (DRTutorialUtility.IsEndAllTutorial())
		{
			return;
		}

		// The progress value is used directly as an array index, so RefTutorialConversationDatas
		// must be ordered by progress. Progress 2 uses element 2, and a missing or out-of-range
		// entry starts nothing.
		TutorialIndex = (int)DRData.DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress;
		if (RefTutorialConversationDatas == null || RefTutorialConversationDatas.Length <= TutorialIndex || RefTutorialConversationDatas[TutorialIndex] == null)
		{
			return;
		}

		DRTutorialData tutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		string sceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
		DRTutorialUtility.ResetTutorialData(sceneName, tutorialData);
		DRTutorialUtility.StartTutorial(sceneName, tutorialData.ConversationDataList);
	}

	/// <summary>
	/// 次の会話へ
	/// </summary>
	public void NextTutorial()
	{
		DRTutorialUtility.NextTutorial();
	}

	/// <summary>
	/// フォーカスしたボタンから呼ばれて次の会話へ
	/// </summary>
	public void OnClickNextButtonByFocusObj()
	{
		DRTutorialUtility.NextTutorial();
	}
}
