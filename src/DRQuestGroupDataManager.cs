/*
 * Runs the quest group selection screen on top of a shared list-manager base, choosing among main,
 * special, gate, challenge and triathlon group lists. OnStartScene resets treasure selection and
 * the background, builds the list, then fades in a warning and slides in a navigation object when
 * the fetched group list is empty. IsNoneQuest carries that empty result from
 * GetDataQuestGroupList to the scene start and out-move code. After the sortie party list tween,
 * quest tips popups and then achievement mission popups are chained through their close callbacks.
 * HideSceneUI slides the UI out and calls back once every moving element has finished.
 */
using UnityEngine;


using System.Collections;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// クエスト選択画面の処理を行う (メインクエスト・特別クエスト)
/// シーン管理スクリプト DRQuestGroupSceneManager からアクセスされる
/// </summary>
public class DRQuestGroupDataManager : DRQuestDataListManagerBase {
    public GameObject RefNoQuestWarningObj;
    public GameObject RefNaviObj;

    /// <summary>
    /// Chooses which quest manager list GetDataQuestGroupList returns; Special and Triathlon share
    /// one list.
    /// </summary>
    public DRData.EQuestType RefQuestGroupType = DRData.EQuestType.Main;

    [SerializeField]
    private GameObject RefQuestTipsPopUpObj;

    public DRAndroidBackButtonInput RefAndroidBackButtonInput;

    /// <summary>
    /// Set each time GetDataQuestGroupList runs; true when that call returned no groups.
    /// </summary>
    protected bool IsNoneQuest = false;
    //-----------------------------------------------------------------
    // update

    void Update()
    {
        // Records the current scroll position every frame under the QuestGroup scroll type.
        SettingPreviousScrollValue(DRTemporaryGameData.PreviousScrollData.ScrollType.QuestGroup);
    }

    //-----------------------------------------------------------------
    // public method

    protected override void OnStartScene() {
        // 座標表示用の記録をクリアしておく
        DRTemporaryGameData.SelectTreasureData.SelectTreasureQuest = null;

        // Hides the map focus arrow and repositions the background UI before the list is built.
        DRBackgroundUIUtility.EnableMapFocusArrow( false );
        DRBackgroundUIUtility.MoveBackGroundUI( DRBackgroundUIUtility.GetBackgroundPos(), Vector3.zero );

        InitializeQuestList();

        if( RefNoQuestWarningObj != null ) {
            // The warning fades from transparent to 0.7 alpha; IsNoneQuest is read here, after
            // InitializeQuestList, and the warning stays active only when there are no quests.
            TweenAlpha warningTween = RefNoQuestWarningObj.GetComponent<TweenAlpha>();

            warningTween.from = 0.0f;
            warningTween.to = 0.7f;
            warningTween.ResetToBeginning();
            warningTween.Play( true );

            RefNoQuestWarningObj.SetActive(IsNoneQuest);

            if (IsNoneQuest)
            {
                // For an empty list, the navigation object slides in from x = -800 to its own
                // origin; it is added before StartMoveUI so it moves together with the rest of the
                // UI.
                RefSlideFadeUIData.AddMoveUI(RefNaviObj, false,
                    new Vector3(-800, 0, 0),
                    new Vector3(0, 0, 0), RefNaviObj.transform);
            }
        }

        RefSlideFadeUIData.StartMoveUI();

        if( RefQuestListType == DRQuestDataListManagerBase.QuestDataListType.QuestGroup) {
            if(    RefQuestGroupType == DRData.EQuestType.Special
                || RefQuestGroupType == DRData.EQuestType.Challenge
                || RefQuestGroupType == DRData.EQuestType.Triathlon) {
                // For these group types, the scene to return to after a finished quest is set to
                // the current scene's name.
                DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
            }
        }

        // Frees assets that are no longer referenced, now that the scene is set up.
        Resources.UnloadUnusedAssets();
    }

    protected override void OnSwitchQuestList() {
        if( RefNoQuestWarningObj != null ) {

            TweenAlpha warningTween = RefNoQuestWarningObj.GetComponent<TweenAlpha>();

            // Fades the warning back out from 0.7 before the base switches lists.
            warningTween.from = 0.7f;
            warningTween.to = 0.0f;
            warningTween.Play( true );
        }

        base.OnSwitchQuestList();
    }

    public override void SetQuestDataOutMove()
    {
        base.SetQuestDataOutMove();

        if (IsNoneQuest)
        {
            // Registers the navigation object again for an empty list, after the base out-move
            // setup has run.
            RefSlideFadeUIData.AddMoveUI(RefNaviObj, false,
                new Vector3(-800, 0, 0),
                new Vector3(0, 0, 0), RefNaviObj.transform);
        }
    }

    public void OnFinishedSortiePartyListTween() {
        // Tips popups take priority; achievement popups are tried only when no tips popup was
        // created.
        if ( CreateQuestTipsPopUp( RefQuestTipsPopUpObj
            , OnQuestTipsPopUpClose ) ) {

            return;
        }

        if( CreateAchievementMissionPopUp(OnAchievementMissionPopUpClose) ) {
            return;
        }
    }

    public void ShowSceneUI() {
        RefSlideFadeUIData.StartMoveUI();
    }

    //-----------------------------------------------------------------
    // public method ( from SceneManager )
    public void HideSceneUI(System.Action callback)
    {
        StartCoroutine(StartSlideFadeOut(callback));
    }

    IEnumerator StartSlideFadeOut(System.Action callback = null)
    {
        // Starts the out-move, then waits one frame at a time until the finished count reaches the
        // number of moving elements, and only then invokes the optional callback.
        RefSlideFadeUIData.FinishScene();

        while (RefSlideFadeUIData.MoveFinishedUICount < RefSlideFadeUIData.GetMoveUIListNum())
        {
            yield return 0;
        }

        if (callback != null)
        {
            callback();
        }
    }

    //-----------------------------------------------------------------
    // private method

    void OnQuestTipsPopUpClose() {
        // Each closed tips popup tries to open another; only when none is created does it move on
        // to achievement popups, so the popups appear one at a time.
        if( CreateQuestTipsPopUp( RefQuestTipsPopUpObj
            , OnQuestTipsPopUpClose ) ) {

            return;

        }
        CreateAchievementMissionPopUp( OnAchievementMissionPopUpClose );
    }

    void OnAchievementMissionPopUpClose() {
        // Keeps opening achievement popups one after another until creation returns false.
        CreateAchievementMissionPopUp( OnAchievementMissionPopUpClose );
    }

    // 全クエストリストの取得 : 継承先クラスの実装
    protected override List<DRData.DRDataQuestGroup> GetDataQuestGroupList() {
        List<DRData.DRDataQuestGroup> ans_list = new List<DRData.DRDataQuestGroup>();

        // Types without a case yield an empty list and so show the no-quest warning.
        switch( RefQuestGroupType ) {
            case DRData.EQuestType.Main:
                // Main and Gate lists are filtered by the ID of the currently selected quest
                // category.
                ans_list = DRData.DRDataManager.Instance.QuestManager.GetActiveMainQuestGroupList( DRTemporaryGameData.DRQuestSelectData.SelectQuestCategoryData.ID );
                break;

            case DRData.EQuestType.Special:
            case DRData.EQuestType.Triathlon:
                ans_list = DRData.DRDataManager.Instance.QuestManager.GetActiveSpecialQuestGroupList();
                break;

            case DRData.EQuestType.Gate:
                ans_list = DRData.DRDataManager.Instance.QuestManager.GetActiveGateQuestGroupList( DRTemporaryGameData.DRQuestSelectData.SelectQuestCategoryData.ID );
                break;

            case DRData.EQuestType.Challenge:
                ans_list = DRData.DRDataManager.Instance.QuestManager.GetActiveChallengeQuestGroupList();
                break;
        }
        // IsNoneQuest is updated here as a side effect of every fetch.
        IsNoneQuest = (ans_list.Count <= 0);
        return ans_list;
    }

    protected override List<DRData.DRDataQuest> GetDataQuestList() {
        // This screen lists only groups, so the quest list and the category list are always empty.
        return new List<DRData.DRDataQuest>();
    }
    protected override List<DRData.DRDataQuestCategory> GetDataQuestCategoryList() {
        return new List<DRData.DRDataQuestCategory>();
    }
}
