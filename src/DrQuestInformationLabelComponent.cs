/*
 * Each time the object is enabled, restarts its alpha tween at 0 and fills the group and quest
 * name labels from the player's current quest. With no current quest, the labels keep their old
 * text.
 */
using UnityEngine;

public class DRQuestInformationLabelComponent : MonoBehaviour
{
	public UILabel RefQuestGroupNameUILabel;

	public UILabel RefQuestNameUILabel;

	public TweenAlphaCC2 RefTweenAlpha;

	private void Update()
	{
		
	}

	private void OnEnable()
	{
		RefTweenAlpha.alpha = 0f;
		RefTweenAlpha.ResetToBeginning();
		RefTweenAlpha.enabled = true;
		DRData.DRDataQuestChain playerCurrentQuest = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest;
		if (playerCurrentQuest != null)
		{
			RefQuestGroupNameUILabel.text = playerCurrentQuest.Quest.QuestGroup.Name;
			RefQuestNameUILabel.text = playerCurrentQuest.Quest.Name;
		}
	}
}
