/*
 * Static helpers shared by the game's UI screens. They hold save-key strings and display caps, and
 * they build UI roots, cameras, anchors and panels. They push scene transitions, sending the
 * player to the unit or equipment overflow scene when storage is full. They map elements, classes,
 * skills, rarities and rewards to sprite names or localized text, play tweens, and compute values
 * such as the skill level-up chance and the stamina notification delay. Many methods read game
 * state through DRDataManager.Instance and store data on DRTemporaryGameData before calling
 * DRSceneTransCtrl.Inst.PushScene. Its own mutable state is a few public statics plus the review
 * popup settings that the popup's click handler closes.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using DRData;
using PathologicalGames;


/// <summary>
/// Has no instance state: every method and field is static, and the rest are nested types. It
/// serves as a shared toolbox for the UI code.
/// </summary>
public class DRCommonUIUtility
{	
    /// <summary>
    /// Key strings for persisted debug choices. Changing one of these strings makes any value
    /// already saved under the old key unreachable through the new one.
    /// </summary>
    public static readonly string DebugAccountNameSaveKey = "Debug_SelectAccountName";
    public static readonly string DebugAccountSelect = "Debug_AccountSelect";
    public static readonly string OutsideAccountNameSaveKey = "Outside_SelectAccountName";
	public static readonly string DebugSelectedServerSaveKey = "Debug_SelectedServer";

    /// <summary>
    /// Keys for values chosen on the option screen, such as volume, push notices and battle display
    /// settings. Each string must stay distinct from every other key here, or two settings would
    /// read and overwrite the same stored value.
    /// </summary>
    public static readonly string BGMSaveKey = "Option_BGM_Value";
    public static readonly string SESaveKey = "Option_SE_Value";
    public static readonly string PressFeedbackTimeSaveKey = "Option_PressFeedbackTime_Value";
    public static readonly string PushNoticeSaveKey = "Option_Push_Notice";
    public static readonly string YellPushNoticeSaveKey = "Option_Yell_Push_Notice";
    public static readonly string StaminaPushNoticeSaveKey = "Option_Stamina_Push_Notice";
    public static readonly string TrustyEffectSaveKey = "Option_Trusty_Effect";
    public static readonly string ElementSaveKey = "Option_Element_Display";
    public static readonly string SkillGaugeTypeSaveKey = "Option_SkillGauge_Type";
    public static readonly string ShotTimerTypeSaveKey = "Option_ShotTimer_Type";
    public static readonly string ChangeIconTypeSaveKey = "Option_ChangeIcon_Type";
    public static readonly string IntroductionSaveKey = "Option_Introduction_Display";
    public static readonly string IsCreateBattleEffectSaveKey = "Option_IsCreateBattleEffect";
    public static readonly string ExclusiveUseVoiceSaveKey = "Option_ExclusiveUseVoice";

    /// <summary>
    /// Keys for badge and friend-count state and for per-list view state. Sort type and sort order
    /// keys pair up by list name, for example SortType_Friend with SortOrderType_Friend, so a new
    /// sortable list needs one key of each.
    /// </summary>
    public static readonly string NewBadgeEventDateSaveKey = "New_Badge_Event_Date";
    public static readonly string NewFriendNumSaveKey = "New_Friend_Num_Value";
    public static readonly string UnitDataListSortTypeSaveKey = "SortType_UnitData";
    public static readonly string PictorialBookListSortTypeSaveKey = "SortType_PictorialBook";
    public static readonly string ReinforcedSyntheticBaseListSortTypeSaveKey = "SortType_ReinforcedSyntheticBase";
    public static readonly string ReinforcedSyntheticMaterialListSortTypeSaveKey = "SortType_ReinforcedSyntheticMaterial";
    public static readonly string FriendListSortTypeSaveKey = "SortType_Friend";
    public static readonly string QuestHelperListSortTypeSaveKey = "SortType_QuestHelper";
    public static readonly string EquipmentListSortTypeSaveKey = "SortType_Equipment";
    public static readonly string QuestHelperUnitListSortTypeSaveKey = "SortType_QuestHelperUnit";

    public static readonly string UnitDataListSortOrderTypeSaveKey = "SortOrderType_UnitData";
    public static readonly string PictorialBookListSortOrderTypeSaveKey = "SortOrderType_PictorialBook";
    public static readonly string ReinforcedSyntheticBaseListSortOrderTypeSaveKey = "SortOrderType_ReinforcedSyntheticBase";
    public static readonly string ReinforcedSyntheticMaterialListSortOrderTypeSaveKey = "SortOrderType_ReinforcedSyntheticMaterial";
    public static readonly string FriendListSortOrderTypeSaveKey = "SortOrderType_Friend";
    public static readonly string QuestHelperListSortOrderTypeSaveKey = "SortOrderType_QuestHelper";
    public static readonly string EquipmentListSortOrderTypeSaveKey = "SortOrderType_Equipment";
    public static readonly string QuestHelperUnitListSortOrderTypeSaveKey = "SortOrderType_QuestHelperUnit";

    /// <summary>
    /// Filter keys come in a class and an element variant per list. The equipment lists add skill
    /// kind, skill type and equipment type filters.
    /// </summary>
    public static readonly string UnitDataListFilterClassTypeSaveKey = "FilterType_Class_UnitData";
    public static readonly string UnitDataListFilterElementTypeSaveKey = "FilterType_Element_UnitData";
    public static readonly string PictorialBookListFilterClassTypeSaveKey = "FilterType_Class_PictorialBook";
    public static readonly string PictorialBookListFilterElementTypeSaveKey = "FilterType_Element_PictorialBook";
    public static readonly string ReinforcedSyntheticBaseListFilterClassTypeSaveKey = "FilterType_Class_ReinforcedSyntheticBase";
    public static readonly string ReinforcedSyntheticBaseListFilterElementTypeSaveKey = "FilterType_Element_ReinforcedSyntheticBase";
    public static readonly string ReinforcedSyntheticMaterialListFilterClassTypeSaveKey = "FilterType_Class_ReinforcedSyntheticMaterial";
    public static readonly string ReinforcedSyntheticMaterialListFilterElementTypeSaveKey = "FilterType_Element_ReinforcedSyntheticMaterial";
    public static readonly string QuestHelperListFilterClassTypeSaveKey = "FilterType_Class_QuestHelper";
    public static readonly string QuestHelperListFilterElementTypeSaveKey = "FilterType_Element_QuestHelper";
    public static readonly string QuestHelperUnitListFilterClassTypeSaveKey = "FilterType_Class_QuestHelperUnit";
    public static readonly string QuestHelperUnitListFilterElementTypeSaveKey = "FilterType_Element_QuestHelperUnit";
    public static readonly string EquipmentListFilterClassTypeSaveKey = "FilterType_Class_Equipment";
    public static readonly string EquipmentListFilterElementTypeSaveKey = "FilterType_Element_Equipment";
    public static readonly string EquipmentListFilterSkillKindTypeSaveKey = "FilterType_SkillKind_Equipment";
    public static readonly string EquipmentSkillTypeSaveKey = "FilterType_EquipmentSkillType";
    public static readonly string EquipmentTypeFilterTypeSaveKey = "FilterType_EquipmentType";   

    public static readonly string FirstTechnicalQuestCautionSaveKey = "First_TechnicalQuestCaution";
    public static readonly string FirstFierceBattleQuestCautionSaveKey = "First_FierceBattleQuestCaution";
    public static readonly string FirstSpecialPointQuestCautionSaveKey = "First_SpecialPointQuestCaution";
    public static readonly string FirstImpossibleContinueQuestCautionSaveKey = "First_ImpossibleContinueQuestCaution";
    public static readonly string FirstMissionCautionSaveKey = "First_MissionCaution";
    public static readonly string LastDataGuerrillaNoticeSaveKey = "LastDate_Guerrilla_Notice";

    public static readonly string DataMigrationPasswordBackUpSaveKey = "DataMigration_Password_BackUpData";
    public static readonly string NoticeOpenFriendQuestCountSaveKey = "Notice_OpenFriendQuestCount";
    public static readonly string LastEventStartSplashDateSaveKey = "LastEventStartSplashDate";
    public static readonly string LastRareGachaCheckDateSaveKey = "LastRareGachaCheckDate";
    public static readonly string LastExchangeRewardCheckDateSaveKey = "LastExchangeRewardCheckDate";
    public static readonly string TicketGetCheckSaveKey = "TicketGetCheckData";
    public static readonly string MainQuestSortiePartyListOpenSaveKey = "MainQuestSortiePartyListOpenData";
    public static readonly string SpecialQuestSortiePartyListOpenSaveKey = "SpecialQuestSortiePartyListOpenData";
    public static readonly string GateQuestSortiePartyListOpenSaveKey = "GateQuestSortiePartyListOpenData";
    /// <summary>
    /// RegisterLocalNotificationForAndroid reads this key through DRPlayerPrefs and creates it with
    /// an empty string when it is missing.
    /// </summary>
    public static readonly string AndroidNotificationSaveKey = "AndroidNotificationIDListData";
    public static readonly string ViewFirstHomeTipsSaveKey = "ViewFirstHomeTips";

    public static readonly string VideoCapturingSettingSaveKey = "VideoCapturingSettingData";
    public static readonly string VideoCapturingActivationSaveKey = "VideoCapturingActivationData";

    public static readonly string LobiVideoTitleSaveKey = "Clear_Video_TitleData"; 
    public static readonly string LobiVideoMetaDataSaveKey = "Clear_Video_MetaData";
    public static readonly string LobiVideoQuestIDSaveKey = "Clear_Video_QuestIDData";
    public static readonly string LobiSortieRecEnableSaveKey = "Lobi_SortieRecEnableData";
    public static readonly string LobiSortieMicEnableSaveKey = "Lobi_SortieMicEnableData";

    public static readonly string MissionListDisplayTypeSaveKey = "Mission_ListDisplayTypeData";

    public static readonly string PossessionUnitListTabTypeSaveKey = "PossessionUnit_ListTabTypeData";
    public static readonly string ReinforcedBaseUnitListTabTypeSaveKey = "ReinforcedBaseUnit_ListTabTypeData";
    public static readonly string ReinforcedMaterialUnitListTabTypeSaveKey = "ReinforcedMaterialUnit_ListTabTypeData";
	public static readonly string SaleUnitListTabTypeSaveKey = "SaleUnit_ListTabTypeData";
    public static readonly string EvolutionBaseUnitListTabTypeSaveKey = "EvolutionBaseUnit_ListTabTypeData";
    public static readonly string QuestHelperListTabTypeSaveKey = "QuestHelper_ListTabTypeData";

    public static readonly string MyHeroUserUnitIDSaveKey = "MyHeroUserUnitIDData";
    public static readonly string MyHeroShowIn3DSaveKey = "MyHeroShowIn3DData";

    /// <summary>
    /// Design resolution in UI units. CreateUICamera hands it to SysCamViewportCtrl, and
    /// CreateUIRoot uses the same 960 height as its literal manual height.
    /// </summary>
    public static readonly float SCREEN_WIDTH = 640;
    public static readonly float SCREEN_HEIGHT = 960;
    /// <summary>
    /// Caps used by CheckValueCountStop and CheckOverValueCountStop, one per CountStopCheckType
    /// member. The Long and Short variants give one currency a wider or narrower cap: FragmentSoul
    /// stops at 9999 while FragmentSoul_Long stops at 99999999.
    /// </summary>
    public static readonly int CountStopGoldValue = 99999999;
    public static readonly int CountStopMagicStoneValue = 9999;
    public static readonly int CountStopMagicCoinValue = 99999999;
    public static readonly int CountStopMagicCoinShortValue = 99999;
    public static readonly int CountStopFragmentSoulValue = 9999;
    public static readonly int CountStopFragmentSoulLongValue = 99999999;
    public static readonly int CountStopFriendPointValue = 99999999;
    public static readonly int CountStopSpecialPointValue = 99999999;
    public static readonly int CountStopTicketValue = 999;
    public static readonly int CountStopParameterValue = 999;
    public static readonly int CountStopRingValue = 9999;
    public static readonly int CountStopRingLongValue = 999999;
    public static readonly Vector3 ActiveSkillScale = new Vector3(520.0f, 32.0f, 1);
    public static readonly Vector3 LeaderSkillScale = new Vector3(570.0f, 32.0f, 1);
    /// <summary>
    /// Public mutable statics, so a write from any caller is seen by every other caller for the
    /// rest of the session.
    /// </summary>
    public static float BadgeIconEffectRotateTimer = 0.0f;
    public static bool HelpScrollListValueReset = true;

    /// <summary>
    /// Each page URL is rebuilt on every read by appending a path to WWWTemplete.url, so a change
    /// to that base takes effect on the next access.
    /// </summary>
    public static string AnnouncementsPageUrl
    {
        get { return WWWTemplete.url + "announcements"; }
    }

    public static string HelpPageUrl 
    {
        get { return WWWTemplete.url + "helps"; }
    }
    public static string FAQPageUrl 
    {
        get { return WWWTemplete.url + "qas"; }
    }

    public static string InvitePrivilegePageUrl 
    {
        get { return WWWTemplete.url + "invites"; }
    }

    /// <summary>
    /// These topic pages join a fixed path to the same base on every read, just like the pages
    /// above.
    /// </summary>
    public static string HelpTrustyPageUrl 
    {
        get { return WWWTemplete.url + "/topics/907/b71ce0c87cb6257ca9210a19b977edf2"; }
    }

    public static string StatusPointTableUrl 
    {
        get { return WWWTemplete.url + "/topics/904/9e8b35185d2ffbb6dc80600b19888658"; }
    }

    public static string ProvideRatePageUrl 
    {
        get { return WWWTemplete.url + "/topics/10/c24f5f59cd3da80f61b55688fd3fe522"; }
    }

    public static string FragmentSoulListRecommendPageUrl 
    {
        get { return WWWTemplete.url + "/topics/47/f9c9b0412d983b760605f7a990a92e36"; }
    }

    public static string BattleResultSceneName
    {
        get { return "BattleResultScene"; }
    }


    /// <summary>
    /// Attaches and configures a UIRoot on an existing object; it does not create a new object.
    /// </summary>
    public static void CreateUIRoot(GameObject targetObj)
    {
        targetObj.AddComponent<UIRoot>();
        UIRoot uiRoot = targetObj.GetComponent<UIRoot>();
        // Flexible scaling, with 960 as the manual height (matching SCREEN_HEIGHT). minimumHeight
        // and maximumHeight set the range the root works within.
        uiRoot.scalingStyle = UIRoot.Scaling.Flexible;
        uiRoot.manualHeight = 960;
        uiRoot.minimumHeight = 320;
        uiRoot.maximumHeight = 1536;
    }
    
    
    /// <summary>
    /// Creates a child object holding a Camera, a UICamera and a SysCamViewportCtrl, configures all
    /// three, and returns it. layerName sets the object's own layer through LayerMask.NameToLayer.
    /// layerMask is a bit mask, not a layer index. depth orders this camera against the others.
    /// </summary>
    public static GameObject CreateUICamera(GameObject targetObj, string objName, string layerName, int layerMask, int depth)
    {
        GameObject generatedObj = new GameObject(objName);
        generatedObj.transform.parent = targetObj.transform;
        generatedObj.layer = LayerMask.NameToLayer(layerName);
        generatedObj.AddComponent<Camera>();
        generatedObj.AddComponent<UICamera>();
        generatedObj.AddComponent<SysCamViewportCtrl>();

        Camera cameraData = generatedObj.GetComponent<Camera>();
        // Clears only depth, so whatever cameras with lower depth drew stays visible under this UI
        // layer.
        cameraData.clearFlags = CameraClearFlags.Depth;
        cameraData.cullingMask = layerMask;
        cameraData.orthographic = true;
        cameraData.orthographicSize = 1f;
        // The orthographic clip range runs from -3 to 3 around the camera. Widgets slightly in
        // front of or behind the camera plane are still drawn.
        cameraData.nearClipPlane = -3.0f;
        cameraData.farClipPlane = 3.0f;
        cameraData.rect = new Rect(0f, 0.0003272295f, 1f, 0.9993455f);
        cameraData.depth = depth;

        UICamera uiCamera = generatedObj.GetComponent<UICamera>();
        // Events go to the same layers the camera draws, so a widget this camera renders can also
        // receive its touches.
        uiCamera.eventReceiverMask = layerMask;

        SysCamViewportCtrl sysCamViewportCtrl = generatedObj.GetComponent<SysCamViewportCtrl>();
        // Gives the viewport controller the 640x960 design size. Its handling of other aspect
        // ratios comes from that component.
        sysCamViewportCtrl.targetHeight = SCREEN_HEIGHT;
        sysCamViewportCtrl.targetWidth = SCREEN_WIDTH;

        return generatedObj;
    }
    
    /// <summary>
    /// Adds a child named "Anchor" at local origin on the given layer, carrying a UIAnchor with
    /// default settings.
    /// </summary>
    public static GameObject CreateUIAnchor(GameObject targetObj, string layerName)
    {
        GameObject generatedObj = new GameObject("Anchor");
        generatedObj.transform.parent = targetObj.transform;
        generatedObj.transform.localPosition = new Vector3(0f, 0f, 0f);
        generatedObj.layer = LayerMask.NameToLayer(layerName);
        generatedObj.AddComponent<UIAnchor>();
        return generatedObj;
    }

    /// <summary>
    /// Adds a child with a UIPanel on the given layer. Widgets placed under it are drawn by that
    /// panel.
    /// </summary>
    public static GameObject CreateUISpawnObj(GameObject targetObj, string objName, string layerName)
    {
        GameObject generatedObj = new GameObject(objName);
        generatedObj.transform.parent = targetObj.transform;
        generatedObj.layer = LayerMask.NameToLayer(layerName);
        generatedObj.AddComponent<UIPanel>();
        return generatedObj;
    }

    /// <summary>
    /// Does nothing when the target has no UILocalize. Otherwise it assigns the key with the
    /// component enabled and then disables it, so the component is always left disabled whatever
    /// its earlier state.
    /// </summary>
    public static void LabelTextLocalize(GameObject target, string key)
    {
        UILocalize localize = target.GetComponent<UILocalize>();

        if (localize == null)
        {
            return;
        }

        localize.enabled = true;
        localize.key = key;
        localize.enabled = false;
    }

    public static void ChangeSceneShotViewer()
    {
        DRBattleUtility.StartShotViewer();
    }
    
    /// <summary>
    /// Returns silently when no transition controller exists yet. Otherwise it clears shot viewer
    /// mode before pushing the scene with a dark fade, so the next scene does not start in that
    /// mode.
    /// </summary>
    public static void ChangeScene(string nextSceneName)
    {
        if (null == DRSceneTransCtrl.Inst) return;

        DRBattleUtility.IsShotViewerMode = false;

        DRSceneTransCtrl.Inst.PushScene(nextSceneName, null, DRFadeManager.FadeType.DarkFade);
    }

    /// <summary>
    /// Registers the slide fade target and turns on fade collision before the push, so both are
    /// already set when the slide fade begins. The push passes true and false for the two flags
    /// that the four-argument overload exposes.
    /// </summary>
    public static void ChangeScene(string nextSceneName, DRUIMoveSceneStart slideFadeUIData)
    {
        DRFadeUtility.SetSlideFadeTargetData(slideFadeUIData);
        DRFadeUtility.SetEnableFadeCollision(true);
        DRSceneTransCtrl.Inst.PushScene(nextSceneName, DRFadeManager.FadeType.SlideFade, true, false);
    }

    /// <summary>
    /// Same as the overload above, but the caller chooses the isInitialize and canPending flags
    /// passed to PushScene.
    /// </summary>
    public static void ChangeScene(string nextSceneName, DRUIMoveSceneStart slideFadeUIData, bool isInitialize, bool canPending)
    {
        DRFadeUtility.SetSlideFadeTargetData(slideFadeUIData);
        DRFadeUtility.SetEnableFadeCollision(true);
        DRSceneTransCtrl.Inst.PushScene(nextSceneName, DRFadeManager.FadeType.SlideFade, isInitialize, canPending);
    }

    /// <summary>
    /// Records the previous scene, the unit and the friend flag on DRTemporaryGameData first, so
    /// the data is in place before the transition to UnitDetailScene starts. The two methods below
    /// follow the same order for the picture book and equipment details.
    /// </summary>
    public static void ChangeUnitDetailScene(string previousSceneName, DRDataPlayerUnitInstance unitData, bool isFriendUnit)
    {
        DRTemporaryGameData.SelectDetailUnitData.SetPlayerUnitDetail(previousSceneName, unitData, isFriendUnit);
        DRSceneTransCtrl.Inst.PushScene("UnitDetailScene", DRFadeManager.FadeType.DarkFade, true, false); 
    }

    public static void ChangePictorialBookScene(string previousSceneName, DRDataPlayerUnitBase unitData)
    {
        DRTemporaryGameData.SelectDetailUnitData.SetPictorialBookUnitDetail(previousSceneName, unitData);
        DRSceneTransCtrl.Inst.PushScene("UnitDetailScene", DRFadeManager.FadeType.DarkFade, true, false);      
    }

    public static void ChangeEquipmentDetailScene(string previousSceneName, DRDataUserEquipment equipmentData)
    {
        DRTemporaryGameData.SelectDetailEquipmentData.SetEquipmentDetail(previousSceneName, equipmentData);
        DRSceneTransCtrl.Inst.PushScene("EquipmentDetailScene", DRFadeManager.FadeType.DarkFade, true, false);
    }


    /// <summary>
    /// Returns true when it redirected: the player owns at least UnitCountMyMax units, so the
    /// wanted scene is saved on UnitCheckData and UnitOverScene is pushed instead. It returns
    /// false, with nothing pushed, when there is room. Callers such as GameCommandExecuted push the
    /// wanted scene themselves only on false.
    /// </summary>
    public static bool ChangeSceneWithUnitOverCheck(string nextSceneName)
    {
        if (DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count >=
            DRDataManager.Instance.UnitManager.UnitCountMyMax)
        {
            DRTemporaryGameData.UnitCheckData.UnitOverNextSceneName = nextSceneName;
            DRSceneTransCtrl.Inst.PushScene("UnitOverScene", DRFadeManager.FadeType.DarkFade, true, false);

            return true;
        }
        else
        {
            return false;
        }
    }

	/// <summary>
	/// Mirrors the unit check for equipment and stores the next scene in the same UnitCheckData
	/// field. It returns false only when a cap exists and the count is below it; a null
	/// EquipmentCountMyMax counts as full and redirects to EquipmentOverScene.
	/// </summary>
	public static bool ChangeSceneWithEquipmentOverCheck(string nextSceneName)
	{
		int? equipmentMax = DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax;
		if (equipmentMax != null && DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(EEquipmentState.OFF) < equipmentMax.Value)
		{
			return false;
		}
		else
		{
			DRTemporaryGameData.UnitCheckData.UnitOverNextSceneName = nextSceneName;
			DRSceneTransCtrl.Inst.PushScene("EquipmentOverScene", DRFadeManager.FadeType.DarkFade, true, false);

            return true;
		}
	}

	/// <summary>
	/// EElement.None gives the "All" icon when IsQuestGroup is true and the "Non" icon otherwise.
	/// Any value outside the listed cases keeps the "Non" default.
	/// </summary>
	public static string GetElementSpriteName(EElement element, bool IsQuestGroup = false)
    {
        string spriteName = "Cmn_Icon_Element_Non";

        switch (element)
        {
            case EElement.Fire:
                spriteName = "Cmn_Icon_Element_Fire";
                break;
            case EElement.Water:
                spriteName = "Cmn_Icon_Element_Water";
                break;
            case EElement.Wood:
                spriteName = "Cmn_Icon_Element_Leaf";
                break;
            case EElement.Light:
                spriteName = "Cmn_Icon_Element_Light";
                break;
            case EElement.Dark:
                spriteName = "Cmn_Icon_Element_Dark";
                break;
            case EElement.None:
				spriteName = IsQuestGroup ? "Cmn_Icon_Element_All" : "Cmn_Icon_Element_Non";
                break;
        }

        return spriteName;
    }

    /// <summary>
    /// Casts the raw int to ETradeItemSecretCertificateType. Values A to E map to group icons; any
    /// other number returns the same "Non" element sprite name as the default above.
    /// </summary>
    public static string GetSecretTypeSpriteName(int secretType)
    {
        string spriteName = "Cmn_Icon_Element_Non";

        switch ((ETradeItemSecretCertificateType)secretType)
        {
            case ETradeItemSecretCertificateType.A:
                spriteName = "Cmn_Icon_Group_A";
                break;
            case ETradeItemSecretCertificateType.B:
                spriteName = "Cmn_Icon_Group_B";
                break;
            case ETradeItemSecretCertificateType.C:
                spriteName = "Cmn_Icon_Group_C";
                break;
            case ETradeItemSecretCertificateType.D:
                spriteName = "Cmn_Icon_Group_D";
                break;
            case ETradeItemSecretCertificateType.E:
                spriteName = "Cmn_Icon_Group_E";
                break;

        }

        return spriteName;
    }

    public static string GetTreasureElementSpriteName(EElement element)
    {
        string spriteName = "Quest_TreasureBase_None";

        switch(element)
        {
            case EElement.Fire:
                spriteName = "Quest_TreasureBase_Fire";
                break;
            case EElement.Water:
                spriteName = "Quest_TreasureBase_Water";
                break;
            case EElement.Wood:
                spriteName = "Quest_TreasureBase_Leaf";
                break;
            case EElement.Light:
                spriteName = "Quest_TreasureBase_Light";
                break;
            case EElement.Dark:
                spriteName = "Quest_TreasureBase_Dark";
                break;
            case EElement.None:
                spriteName = "Quest_TreasureBase_None";
                break;
        }

        return spriteName;
    }

    /// <summary>
    /// Sets the label first, then the sprite. A class missing from either switch leaves that
    /// target's text or sprite unchanged instead of clearing it.
    /// </summary>
    public static void SetUnitClassNameAndIcon(EClass classType, UISprite sprite, UILabel label)
    {
        SetUnitClassName(classType, label);
        SetUnitClassIcon(classType, sprite);
    }

    /// <summary>
    /// The keys are looked up through Localization.Get, so the displayed text depends on the loaded
    /// language. The four evolution sacrifice classes share one key.
    /// </summary>
    public static void SetUnitClassName(EClass classType, UILabel label)
    {
        switch (classType)
        {
            case EClass.Knight:
                label.text = Localization.Get("Detail_Class_Knight");
                break;
            case EClass.Wizard:
                label.text = Localization.Get("Detail_Class_Wzard");
                break;
            case EClass.Samurai:
                label.text = Localization.Get("Detail_Class_Samurai");
                break;
            case EClass.Ninja:
                label.text = Localization.Get("Detail_Class_Ninja");
                break;
            case EClass.Beast:
                label.text = Localization.Get("Detail_Class_Beast");
                break;
            case EClass.Golem:
                label.text = Localization.Get("Detail_Class_Golem");
                break;
            case EClass.Dragon:
                label.text = Localization.Get("Detail_Class_Dragon");
                break;
            case EClass.Angel:
                label.text = Localization.Get("Detail_Class_Angle");
                break;
            case EClass.Demon:
                label.text = Localization.Get("Detail_Class_Demon");
                break;
            case EClass.ReinforcementSacrifice:
                label.text = Localization.Get("Detail_Class_Reinforcement");
                break;
            case EClass.EvolutionSacrificeA:
            case EClass.EvolutionSacrificeB:
            case EClass.EvolutionSacrificeC:
            case EClass.EvolutionSacrificeD:
                label.text = Localization.Get("Detail_Class_Evolution");
                break;
            case EClass.GoldSacrifice:
                label.text = Localization.Get("Detail_Class_Gold");
                break;
            case EClass.EventSacrifice:
                label.text = Localization.Get("Detail_Class_Event");
                break;
        }
    }

    /// <summary>
    /// Every sacrifice class, whether reinforcement, gold, event or evolution A to D, shows the
    /// same material icon. Only the nine combat classes have their own icons.
    /// </summary>
    public static void SetUnitClassIcon(EClass classType, UISprite sprite)
    {
        switch (classType)
        {
            case EClass.Knight:
                sprite.spriteName = "Card_ClassIcon_Knight";
                break;
            case EClass.Wizard:
                sprite.spriteName = "Card_ClassIcon_Magician";
                break;
            case EClass.Samurai:
                sprite.spriteName = "Card_ClassIcon_Samurai";
                break;
            case EClass.Ninja:
                sprite.spriteName = "Card_ClassIcon_Ninja";
                break;
            case EClass.Beast:
                sprite.spriteName = "Card_ClassIcon_Beast";
                break;
            case EClass.Golem:
                sprite.spriteName = "Card_ClassIcon_Golem";
                break;
            case EClass.Dragon:
                sprite.spriteName = "Card_ClassIcon_Dragon";
                break;
            case EClass.Angel:
                sprite.spriteName = "Card_ClassIcon_Angel";
                break;
            case EClass.Demon:
                sprite.spriteName = "Card_ClassIcon_Devil";
                break;
            case EClass.ReinforcementSacrifice:
            case EClass.GoldSacrifice:
            case EClass.EventSacrifice:
                sprite.spriteName = "Card_ClassIcon_Material";
                break;
            case EClass.EvolutionSacrificeA:
            case EClass.EvolutionSacrificeB:
            case EClass.EvolutionSacrificeC:
            case EClass.EvolutionSacrificeD:
                sprite.spriteName = "Card_ClassIcon_Material";
                break;
        }
    }

    /// <summary>
    /// The collider and the colour are controlled separately, so a button can look gray while still
    /// clickable, or white while disabled. The collider step is skipped when the object has no 2D
    /// collider.
    /// </summary>
    public static void ChangeButtonGrayOut(bool isGray, bool isColliderEnable, GameObject buttonObj)
    {
        if (buttonObj.collider2D != null)
        {
            buttonObj.collider2D.enabled = isColliderEnable;
        }

        // GetComponentsInChildren includes buttonObj itself and, by default, skips inactive
        // children. Widgets that are inactive now keep their old colour when they are later shown.
        var spriteList = new List<UISprite>(buttonObj.GetComponentsInChildren<UISprite>());
        var labelList = new List<UILabel>(buttonObj.GetComponentsInChildren<UILabel>());
        var color = isGray ? Color.gray : Color.white;

        if (spriteList != null)
        {
            spriteList.ForEach(data =>
                {
                    data.color = color;
                });
        }

        if (labelList != null)
        {
            labelList.ForEach(data =>
                {
                    data.color = color;
                });
        }
    }

    /// <summary>
    /// Builds the sprite name with the "UnitRarity" prefix. For example, rank 4 gives
    /// "Cmn_Icon_UnitRarity_RPlus".
    /// </summary>
    public static string GetUnitSoulIconName(int rank)
    {
        return CheckIconRank(rank, "UnitRarity");
    }

	public static string GetTreasureChestIconName(int rank)
	{
		return CheckIconRank(rank, "EquipRarity");
	}

	/// <summary>
	/// Ranks 1 and 2 add "_N", 3 adds "_R", 4 adds "_RPlus", and 5 or more adds "_SR". A rank of
	/// zero or below replaces the whole prefix with nothing, so the result is an empty string. For
	/// example, rank 3 with "EquipRarity" gives "Cmn_Icon_EquipRarity_R", and rank 0 gives "".
	/// </summary>
	private static string CheckIconRank(int rank, string checkName)
	{
		var sb = new StringBuilder();

		sb.Append("Cmn_Icon_");
		sb.Append(checkName);

		if (rank >= 1 && rank  <= 2)//ノーマル
		{
			sb.Append("_N");
		}
		else if (rank == 3)//レア
		{
			sb.Append("_R");   
		}
		else if (rank == 4)//レアプラス
		{
			sb.Append("_RPlus");
		}
		else if (rank >= 5)//スーパーレア
		{
			sb.Append("_SR");
		}
		else
		{
			sb.Replace(sb.ToString(), string.Empty);
		}

		return sb.ToString();
	}

    public static void ChangeUnitSoulIcon(UISprite iconSprite, DRDataPlayerUnitBase unitData)
    {
        iconSprite.spriteName = GetUnitSoulIconName(unitData.Rank);
    }

	public static void ChangeTreasureChestIcon(UISprite iconSprite, DRDataEquipment equipmentData)
	{
		iconSprite.spriteName = DRCommonUIUtility.GetTreasureChestIconName(equipmentData.Rarity);
	}

    /// <summary>
    /// Clamps the value from above to the cap for the given type. Values at or under the cap,
    /// including negatives, pass through unchanged, and a type missing from the switch returns the
    /// input as is. For example, Ticket with 1200 returns 999, and Ticket with 500 returns 500.
    /// </summary>
    public static int CheckValueCountStop(CountStopCheckType type, int checkValue)
    {
        int value = checkValue;

        switch (type)
        {
            case CountStopCheckType.Gold:
                {
                    value = checkValue <= CountStopGoldValue ? checkValue : CountStopGoldValue;  
                    break;
                }
            case CountStopCheckType.MagicStone:
                {
                    value = checkValue <= CountStopMagicStoneValue ? checkValue : CountStopMagicStoneValue;  
                    break;
                }
            case CountStopCheckType.FragmentSoul:
                {
                    value = checkValue <= CountStopFragmentSoulValue ? checkValue : CountStopFragmentSoulValue;  
                    break;
                }
            case CountStopCheckType.FriendPoint:
                {
                    value = checkValue <= CountStopFriendPointValue ? checkValue : CountStopFriendPointValue;  
                    break;
                }
            case CountStopCheckType.SpecialPoint:
                {
                    value = checkValue <= CountStopSpecialPointValue ? checkValue : CountStopSpecialPointValue;  
                    break;
                }
            case CountStopCheckType.Ticket:
                {
                    value = checkValue <= CountStopTicketValue ? checkValue : CountStopTicketValue;  
                    break;
                }
            case CountStopCheckType.FragmentSoul_Long:
                {
                    value = checkValue <= CountStopFragmentSoulLongValue ? checkValue : CountStopFragmentSoulLongValue;  
                    break;
                }
            case CountStopCheckType.Ring:
                {
                    value = checkValue <= CountStopRingValue ? checkValue : CountStopRingValue;  
                    break;
                }
            case CountStopCheckType.Ring_Long:
                {
                    value = checkValue <= CountStopRingLongValue ? checkValue : CountStopRingLongValue;  
                    break;
                }
            case CountStopCheckType.MagicCoin:
                {
                    value = checkValue <= CountStopMagicCoinValue ? checkValue : CountStopMagicCoinValue;  
                    break;
                }
            case CountStopCheckType.MagicCoin_Short:
                {
                    value = checkValue <= CountStopMagicCoinShortValue ? checkValue : CountStopMagicCoinShortValue;  
                    break;
                }
        }

        return value;
    }

    /// <summary>
    /// Uses strict greater-than, so a value equal to the cap is not over. Ticket with 999 gives
    /// false and 1000 gives true. A type missing from the switch gives false.
    /// </summary>
    public static bool CheckOverValueCountStop(CountStopCheckType type, int checkValue)
    {
        bool overFlag = false;

        switch (type)
        {
            case CountStopCheckType.Gold:
                {
                    overFlag = (checkValue > CountStopGoldValue);
                    break;
                }
            case CountStopCheckType.MagicStone:
                {
                    overFlag = (checkValue > CountStopMagicStoneValue);
                    break;
                }
            case CountStopCheckType.FragmentSoul:
                {
                    overFlag = (checkValue > CountStopFragmentSoulValue);
                    break;
                }
            case CountStopCheckType.FriendPoint:
                {
                    overFlag = (checkValue > CountStopFriendPointValue);
                    break;
                }
            case CountStopCheckType.SpecialPoint:
                {
                    overFlag = (checkValue > CountStopSpecialPointValue);
                    break;
                }
            case CountStopCheckType.Ticket:
                {
                    overFlag = (checkValue > CountStopTicketValue);
                    break;
                }
            case CountStopCheckType.FragmentSoul_Long:
                {
                    overFlag = (checkValue > CountStopFragmentSoulLongValue);
                    break;
                }
            case CountStopCheckType.Ring:
                {
                    overFlag = (checkValue > CountStopRingValue);
                    break;
                }
            case CountStopCheckType.Ring_Long:
                {
                    overFlag = (checkValue > CountStopRingLongValue);
                    break;
                }
            case CountStopCheckType.MagicCoin:
                {
                    overFlag = (checkValue > CountStopMagicCoinValue);
                    break;
                }
            case CountStopCheckType.MagicCoin_Short:
                {
                    overFlag = (checkValue > CountStopMagicCoinShortValue);
                    break;
                }
        }

        return overFlag;
    }

    public delegate void ChangeFriendQuestTerm();
    /// <summary>
    /// A static delegate field that stays null until someone assigns it. Any code may replace or
    /// add handlers, and the change affects every caller.
    /// </summary>
    public static ChangeFriendQuestTerm OnChangeFriendQuestTerm;

    /// <summary>
    /// Shows the badge if any of three conditions holds: the player has at least one friend and
    /// yells left to send, some friend is marked new, or outgoing friend requests are pending.
    /// Otherwise it hides the badge. Each call copies the friend values into a new list.
    /// </summary>
    public static void CheckDisplayableFriendBadgeIcon(GameObject badge)
    {
        var list = new List<DRDataFriend>(DRDataManager.Instance.UserManager.FriendDict.Values);

        var findData = list.Find(v => v.IsNew == true);

        if ((list.Count > 0 && GetRestYellSendNum() > 0) ||
            findData != null ||
            DRDataManager.Instance.UserManager.FriendRequestOutgoingList.Count > 0)
        {
            badge.SetActive(true);
        }
        else
        {
            badge.SetActive(false);
        }
    }

    /// <summary>
    /// A Damage skill reads as summon only when its action is summon and the summon image is not
    /// disabled. PushBack leaves the empty string. Every other type not listed, such as Unison,
    /// falls to the default "Special" text.
    /// </summary>
    public static string GetUnitActiveSkillTypeName(DRDataActiveSkillPlayer skillData)
    {
        string typeStr = string.Empty;

        switch (skillData.Type)
        {
            case EPlayerSkillType.Damage:
				var skilldata = skillData.Action as DRDataActiveSkillActionPlayerDamage;

				typeStr = (skilldata.IsSummon == true && skilldata.DisableSummonImage == false) ? Localization.Get("Skill_Type_Summon") : Localization.Get("Skill_Type_Damage");
                break;
            case EPlayerSkillType.Recover:
                typeStr = Localization.Get("Skill_Type_Recover");
                break;
            case EPlayerSkillType.Delay:
                typeStr = Localization.Get("Skill_Type_Delay");
                break;
            case EPlayerSkillType.PushBack:
                break;
            case EPlayerSkillType.Shield:
                typeStr = Localization.Get("Skill_Type_Shield");
                break;
            case EPlayerSkillType.ShotChange:
            case EPlayerSkillType.FlyingAttack:
                typeStr = Localization.Get("Skill_Type_ShotChange");
                break;
            case EPlayerSkillType.RecoverShotTime:
                typeStr = Localization.Get("Skill_Type_Special");
                break;
            case EPlayerSkillType.BreakSkillTime:
                typeStr = Localization.Get("Skill_Type_Special");
                break;
            case EPlayerSkillType.ChargeSkill:
                typeStr = Localization.Get("Skill_Type_Special");
                break;
            case EPlayerSkillType.ReinforceAttack:
                typeStr = Localization.Get("Skill_Type_Special");
                break;
            case EPlayerSkillType.ReducedDefenseHalf:
                typeStr = Localization.Get("Skill_Type_Special");
                break;
            case EPlayerSkillType.Steal:
                typeStr = Localization.Get("Skill_Type_Special");
                break;
            case EPlayerSkillType.Unbind:
                typeStr = Localization.Get("Skill_Type_Special");
                break;
            case EPlayerSkillType.BarrierBreak:
                typeStr = Localization.Get("Skill_Type_Special");
                break;
            case EPlayerSkillType.CancelIncreaseWaitTime:
                typeStr = Localization.Get("Skill_Type_Special");
                break;
            case EPlayerSkillType.CancelSlowPlayer:
                typeStr = Localization.Get("Skill_Type_Special");
                break;
            case EPlayerSkillType.CancelDecreaseShotChangeTime:
                typeStr = Localization.Get("Skill_Type_Special");
               break;
            case EPlayerSkillType.LeaderHelperExtraAction:
                typeStr = Localization.Get("Skill_Type_Special");
                break;
            case EPlayerSkillType.ElementCounterShield:
                typeStr = Localization.Get("Skill_Type_Special");
                break;
			case EPlayerSkillType.InstantDeath:
				typeStr = Localization.Get("Skill_Type_Special");
				break;
            case EPlayerSkillType.ShotConversion:
                typeStr = Localization.Get("Skill_Type_ShotConversion");
                break;
            default:
                typeStr = Localization.Get("Skill_Type_Special");
                break;
        }

        return typeStr;
    }


    /// <summary>
    /// Parallels the name lookup above, but the groupings differ. Unison shares the shot-change
    /// sprite here while its name falls to "Special", and PushBack gets sprite 04 although its name
    /// is empty. The summon check for Damage is the same.
    /// </summary>
    public static string GetUnitActiveSkillTypeSpriteName(DRDataActiveSkillPlayer skillData)
    {
        string typeStr = string.Empty;

        switch (skillData.Type)
        {
            case EPlayerSkillType.Damage:
				var skilldata = skillData.Action as DRDataActiveSkillActionPlayerDamage;
				typeStr = (skilldata.IsSummon == true && skilldata.DisableSummonImage == false) ? "Card_IndexTxt_SkillType06" : "Card_IndexTxt_SkillType01";
                break;
            case EPlayerSkillType.Recover:
                typeStr = "Card_IndexTxt_SkillType03";
                break;
            case EPlayerSkillType.Delay:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.PushBack:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.Shield:
                typeStr = "Card_IndexTxt_SkillType02";
                break;
            case EPlayerSkillType.ShotChange:
            case EPlayerSkillType.FlyingAttack:
            case EPlayerSkillType.Unison:
                typeStr = "Card_IndexTxt_SkillType05";
                break;
            case EPlayerSkillType.RecoverShotTime:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.BreakSkillTime:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.ChargeSkill:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.ReinforceAttack:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.ReducedDefenseHalf:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.Steal:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.Unbind:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.BarrierBreak:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.CancelIncreaseWaitTime:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.CancelSlowPlayer:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.CancelDecreaseShotChangeTime:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.LeaderHelperExtraAction:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
            case EPlayerSkillType.ElementCounterShield:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
			case EPlayerSkillType.InstantDeath:
				typeStr = "Card_IndexTxt_SkillType04";
				break;
            default:
                typeStr = "Card_IndexTxt_SkillType04";
                break;
        }

        return typeStr;
    }

	/// <summary>
	/// Returns -1 for a null unit. It also returns -1 when the formation list select type is
	/// Posession or QuestHelperUnit and the sort is by UnitCost, so no cost value is produced in
	/// those two lists. In every other case the value comes from DRSortUtility.GetSortByUnitData.
	/// </summary>
	public static int GetSubDataValue(DRDataPlayerUnitInstance playerUnitData, DRSortUtility.SortTypeID sortType)
    {
        int subData = -1;

		if (playerUnitData == null)
		{
			return subData;
		}

		if (!(DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.Posession ||
			DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.QuestHelperUnit) || 
			sortType != DRSortUtility.SortTypeID.UnitCost)
		{
			subData = DRSortUtility.GetSortByUnitData(sortType, playerUnitData);
		}

        return subData;
    }

	/// <summary>
	/// Unlike the instance overload, this one does no null or list-type check; it always delegates
	/// to GetSortByUnitData. The equipment version below does the same with GetSortByEquipmentData.
	/// </summary>
	public static int GetSubDataValue(DRDataPlayerUnitBase playerUnitData, DRSortUtility.SortTypeID sortType)
	{
		int subData = -1;

		subData = DRSortUtility.GetSortByUnitData(sortType, playerUnitData);

		return subData;
	}

	public static int GetEquipmentDataValue(DRDataUserEquipment equipmentData, DRSortUtility.SortTypeID sortType)
	{
		int subData = -1;

		subData = DRSortUtility.GetSortByEquipmentData(sortType, equipmentData);

		return subData;
	}

    /// <summary>
    /// Replays the tween with its current from and to values. Only the delay, the receiver and the
    /// finish callback change.
    /// </summary>
    public static void PlayTweenPosition(TweenPosition tweenPosition, float delay, GameObject eventReceiver, string callWhenFinished)
    {
        PlayTweenPosition(tweenPosition, delay, tweenPosition.from, tweenPosition.to, eventReceiver, callWhenFinished);
    }
        
    /// <summary>
    /// Writes every setting, rewinds with ResetToBeginning and then plays forward. Without the
    /// reset, a tween that has already finished would not run again from its start. The scale and
    /// alpha helpers below follow the same order.
    /// </summary>
    public static void PlayTweenPosition(TweenPosition tweenPosition, float delay, Vector3 from, Vector3 to, GameObject eventReceiver, string callWhenFinished)
    {
        tweenPosition.delay = delay;
        tweenPosition.from = from;
        tweenPosition.to = to;
        tweenPosition.eventReceiver = eventReceiver;
        tweenPosition.callWhenFinished = callWhenFinished;
        tweenPosition.ResetToBeginning();
        tweenPosition.Play(true);
    }

    public static void PlayTweenScale(TweenScale tweenScale, Vector3 from, Vector3 to, GameObject eventReceiver, string callWhenFinished)
    {
        tweenScale.from = from;
        tweenScale.to = to;
        tweenScale.eventReceiver = eventReceiver;
        tweenScale.callWhenFinished = callWhenFinished;
        tweenScale.ResetToBeginning();
        tweenScale.Play(true);
    }
        
    /// <summary>
    /// Plays with zero delay. Otherwise it is the same as the delayed overload.
    /// </summary>
    public static void PlayTweenAlpha(TweenAlpha tweenAlpha, float from, float to, GameObject eventReceiver, string callWhenFinished)
    {
        PlayTweenAlpha(tweenAlpha, 0, from, to, eventReceiver, callWhenFinished);
    }
        
    public static void PlayTweenAlpha(TweenAlpha tweenAlpha, float delay, float from, float to, GameObject eventReceiver, string callWhenFinished)
    {
        tweenAlpha.delay = delay;
        tweenAlpha.from = from;
        tweenAlpha.to = to;
        tweenAlpha.eventReceiver = eventReceiver;
        tweenAlpha.callWhenFinished = callWhenFinished;
        tweenAlpha.ResetToBeginning();
        tweenAlpha.Play(true);
    }

    public static bool GameCommandExecuted(string commandName)
    {
        return GameCommandExecuted(commandName, null);
    }

	/// <summary>
	/// Returns true only for the command names it knows; unknown names do nothing and return false.
	/// When settings is given, the popup is closed first. The one-argument overload passes null, so
	/// no popup is closed.
	/// </summary>
	public static bool GameCommandExecuted(string commandName, DRCommonPopUpUIBase.Settings settings)
	{
		bool executeFlag = false;

		switch (commandName)
		{
		case "GoToSpecialQuestGroupScene":
			{
				if (settings != null)
				{
					DRPopUpUtility.Close(settings);
				}

				if (!ChangeSceneWithUnitOverCheck("SpecialQuestGroupScene") &&
					!ChangeSceneWithEquipmentOverCheck("SpecialQuestGroupScene"))
				{
					ChangeScene("SpecialQuestGroupScene");
				}

				executeFlag = true;
			}
			break;
		case "GoToGachaScene":
			{
				if (settings != null)
				{
					DRPopUpUtility.Close(settings);
				}

				// The gacha index is written before the capacity checks, so it is already set
				// whether the player reaches GachaTopScene directly or after an overflow scene.
				// The plain and Rare commands both select index 1, Friend selects 0 and Ticket
				// selects 3.
				DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = 1;
				DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;

				if (!ChangeSceneWithUnitOverCheck("GachaTopScene") &&
					!ChangeSceneWithEquipmentOverCheck("GachaTopScene"))
				{
					ChangeScene("GachaTopScene");
				}

				executeFlag = true;
			}
			break;
		case "GoToGachaScene_Friend":
			{
				if (settings != null)
				{
					DRPopUpUtility.Close(settings);
				}

				DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = 0;
				DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;

				if (!ChangeSceneWithUnitOverCheck("GachaTopScene") &&
					!ChangeSceneWithEquipmentOverCheck("GachaTopScene"))
				{
					ChangeScene("GachaTopScene");
				}

				executeFlag = true;
			}
			break;
		case "GoToGachaScene_Rare":
			{
				if (settings != null)
				{
					DRPopUpUtility.Close(settings);
				}

				DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = 1;
				DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;

				if (!ChangeSceneWithUnitOverCheck("GachaTopScene") &&
					!ChangeSceneWithEquipmentOverCheck("GachaTopScene"))
				{
					ChangeScene("GachaTopScene");
				}

				executeFlag = true;
			}
			break;
		case "GoToGachaScene_Ticket":
			{
				if (settings != null)
				{
					DRPopUpUtility.Close(settings);
				}

				DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = 3;
				DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;

				if (!ChangeSceneWithUnitOverCheck("GachaTopScene") &&
					!ChangeSceneWithEquipmentOverCheck("GachaTopScene"))
				{
					ChangeScene("GachaTopScene");
				}

				executeFlag = true;
			}
			break;
        // The privilege and SNS commands change scene without the unit or equipment capacity
        // checks that the quest and gacha commands make.
        case "GoToPrivilegeScene":
            {
                if (settings != null)
                {
                    DRPopUpUtility.Close(settings);
                }

                ChangeScene("UserInvitationScene");

                executeFlag = true;
            }
            break;
        case "GoToSNSLinkageScene":
            {
                if (settings != null)
                {
                    DRPopUpUtility.Close(settings);
                }

                ChangeScene("SNSLinkageScene");

                executeFlag = true;
            }
            break;
		}

		return executeFlag;
	}
        
    /// <summary>
    /// Copies the current screen contents into an RGB24 texture without mipmaps and encodes it as
    /// PNG. It writes the file to Application.persistentDataPath as fileName plus ".png",
    /// overwriting any existing file, and returns that full path. ReadPixels reads whatever the
    /// active render target holds at the moment of the call.
    /// </summary>
    public static string SaveScreenshotToSDCard(string fileName)
    {
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        texture.Apply();

        byte[] bytes = texture.EncodeToPNG();

        // The texture is only needed for encoding, so it is destroyed as soon as the PNG bytes
        // exist.
        UnityEngine.Object.Destroy(texture);

        string path = Path.Combine(Application.persistentDataPath, fileName + ".png");
        File.WriteAllBytes(path, bytes);
        
        return path;
    }

    /// <summary>
    /// Most reward kinds show their name followed by the amount through the localized multiplier
    /// format. Item rewards go to GetRewardItemName, and a reward type outside the switch returns
    /// an empty string.
    /// </summary>
    public static string GetRewardDataName(DRReward rewardData)
    {
        string name = string.Empty;
        
        switch (rewardData.Type)
        {
            case ERewardType.Unit:
                {
					var data = rewardData as DRRewardUnit;

					name = data.Name + string.Format(Localization.Get("Common_Multiplier_Value"), data.Amount.ToString());
                    break;
                }
            case ERewardType.Ticket:
                {
					var data = rewardData as DRRewardTicket;

					name = data.Name + string.Format(Localization.Get("Common_Multiplier_Value"), data.Amount.ToString());
                    break;
                }
            case ERewardType.Item:
                {
					var data = rewardData as DRRewardItem;

                    name = GetRewardItemName(data);
                    break;
                }
			case ERewardType.Equipment:
				{
					var data = rewardData as DRRewardEquipment;
					
					name = data.Name + string.Format(Localization.Get("Common_Multiplier_Value"), data.Amount.ToString());

					break;
				}
			case ERewardType.BattleItem:
				{
					var data = rewardData as DRRewardBattleItem;

					name = data.Name + string.Format(Localization.Get("Common_Multiplier_Value"), data.Amount.ToString());

					break;
				}
			case ERewardType.BattleItemRecipe:
				{
					var data = rewardData as DRRewardBattleItemRecipe;

					name = data.Name + string.Format(Localization.Get("Common_Multiplier_Value"), data.Amount.ToString());

					break;
				}
			case ERewardType.BattleItemMaterial:
				{
					var data = rewardData as DRRewardBattleItemMaterial;

					name = data.Name + string.Format(Localization.Get("Common_Multiplier_Value"), data.Amount.ToString());

					break;
				}

		}

        return name;
    }

    /// <summary>
    /// Friend points and gold use their own amount-only templates without the item name. Every
    /// other item type gets its name plus the multiplier text.
    /// </summary>
    public static string GetRewardItemName(DRRewardItem rewardItemData)
    {
        string name = string.Empty;

        switch (rewardItemData.Item.Type)
        {
            case EItemType.FriendPoint:
                var friendPointName = string.Format(Localization.Get("Common_Reward_FriendPoint_Value"), rewardItemData.Amount.ToString());
			    name = friendPointName;

                break;
            case EItemType.Gold:
                var goldName = string.Format(Localization.Get("Common_Reward_Gold_Value"), rewardItemData.Amount.ToString());
			    name = goldName;

                break;

            default:
                name = rewardItemData.Name + string.Format(Localization.Get("Common_Multiplier_Value"), rewardItemData.Amount.ToString());
                break;
        }

        return name;
    }

    /// <summary>
    /// Units take their rank through the UnitRarity prefix and equipment its rarity through the
    /// EquipRarity prefix. Tickets, items and all battle item kinds use a fixed rank 3, which gives
    /// "Cmn_Icon_EquipRarity_R". Unlisted reward types return an empty string.
    /// </summary>
    public static string GetRewardItemRaritySpriteName(DRReward rewardData)
    {
        string spriteName = string.Empty;

        switch (rewardData.Type)
        {
            case ERewardType.Unit:
                {
					var data = rewardData as DRRewardUnit;

                    spriteName = DRCommonUIUtility.GetUnitSoulIconName(data.Unit.Rank);

                    break;
                }
            case ERewardType.Ticket:
                {
                    spriteName = DRCommonUIUtility.GetTreasureChestIconName(3);

                    break;
                }
            case ERewardType.Item:
                {
                    spriteName = DRCommonUIUtility.GetTreasureChestIconName(3);

                    break;
                }
			case ERewardType.Equipment:
				{
					var data = rewardData as DRRewardEquipment;

                    spriteName = DRCommonUIUtility.GetTreasureChestIconName(data.Equipment.Rarity);

                    break;
                }
            case ERewardType.BattleItem:
			case ERewardType.BattleItemMaterial:
			case ERewardType.BattleItemRecipe:
            {
                    spriteName = DRCommonUIUtility.GetTreasureChestIconName(3);

                    break;
                }
        }

        return spriteName;
    }

    /// <summary>
    /// Unlike the other element helpers, any unknown element here takes the same None sprite as
    /// EElement.None. The completed flag switches to the "_Get" variant.
    /// </summary>
    public static string GetTreasureSpriteName(EElement element, bool completed)
    {
        string spriteName = string.Empty;
        switch(element)
        {
            case EElement.Fire:
                spriteName = completed ? "Quest_Icon_Treasure_Fire_Get" : "Quest_Icon_Treasure_Fire";
                break;
            case EElement.Water:
                spriteName = completed ? "Quest_Icon_Treasure_Water_Get" : "Quest_Icon_Treasure_Water";
                break;
            case EElement.Wood:
                spriteName = completed ? "Quest_Icon_Treasure_Leaf_Get" : "Quest_Icon_Treasure_Leaf";
                break;
            case EElement.Light:
                spriteName = completed ? "Quest_Icon_Treasure_Light_Get" : "Quest_Icon_Treasure_Light";
                break;
            case EElement.Dark:
                spriteName = completed ? "Quest_Icon_Treasure_Dark_Get" : "Quest_Icon_Treasure_Dark";
                break;
            case EElement.None:
            default:
                spriteName = completed ? "Quest_Icon_Treasure_None_Get" : "Quest_Icon_Treasure_None";
                break;
        }

        return spriteName;
    }
    
    /// <summary>
    /// True for the nine combat classes only. Every sacrifice class returns false.
    /// </summary>
    public static bool CheckUsableUnitClass(EClass unitClass)
    {
        bool result = false;

        if( unitClass == EClass.Knight ||
            unitClass == EClass.Wizard ||
            unitClass == EClass.Beast ||
            unitClass == EClass.Golem ||
            unitClass == EClass.Ninja ||
            unitClass == EClass.Samurai ||
            unitClass == EClass.Dragon ||
            unitClass == EClass.Angel ||
            unitClass == EClass.Demon
            )
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Uses strict greater-than after adding the incoming units. With 98 owned and a max of 100,
    /// gaining 2 is allowed and gaining 3 is over. ChangeSceneWithUnitOverCheck, by contrast,
    /// already treats exactly the max as full.
    /// </summary>
    public static bool CheckGetUnitNumOver(int getUnitNum)
    {
        int countAfterGet = getUnitNum + DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count;

        return countAfterGet > DRDataManager.Instance.UnitManager.UnitCountMyMax;
    }

	/// <summary>
	/// Adds the incoming count to GetEquipedUnitCount(EEquipmentState.OFF) and compares it with the
	/// cap. When EquipmentCountMyMax is null this returns false, unlike
	/// ChangeSceneWithEquipmentOverCheck, which treats a null cap as full.
	/// </summary>
	public static bool CheckGetEquipmentNumOver(int getEquipmentNum)
	{
		int countAfterGet = getEquipmentNum + DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(EEquipmentState.OFF);
		int? equipmentMax = DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax;
		return equipmentMax != null && countAfterGet > equipmentMax.Value;
	}

    /// <summary>
    /// Dragging is disabled when the item count is at or below the limit. For example, 5 items with
    /// a limit of 5 disables it and 6 items enables it.
    /// </summary>
    public static void CheckDragIfFit(int itemNum, int fitLimitNum, UIScrollView scrollView)
    {
        scrollView.disableDragIfFits = itemNum <= fitLimitNum ? true : false;
    }

    /// <summary>
    /// When colour is used, values above the border turn blue and values below it turn red; equal
    /// values keep defaultColor. isBrightColor picks the deeper or lighter shade.
    /// isIgnoreOutlineCheck removes the outline, and otherwise a dark outline is applied.
    /// </summary>
    public static void SettingCorrectionParameters(UILabel parameterValueLabel, int parameterValue, int borderValue, Color defaultColor, bool isSigned, bool isUseColor, bool isBrightColor, bool isIgnoreOutlineCheck)
    {
        Color textColor = defaultColor;
        string signedMark = string.Empty;

        if (isUseColor == true)
        {
            if (parameterValue > borderValue)
            {                    
                textColor = isBrightColor == true ? new Color(0.0f, 0.42352942f, 1.0f, 1.0f) : new Color(0.0f, 0.91764706f, 1.0f, 1.0f);
            }
            else if (parameterValue < borderValue)
            {
                textColor = isBrightColor == true ? new Color(1.0f, 0.12941177f, 0.12941177f, 1.0f) : new Color(1.0f, 0.25490198f, 0.25490198f, 1.0f);
            }
        }

		if (isIgnoreOutlineCheck == true)
		{
			parameterValueLabel.effectStyle = UILabel.Effect.None;
			parameterValueLabel.effectColor = new Color(1.0f ,1.0f ,1.0f ,1.0f);
		}
		else
		{
	        parameterValueLabel.effectStyle = UILabel.Effect.Outline;
	        parameterValueLabel.effectColor = new Color(0.11764706f, 0.05882353f, 0.011764706f, 1.0f);
		}

        parameterValueLabel.color = textColor;
        // The signed format puts "+" on positives, "-" on negatives and plain "0" on zero. For
        // example, 5 gives "+5", -3 gives "-3" and 0 gives "0".
        parameterValueLabel.text = isSigned == true ? signedMark + parameterValue.ToString("+#;-#;#0") : parameterValue.ToString();
    }

    /// <summary>
    /// Spawns rarityNum copies from the pool named poolName and lines them up along x at multiples
    /// of iconWidth. For example, 3 icons with width 20 sit at x 0, 20 and 40. A count of zero or
    /// less returns an empty list, and nothing here returns the spawned icons to the pool.
    /// </summary>
    public static List<GameObject> CreateRarityIcon(int rarityNum, string poolName, GameObject iconObject, float iconWidth)
    {
        List<GameObject> iconList = new List<GameObject>();

        SpawnPool pool = PoolManager.Pools[poolName];
        Transform iconTransform;
        for (int i = 0; i < rarityNum; i++)
        {
            iconTransform = pool.Spawn(iconObject.transform);
            iconTransform.localPosition = new Vector3(i * iconWidth, 0f, 0f);
            iconList.Add(iconTransform.gameObject);
        }

        return iconList;
    }

    /// <summary>
    /// Pairs a message function name with the trigger that fires it; SettingButtonMessageData
    /// builds one in a single call.
    /// </summary>
    public class IconButtonData
    {
        public string FunctionName = string.Empty;
        public UIButtonMessage.Trigger ButtonTrigger;
            
    }

    public static IconButtonData SettingButtonMessageData(string functionName, UIButtonMessage.Trigger trigger)
    {
        return new IconButtonData()
        {
            FunctionName = functionName,
            ButtonTrigger = trigger
        };
    }

    /// <summary>
    /// Returns a percentage between the minimum setting and 100, truncated to two decimal places.
    /// The same-skill base rate, minus each material's base correction, is floored at zero. Added
    /// to it are the summed material up rates, scaled by base rarity, by the skill level
    /// coefficient and by the product of the material multipliers. An active skill-level
    /// composition event then adds its bonus.
    /// </summary>
    public static float CalculateSkillLevelUpProbability(DRDataPlayerUnitInstance baseUnit, List<DRDataPlayerUnitInstance> materialUnitList, int checkSkillLevel)
    {
        // Parameter rates are fractions, so they are multiplied by 100 to work in percent. A rate
        // of 0.1 becomes a base of 10.
        float baseRatio = 100 * DRDataManager.Instance.ParameterManager.UnitParameters.SameActiveSkillCompositionUpRate;
        float minimumPercentage = 100f * DRDataManager.Instance.ParameterManager.CombineParameters.SkillUpProbabilityMin;
        float subValue = baseRatio, upRate = 0f, mulRate = 1f;

        // A material that shares the base unit's skill group, or has the very same skill ID, is
        // skipped and changes none of the three accumulators.
        for (int i = 0; i < materialUnitList.Count; i++)
        {
            // スキル強化判定回数は、同一スキルで強化適用範囲であれば1回、あとはスキル数分
            if (baseUnit.ActiveSkill != null && 
                baseUnit.ActiveSkill.UnitSkillGroupID != null && materialUnitList[i].ActiveSkill != null &&  
                materialUnitList[i].ActiveSkill.UnitSkillGroupID != null && 
                baseUnit.ActiveSkill.UnitSkillGroupID.Value == materialUnitList[i].ActiveSkill.UnitSkillGroupID.Value)
            {
                continue;
            }

            // 素材所持スキル数分、同じことをやる
            if (materialUnitList [i].ActiveSkill != null && baseUnit.ActiveSkill != null && baseUnit.ActiveSkill.ID == materialUnitList[i].ActiveSkill.ID)
            {
                continue;
            }

            // Each counted material lowers the base part, adds to the up rate and multiplies the
            // multiplier. For example, with a base of 10, one material with a sub correction of
            // 0.02, an up rate of 0.05 and a multiplier of 1.2 leaves subValue 8, upRate 5 and
            // mulRate 1.2.
            subValue -= 100f * materialUnitList[i].PlayerUnitBase.SkillCompositionSubCorrectionToBase;
            upRate += 100f * materialUnitList[i].PlayerUnitBase.SkillCompositionUpRate;
            mulRate *= materialUnitList [i].PlayerUnitBase.SkillCompositionMulCorrectionToAdd;
        }

        // The coefficient stays 1 when the table has no entry for the level and no usable fallback
        // key.
        float skillLevelCoefficient = 1;

        // スキルレベル検索
        if (DRDataManager.Instance.ParameterManager.UnitParameters.CompositionUnitSkillLevelCoefficient.ContainsKey(checkSkillLevel))
        {
            skillLevelCoefficient = DRDataManager.Instance.ParameterManager.UnitParameters.CompositionUnitSkillLevelCoefficient[checkSkillLevel];
        }
        else
        {
            // レベルが足りてなかったら最大レベルの値を引っ張る
            List<int> keys = new List<int>(DRDataManager.Instance.ParameterManager.UnitParameters.CompositionUnitSkillLevelCoefficient.Keys);
            // The fallback takes the last key in the dictionary's enumeration order, or 0 for an
            // empty table. If 0 is not itself a key, the coefficient stays 1.
            int backLevel = keys.Count > 0 ? keys[keys.Count - 1] : 0;

            if (DRDataManager.Instance.ParameterManager.UnitParameters.CompositionUnitSkillLevelCoefficient.ContainsKey(backLevel))
            {
                skillLevelCoefficient = DRDataManager.Instance.ParameterManager.UnitParameters.CompositionUnitSkillLevelCoefficient[backLevel];
            }
        }

        // The base part can be pushed below zero by many materials, so it is floored at zero
        // before anything is added.
        if (subValue < 0)
        {
            subValue = 0;
        }

        // Continuing the example with a base rarity rate of 1.5 and a coefficient of 1: 8 + 5 ×
        // 1.5 × 1 × 1.2 = 17.
        float result = subValue + (upRate * baseUnit.PlayerUnitBase.CompositionRarityRate * skillLevelCoefficient * mulRate);

        // 進化・合成イベント開催中なら適用する
        var eventData = DRDataManager.Instance.MiscManager.ActiveCompositionEvent;

        // Only SkillLevel or All events count. A null multiplier adds nothing, and a multiplier of
        // 0.1 adds 10 points.
        if (eventData != null)
        {
			if (eventData.EventType == ECompositionEventType.SkillLevel ||
				eventData.EventType == ECompositionEventType.All)
			{
				result += eventData.SkillUpSuccessMultiplier != null ? 100f * eventData.SkillUpSuccessMultiplier.Value : 0;
			}
        }

        // The minimum is applied after the event bonus and before truncation, so a rounded result
        // never falls below it by more than the truncated digits.
        if (result < minimumPercentage)
        {
            result = minimumPercentage;
        }

        float roundNumber = Mathf.Pow(10f, 2);

        // Truncates toward zero at two decimals using decimal arithmetic. For example, 17.4789
        // becomes 17.47 and -3.456 becomes -3.45.
        result = result > 0 ? (float)(Math.Floor((decimal)(result * roundNumber)) / (decimal)roundNumber) : (float)(Math.Ceiling((decimal)(result * roundNumber)) / (decimal)roundNumber); 

        // The cap at 100 comes last, so neither the event bonus nor the minimum setting can push
        // the result past it.
        if (result >= 100f)
        {
            result = 100f;
        }

        return result;
    }

    /// <summary>
    /// Pads each number to three digits, so 45 and 120 give "045/120". Numbers of four or more
    /// digits print in full.
    /// </summary>
    public static string GetTotalCostAndMaxCostString(int totalCost, int maxCost)
    {
        var sb = new StringBuilder();

        sb.Append(totalCost.ToString("D3"));
        sb.Append("/");
        sb.Append(maxCost.ToString("D3"));
        return sb.ToString();
    }

    /// <summary>
    /// Counts present box entries whose reward is an item of type Yell; rewards of any other kind
    /// are skipped. The present box values are copied into a new list on each call.
    /// </summary>
    public static int GetNowPresentBoxInYellNum()
    {
        var presentBoxList = new List<DRDataPresent>(DRDataManager.Instance.EconomyManager.PresentBox.Values);

        int yellCount = 0;

        DRRewardItem rewardData = null;
        for (int i = 0; i < presentBoxList.Count; i++)
        {
            if (presentBoxList[i].Reward.Type != ERewardType.Item)
            {
                continue;
            }

            rewardData = presentBoxList[i].Reward as DRRewardItem;

            if (rewardData.Item.Type != EItemType.Yell)
            {
                continue;
            }

            yellCount++;
        }

        return yellCount;
    }

    /// <summary>
    /// Remaining yells are the base maximum plus extra grants, minus the IDs already sent to. For
    /// example, 5 + 2 - 3 leaves 4.
    /// </summary>
    public static int GetRestYellSendNum()
    {
        var player = DRDataManager.Instance.UserManager.Player;
        return player.MaxYellTransmissionNumber + player.AddYellTransmissionNumber - DRDataUserManager.YellTransmittedUserIDs.Length;
    }

    public static void SwitchTextureColor(UITexture texture, bool isGray)
    {
        texture.color = isGray == true ? Color.gray : Color.white;
    }

    /// <summary>
    /// GetComponentsInChildren returns trans itself too, so the root's layer is set twice. Inactive
    /// children are skipped by that call's default and keep their old layer.
    /// </summary>
    public static void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);

        Transform[] childList = trans.GetComponentsInChildren<Transform>();
        for (int i = 0; i < childList.Length; i++)
        {
            childList[i].gameObject.layer = LayerMask.NameToLayer(layerName);
        }
    }

    /// <summary>
    /// Holds the settings of the most recently created review prompt, so the click handler can
    /// close that popup by reference.
    /// </summary>
    private static DRCommonPopUpMessageBox.Settings ReviewInductionPopUpSetting;

    /// <summary>
    /// Does nothing when the configured version string is empty. Otherwise it builds a two-button
    /// Yes/No popup, maps the back key to No, and registers it through DRPopUpUtility.Add.
    /// </summary>
    public static void CreateReviewInductionPopUp(string title, string message)
    {
        if (string.IsNullOrEmpty(SysGame.Config.VERSION) == true)
        {
            return;
        }

        ReviewInductionPopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        ReviewInductionPopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        ReviewInductionPopUpSetting.Title = title;
        ReviewInductionPopUpSetting.Message = message;
        ReviewInductionPopUpSetting.MessageSize = 22f;
        ReviewInductionPopUpSetting.Button1Text = Localization.Get("Common_Yes");
        ReviewInductionPopUpSetting.Button2Text = Localization.Get("Common_No");
        ReviewInductionPopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
        ReviewInductionPopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
        ReviewInductionPopUpSetting.OnClickDelegate = OnClickReviewInductionPopUpButton;

        DRPopUpUtility.Add(ReviewInductionPopUpSetting);
    }

    /// <summary>
    /// Both buttons end up closing the stored popup. Yes goes through OnSuccessReviewCommunication,
    /// and No or the back key closes it directly.
    /// </summary>
    static void OnClickReviewInductionPopUpButton(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
        {
            OnSuccessReviewCommunication();
        }
        else
        {
            DRPopUpUtility.Close(ReviewInductionPopUpSetting);
        }
    }

    private static void OnSuccessReviewCommunication()
    {
        DRPopUpUtility.Close(ReviewInductionPopUpSetting);
    }

    /// <summary>
    /// Shows only the largest unit: days if there is at least one, otherwise hours, otherwise
    /// minutes. Minutes are floored at 1, so 30 seconds left shows as one minute. A zero or
    /// negative span also reaches the minutes branch and shows 1.
    /// </summary>
    public static string GetRemainingDateTimeString(TimeSpan timeSpan,
        string daysLocalizeKey, string hoursLocalizeKey, string minutesLocalizekey)
    {
        string remainingTimeString = string.Empty;

        if (timeSpan.Days > 0)
        {
            remainingTimeString = string.Format(Localization.Get(daysLocalizeKey), timeSpan.Days.ToString());
        }
        else if (timeSpan.Hours > 0)
        {
            remainingTimeString = string.Format(Localization.Get(hoursLocalizeKey), timeSpan.Hours.ToString());
        }
        else
        {
            var remainingMinutes = timeSpan.Minutes;

            if (remainingMinutes < 1)
            {
                remainingMinutes = 1;
            }

            remainingTimeString = string.Format(Localization.Get(minutesLocalizekey), remainingMinutes.ToString());
        }

        return remainingTimeString;
    }

    /// <summary>
    /// True once the target time is at or before now. A target exactly equal to now counts as
    /// reached.
    /// </summary>
    public static bool CheckLimitTime(System.DateTime nowTime, System.DateTime targetTime)
    {
        long remainingTicks = targetTime.Ticks - nowTime.Ticks;

        return remainingTicks <= 0;
    }

    /// <summary>
    /// Maps value to a fraction between from and to, clamped to 0 and 1, and works in either
    /// direction. With from 10 and to 20, a value of 15 gives 0.5. With from 20 and to 10, a value
    /// of 12 gives 1 - (12 - 10) / (20 - 10) = 0.8.
    /// </summary>
    public static double InverseLerp(double from, double to, double value)
    {
        if (from < to)
        {
            if (value < from)
                return 0.0d;

            if (value > to)
                return 1.0d;

            value -= from;
            value /= to - from;

            return value;
        }
        // Here from is not below to, so this branch is reached only when the two are equal. It
        // returns 0 before the reversed formula could divide by zero.
        if (from <= to)
        {
            return 0.0d;
        }

        if (value < to)
            return 1.0d;

        if (value > from)
            return 0.0d;

        return 1.0d - ((value - to) / (from - to));
    }

    /// <summary>
    /// Reaching the maximum wins and turns the label yellow. Otherwise, a value below the minimum
    /// or at zero and below turns it red, and everything else is white. For example, with min 1 and
    /// max 0, a value of 0 is yellow.
    /// </summary>
    public static void SwitchMinMaxLabelColor(UILabel label, int checkValue, int minValue, int maxValue)
    {
        var color = Color.white;

        if (checkValue >= maxValue)
        {
            color = Color.yellow;
        }
        else if (checkValue < minValue || checkValue <= 0)
        {
            color = Color.red;
        }

        label.color = color;
    }

    /// <summary>
    /// Returns without registering anything until the unit, misc and parameter managers all exist,
    /// because the registration below reads the misc and parameter managers. Only the Android
    /// registration is called.
    /// </summary>
    public static void RegisterLocalNotification()
    {
        if (DRDataManager.Instance.UnitManager == null ||
            DRDataManager.Instance.MiscManager == null ||
            DRDataManager.Instance.ParameterManager == null)
        {
            return; 
        }

        RegisterLocalNotificationForAndroid();
    }

    static void RegisterLocalNotificationForiOS()
    {
    }

    /// <summary>
    /// Returns immediately when the stamina push option has never been set. Otherwise the existing
    /// stamina notification is always cancelled before the player's choice is checked, so turning
    /// the option off or reaching full stamina leaves no old notification pending.
    /// </summary>
    static void RegisterLocalNotificationForAndroid()
    {
        //スタミナのローカルプッシュ通知登録をする
        if (!DRDataManager.Instance.MiscManager.PlayerOptionSettingDict.ContainsKey(
            EOptionSettingType.StaminaPushNotification))
        {
            return;
        }

        // Any stored option value other than zero counts as enabled.
        var checkEnablePush = !(DRDataManager.Instance.MiscManager.PlayerOptionSettingDict
            [EOptionSettingType.StaminaPushNotification].Value == 0) ? true : false;

        // Makes sure the notification ID key exists, creating it as an empty string.
        if (!DRPlayerPrefs.HasKey(AndroidNotificationSaveKey))
        {
            DRPlayerPrefs.SetString(AndroidNotificationSaveKey, string.Empty);
        }

        NotificationManager.Instance.CancelNotification(Localization.Get("Common_Fullbokko"));

        if (!checkEnablePush)
        {
            return;
        }

        if (DRSharedUIUtility.GetNowUserStamina() < DRDataManager.Instance.UserManager.Player.StaminaMax)
        {
            TimeSpan elapsedSeconds = DRServerTime.Time -
                DRDataManager.Instance.UserManager.Player.StaminaLastUpdate;

            //スタミナが回復する秒数の設定を取得
            var userParameter = DRDataManager.Instance.ParameterManager.UserParameters;

            // The seconds left until the next single recovery come first. For example, with a
            // 300-second recovery and 1000 seconds elapsed, 1000 % 300 = 100, so 200 seconds
            // remain. With 5 stamina missing, the fire time is 4 × 300 + 200 = 1400.
            int recoverSecond = userParameter.StaminaRecoverySecond -
                (int)(elapsedSeconds.TotalSeconds % userParameter.StaminaRecoverySecond);

            //現在のプレイヤーのスタミナの残りの値を計算
            int needStamina = DRDataManager.Instance.UserManager.Player.StaminaMax - DRSharedUIUtility.GetNowUserStamina();

            //最大スタミナ数まで回復する秒数を計算
            long fireTimeCount = ((needStamina - 1) * userParameter.StaminaRecoverySecond) + recoverSecond;

            // The notification is registered under the same localized title that the earlier
            // cancel uses, so the next call can replace it.
            NotificationManager.Instance.RegistNotification(
                Localization.Get("Common_Fullbokko"),
                Localization.Get("LocalNotification_StaminaRecovery"),
                string.Empty,
                string.Empty,
                fireTimeCount,
                "NotApply",
                string.Empty);
        }
    }

    /// <summary>
    /// SetActive is called only when the active state actually changes, for both the icon and the
    /// background. While limit-break is on, the icon height becomes overRank × intervalSize; for
    /// example, rank 3 with interval 10 gives 30.
    /// </summary>
    public static void LimitBreakIcon(UISprite icon, UISprite background, bool isLimitBreak, int overRank, int intervalSize)
    {
        //アクティブ状態が切り替わった時のみ処理
        if (icon.gameObject.activeSelf != isLimitBreak)
        {
            icon.gameObject.SetActive(isLimitBreak);

        }

        var addHeight = 0;

        //退魔士レベルを超えてた場合は枠をつける
        if (isLimitBreak)
        {
            addHeight = overRank * intervalSize;
            icon.height = addHeight;
        }

        if (background != null)
        {
            //アクティブ状態が切り替わった時のみ処理
            if (background.gameObject.activeSelf != isLimitBreak)
            {
                background.gameObject.SetActive(isLimitBreak);
            }

            // The background width is updated whenever a background is given, even when
            // limit-break is off. With overRank 3 and interval 10 it is 17 + 2 × 10 = 37.
            background.width = 17 + (overRank - 1) * intervalSize;
        }
    }

	/// <summary>
	/// True when the review version stored on the player equals the current config version string.
	/// </summary>
	public static bool IsAlreadyStoreReview()
	{
		return DRDataManager.Instance.UserManager.Player.ReviewVersion == SysGame.Config.VERSION;
	}

    /// <summary>
    /// Both store review helpers hand straight off to the EtceteraAndroid plugin calls.
    /// </summary>
    public static void OpenStoreReviewPage()
    {
		EtceteraAndroid.openReviewPageInPlayStore(false);
    }

	public static void OpenStoreReviewInductionPopUp(string title, string message)
	{
		EtceteraAndroid.askForReviewNow(title, message, false);
	}

    /// <summary>
    /// Returns before the tutorial is finished, leaving queued mission IDs in place for a later
    /// call. After that, each call takes one ID from the front of the queue and shows a popup for
    /// that mission.
    /// </summary>
    public static void CreateAchievementMissionPopUp(GameObject popUpObj, 
                                                     Transform targetTransform, 
											         DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate,
											         bool isResult = false)
    {
		if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			return;
		}

        long missionID = DRTemporaryGameData.Network.AchievedMissionIDs.Dequeue();
        DRDataMission mission = DRDataManager.Instance.EconomyManager.GetMission(missionID, true);

        GameObject popup = DRUtility.Instantiate(popUpObj, targetTransform);

        // The settings are finished and attached to the popup component before Initialize runs,
        // and Add registers them only after the popup is initialized.
        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        settings.Panel = popup.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new Vector2(0.0f, 5.0f);
        settings.OnCloseDelegate = closeDelegate;

        DRAchievementMissionPopUp popupBase = popup.GetComponent<DRAchievementMissionPopUp>();
        popupBase.Settings = settings;
        popupBase.Initialize(mission, isResult);

        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// Minutes come from TimeSpan.Minutes, so whole hours are dropped: a 1:02:05 record shows
    /// minutes "02". Minutes and seconds are padded to two digits.
    /// </summary>
    public static void ConvertTimeRecordToString(TimeSpan timeSpan, out string outMinute, out string outSeconds, out string outPart, int tickCnt = 4)
    {
        int recordMinute = timeSpan.Minutes;
        int recordSeconds = timeSpan.Seconds;
        long decimalTicks = DRUtility.Data.GetDecimalTicksFromClearTime(timeSpan.Ticks);

        outMinute = recordMinute.ToString("D2");
        outSeconds = recordSeconds.ToString("D2");
        // With tickCnt 4 the fractional part is four digits, such as "1234". Any other count keeps
        // only the first two, such as "12".
        outPart = tickCnt == 4 ? decimalTicks.ToString("D4") : decimalTicks.ToString("D4").Substring(0, 2);
    }

    /// <summary>
    /// A null span shows dash placeholders of matching length. A tickCnt of 0 leaves out the
    /// fraction, so 1:05.1234 gives "01:05" with 0 and "01:05:1234" with the default of 4.
    /// </summary>
    public static string GetConvertedRecordStr(TimeSpan? timeSpan, int tickCnt = 4)
    {
        string recordMinute = "- -";
        string recordSeconds = "- -";
        string recordPart = tickCnt == 4 ? "- - - -" : "- -";

        if (timeSpan != null)
        {
            ConvertTimeRecordToString(timeSpan.Value, out recordMinute, out recordSeconds, out recordPart, tickCnt);
        }

        if (tickCnt == 0)
        {
            return recordMinute + ":" + recordSeconds;
        }
        else
        {
            return recordMinute + ":" + recordSeconds + ":" + recordPart;
        }
    }

	/// <summary>
	/// Hides the given button, if there is one, and returns false for any input.
	/// </summary>
	public static bool SettingOrca(string hash, DRData.DRDataPlayer player, GameObject button)
	{
		bool orcaFlag = false;

		if (button != null)
		{
			button.SetActive(false);
		}

		return orcaFlag;
	}

    /// <summary>
    /// Each member selects one cap in the two count-stop methods. The explicit numbers fix each
    /// member's integer value.
    /// </summary>
    public enum CountStopCheckType
    {
        Gold = 0,
        MagicStone = 1,
        FragmentSoul = 2,
        FriendPoint = 3,
        SpecialPoint = 4,
        Ticket = 5,
        FragmentSoul_Long = 6,
        Ring = 7,
        Ring_Long = 8,
        MagicCoin = 9,
        MagicCoin_Short = 10,
    }

    public enum ListLimitType
    {
        UpperLimit = 0,
        LowerLimit = 1,
    }
}
