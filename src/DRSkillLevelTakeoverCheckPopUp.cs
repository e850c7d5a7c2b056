/*
 * Yes/no confirmation popup about taking over skill level in a series evolution. Initialize fills
 * the two skill names and picks one of two localized messages. Each button records the answer
 * before closing through DRPopUpUtility, so callers can read IsYesButtonClick afterwards.
 */
using UnityEngine;



public class DRSkillLevelTakeoverCheckPopUp : DRPopUpWindowBase
{

    public UILabel RefBeforeSkillNameLabel; // シリーズ強化 スキル継承のPopUp内における「強化先のスキル名」
    public UILabel RefAfterSkillNameLabel; // シリーズ強化 スキル継承のPopUp内における「継承対象のスキル名」
    public UILabel RefDescriptionLabel; // シリーズ強化 スキル継承のPopUp内における説明文

    /// <summary>
    /// Stays false unless the yes button was pressed.
    /// </summary>
    private bool IsDecision;

    public bool IsYesButtonClick { get { return IsDecision; } }


    public void Initialize(string beforeSkillName, string afterSkillName, bool isSkillLevelTakeover)
    {
        RefBeforeSkillNameLabel.text = beforeSkillName;
        RefAfterSkillNameLabel.text = afterSkillName;

        RefDescriptionLabel.text = isSkillLevelTakeover == true
            ? Localization.Get("Formation_Evolution_Takeover_Skill_Level_Message")
            : Localization.Get("Formation_Evolution_No_Takeover_Skill_Level_Message");
    }


    public void OnNoButtonClick()
    {
        IsDecision = false;
        DRPopUpUtility.Close(Settings);
    }


    public void OnYesButtonClick()
    {
        IsDecision = true;
        DRPopUpUtility.Close(Settings);
    }

}
