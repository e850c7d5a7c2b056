/*
 * Tutorial actions for the helper selection screen: they either press the select button of the
 * helper in focus or point the current step's focus at a helper row taken from
 * DRQuestHelperSelectListManager.
 */
using UnityEngine;

/// <summary>
/// クエストヘルパー選択チュートリアル
/// </summary>
public class DRQuestHelperSelectTutorial : DRTutorialStarter
{
	/// <summary>
	/// ヘルパーリスト管理クラス
	/// </summary>
	public DRQuestHelperSelectListManager RefHelperListManager;

	/// <summary>
	/// フォーカス中のヘルパーの選択ボタンを押下する
	/// </summary>
	public void EnterFocusHelper()
	{
		DRTutorialData TutorialData = RefTutorialConversationDatas[this.TutorialIndex].GetComponent<DRTutorialData>();
		// Unity's Object-to-bool conversion is false when the step has no DRTutorialData
		// component.
		if(TutorialData == true)
		{
			UIButtonMessage FocusButton = TutorialData.ConversationDataList[0].FocusButtonObj.GetComponent<UIButtonMessage>();
			DRQuestHelperUserDataWindow HelperData = FocusButton.target.GetComponent<DRQuestHelperUserDataWindow>();
			// Acts as a click on the focused helper's first-unit select button, reached through
			// the button's message target.
			HelperData.OnFirstHelperUnitSelectButtonClick();
		}
	}

	/// <summary>
	/// 最初のヘルパーを選択
	/// </summary>
	public void SelectFirstHelper()
	{
		SelectHelper(0);
	}

	/// <summary>
	/// ヘルパーを選択させる
	/// </summary>
	public void SelectHelper(int Index)
	{
		// Null when no row currently shows that data index, so the helper must be on screen.
		GameObject TutorialChoiceButton = RefHelperListManager.GetHelperData(Index);
		DRTutorialData TutorialData = RefTutorialConversationDatas[this.TutorialIndex].GetComponent<DRTutorialData>();
		if(TutorialData == true)
		{
			Vector3 TargetQuestButtonScreenPos = TutorialData.ConversationDataList[0].CalcCamera.WorldToScreenPoint(TutorialChoiceButton.transform.position);
			Vector3 FocusHelperPos = DRTutorialUtility.GetTutorialCamera().ScreenToWorldPoint(TargetQuestButtonScreenPos);
			TargetQuestButtonScreenPos = DRTutorialUtility.GetTutorialCamera().WorldToScreenPoint(FocusHelperPos);

			// The step's focus moves to the first unit icon inside the chosen row, found by a
			// fixed child path under its first child.
			TutorialData.ConversationDataList[0].FocusButtonObj = TutorialChoiceButton.transform.GetChild(0).FindChild("UnitData").FindChild("UnitData01").FindChild("UnitIconData01").gameObject;
		}
	}
}
