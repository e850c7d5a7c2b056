/*
 * Sizes a panel and fills its warning label each time it is enabled, and opens a recommend page
 * from its hints button. OnEnable first calls DRCommonUIUtility.SettingOrca with the hints page
 * hash, the current player and the hints button. It then sizes the background and moves the data
 * block according to whether that button is active. Last, it builds the warning text from the
 * player's current quest.
 */
using UnityEngine;

public class DRContinueGiveUpUIManager : MonoBehaviour
{
    // 何もButtonがないとき用
    int WithoutHintsAndTipsHeight = 320;
    Vector3 WithoutHintsAndTipsPosition = new Vector3(0, 15, 0);

    // Button付きの
    int WithHintsAndTipsHeight = 400;
    Vector3 WithHintsAndTipsPosition = new Vector3(0, 100, 0);

	public GameObject RefHintsAndTipsButtonObj;
    public UISprite RefBackgroundSprite;
    public Transform RefDataTransform;
    public UILabel RefWarningLabel;
	void OnEnable()
	{
        DRCommonUIUtility.SettingOrca(DRBattleUtility.Inst.HintsAndTipsPageHash, DRData.DRDataManager.Instance.UserManager.Player, RefHintsAndTipsButtonObj);

        // The layout is chosen after the SettingOrca call, so it matches the button's state at
        // that moment: active gives a 400-high background with the data at y 100, inactive gives
        // 320 high at y 15.
        if (RefHintsAndTipsButtonObj.activeSelf)
        {
            RefBackgroundSprite.height = WithHintsAndTipsHeight;
            RefDataTransform.localPosition = WithHintsAndTipsPosition;
        }
        else
        {
            RefBackgroundSprite.height = WithoutHintsAndTipsHeight;
            RefDataTransform.localPosition = WithoutHintsAndTipsPosition;
        }

        DRData.DRDataQuest quest = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest;

        string warning_localizeKey = "Pause_Retire_Text02";
        // Any positive Trusty value switches to the alternate warning key; zero or negative keeps
        // the default key.
        if (quest.Trusty > 0)   warning_localizeKey = "Pause_Retire_Text025";
		string newbie_mode_warning = Localization.Get(warning_localizeKey);
		// For a first quest that has spent stamina in this battle, a second localized string is
		// formatted with that amount and appended; e.g. a StaminaUsedInBattle of 5 fills the
		// format's placeholder with 5.
		if (quest.IsFirstQuest && quest.StaminaUsedInBattle > 0)	newbie_mode_warning += string.Format(Localization.Get("FirstQuest_StaminaRecover_Retire"), quest.StaminaUsedInBattle);
        if (RefWarningLabel != null) RefWarningLabel.text = newbie_mode_warning;
	}

    public void OnHintsAndTipsButtonClick()
    {
        // The same check is repeated with no button object passed; when it returns false the page
        // is not shown.
        if (!DRCommonUIUtility.SettingOrca(DRBattleUtility.Inst.HintsAndTipsPageHash, DRData.DRDataManager.Instance.UserManager.Player, null)) return;
        Orca.ShowRecommendPage(DRBattleUtility.Inst.HintsAndTipsPageHash );
    }
}
