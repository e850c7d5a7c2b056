/*
 * Fills the active skill and leader skill panels for the unit under detail. OnEnable and
 * OnStartScene both run the owned-unit setup and then the picture-book setup; each returns when
 * its source is null and otherwise passes the skill, gauge text and level text to
 * SettingActiveSkill and the leader skill to SettingLeaderSkill. A null skill shows the localized
 * none text with the other fields blanked.
 */
using DRData;
using UnityEngine;
using System;

/// <summary>
/// ユニット詳細スキルデータUI
/// </summary>
public class DRUnitDetailSkillDataUI : MonoBehaviour
{
    // アクティブスキル名表示ラベル
    public UILabel RefActiveSkillNameLabel = null;
    // アクティブスキルタイプ表示スプライト
    public UISprite RefActiveSkillTypeSprite = null;
    // アクティブスキル説明表示ラベル
    public UILabel RefActiveSkillDescriptionLabel = null;
    // アクティブスキル使用ゲージ数表示ラベル
    public UILabel RefActiveSkillUseGaugeLabel = null;
    // アクティブスキルレベル表示ラベル
    public UILabel RefActiveSkillLevelLabel = null;
    // リーダースキル名表示ラベル
    public UILabel RefLeaderSkillNameLabel = null;
    // リーダースキル説明表示ラベル
    public UILabel RefLeaderSkillDescriptionLabel = null;
    // ショットメッセージクリップ用
    public UIPanel RefShotNamePanel = null;
    // ショットメッセージクリップ範囲
    Vector4 ShotMessageRange = new Vector4( 180, 0, 360, 22 );

    #region Monobehaviourメソッド
    /// <summary>
    /// 有効になった時の処理
    /// </summary>
    void OnEnable()
    {
        InitializePlayerUnitDetail();
        InitializePictorialBoolUnitDetail();
    }

    /// <summary>
    /// シーン開始時処理
    /// </summary>
    void OnStartScene()
    {
        InitializePlayerUnitDetail();
        InitializePictorialBoolUnitDetail();
    }
    #endregion Monobehaviourメソッド

    #region privateメソッド
    /// <summary>
    ///  ユニット詳細呼び出し表示処理
    /// </summary>
    void InitializePlayerUnitDetail()
    {
        // プレイヤーユニットの情報
        DRDataPlayerUnitInstance playerUnitDetail = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        if(playerUnitDetail == null)
        {
            return;
        }

        // Both strings stay empty when the unit has no active skill, which hides the level label
        // later.
        string skillUseGauge = string.Empty;
        string activeSkillLevel = string.Empty;

        // アクティブスキルガウチェック
        if (playerUnitDetail.ActiveSkill != null)
        {
            // スキルレベルに応じて必要ゲージ数を減らす
            int? nowSkillUseGauge = (playerUnitDetail.ActiveSkill.GaugeRequired - (playerUnitDetail.SkillLevel - 1));
            // Each skill level past 1 lowers the required gauge by one; a skill needing 5 at skill
            // level 3 shows 3.
            skillUseGauge         = nowSkillUseGauge.ToString();

            // スキルレベルもここで表示
            string activeSkillLevelPrefix = Localization.Get("Common_Now_Level");
            // The level text is the localized template with {0} replaced by the skill level.
            activeSkillLevel              = activeSkillLevelPrefix.Replace("{0}", playerUnitDetail.SkillLevel.ToString());
            RefActiveSkillLevelLabel.text = activeSkillLevel;
        }

        // 反映
        SettingActiveSkill(playerUnitDetail.ActiveSkill, skillUseGauge, activeSkillLevel);
        SettingLeaderSkill(playerUnitDetail.LeaderSkill);
        RefShotNamePanel.baseClipRegion = ShotMessageRange;
    }

    /// <summary>
    /// 図鑑呼び出し表示処理
    /// </summary>
    void InitializePictorialBoolUnitDetail()
    {
        // 図鑑のデータ
        DRDataPlayerUnitBase pictorialBookUnitDetail = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
        if(pictorialBookUnitDetail == null)
        {
            return;
        }

        string skillUseGauge = string.Empty;

        // アクティブスキルガウチェック
        if(pictorialBookUnitDetail.ActiveSkill != null)
        {
            // Picture-book units show the unreduced gauge and pass no level text, so the level
            // label is hidden.
            skillUseGauge = pictorialBookUnitDetail.ActiveSkill.GaugeRequired.ToString();
        }

        // 反映
        SettingActiveSkill(pictorialBookUnitDetail.ActiveSkill, skillUseGauge, string.Empty);
        SettingLeaderSkill(pictorialBookUnitDetail.LeaderSkill);
        RefShotNamePanel.baseClipRegion = ShotMessageRange;
    }

    /// <summary>
    /// スキル情報適用
    /// </summary>
    void SettingActiveSkill(DRDataActiveSkillPlayer skillData, string skillUseGauge, string activeSkillLevel)
    {
        const bool True = true;

        if (skillData != null)
        {
            RefActiveSkillNameLabel.text                    = skillData.Name;
            // Replace turns each stored two-character backslash-n sequence into a real line break.
            RefActiveSkillDescriptionLabel.text             = skillData.Description.Replace(@"\n", "\n");
            RefActiveSkillUseGaugeLabel.text                = skillUseGauge;
            RefActiveSkillTypeSprite.gameObject.SetActive( true );
            RefActiveSkillTypeSprite.spriteName             = DRCommonUIUtility.GetUnitActiveSkillTypeSpriteName(skillData);
            // MakePixelPerfect resizes the sprite to the pixel size of the type image just chosen.
            RefActiveSkillTypeSprite.MakePixelPerfect();
            // The level label shows only when level text is given, which happens only for an owned
            // unit with an active skill.
            bool isAwake = (string.IsNullOrEmpty(activeSkillLevel) != True);
            RefActiveSkillLevelLabel.gameObject.SetActive(isAwake);
            RefActiveSkillLevelLabel.text                   = activeSkillLevel;
        }
        else
        {
            // Without an active skill the name reads the localized none text and the type sprite
            // and level label are hidden.
            RefActiveSkillNameLabel.text                    = Localization.Get("Common_None");
            RefActiveSkillDescriptionLabel.text             = string.Empty;
            RefActiveSkillUseGaugeLabel.text                = string.Empty;
            RefActiveSkillTypeSprite.gameObject.SetActive( false );
            RefActiveSkillLevelLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// リーダースキル情報適用
    /// </summary>
    void SettingLeaderSkill(DRDataLeaderSkill skillData)
    {
        if (skillData != null)
        {
            RefLeaderSkillNameLabel.text                    = skillData.Name;
            RefLeaderSkillDescriptionLabel.text             = skillData.Description.Replace(@"\n", "\n");
        }
        else
        {
            // A missing leader skill is shown the same way, with the localized none text and an
            // empty description.
            RefLeaderSkillNameLabel.text                    = Localization.Get("Common_None");
            RefLeaderSkillDescriptionLabel.text             = string.Empty;
        }
    }
    #endregion privateメソッド
}
