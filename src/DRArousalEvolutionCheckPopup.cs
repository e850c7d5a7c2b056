/*
 * Yes/no confirmation popup that records whether the player accepted. Initialize resets
 * IsArousalEvolution to false, and the yes button sets it to true. Either button closes the popup
 * through DRPopUpUtility with the inherited Settings, so a caller reading the flag after the close
 * sees the choice. The four serializable groups hold inspector references to label sets for
 * upper-limit level, active skill, leader skill and support skill abilities, each with a root
 * DataObj.
 */
using UnityEngine;
using DRData;

public class DRArousalEvolutionCheckPopUp : DRPopUpWindowBase
{
    #region Data

    [SerializeField]
    private UpperLimitLevelAbilityWindowData RefUpperLimitLevelData;

    [System.Serializable]
    public class UpperLimitLevelAbilityWindowData
    {
        public GameObject DataObj;

        public UILabel AbilityTypeLabel;

        public UILabel LevelLabel;
    }


    [SerializeField]
    private ActiveSkillAbilityWindowData RefActiveSkillData;

    [System.Serializable]
    public class ActiveSkillAbilityWindowData
    {
        public GameObject DataObj;

        public UILabel AbilityTypeLabel;

        public UILabel SkillNameLabel;

        public UILabel SkillDescriptionLabel;

        public UILabel SkillLevelLabel;

        public UILabel SkillResourceLabel;
    }


    [SerializeField]
    private LeaderSkillAbilityWindowData RefLeaderSkillData;

    [System.Serializable]
    public class LeaderSkillAbilityWindowData
    {
        public GameObject DataObj;

        public UILabel AbilityTypeLabel;

        public UILabel SkillNameLabel;

        public UILabel SkillDescriptionLabel;
    }


    [SerializeField]
    private SupportSkillAbilityWindowData RefSupportSkillData;

    [System.Serializable]
    public class SupportSkillAbilityWindowData
    {
        public GameObject DataObj;

        public UILabel AbilityTypeLabel;

        public UILabel SkillNameLabel;

        public UILabel SkillDescriptionLabel;
    }

    /// <summary>
    /// Public result flag; only OnYesButtonClick sets it to true, so false after the close means
    /// the player declined.
    /// </summary>
    public bool IsArousalEvolution = false;

    #endregion

    /// <summary>
    /// Call before showing the popup so a choice left from an earlier use does not carry over.
    /// </summary>
    public void Initialize(DRData.DRDataArousalAbility arousalAbilityData)
    {
        IsArousalEvolution = false;
    }

    public void OnYesButtonClick()
    {
        IsArousalEvolution = true;
        DRPopUpUtility.Close(this.Settings);
    }

    /// <summary>
    /// Leaves IsArousalEvolution untouched, which is false after Initialize.
    /// </summary>
    public void OnNoButtonClick()
    {
        DRPopUpUtility.Close(this.Settings);
    }

    #region Method

    private void SettingUpperLimitLevelData(DRData.DRDataArousalAbility arousalAbilityData)
    {
    }

    private void SettingActiveSkillData(DRData.DRDataArousalAbility arousalAbilityData)
    {
    }

    private void SettingLeaderSkillData(DRData.DRDataArousalAbility arousalAbilityData)
    {
    }

    private void SettingSupportSkillData(DRData.DRDataArousalAbility arousalAbilityData)
    {
    }

    #endregion
}
