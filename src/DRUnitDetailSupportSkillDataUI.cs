/*
 * Fills the support skill name and description for the unit under detail. OnEnable and
 * OnStartScene both run the owned-unit setup and then the picture-book setup; each returns when
 * its source is null, and a unit with no support skill shows the localized none text with an empty
 * description. Both setups finish by setting the clip region of the name panel.
 */
using DRData;
using UnityEngine;

/// <summary>
/// ユニット詳細サポートスキルデータUI
/// </summary>
public class DRUnitDetailSupportSkillDataUI : MonoBehaviour
{
    // サポートスキル名表示ラベル
    public UILabel RefSupportSkillNameLabel = null;
    // サポートスキル説明表示ラベル
    public UILabel RefDescriptionLabel = null;
    // ショットメッセージクリップ用
    public UIPanel RefShotNamePanel = null;
    // ショットメッセージクリップ範囲
    Vector4 ShotMessageRange = new Vector4( 267, 0, 532, 22 );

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
    /// シーン開始時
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

        // サポートスキルチェック
        if(playerUnitDetail.SupportSkill != null)
        {
            RefSupportSkillNameLabel.text = playerUnitDetail.SupportSkill.Name;
            // The description has each backslash-n pair turned into a line break and is wrapped in
            // NGUI color markup, which the trailing [-][/c] closes.
            RefDescriptionLabel.text = "[c][3A1808]" + playerUnitDetail.SupportSkill.Description.Replace(@"\n", "\n") + "[-][/c]";
        }
        else
        {
            // The description is cleared so no earlier text remains.
            RefSupportSkillNameLabel.text   = Localization.Get("Common_None");
            RefDescriptionLabel.text        = string.Empty;
        }
        // Applied even when there is no support skill, so the clip is set on every successful
        // read.
        RefShotNamePanel.baseClipRegion = ShotMessageRange;
    }

    /// <summary>
    /// 図鑑呼び出し表示処理
    /// </summary>
    void InitializePictorialBoolUnitDetail()
    {
        //図鑑のデータ
        DRDataPlayerUnitBase pictorialBookUnitDetail = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
        if(pictorialBookUnitDetail == null)
        {
            return;
        }

        // サポートスキルチェック
        if(pictorialBookUnitDetail.SupportSkill != null)
        {
            RefSupportSkillNameLabel.text = pictorialBookUnitDetail.SupportSkill.Name;
            RefDescriptionLabel.text = "[c][3A1808]" + pictorialBookUnitDetail.SupportSkill.Description.Replace(@"\n", "\n") + "[-][/c]";
        }
        else
        {
            RefSupportSkillNameLabel.text = Localization.Get("Common_None");
            RefDescriptionLabel.text = string.Empty;
        }
        RefShotNamePanel.baseClipRegion = ShotMessageRange;
    }
    #endregion privateメソッド
}
