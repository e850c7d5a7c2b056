/*
 * Fills the forced give-up panel's warning each time it is enabled. For a time-limit quest the
 * message depends on whether player HP reached zero, meaning damage, or not, meaning time ran out.
 * Other quests get a fixed retire message. A first quest that used stamina also gets the recovery
 * note with that amount appended.
 */
using UnityEngine;

/// <summary>
/// 継続不可クエストでの敗北時の処理を行うｸﾗｽ
/// </summary>
public class DRForcingContinueManager : MonoBehaviour
{
	#region serialize
	/// <summary>
	/// 警告文ﾗﾍﾞﾙ
	/// </summary>
	[SerializeField]
	UILabel	RefWarningLabel = null;
	#endregion
	#region MonoBehaviour
	/// <summary>
	/// 有効になった時
	/// </summary>
	void OnEnable()
	{
		DRData.DRDataQuest questDate = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest;
		string warningMessage = string.Empty;

		// Any HP at or below zero counts as death by damage; otherwise the time limit is taken as
		// the cause.
		if (questDate.TimeLimit.HasValue)
		{
			// タイムリミットorダメージで死亡か判定
			if (DRPlayerManager.Inst.PlayerHP <= 0)
			{
				warningMessage = Localization.Get("Battle_Continue_TimeLimitBattle_DamageDead");
			}
			else
			{
				warningMessage = Localization.Get("Battle_Continue_TimeLimitBattle_TimeLimitDead");
			}
		}
		else
		{
			warningMessage = Localization.Get("Pause_Retire_Text05");
		}

		// The note is appended after either message and is formatted with the stamina used.
		if (questDate.IsFirstQuest && (0 < questDate.StaminaUsedInBattle))
		{
			warningMessage += string.Format(Localization.Get("FirstQuest_StaminaRecover_Lose"), questDate.StaminaUsedInBattle);
		}

		RefWarningLabel.text = warningMessage;
	}
	#endregion MonoBehaviour
}
