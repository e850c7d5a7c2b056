/*
 * When enabled, fills the pause menu labels with the current quest's name and a wave counter, and
 * leaves them unchanged when no quest is current.
 */
using UnityEngine;

public class DRBattlePauseMenuManager : MonoBehaviour
{
	public UILabel RefQuestNameLabel;
    public UILabel RefWaveLabel;

    void OnEnable()
    {
        if ((DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest) == null)
        {
            return;
        }

		RefQuestNameLabel.text=DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.Name;
        // NowTournament counts from zero, so it is shown plus one. For example, NowTournament 1 on
        // a route of 3 waves formats 2 and 3.
        RefWaveLabel.text = string.Format(Localization.Get("Pause_Root_BattleCount"), (DRPhaseManager.Inst.NowTournament + 1), DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.WaveList.Count);
    }
}
