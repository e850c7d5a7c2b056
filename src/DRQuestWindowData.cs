/*
 * Drives a quest window. It fills labels from the selected quest, the selected helper and a party,
 * and decides which condition buttons appear. Clicks on those buttons open detail popups. Long
 * skill descriptions scroll, and an all-text window scales open and closed. Initialize reads
 * DRTemporaryGameData.DRQuestSelectData.SelectQuestData once to set up buttons and cautions, while
 * RefreshPartyWindowData can be called again whenever the party changes. Several private methods
 * are reached only by name as tween-finish callbacks on this GameObject, so renaming them silently
 * stops the animations.
 */
using DRData;

public class DRQuestWindowData : UnityEngine.MonoBehaviour
{
    [System.Serializable]
    public class PartyWindowData
    {
        public UILabel   QuestNameLabel;
        public UILabel   QuestClearNumLabel;
        public UILabel   PartyCostLabel;
        public UILabel   LeaderSkillNameLabel;
        public UILabel   LeaderSkillDescriptionLabel;
        public UILabel   HelperSkillNameLabel;
        public UILabel   HelperSkillDescriptionLabel;
    }

    [System.Serializable]
    public class LeaderSkillScrollData
    {
        public UILabel          DescriptionLabel;
        public TweenPosition    ScrollTweenPosition;
        public UIPanel          Panel;
    }

    [System.Serializable]
    public class AllTextWindowData
    {
        public UnityEngine.GameObject   DarkButtonObj;
        public UnityEngine.GameObject   WindowObj;
        public TweenScale               WindowTweenScale;
        public UILabel                  LeaderSkillNameLabel;
        public UILabel                  LeaderSkillDescriptionLabel;
        public UILabel                  HelperSkillNameLabel;
        public UILabel                  HelperSkillDescriptionLabel;
    }

    /// <summary>
    /// Describes one condition button: the popup prefab it opens, the button object whose active
    /// state also moves the quest name, and the sprites switched to mark completion.
    /// </summary>
    [System.Serializable]
    public class ButtonData
    {
        public UnityEngine.GameObject   PopUpObj;
        public UnityEngine.GameObject   ButtonObj;
        public UISprite                 ButtonSprite;
        public UISprite                 CheckIconSprite;
    }

    private readonly string QuestClearNumButtonSpriteName = "Cmn_Button_Sub03";

    public PartyWindowData              RefPartyWindowData                      = null;
    public ButtonData                   RefSpecialClearConditionData            = null;
    /// <summary>
    /// Unlike the special and sortie buttons, this button object is used without a null check, so
    /// it must be assigned.
    /// </summary>
    public ButtonData                   RefClearCountRewardConditionData        = null;
    public ButtonData                   RefClearTimeRewardConditionData         = null;
    public ButtonData                   RefSortieConditionData                  = null;
    public LeaderSkillScrollData        RefLeaderSkillScrollData                = null;
    public LeaderSkillScrollData        RefHelperLeaderSkillScrollData          = null;
    public AllTextWindowData            RefAllTextWindowData                    = null;
   
    /// <summary>
    /// Set while the all-text window is scaling. Clicks are ignored until a finish callback clears
    /// the flag, so open and close tweens never overlap.
    /// </summary>
    private bool                        IsLeaderSkillAllTextWindowTween         = false;


    /// <summary>
    /// Clears the tween flag and hides the backdrop but keeps the window object active, so a tween
    /// cut off by a scene change cannot leave the all-text buttons ignoring clicks.
    /// </summary>
    private void OnStartScene()
    {
        IsLeaderSkillAllTextWindowTween = false;
        RefAllTextWindowData.DarkButtonObj.SetActive(false);
        RefAllTextWindowData.WindowObj.SetActive(true);
    }


    /// <summary>
    /// Restores the same visibility as OnStartScene but leaves the tween flag unchanged.
    /// </summary>
    private void OnFinishScene()
    {
        RefAllTextWindowData.DarkButtonObj.SetActive(false);
        RefAllTextWindowData.WindowObj.SetActive(true);
    }


    /// <summary>
    /// Queues at most one first-time caution popup here. Each CreateFirst method returns true only
    /// when it actually added a popup, and its close delegate then continues the chain. As a
    /// result, the cautions appear one after another in the order technical, fierce battle, special
    /// point, impossible continue, never all at once.
    /// </summary>
    public void Initialize(string spriteName)
    {
        bool create = CreateFirstTechnicalQuestPopUp();
        if(create == false)
        {
            create = CreateFirstFierceBattleQuestPopUp();
        }
        if(create == false)
        {
            create = CreateFirstSpecialPointQuestPopUp();
        }
        if(create == false)
        {
            CreateFirstImpossibleContinueQuestPopUp();
        }
       
        // These set-up calls must come before the quest name position below, which reads the
        // buttons' active states. SetUpClearTime also reads the clear-count button, so
        // SetUpClearNum must run before it.
        SetUpSpecialClearCondition();
        SetUpClearNum();
        SetUpClearTime();
        SetUpSortieConditionsData();

        RefPartyWindowData.QuestNameLabel.text                              = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.Name;
        // The name sits at y 0 when no condition button is visible and moves to y 14 when any is.
        // A null special or sortie button counts as hidden.
        RefPartyWindowData.QuestNameLabel.transform.localPosition           = ((RefSpecialClearConditionData.ButtonObj == null || RefSpecialClearConditionData.ButtonObj.activeSelf == false) && 
                                                                                RefClearCountRewardConditionData.ButtonObj.activeSelf == false && 
                                                                                RefClearTimeRewardConditionData.ButtonObj.activeSelf == false                                                                                 && (RefSortieConditionData.ButtonObj == null || RefSortieConditionData.ButtonObj.activeSelf == false)) ? new UnityEngine.Vector3(-122, 0, -50) : new UnityEngine.Vector3(-122, 14, -50);
        RefPartyWindowData.QuestClearNumLabel.text                          = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.ClearCount.ToString();
    }


    /// <summary>
    /// A null party leaves every label unchanged. The leader skill is read from PlayerUnitList[0].
    /// The cost loop expects SupportSlots to have at least as many entries as PlayerUnitList.
    /// </summary>
    public void RefreshPartyWindowData(DRData.DRDataParty party)
    {
        if (party == null)
        {
            return;
        }

        RefPartyWindowData.LeaderSkillNameLabel.text                        = party.PlayerUnitList[0] != null && party.PlayerUnitList[0].LeaderSkill != null ? party.PlayerUnitList[0].LeaderSkill.Name : Localization.Get("Common_None");
        // The stored description holds literal backslash-n sequences. They become spaces for this
        // single-line label and real newlines in the all-text window on the next lines.
        RefPartyWindowData.LeaderSkillDescriptionLabel.text                 = party.PlayerUnitList[0] != null && party.PlayerUnitList[0].LeaderSkill != null ? party.PlayerUnitList[0].LeaderSkill.Description.Replace("\\n", " ") : string.Empty;
        RefAllTextWindowData.LeaderSkillNameLabel.text                      = party.PlayerUnitList[0] != null && party.PlayerUnitList[0].LeaderSkill != null ? party.PlayerUnitList[0].LeaderSkill.Name : Localization.Get("Common_None");
        RefAllTextWindowData.LeaderSkillDescriptionLabel.text               = party.PlayerUnitList[0] != null && party.PlayerUnitList[0].LeaderSkill != null ? party.PlayerUnitList[0].LeaderSkill.Description.Replace("\\n", "\n") : string.Empty;

        // Returning the label to x 0 and disabling the tween cancels any scroll left from the
        // previous party, before the width check decides whether to start a new one.
        RefLeaderSkillScrollData.DescriptionLabel.gameObject.transform.localPosition = new UnityEngine.Vector3(0, 0, -50);
        RefLeaderSkillScrollData.ScrollTweenPosition.enabled                = false;

        // Scrolling starts only when the text is at least as wide as the panel's clip width
        // (baseClipRegion.z); shorter text stays still.
        if (RefLeaderSkillScrollData.DescriptionLabel.width >= RefLeaderSkillScrollData.Panel.baseClipRegion.z)
        {
            SlowTweenMoveLeaderSkillDescriptionLable();
        }

        // When no helper is selected, the helper labels keep whatever they showed before.
        if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData != null)
        {
            RefPartyWindowData.HelperSkillNameLabel.text                    = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill != null ? DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill.Name : Localization.Get("Common_None");
            RefPartyWindowData.HelperSkillDescriptionLabel.text             = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill != null ? DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill.Description.Replace("\\n", " ") : string.Empty;
            RefAllTextWindowData.HelperSkillNameLabel.text                  = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill != null ? DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill.Name : Localization.Get("Common_None");
            RefAllTextWindowData.HelperSkillDescriptionLabel.text           = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill != null ? DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.LeaderSkill.Description.Replace("\\n", "\n") : string.Empty;

            RefHelperLeaderSkillScrollData.DescriptionLabel.gameObject.transform.localPosition = new UnityEngine.Vector3(0, 0, -50);
            RefHelperLeaderSkillScrollData.ScrollTweenPosition.enabled      = false;

            if (RefHelperLeaderSkillScrollData.DescriptionLabel.width >= RefHelperLeaderSkillScrollData.Panel.baseClipRegion.z)
            {
                SlowTweenMoveHelperLeaderSkillDescriptionLable();
            }
        }

        // For example, units with TotalCost 10, null and 8, plus one released support slot holding
        // a unit of Cost 3, give 21. A selected helper with TotalCost 12 raises the total to 33.
        int cost = 0;
        for (int i = 0; i < party.PlayerUnitList.Count; i++)
        {
            cost                                                            += party.PlayerUnitList[i] != null ? party.PlayerUnitList[i].TotalCost : 0;
            for (int j = 0; j < party.SupportSlots[i].Count; j++)
            {
                // A support slot adds to the total only when it is released and holds a unit, and
                // it adds the unit's Cost rather than its TotalCost.
                cost                                                        += party.SupportSlots[i][j].IsReleased && party.SupportSlots[i][j].DBData.PlayerUnit != null ? party.SupportSlots[i][j].DBData.PlayerUnit.Cost : 0;
            }
        }
        if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData != null)
        {
            cost                                                            += DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.TotalCost;
        }
        RefPartyWindowData.PartyCostLabel.text                              = string.Format(Localization.Get("Formation_TotalCost_Value"), cost.ToString());
    }


    public void OnSpecialClearConditionButtonClick()
    {
        // Instantiates the special clear condition popup under this object, then registers it at
        // System priority with a dark fade, placed at (0,0) without centering.
        UnityEngine.GameObject popup                                        = DRUtility.Instantiate(RefSpecialClearConditionData.PopUpObj, this.gameObject.transform);

        DRPopUpOriginalBox.Settings setting                                 = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        setting.Panel                                                       = popup.GetComponent<UIPanel>();
        setting.CenterPanel                                                 = false;
        setting.Location                                                    = new UnityEngine.Vector2(0.0f, 0.0f);
        setting.UseDarkFade                                                 = true;
        setting.PriorityLevel                                               = DRCommonPopUpUIBase.EPriorityLevel.System;
        
        DRSpecialClearConditionListPopUp listPopup                          = popup.GetComponent<DRSpecialClearConditionListPopUp>();
        listPopup.Settings                                                  = setting;
        listPopup.SettingQuestData(DRTemporaryGameData.DRQuestSelectData.SelectQuestData);

        DRPopUpUtility.Add(setting);
    }


    public void OnClearNumButtonClick()
    {
        // Follows the same steps as the special condition popup, but uses Game priority and a
        // 36-unit upward offset, and leaves UseDarkFade at its default. The popup layer is set
        // from the same priority.
        UnityEngine.GameObject popup                                        = DRUtility.Instantiate(RefClearCountRewardConditionData.PopUpObj, this.gameObject.transform);
       
        DRPopUpOriginalBox.Settings setting                                 = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        setting.Panel                                                       = popup.GetComponent<UIPanel>();
        setting.CenterPanel                                                 = false;
        setting.Location                                                    = new UnityEngine.Vector2(0.0f, 36.0f);
        setting.PriorityLevel                                               = DRCommonPopUpUIBase.EPriorityLevel.Game;
        
        DRClearCountRewardConditionPopUp clearNumPopup                      = popup.GetComponent<DRClearCountRewardConditionPopUp>();
        clearNumPopup.Settings                                              = setting;
        clearNumPopup.SettingClearCountRewardCondition(DRTemporaryGameData.DRQuestSelectData.SelectQuestData, false);
        clearNumPopup.SettingPopUpLayer(setting.PriorityLevel);

        DRPopUpUtility.Add(setting);
    }


    public void OnClearTimeButtonClick()
    {
        // The clear-time prefab may be unassigned; in that case the click does nothing.
        if (RefClearTimeRewardConditionData.PopUpObj == null)
        {
            return;
        }

        UnityEngine.GameObject popup                                        = DRUtility.Instantiate(RefClearTimeRewardConditionData.PopUpObj, this.gameObject.transform);

        DRPopUpOriginalBox.Settings setting                                 = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        setting.Panel                                                       = popup.GetComponent<UIPanel>();
        setting.CenterPanel                                                 = false;
        setting.Location                                                    = new UnityEngine.Vector2(0.0f, 36.0f);
        setting.PriorityLevel                                               = DRCommonPopUpUIBase.EPriorityLevel.Game;

        DRClearTimeRewardConditionPopUp clearNumPopup                       = popup.GetComponent<DRClearTimeRewardConditionPopUp>();
        clearNumPopup.Settings                                              = setting;
        clearNumPopup.SettingClearTimeRewardCondition(DRTemporaryGameData.DRQuestSelectData.SelectQuestData, false);
        clearNumPopup.SettingPopUpLayer(setting.PriorityLevel);

        DRPopUpUtility.Add(setting);
    }


    public void OnSortieConditionButtonClick()
    {

        // The NotAdd variant returns settings without registering them, so MessageSize and the
        // left pivot are set before DRPopUpUtility.Add. This button is shown only when
        // SortieConditionSet is non-null, which the description read here relies on.
        DRCommonPopUpMessageBox.Settings setting                            = DRPopUpUtility.CreateAlertPopupNotAdd(Localization.Get("QuestData_SortieCondition"), DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SortieConditionSet.Description.Replace("\\n", "\n"), Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.System, null);
        setting.MessageSize                                                 = 23;
        setting.MessagePivotType                                            = DRCommonPopUpMessageBox.EPivotType.Left;
        DRPopUpUtility.Add(setting);
    }


    /// <summary>
    /// Shows the backdrop and the window, then scales the window from zero to full size.
    /// OnFinishedWindowOpenTweenScale clears the guard when the tween ends.
    /// </summary>
    public void OnAllLeaderSkillTextButtonClick()
    {
        if (IsLeaderSkillAllTextWindowTween)
        {
            return;
        }
        IsLeaderSkillAllTextWindowTween                                     = true;
        RefAllTextWindowData.DarkButtonObj.SetActive(true);
        RefAllTextWindowData.WindowObj.SetActive(true);

        DRCommonUIUtility.PlayTweenScale(RefAllTextWindowData.WindowTweenScale, UnityEngine.Vector3.zero, UnityEngine.Vector3.one, this.gameObject, "OnFinishedWindowOpenTweenScale");
    }


    /// <summary>
    /// Scales the window back to zero. Both objects stay active until
    /// OnFinishedWindowCloseTweenScale hides them and clears the guard.
    /// </summary>
    public void OnAllLeaderSkillTextWindowCloseButtonClick()
    {
        if (IsLeaderSkillAllTextWindowTween)
        {
            return;
        }
        IsLeaderSkillAllTextWindowTween = true;

        DRCommonUIUtility.PlayTweenScale(RefAllTextWindowData.WindowTweenScale, UnityEngine.Vector3.one, UnityEngine.Vector3.zero, this.gameObject, "OnFinishedWindowCloseTweenScale");
    }


    private void SetUpSpecialClearCondition()
    {
        // イベントパーツ獲得任務確認表示ボタンはない。
        if (RefSpecialClearConditionData.ButtonObj == null)
        {
            return;
        }

        DRData.EQuestStatus status                                      = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.Status;

        // The button is hidden when the quest has a sortie condition set, when its special clear
        // condition is Unavailable, or when it has no special rewards. Otherwise its sprite and
        // check icon follow whether the status is SpecialCleared.
        if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SortieConditionSet != null 
            || DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SpecialClearConditionStatus == DRData.DRDataQuest.ESpecialClearConditionStatus.Unavailable 
            || DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SpecialClearConditionRewardList == null 
            || DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SpecialClearConditionRewardList.Count == 0)
        {
            RefSpecialClearConditionData.ButtonObj.SetActive(false);
        }
        else
        {
            if (status == EQuestStatus.SpecialCleared)
            {
                RefSpecialClearConditionData.ButtonSprite.spriteName        = "Cmn_Button_Mini02";
                RefSpecialClearConditionData.CheckIconSprite.gameObject.SetActive(true);
            }
            else
            {
                RefSpecialClearConditionData.ButtonSprite.spriteName        = "Cmn_Button_Mini01";
                RefSpecialClearConditionData.CheckIconSprite.gameObject.SetActive(false);
            }
            RefSpecialClearConditionData.ButtonObj.SetActive(true);
        }
    }


    private void SetUpClearNum()
    {
        if(DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestClearCountRewardList.Count > 0)
        {
            RefClearCountRewardConditionData.ButtonObj.SetActive(true);

            int lastIndex                                               = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestClearCountRewardList.Count - 1;
            // Only the last reward entry is compared. With thresholds 5, 10 and 30, a clear count
            // of 30 or more shows the check icon, while a count of 12 does not.
            if(DRTemporaryGameData.DRQuestSelectData.SelectQuestData.ClearCount >= DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestClearCountRewardList[lastIndex].ClearCount)
            {
                RefClearCountRewardConditionData.ButtonSprite.spriteName     = "Cmn_Button_Mini02";
                RefClearCountRewardConditionData.CheckIconSprite.gameObject.SetActive(true);
            }
            else
            {
                RefClearCountRewardConditionData.ButtonSprite.spriteName     = "Cmn_Button_Mini01";
                RefClearCountRewardConditionData.CheckIconSprite.gameObject.SetActive(false);
            }
        }
        else
        {
            RefClearCountRewardConditionData.ButtonObj.SetActive(false);
        }
    }

    private void SetUpClearTime()
    {
        DRDataQuest selectData                                      = DRTemporaryGameData.DRQuestSelectData.SelectQuestData;
        // The button is visible only for time-attack quests that have at least one clear-time
        // reward.
        bool activeObj                                              = 
            (selectData.TimeAttack == true) && 
            (selectData.QuestClearTimeRewardList.Count > 0);

        UnityEngine.GameObject btnObj                               = RefClearTimeRewardConditionData.ButtonObj;

        // 表示
        btnObj.SetActive(activeObj);

        // 座標
        UnityEngine.Vector3 pos                                     = btnObj.transform.localPosition;
        // Only x changes: the button moves to 28 when the clear-count button is visible and to 157
        // otherwise, which depends on SetUpClearNum having run first.
        pos.x                                                       = RefClearCountRewardConditionData.ButtonObj.gameObject.activeSelf ? 28.0f : 157.0f;
        btnObj.transform.localPosition                              = pos;
    }


    private void SetUpSortieConditionsData()
    {
        if (RefSortieConditionData.ButtonObj == null)
        {
            return;
        }

        // Visible exactly when the quest has a SortieConditionSet, always with sprite
        // Cmn_Button_Mini01 and the check icon hidden.
        if (DRTemporaryGameData.DRQuestSelectData.SelectQuestData.SortieConditionSet == null)
        {
            RefSortieConditionData.ButtonObj.SetActive(false);
        }
        else
        {
            RefSortieConditionData.ButtonSprite.spriteName                      = "Cmn_Button_Mini01";
            RefSortieConditionData.CheckIconSprite.gameObject.SetActive(false);
            RefSortieConditionData.ButtonObj.SetActive(true);
        }
    }


    /// <summary>
    /// Returns false with no side effects for non-technical quests. The close delegate repeats
    /// Initialize's fallbacks from the next caution onward, so each later popup is queued only
    /// after this one is closed.
    /// </summary>
    private bool CreateFirstTechnicalQuestPopUp()
    {
        if(DRTemporaryGameData.DRQuestSelectData.SelectQuestData.RoutineType != EQuestRoutineType.Technical)
        {
            return false;
        }
        DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate               = delegate() 
        {
            bool create                                                     = CreateFirstFierceBattleQuestPopUp();
            if(create == false)
            {
                create                                                      = CreateFirstSpecialPointQuestPopUp();
            }
            if(create == false)
            {
                CreateFirstImpossibleContinueQuestPopUp();
            }
        };
        return CreateCautionPopUp(DRCommonUIUtility.FirstTechnicalQuestCautionSaveKey, Localization.Get("Quest_Technical_Caution_PopUp_Title"), Localization.Get("Quest_Technical_Caution_PopUp_Message"), DRCommonPopUpMessageBox.EPivotType.Left, closeDelegate);
    }


    /// <summary>
    /// Applies the same pattern to enemy-level-up quests. Its delegate continues with the special
    /// point caution, then the impossible continue caution.
    /// </summary>
    private bool CreateFirstFierceBattleQuestPopUp()
    {
        if(DRTemporaryGameData.DRQuestSelectData.SelectQuestData.IsEnemyLevelUp == false)
        {
            return false;
        }
        DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate               = delegate() 
        {
            bool create                                                     = CreateFirstSpecialPointQuestPopUp();
            if(create == false)
            {
                CreateFirstImpossibleContinueQuestPopUp();
            }
        };
        return CreateCautionPopUp(DRCommonUIUtility.FirstFierceBattleQuestCautionSaveKey, Localization.Get("Quest_FierceBattle_Caution_PopUp_Title"), Localization.Get("Quest_FierceBattle_Caution_PopUp_Message"), DRCommonPopUpMessageBox.EPivotType.Center, closeDelegate);
    }


    /// <summary>
    /// Applies to quest groups that have a special point table. Closing this popup may queue the
    /// impossible continue caution.
    /// </summary>
    private bool CreateFirstSpecialPointQuestPopUp()
    {
        if(DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.SpecialPointTable == null)
        {
            return false;
        }
        DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate               = delegate() 
        {
            CreateFirstImpossibleContinueQuestPopUp();
        };
        return CreateCautionPopUp(DRCommonUIUtility.FirstSpecialPointQuestCautionSaveKey, Localization.Get("Quest_SpecialPoint_Caution_PopUp_Title"), Localization.Get("Quest_SpecialPoint_Caution_PopUp_Message"), DRCommonPopUpMessageBox.EPivotType.Center, closeDelegate);
    }


    /// <summary>
    /// Last in the chain, so it passes no close delegate and returns nothing.
    /// </summary>
    private void CreateFirstImpossibleContinueQuestPopUp()
    {
        if(DRTemporaryGameData.DRQuestSelectData.SelectQuestData.IsContinueImpossible == false)
        {
            return;
        }
        CreateCautionPopUp(DRCommonUIUtility.FirstImpossibleContinueQuestCautionSaveKey, Localization.Get("Quest_ImpossibleContinue_Caution_PopUp_Title"), Localization.Get("Quest_ImpossibleContinue_Caution_PopUp_Message"), DRCommonPopUpMessageBox.EPivotType.Center, null);
    }


    /// <summary>
    /// Shows nothing until the tutorial is finished, and nothing if checkSaveKey is already stored.
    /// Otherwise it adds a one-button popup and stores the key, so each caution appears once.
    /// Returns true only when a popup was added; callers use this to stop falling through to the
    /// next caution.
    /// </summary>
    private bool CreateCautionPopUp(string checkSaveKey, string title, string message, DRCommonPopUpMessageBox.EPivotType messagePivotType, DRCommonPopUpUIBase.OnCloseDelegateType popupClose)
    {
        if(DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == false || DRPlayerPrefs.HasKey(checkSaveKey) == true)
        {
            return false;
        }

        DRCommonPopUpMessageBox.Settings setting                            = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        setting.NumberOfButtons                                             = DRCommonPopUpUIBase.EButtonNumber.One;
        setting.Title                                                       = title;
        setting.Message                                                     = message;
        setting.MessageSize                                                 = 22;
        setting.MessagePivotType                                            = messagePivotType;
        setting.Button1Style                                                = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        setting.Button1Text                                                 = Localization.Get("Common_Close");
        // The back key acts as the popup's single Close button.
        setting.BackButtonType                                              = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        setting.OnCloseDelegate                                             = popupClose;

        DRPopUpUtility.Add(setting);
        // The key is saved as soon as the popup is queued, not when it is closed.
        DRPlayerPrefs.SetString(checkSaveKey, System.Boolean.TrueString);

        return true;
    }


    /// <summary>
    /// The fast and slow methods call each other by name through callWhenFinished. The slow step
    /// scrolls the text left out of view, and the fast step brings it back in from the right. The
    /// loop continues only while the width stays at least the clip width.
    /// </summary>
    private void FastTweenMoveLeaderSkillDescriptionLabel()
    {
        float StringWidth                                                   = RefPartyWindowData.LeaderSkillDescriptionLabel.width;

        SettingLabelFastTweenData(RefLeaderSkillScrollData.ScrollTweenPosition, StringWidth, RefLeaderSkillScrollData.Panel, "SlowTweenMoveLeaderSkillDescriptionLable");

        // ResetToBeginning before Play makes the tween restart from the new from value even when
        // the same component has already run.
        RefLeaderSkillScrollData.ScrollTweenPosition.ResetToBeginning();
        RefLeaderSkillScrollData.ScrollTweenPosition.Play(true);
    }


    private void FastTweenMoveHelperLeaderSkillDescriptionLabel()
    {
        float StringWidth                                                   = RefPartyWindowData.HelperSkillDescriptionLabel.width;

        SettingLabelFastTweenData(RefHelperLeaderSkillScrollData.ScrollTweenPosition, StringWidth, RefHelperLeaderSkillScrollData.Panel, "SlowTweenMoveHelperLeaderSkillDescriptionLable");

        RefHelperLeaderSkillScrollData.ScrollTweenPosition.ResetToBeginning();
        RefHelperLeaderSkillScrollData.ScrollTweenPosition.Play(true);
    }


    /// <summary>
    /// Started by RefreshPartyWindowData, and again each time a fast return finishes.
    /// </summary>
    private void SlowTweenMoveLeaderSkillDescriptionLable()
    {
        float StringWidth                                                   = RefPartyWindowData.LeaderSkillDescriptionLabel.width;

        SettingLabelSlowTweenData(RefLeaderSkillScrollData.ScrollTweenPosition, StringWidth, RefLeaderSkillScrollData.Panel, "FastTweenMoveLeaderSkillDescriptionLabel");

        RefLeaderSkillScrollData.ScrollTweenPosition.ResetToBeginning();
        RefLeaderSkillScrollData.ScrollTweenPosition.Play(true);
    }


    private void SlowTweenMoveHelperLeaderSkillDescriptionLable()
    {
        float StringWidth                                                   = RefPartyWindowData.HelperSkillDescriptionLabel.width;

        SettingLabelSlowTweenData(RefHelperLeaderSkillScrollData.ScrollTweenPosition, StringWidth, RefHelperLeaderSkillScrollData.Panel, "FastTweenMoveHelperLeaderSkillDescriptionLabel");

        RefHelperLeaderSkillScrollData.ScrollTweenPosition.ResetToBeginning();
        RefHelperLeaderSkillScrollData.ScrollTweenPosition.Play(true);
    }


    /// <summary>
    /// Waits 0.5 s, then eases the label from x 590 back to x 0 over 0.8 s. An empty
    /// callWhenFinished ends the loop when the text no longer overflows.
    /// </summary>
    private void SettingLabelFastTweenData(TweenPosition tween, float width, UIPanel panel, string callWhenFinished)
    {
        tween.method                                                    = UITweener.Method.EaseInOut;
        tween.style                                                     = UITweener.Style.Once;
        tween.delay                                                     = 0.5f;
        tween.duration                                                  = 0.8f;
        tween.from                                                      = new UnityEngine.Vector3(590, 0,   -50);
        tween.to                                                        = new UnityEngine.Vector3(0,   0,   -50);
        tween.eventReceiver                                             = this.gameObject;
        tween.callWhenFinished                                          = width >= panel.baseClipRegion.z ? callWhenFinished : string.Empty;
    }


    /// <summary>
    /// Waits 3 s, then moves linearly from x 0 to x -(width+20), taking longer for wider text. A
    /// width of 400 gives 9 + 400/80 = 14 s and ends at x -420.
    /// </summary>
    private void SettingLabelSlowTweenData(TweenPosition tween, float width, UIPanel panel, string callWhenFinished)
    {
        tween.method                                                    = UITweener.Method.Linear;
        tween.style                                                     = UITweener.Style.Once;
        tween.delay                                                     = 3;
        tween.duration                                                  = 9 + (width / 80);

        tween.from                                                      = new UnityEngine.Vector3(0,         0,   -50);
        tween.to                                                        = new UnityEngine.Vector3(-width-20, 0,   -50);
        tween.eventReceiver                                             = this.gameObject;
        tween.callWhenFinished                                          = width >= panel.baseClipRegion.z ? callWhenFinished : string.Empty;
    }


    /// <summary>
    /// Named as the finish callback of the open tween. It only releases the click guard and leaves
    /// the window shown.
    /// </summary>
    private void OnFinishedWindowOpenTweenScale()
    {
        IsLeaderSkillAllTextWindowTween                                     = false;
    }


    /// <summary>
    /// Named as the finish callback of the close tween. It hides the backdrop and window only after
    /// the scale has reached zero.
    /// </summary>
    private void OnFinishedWindowCloseTweenScale()
    {
        IsLeaderSkillAllTextWindowTween                                     = false;

        RefAllTextWindowData.DarkButtonObj.SetActive(false);
        RefAllTextWindowData.WindowObj.SetActive(false);
    }
}
