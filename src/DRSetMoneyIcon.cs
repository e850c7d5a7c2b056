/*
 * Chooses the currency icon once the battle's phase manager and its quest group data exist.
 * Special or triathlon quests that have a special point table show the special point sprite; all
 * other quests show the money sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DRData;

/// <summary>
/// イベントとストーリーで通貨のアイコンを変える
/// </summary>
public class DRSetMoneyIcon : MonoBehaviour
{
	[SerializeField] private UISprite RefUISprite;

	/// <summary>
	/// [For develop] 通常ストーリーでボーナスポイントを使うのを有効にする
	/// </summary>
	public static bool IsUseSpecialPointDebug = false;

	private void OnStartScene()
	{
		StartCoroutine(SetIconTexture ());
	}

	/// <summary>
	/// Waiting DRPhaseManager instance
	/// </summary>
	private IEnumerator SetIconTexture ()
	{
		while (DRPhaseManager.Inst == null) yield return 0;
		var phase = DRPhaseManager.Inst;

		while (phase.QuestGroupData == null) yield return 0;
		bool IsEvent =
			(phase.QuestGroupData.Type == DRData.EQuestType.Special || phase.QuestGroupData.Type == DRData.EQuestType.Triathlon) &&
			phase.QuestGroupData.SpecialPointTable != null;
		RefUISprite.spriteName = IsEvent ? "SpecialPoint01" : "Cmn_Icon_Money";
	}
}
