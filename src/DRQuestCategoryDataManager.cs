/*
 * Supplies data for the quest category list. It returns no groups or quests, only the active
 * categories of the kind chosen by RefQuestCategoryType.
 */
using System.Collections.Generic;
using DRData;

/// <summary>
/// クエストカテゴリー選択画面の処理を行う (RefQuestCategoryType が Gate ならゲートクエスト、ほかはメインクエストのカテゴリー)
/// RefQuestListType は QuestCategory、カテゴリーを選ぶとそのクエストグループ一覧へ移る
/// </summary>
public class DRQuestCategoryDataManager
	: DRQuestDataListManagerBase
{
	public EQuestType RefQuestCategoryType = EQuestType.Main;

	protected override List<DRDataQuestGroup> GetDataQuestGroupList()
	{
		// この画面はカテゴリーだけを並べる
		return new List<DRDataQuestGroup>();
	}

	protected override List<DRDataQuest> GetDataQuestList()
	{
		return new List<DRDataQuest>();
	}

	protected override List<DRDataQuestCategory> GetDataQuestCategoryList()
	{
		DRDataQuestManager questManager = DRDataManager.Instance.QuestManager;
		// Only Gate selects gate categories; every other quest type, including the default Main,
		// gets the main categories.
		return RefQuestCategoryType == EQuestType.Gate ? questManager.GetActiveGateQuestCategoryList() : questManager.GetActiveMainQuestCategoryList();
	}
}
