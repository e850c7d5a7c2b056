/*
 * On start, saves the before-battle talk for the current quest to talk history when it should
 * play, without playing it.
 */
using UnityEngine;
using DRData;

public class DRTalkFlagCheck : MonoBehaviour {

	// Use this for initialization
	void Start () {
		DRTalkSystem talkSystem = new DRTalkSystem();
		if (talkSystem.ShouldPlayTalk(DRData.ETalkPurposeType.BeforeBattle))
		{
			DRTalkSystemPlayerPrefs.Save(DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.ID, talkSystem.TalkManagedId);
		}
	}
}
