/*
 * Keeps a user data window's level and sub-data labels in step with global tweens. While enabled,
 * it subscribes the base label setters to the global tween-start events, and each frame it
 * advances the base unit data tween. The overrides only forward to the base class.
 */
using UnityEngine;

public class DRInviteUserData : DRUserDataWindowBase
{
    //========================================================================================================
    #region 変数

    #endregion
    //========================================================================================================

    //========================================================================================================
    #region 関数

    void Update()
    {
        this.UpdateUnitDataTween();
    }

    void OnEnable()
    {
        // Subscribing here and removing the same handlers in OnDisable keeps a disabled window
        // from receiving events and stops re-enabling from adding duplicate handlers.
        DRGlobalCalculateManager.OnUnitLevelTweenStart += this.SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart += this.SettingSubDataLabel;
    }

    void OnDisable()
    {
        DRGlobalCalculateManager.OnUnitLevelTweenStart -= this.SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart -= this.SettingSubDataLabel;
    }

    /// <summary>
    /// レベル設定
    /// </summary>
    protected override void SettingLevelLabel()
    {
        base.SettingLevelLabel();
    }

    /// <summary>
    /// サブデータ設定
    /// </summary>
    protected override void SettingSubDataLabel()
    {
        base.SettingSubDataLabel();
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected override void UpdateUnitDataTween()
    {
        base.UpdateUnitDataTween();
    }
    #endregion
    //========================================================================================================
}
