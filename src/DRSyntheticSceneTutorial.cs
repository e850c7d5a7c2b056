/*
 * Adds synthesis-scene helpers to DRTutorialStarter. It can add a tap collider to the current
 * step's focus button, advance the tutorial once the experience gauge animation ends, jump to the
 * quest scene, and top up gold so the base unit's synthesis cost can be paid.
 */
using UnityEngine;

public class DRSyntheticSceneTutorial : DRTutorialStarter
{
	private bool IsWaitDirectExpGauge = false;
	
	public void AdditionalBoxCollider()
	{
		DRTutorialData TutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
		BoxCollider2D NewBoxCollider = TutorialData.ConversationDataList[0].FocusButtonObj.AddComponent<BoxCollider2D>();
		
		if (NewBoxCollider != null)
		{
			NewBoxCollider.size = new Vector3(100, 100);
		}
	}
	
	public void WaitEndDireceExpGaguge()
	{
		// This arms the wait; OnEndDirectExpGauge advances only while it is armed.
		IsWaitDirectExpGauge = true;
	}
	
	public void OnEndDirectExpGauge()
	{
		if (IsWaitDirectExpGauge)
		{
			// Disarming before NextTutorial means a later gauge end with no pending wait does
			// nothing.
			IsWaitDirectExpGauge = false;
			NextTutorial();
		}
	}
	
	public void GoToMainQuestGroupScene()
	{
		DRSceneChange SceneChange = DRSharedUIUtility.GetSlideFadeButtonData().QuestSceneButton;
		SceneChange.OnSceneChange();
	}
	
	public void AddGold()
	{
		int PlayerHaveGold = DRData.DRDataManager.Instance.EconomyManager.Gold;
		int UnitNeedGold = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.CombineGoldTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel, true);
		
		int NotHaveGold = PlayerHaveGold - UnitNeedGold;
		
		if (NotHaveGold < 0)
		{
			// Only the shortfall is added: with 300 gold and a cost of 500 at the base unit's
			// level, 200 is added and the stored amount becomes exactly 500.
			int AddGold = -NotHaveGold;
			int NextHaveGold = DRData.DRDataManager.Instance.EconomyManager.Gold + AddGold;
			DRData.DRDataDictionary<string, string>Params = new DRData.DRDataDictionary<string, string>();
			Params.Add("gold_amount", NextHaveGold.ToString());
			
			DRData.DRDataManager.Instance.EconomyManager.UpdateData("users", DRData.DRDataUserManager.PlayerID, Params);
			DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		}
	}
}
