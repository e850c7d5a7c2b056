/*
 * Shows a "current/target" counter for the daily quest mission on quest scenes, and slides it in
 * when arriving from a scene that is not a quest scene. Hide keeps it hidden in the current scene
 * until the next call to Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRRemainingDailyMissionQuestsCount : MonoBehaviour
{
    [SerializeField] private UILabel        _countLabel      = null;
    [SerializeField] private UIPanel        _panel           = null;
    [SerializeField] private TweenPosition  _tweenPosition   = null;
    [SerializeField] private TweenAlpha     _tweenAlpha      = null;
    /// <summary>
    /// Scene in which Hide was called; Init skips showing the counter there once, then clears this
    /// value.
    /// </summary>
    private string _hiddenScene = string.Empty;

    private List<string> questScenes = new List<string>{
        "MainQuestCategoryScene",
        "MainQuestGroupScene",
        "SpecialQuestGroupScene",
        "ChallengeQuestGroupScene",
        "QuestSelectScene"
    };

    public void Init()
    {
        // Nothing happens until the tutorial is finished, and _hiddenScene also stays as it is.
        if (!DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            return;
        }

        string scene = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
        bool isQuestScene = questScenes.Exists(x => x == scene);

        if (_hiddenScene != scene &&
            DRMissionStatusChecker.IsQuestMissionStatusAvailable())
        {
            UpdateCountLabel();
            // The counter is visible only on the listed quest scenes, and only while the mission
            // still needs more quests.
            gameObject.SetActive(isQuestScene);

            // The slide-in plays again only when the previous scene is not a quest scene, so
            // moving between quest scenes leaves the panel where it is.
            if(isQuestScene && 
                questScenes.Contains(scene) && 
                !questScenes.Contains( DRTemporaryGameData.DRSceneNameHistory.PrevSceneName))
            {
                ResetPanel();
                MovePanel();
            }
        }
        _hiddenScene = string.Empty;
    }

    public void Hide()
    {
        _hiddenScene = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
        gameObject.SetActive(false);
    }

    private void UpdateCountLabel()
    {
        string currentCount = DRMissionStatusChecker.GetDailyMissionQuestCurrentCount().ToString();
        string targetCount = DRMissionStatusChecker.GetDailyMissionQuestTargetCount().ToString();

        // For example, 3 of 5 cleared shows "3/5".
        _countLabel.text = currentCount + "/" + targetCount;
            
    }

    private void ResetPanel()
    {
        // Both tweens go back to their start and are disabled, so the enable and PlayForward in
        // MovePanel replay them from the start at full alpha.
        _tweenAlpha.ResetToBeginning();
        _tweenPosition.ResetToBeginning();
        _panel.alpha = 1;
        if (_tweenAlpha.enabled)
        {
            _tweenAlpha.enabled = false;
        }

        if (_tweenPosition.enabled)
        {
            _tweenPosition.enabled = false;
        }
    }

    private void MovePanel()
    {
        if(!_tweenAlpha.enabled)
        {
            _tweenAlpha.enabled = true;
        }
        
        if (!_tweenPosition.enabled)
        {
            _tweenPosition.enabled = true;
        }
    
        _tweenAlpha.PlayForward();
        _tweenPosition.PlayForward();
    }

}
