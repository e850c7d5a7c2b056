/*
 * Shows the unit chosen as evolution base in DRTemporaryGameData as an icon with level, HP,
 * attack, recovery and cost labels, on top of DRSelectableUnitIconBase.
 * InitializeEvolutionBaseUnit takes the unit, wires the icon's button messages and fills the
 * labels. Update hands every frame to base methods for press handling and tweens. A click plays a
 * sound and opens the unit detail scene for this unit.
 */
using UnityEngine;

public class DREvolutionBaseUnitDataWindow : DRSelectableUnitIconBase
{

    #region SettingClass

    [System.Serializable]
    public class SettingUnitData
    {
        public UILabel LevelLabel;

        public UILabel HpLabel;

        public UILabel AttackPowerLabel;

        public UILabel RecoveryLabel;

        public UILabel CostLabel;
    }

    #endregion

    public SettingUnitData UnitParameterData;

    #region MonoBehaviourMethod

    private void Update()
    {
        UnitButtonKeepPress("UnitSelectScene");
        this.UpdateUnitDataTween();
        this.UpdateUnitOptionDataTween();
    }

    #region ObserverMethod

    private void OnEnable()
    {
        OnEnableObject();

        // When the have-count label is in use, this window does not listen to the global level and
        // sub-data tween events; OnDisable checks the same flag so each subscription is undone.
        if (IsEnableHaveUnitCountLabel) { return; }

        DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
    }

    private void OnDisable()
    {
        OnDisableObject();

        if (IsEnableHaveUnitCountLabel) { return; }

        DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
    }

    #endregion

    #endregion

    public void InitializeEvolutionBaseUnit()
    {
        IsBaseUnit = false;

        PlayerUnitData = DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData;

        UnitData.UnitIconTexture.gameObject.SetActive(true);

        // Both lists are cleared before refilling, so repeated initialization does not pile up
        // entries.
        UnitIconButtonDataList.Clear();
        ButtonMessageList.Clear();

        ButtonMessageList.AddRange(UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>());

        SettingSkillLevelLabel();

        // Configures the press trigger with an empty method name and the click trigger with
        // OnUnitSelectButtonClick.
        SettingButtonMessage(string.Empty, UIButtonMessage.Trigger.OnPress);
        SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);

        SettingIconButton(UnitIconButtonDataList);

        SettingLimitBreakIcon(false);
        SettingOverMaxLevelIcon();

        base.SettingUnitAssetBundle(null);

        // Labels show the stored values through plain ToString, with no formatting.
        UnitParameterData.LevelLabel.text = PlayerUnitData.Level.ToString();

        UnitParameterData.HpLabel.text = PlayerUnitData.HP.ToString();
        UnitParameterData.AttackPowerLabel.text = PlayerUnitData.Attack.ToString();
        UnitParameterData.RecoveryLabel.text = PlayerUnitData.Recovery.ToString();
        UnitParameterData.CostLabel.text = PlayerUnitData.Cost.ToString();
    }

    #region ButtonFunctionMethod

    /// <summary>
    /// 進化用基本ユニット アイコンが押された時に呼ばれる
    /// </summary>
    public void OnUnitSelectButtonPress()
    {
        UnitSelectButtonPress();
    }

    /// <summary>
    /// 進化用基本ユニット アイコンがクリックされた時に呼ばれる
    /// </summary>
    public void OnUnitSelectButtonClick()
    {
        // 効果音
        SysGame.Sound.PlaySE("SE_Cmn_Button_Unit", null, 0.0f);

        // Passes the current scene name, this unit and false to ChangeUnitDetailScene before
        // handing the click to the base class.
        DRCommonUIUtility.ChangeUnitDetailScene(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, this.PlayerUnitData, false);

        UnitSelectButtonClick();
    }

    #endregion

    public DRData.DRDataPlayerUnitInstance GetUnitData()
    {
        return this.PlayerUnitData;
    }

}
