/*
 * Gives a UI click event a typed, parameterless method that changes straight to the battle scene
 * through the shared scene utility.
 */
using UnityEngine;

public class DRQuestSortieTutorial : DRTutorialStarter
{
	public DRQuestDataListManagerBase RefQuestGroupManager;

	/// <summary>
	/// OnClickイベントから呼ぶ
	/// </summary>
	public void SortieBattleScene()
	{
		// SendMessageを直接呼ぶと型情報が失われるので、ラップ関数を用意
		// https://docs.unity3d.com/ja/current/Manual/MobileOptimizationPracticalScripting.html
		DRCommonUIUtility.ChangeScene("BattleScene");
	}
}
