/*
 * Shows a hint line for the current screen in a bottom label. Start records the component as the
 * shared Inst, fills a table that maps scene names to localized texts, and then calls
 * ChangeScrollMessage. ChangeScrollMessage is public, so it can be called again later, and it
 * reads the current name from DRTemporaryGameData.DRSceneNameHistory.NowSceneName. Names missing
 * from the table clear the label. The unit and equipment selection screens take their text from
 * the list type currently set. Every other listed name shows its stored text, and
 * ClearScrollMessage blanks the label without touching the table.
 */
using System.Collections;
using UnityEngine;

public class DRBottomScrollMessageUI : MonoBehaviour
{
    /// <summary>
    /// Backing field for Inst; it stays null until Start runs, and a later instance's Start
    /// replaces it.
    /// </summary>
    private static DRBottomScrollMessageUI Instance;
    public static DRBottomScrollMessageUI Inst
    {
        get { return Instance; }
        private set { Instance = value; }
    }
    /// <summary>
    /// Label whose text every method here overwrites; it must be assigned before Start, because
    /// Start ends by writing to it.
    /// </summary>
    public UILabel RefScrollMessageLabel;
    /// <summary>
    /// Maps scene names to hint strings; some keys map to string.Empty for screens with no hint,
    /// and the key still matters because ChangeScrollMessage clears the label for any name that is
    /// not a key.
    /// </summary>
    private Hashtable ScrollMessageHash = new Hashtable();

    /// <summary>
    /// Texts are fetched from Localization once here, so entries keep the values current at Start;
    /// Hashtable.Add throws ArgumentException on a repeated key, so each scene name may appear only
    /// once, while several names may share one localization key.
    /// </summary>
    void Start()
    {
        Inst = this;
        ScrollMessageHash.Add("HomeScene", Localization.Get("ScrollMessage_HomeScene"));
        ScrollMessageHash.Add("PresentBoxScene", Localization.Get("ScrollMessage_HomeScene_PresentBox"));
        ScrollMessageHash.Add("FormationTopScene", Localization.Get("ScrollMessage_Formation_TopScene"));
        ScrollMessageHash.Add("ReinforcedSyntheticScene", Localization.Get("ScrollMessage_Formation_ReinforcedSyntheticScene"));
        ScrollMessageHash.Add("EvolutionSyntheticScene", Localization.Get("ScrollMessage_Formation_EvolutionSyntheticScene"));
        ScrollMessageHash.Add("EvolutionPatternSelectScene", Localization.Get("ScrollMessage_Formation_EvolutionPatternSelectScene"));
        ScrollMessageHash.Add("ReincarnationSyntheticScene", Localization.Get("ScrollMessage_Formation_ReincarnationSyntheticScene"));
        // UnitSelectScene and EquipmentSelectScene store empty values only so they pass the key
        // check; their text is chosen later by the Check methods.
        ScrollMessageHash.Add("UnitSelectScene", string.Empty);
        ScrollMessageHash.Add("UnitDetailScene", string.Empty);
        ScrollMessageHash.Add("AttachEquipScene", Localization.Get("ScrollMessage_Formation_AttachEquipScene"));
        ScrollMessageHash.Add("EquipmentSelectScene", string.Empty);
        ScrollMessageHash.Add("EquipmentDetailScene", string.Empty);
        // These category and group screens reuse the same group-scene message, as do the two gate
        // quest screens and the two help screens below.
        ScrollMessageHash.Add("MainQuestCategoryScene", Localization.Get("ScrollMessage_Quest_MainQuestGroupScene"));
        ScrollMessageHash.Add("MainQuestGroupScene", Localization.Get("ScrollMessage_Quest_MainQuestGroupScene"));
        ScrollMessageHash.Add("SpecialQuestGroupScene", Localization.Get("ScrollMessage_Quest_SpecialQuestGroupScene"));
        ScrollMessageHash.Add("FriendQuestGroupScene", Localization.Get("ScrollMessage_Quest_FriendQuestGroupScene"));
        ScrollMessageHash.Add("FriendQuestScene", Localization.Get("ScrollMessage_Quest_FriendQuestSelectScene"));
        ScrollMessageHash.Add("GateQuestCategoryScene", Localization.Get("ScrollMessage_Quest_GateQuestCategory"));
        ScrollMessageHash.Add("GateQuestGroupScene", Localization.Get("ScrollMessage_Quest_GateQuestCategory"));
        ScrollMessageHash.Add("QuestSelectScene", Localization.Get("ScrollMessage_Quest_QuestSelectScene"));
        ScrollMessageHash.Add("QuestHelperSelectScene", Localization.Get("ScrollMessage_Quest_HelperSelectScene"));
        ScrollMessageHash.Add("QuestSortieConfirmationScene", Localization.Get("ScrollMessage_Quest_SortieConfirmationScene"));
        ScrollMessageHash.Add("QuestModeSelectScene", Localization.Get("ScrollMessage_Multiplay_ModeSelectScene"));
        ScrollMessageHash.Add("QuestMultiplayTypeSelectScene", Localization.Get("ScrollMessage_Multiplay_TypeSelectScene"));
        ScrollMessageHash.Add("ParentUserListScene", Localization.Get("ScrollMessage_Multiplay_ParentListScene"));
        ScrollMessageHash.Add("ChildUserSelectScene", Localization.Get("ScrollMessage_Multiplay_ChildListScene"));
        ScrollMessageHash.Add("ParticipationWaitScene", Localization.Get("ScrollMessage_multiplay_ParticipationWaitScene"));
        ScrollMessageHash.Add("MultiplayQuestSortieConfirmationScene", Localization.Get("ScrollMessage_Multiplay_SortieConfirmationScene"));
        ScrollMessageHash.Add("AllMissionScene", Localization.Get("ScrollMessage_Mission_AllMissionScene"));
        ScrollMessageHash.Add("IncompleteMissionScene", Localization.Get("ScrollMessage_Mission_IncompleteMissionScene"));
        ScrollMessageHash.Add("CompletedMissionScene", Localization.Get("ScrollMessage_Mission_CompletedMissionScene"));
        ScrollMessageHash.Add("ItemRecipeListScene", Localization.Get("ScrollMessage_Item_RecipeScene"));
        ScrollMessageHash.Add("ItemMaterialListScene", Localization.Get("ScrollMessage_Item_MaterialScene"));
        ScrollMessageHash.Add("GachaTopScene", Localization.Get("ScrollMessage_Gacha_TopScene"));
        ScrollMessageHash.Add("GachaRecommendUnitScene", string.Empty);
        ScrollMessageHash.Add("ContinuityGachaResultScene", string.Empty);
        ScrollMessageHash.Add("FriendTopScene", Localization.Get("ScrollMessage_Friend_TopScene"));
        ScrollMessageHash.Add("FriendListScene", Localization.Get("ScrollMessage_Friend_FriendListScene"));
        ScrollMessageHash.Add("FriendApprovalAndFriendRequestPendingScene", Localization.Get("ScrollMessage_Friend_ApprovalAndFriendRequestPendingScene"));
        ScrollMessageHash.Add("FriendSearchIDScene", Localization.Get("ScrollMessage_Friend_IDSearchScene"));
        ScrollMessageHash.Add("SNSLinkageScene", Localization.Get("ScrollMessage_Friend_SNSScene"));
        ScrollMessageHash.Add("SNSPostFormScene", string.Empty);
        ScrollMessageHash.Add("OtherTopScene", Localization.Get("ScrollMessage_Other_TopScene"));
        ScrollMessageHash.Add("PurchaseMagicStoneScene", Localization.Get("ScrollMessage_Other_ShopScene"));
        ScrollMessageHash.Add("RankUpBonusScene", Localization.Get("ScrollMessage_Other_RankUpScene"));
        ScrollMessageHash.Add("MainHelpCategoryScene", Localization.Get("ScrollMessage_Other_HelpScene"));
        ScrollMessageHash.Add("SubHelpCategoryScene", Localization.Get("ScrollMessage_Other_HelpScene"));
        ScrollMessageHash.Add("HelpWindowScene", string.Empty);
        ScrollMessageHash.Add("OptionScene", Localization.Get("ScrollMessage_Other_OptionScene"));
        ScrollMessageHash.Add("ProfileEditingScene", Localization.Get("ScrollMessage_Other_ProfileEditScene"));
        ScrollMessageHash.Add("SupportScene", Localization.Get("ScrollMessage_Other_SupportScene"));
        ScrollMessageHash.Add("UserInvitationScene", Localization.Get("ScrollMessage_Other_UserInvitationScene"));
        ScrollMessageHash.Add("CreditAndTermsOfUseTopScene", Localization.Get("ScrollMessage_Other_CreditAndTermsOfUseTopScene"));
        ScrollMessageHash.Add("DataMigrationScene", Localization.Get("ScrollMessage_Other_DataMigrationScene"));
        ScrollMessageHash.Add("LoginBonusAndVeteranRewardsScene", string.Empty);
        // Shows the hint for the scene that is current when this component starts.
        ChangeScrollMessage();
    }

    /// <summary>
    /// Example: NowSceneName "MainQuestGroupScene" shows the
    /// ScrollMessage_Quest_MainQuestGroupScene text, "HomeScene" shows the ScrollMessage_HomeScene
    /// text, and any name not added in Start leaves the label empty.
    /// </summary>
    public void ChangeScrollMessage()
    {
        if (!ScrollMessageHash.ContainsKey(DRTemporaryGameData.DRSceneNameHistory.NowSceneName))
        {
            RefScrollMessageLabel.text = string.Empty;
            return;
        }
        // The two selection screens serve several flows, so instead of their stored empty value,
        // the text depends on the list type currently set in the utility classes.
        if (DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "UnitSelectScene")
        {
            CheckSelectUnitSceneType();
        }
        else if (DRTemporaryGameData.DRSceneNameHistory.NowSceneName == "EquipmentSelectScene")
        {
            CheckSelectEquipmentSceneType();
        }
        else
        {
            // The stored value is converted with ToString; entries holding string.Empty, such as
            // UnitDetailScene, clear the label.
            RefScrollMessageLabel.text = ScrollMessageHash.ContainsKey(DRTemporaryGameData.DRSceneNameHistory.NowSceneName) ? ScrollMessageHash[DRTemporaryGameData.DRSceneNameHistory.NowSceneName].ToString() : string.Empty;
        }
    }

    /// <summary>
    /// Only the label is blanked; the next ChangeScrollMessage call shows a hint again.
    /// </summary>
    public void ClearScrollMessage()
    {
        RefScrollMessageLabel.text = string.Empty;
    }

    /// <summary>
    /// Compares DRFormationDataListUIUtility.SelectType as an int against SelectTypeID values. Each
    /// case shows its localized text only if Localization.Exists reports the key; unlisted types or
    /// missing keys leave hintMessage empty, which then clears the label. Example: SelectType
    /// SoloParty, with its key present, shows the ScrollMessage_Formation_PartyUnitSelectScene
    /// text.
    /// </summary>
    void CheckSelectUnitSceneType()
    {
        string hintMessage = string.Empty;
        switch ((int)DRFormationDataListUIUtility.SelectType)
        {
            case (int)DRFormationDataListUIUtility.SelectTypeID.SoloParty:
                if (Localization.Exists("ScrollMessage_Formation_PartyUnitSelectScene"))
                {
                    hintMessage = Localization.Get("ScrollMessage_Formation_PartyUnitSelectScene");
                }
                break;
            case (int)DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticBase:
                if (Localization.Exists("ScrollMessage_Formation_ReinforcedBaseUnitSelectScene"))
                {
                    hintMessage = Localization.Get("ScrollMessage_Formation_ReinforcedBaseUnitSelectScene");
                }
                break;
            // Unlike the table, these texts are looked up on every call, so they follow whatever
            // localization is active at that moment.
            case (int)DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial:
                if (Localization.Exists("ScrollMessage_Formation_ReinforcedMaterialUnitSelectScene"))
                {
                    hintMessage = Localization.Get("ScrollMessage_Formation_ReinforcedMaterialUnitSelectScene");
                }
                break;
            case (int)DRFormationDataListUIUtility.SelectTypeID.EvolutionBase:
                if (Localization.Exists("ScrollMessage_Formation_EvolutionBaseUnitSelectScene"))
                {
                    hintMessage = Localization.Get("ScrollMessage_Formation_EvolutionBaseUnitSelectScene");
                }
                break;
            case (int)DRFormationDataListUIUtility.SelectTypeID.Sale:
                if (Localization.Exists("ScrollMessage_Formation_UnitSaleScene"))
                {
                    hintMessage = Localization.Get("ScrollMessage_Formation_UnitSaleScene");
                }
                break;
            case (int)DRFormationDataListUIUtility.SelectTypeID.Posession:
                if (Localization.Exists("ScrollMessage_Formation_PossessionUnitScene"))
                {
                    hintMessage = Localization.Get("ScrollMessage_Formation_PossessionUnitScene");
                }
                break;
            case (int)DRFormationDataListUIUtility.SelectTypeID.PictorialBook:
                if (Localization.Exists("ScrollMessage_Formation_PictorialBookScene"))
                {
                    hintMessage = Localization.Get("ScrollMessage_Formation_PictorialBookScene");
                }
                break;
            case (int)DRFormationDataListUIUtility.SelectTypeID.AttachEquipmentBase:
                if (Localization.Exists("ScrollMessage_Formation_AttachEquipUnitSelectScene"))
                {
                    hintMessage = Localization.Get("ScrollMessage_Formation_AttachEquipUnitSelectScene");
                }
                break;
            case (int)DRFormationDataListUIUtility.SelectTypeID.SupportUnit:
                if (Localization.Exists("ScrollMessage_Formation_SupportUnit"))
                {
                    hintMessage = Localization.Get("ScrollMessage_Formation_SupportUnit");
                }
                break;
            default:
                break;
        }

        // Always written, so an earlier hint never stays on screen when no case matches.
        RefScrollMessageLabel.text = hintMessage;
    }

    /// <summary>
    /// Same pattern for the equipment list: DREquipmentSelectUIUtility.ListType picks one of three
    /// keys, and any other list type or a missing key gives an empty label.
    /// </summary>
    void CheckSelectEquipmentSceneType()
    {
        string hintMessage = string.Empty;
        switch ((int)DREquipmentSelectUIUtility.ListType )
        {
            case (int)DREquipmentSelectUIUtility.ListTypeID.PossessionEquipment:
                if (Localization.Exists("ScrollMessage_Formation_PossessionEquipmentScene"))
                {
                    hintMessage = Localization.Get("ScrollMessage_Formation_PossessionEquipmentScene");
                }
                break;
            case (int)DREquipmentSelectUIUtility.ListTypeID.EquipmentSale:
                if (Localization.Exists("ScrollMessage_Formation_EquipmentSaleScene"))
                {
                    hintMessage = Localization.Get("ScrollMessage_Formation_EquipmentSaleScene");
                }
                break;
            case (int)DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment:
                if (Localization.Exists("ScrollMessage_Formation_EquipmentSelectScene"))
                {
                    hintMessage = Localization.Get("ScrollMessage_Formation_EquipmentSelectScene");
                }
                break;
            default:
                break;
        }

        RefScrollMessageLabel.text = hintMessage;
    }
}
