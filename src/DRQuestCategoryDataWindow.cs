using UnityEngine;

/// <summary>
/// List entry for one quest category. Choosing it stores the category and moves to its group list.
/// </summary>
public class DRQuestCategoryDataWindow : DRQuestDataWindowBase
{
    public UISprite RefAreaIconSprite;   //!< エリアアイコン

    protected DRData.DRDataQuestCategory QuestCategoryData;

    /// <summary>
    /// 選択した時の処理
    /// </summary>
    public override void OnSelectQuest()
    {
        // If the server date has changed, this selection is dropped.
        if (DRDateChangeCheck.Inst.CheckDateChange())
        {
            return;
        }

        float prevScrollValue = RefListManager.RefScrollData.alpha > 0 ? RefListManager.RefScrollView.verticalScrollBar.value : 0.0f;
        DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(prevScrollValue, DRTemporaryGameData.PreviousScrollData.ScrollType.QuestCategory);
        // The chosen category is stored before the scene change so the group list can read it.
        DRTemporaryGameData.DRQuestSelectData.SelectQuestCategoryData = QuestCategoryData;

        RefListManager.SetQuestDataOutMove();
        DRTemporaryGameData.DRQuestSelectData.UpdatePrevSceneName(DRTemporaryGameData.DRSceneNameHistory.NowSceneName);
        RefSceneChanger.OnSceneChange();
    }

    /// <summary>
    /// カテゴリーのデータを表示する
    /// </summary>
    public void SetQuestCategoryData(DRData.DRDataQuestCategory inQuestCategoryData)
    {
        QuestCategoryData = inQuestCategoryData;

        if (RefAreaIconSprite != null && QuestCategoryData.QuestGroupList.Count > 0)
        {
            RefAreaIconSprite.spriteName = GetElementAreaIconName(QuestCategoryData.QuestGroupList[0].Element);
        }

        SettingQuestNameData(QuestCategoryData.Name);
    }
}
