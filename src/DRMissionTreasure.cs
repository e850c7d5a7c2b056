/*
 * Treasure icon in a mission row that opens one of two balloons when tapped. A completed treasure
 * opens an obtained-treasure balloon, and any other treasure opens a balloon holding its quest so
 * the player can start it. OnPushTreasure works out the balloon's position from the list layout,
 * picks the upward or downward prefab, and records the treasure and its quest in
 * DRTemporaryGameData. ChangeTreasureIcon sets the completion flag and the sprite, and that flag
 * decides which balloon opens.
 */
using UnityEngine;
using static DRConstant;
using DRData;

/// <summary>ミッション宝箱</summary>
public class DRMissionTreasure : MonoBehaviour
{
    /// <summary>宝箱アイコン</summary>
    public UISprite RefTreasureIcon;

    public UIDragScrollView RefDragContets;
    public GameObject       RefMissionTreasureObj;

    public GameObject RefTreasurePopUpBalloonUp;
    public GameObject RefTreasurePopUpBalloonDown;

    public GameObject RefGetTreasurePopUpBalloonUp;
    public GameObject RefGetTreasurePopUpBalloonDown;

    /// <summary>所属するDRMissionDataWindow</summary>
    public DRMissionDataWindow MissionData;

    /// <summary>ミッション宝箱データ</summary>
    public DRDataTreasure TreasureData;

    /// <summary>宝箱を獲得しているか</summary>
    bool IsCompletedTreasure = false;

    public bool IsCompleted
    {
        get { return IsCompletedTreasure; }
    }

    /// <summary>
    /// Icon height; half of it moves the balloon off the icon's edge.
    /// </summary>
    float TreasureHeight = 64;

    /// <summary>ミッション宝箱を押した時の処理</summary>
    public void OnPushTreasure()
    {
        // The row's y in the pop-up's space is the sum of the local y of each parent: the list
        // parent, the wrap content, the scroll panel, the row and its root.
        float ChangePos = 0;
        ChangePos += MissionData.ListManager.RefListParentTransform.localPosition.y;
        ChangePos += MissionData.ListManager.RefMissionDataScrollListData.WrapContent.transform.localPosition.y;
        ChangePos += MissionData.ListManager.RefMissionDataScrollListData.ListScrollView.panel.transform.localPosition.y + MissionData.gameObject.transform.localPosition.y;
        ChangePos += MissionData.RefRootTransform.localPosition.y;
        
        Vector3 SpawnPos = new Vector3(gameObject.transform.localPosition.x, ChangePos , 0);

        // Icons at or above their row's center move up 32 and the others move down 32; for
        // example, a sum of 100 with an icon at y 5 gives 132.
        SpawnPos.y += gameObject.transform.localPosition.y >= 0 ? TreasureHeight / 2f : -(TreasureHeight / 2f);

        float Height = SpawnPos.y;
        // A final y above zero chooses the upward prefab.
        if (IsCompletedTreasure)
        {
            CreateGetTeasurePos(SpawnPos, (Height > 0));
        }
        else
        {
            CreateTreasureQuestPopUp(SpawnPos, (Height > 0));
        }

        // The selection is stored for both balloon types, after the balloon has been added.
        DRTemporaryGameData.SelectTreasureData.SelectTreasure = TreasureData;
        DRTemporaryGameData.SelectTreasureData.SelectTreasureQuest = TreasureData.Quest;
    }

    public void ChangeTreasureIcon(bool completed)
    {
        IsCompletedTreasure = completed;
        // The sprite depends on the quest group's element and on the completion flag.
        RefTreasureIcon.spriteName = DRCommonUIUtility.GetTreasureSpriteName(TreasureData.Quest.QuestGroup.Element, IsCompletedTreasure);
    }

    void CreateTreasureQuestPopUp(Vector3 SpawnPos, bool isBalloonUp)
    {
        GameObject TreasureObj = isBalloonUp ? DRUtility.Instantiate(RefTreasurePopUpBalloonUp, this.gameObject.transform) :
            DRUtility.Instantiate(RefTreasurePopUpBalloonDown, this.gameObject.transform);

        var PopUpValue = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        //リストを親として実行させたい場合は、Goから探す
        PopUpValue.Panel = TreasureObj.GetComponent<UIPanel>();
        PopUpValue.CenterPanel = false;

        //吹き出し表示位置
        PopUpValue.Location = new Vector2(0, SpawnPos.y);

        PopUpValue.UseDarkFade = true;

        PopUpValue.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;

        DRMissionPopUpTreasure Treasure = TreasureObj.GetComponent<DRMissionPopUpTreasure>();
        if (Treasure)
        {
            Treasure.Settings = PopUpValue;
            Treasure.ListManager = MissionData.ListManager;
            // The scene changer inside the balloon reuses the list's slide fade data for the map
            // move.
            Treasure.RefSceneChanager.SlideFadeUIData = MissionData.ListManager.RefSlideFadeUIData;
            Treasure.SetBalloonArrowPos(SpawnPos.x);
            // The quest group selection changes only when this is not a quest treasure mission,
            // while the quest itself is always set.
            if (MissionData.ListManager.IsQuestTreasureMission == false)
            {
                DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData = TreasureData.Quest.QuestGroup;
            }
            DRTemporaryGameData.DRQuestSelectData.SelectQuestData = TreasureData.Quest;
            // SetQuestData must run before SettingMissionData, which reads the quest's treasure
            // list; PopUpWindow lets the quest panel close this balloon.
            Treasure.RefQuestData.SetQuestData(TreasureData.Quest);
            Treasure.RefQuestData.SettingMissionData(TreasureData);
            Treasure.RefQuestData.PopUpWindow = Treasure;

            Treasure.RefTreasureNameLabel.text = TreasureData.Name;
            Treasure.RefQuestGroupNameLabel.text = DRDataManager.Instance.QuestManager.GetQuestGroup(TreasureData.Quest.QuestGroup.ID).Name;

            // The Main, Gate and Special group types each get their own index icon; any other type
            // keeps the prefab's sprite.
            if (DRDataManager.Instance.QuestManager.GetQuestGroup(TreasureData.Quest.QuestGroup.ID).Type == EQuestType.Main)
            {
                Treasure.RefQuestGroupIconSprite.spriteName = "Quest_IndexIcon_Main"; 
            }
            else if (DRDataManager.Instance.QuestManager.GetQuestGroup(TreasureData.Quest.QuestGroup.ID).Type == EQuestType.Gate)
            {
                Treasure.RefQuestGroupIconSprite.spriteName = "Quest_IndexIcon_Friend";
            }
            else if (DRDataManager.Instance.QuestManager.GetQuestGroup(TreasureData.Quest.QuestGroup.ID).Type == EQuestType.Special)
            {
                Treasure.RefQuestGroupIconSprite.spriteName = "Quest_IndexIcon_Special";
            }

            // The lock check runs last, once the quest data is in place.
            Treasure.RefQuestData.CheckLockQuest();
        }

        DRPopUpUtility.Add(PopUpValue);
    }

    void CreateGetTeasurePos(Vector3 SpawnPos, bool isBalloonUp)
    {
        GameObject TreasureObj = isBalloonUp ? DRUtility.Instantiate(RefGetTreasurePopUpBalloonUp, this.gameObject.transform) :
            DRUtility.Instantiate(RefGetTreasurePopUpBalloonDown, this.gameObject.transform);

        DRMissionPopUpGetTreasure GetTreasure = TreasureObj.GetComponent<DRMissionPopUpGetTreasure>();

        //吹き出し表示yの変更
        GetTreasure.RefTreasurNameLabel.text = TreasureData.Name;
        var PopUpValue = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        //リストを親として実行させたい場合は、Goから探す
        PopUpValue.Panel = TreasureObj.GetComponent<UIPanel>();
        PopUpValue.CenterPanel = false;

        //吹き出し表示位置
        PopUpValue.Location = new Vector2(0, SpawnPos.y);

        PopUpValue.UseDarkFade = true;

        // The obtained-treasure balloon uses System priority, while the quest balloon uses Game.
        PopUpValue.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

        if (GetTreasure)
        {
            GetTreasure.Settings = PopUpValue;
            GetTreasure.SetBalloonArrowPos(SpawnPos.x);
        }

        DRPopUpUtility.Add(PopUpValue);
    }
}
