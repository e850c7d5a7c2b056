/*
 * Shows the level, maximum level, experience still needed and an experience gauge for the unit
 * under detail, and sends the player back to the previous scene. OnStartScene runs the owned-unit
 * setup and then the picture-book setup; each returns when its source is null, and the
 * picture-book one hides every level item except the maximum.
 */
using DRData;
using UnityEngine;

/// <summary>
/// ユニット詳細ステータスデータUI
/// </summary>
public class DRUnitDetailLevelDataUI : MonoBehaviour
{
    #region インスペクタアタッチ変数
    // ユニットレベル表示オブジェクト
    public GameObject RefUnitLevelNameObj = null;
    // ユニットレベルラベル参照用
    public UILabel RefUnitLevelLabel = null;
    // ユニットレベル最大値ラベル参照用
    public UILabel RefUnitMaxLevelLabel = null;
    // ユニット次のレベルまでに必要な経験値参照用
    public UILabel RefNextLevelExpLabel = null;
    // 経験値ゲージ参照用
    public UISlider RefExpSlider = null;
    #endregion インスペクタアタッチ変数

    #region Monobehaviourメソッド
    /// <summary>
    /// シーン開始時処理
    /// </summary>
    void OnStartScene()
    {
        InitializePlayerUnitDetail();
        InitializePictorialBoolUnitDetail();
    }
    #endregion Monobehaviourメソッド

    #region パブリックメソッド
    /// <summary>
    /// シーン戻り
    /// </summary>
    public void OnSceneChange()
    {
        // Returns to the scene recorded in the selected-unit data with a dark fade.
        DRSceneTransCtrl.Inst.PushScene(DRTemporaryGameData.SelectDetailUnitData.PreviousSceneName, DRFadeManager.FadeType.DarkFade, true, false);
    }
    #endregion パブリックメソッド

    #region プライベートメソッド
    /// <summary>
    /// ユニット詳細呼び出し表示処理
    /// </summary>
    private void InitializePlayerUnitDetail()
    {
        // プレイヤーユニットの情報
        DRDataPlayerUnitInstance playerUnitDetail = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        if(playerUnitDetail == null)
        {
            return;
        }

        RefUnitLevelNameObj.SetActive(true);

        RefUnitLevelLabel.gameObject.SetActive(true);
        RefUnitLevelLabel.text = playerUnitDetail.Level.ToString();

        // The max level text is the localized template with {0} replaced by LevelMax.
        RefUnitMaxLevelLabel.text = Localization.Get("Detail_Max_Level").Replace("{0}", playerUnitDetail.LevelMax.ToString());

        RefNextLevelExpLabel.gameObject.SetActive(true);
        RefExpSlider.gameObject.SetActive(true);

        // レベルMAX以下ならMAXまで行っていない表示
        if(playerUnitDetail.Level < playerUnitDetail.LevelMax)
        {
            // Below the cap, the remaining experience is the table value for the next level minus
            // current experience; with values 100 and 160 for this and the next level and 130
            // experience, 30 remains and the gauge below reads 0.5.
            int nowUntilNextLevelExp = playerUnitDetail.ExpsTable.ValueDict.DRGetValue(playerUnitDetail.Level + 1, true) - playerUnitDetail.Experience;
            RefNextLevelExpLabel.text = string.Format(Localization.Get("Detail_Next_Exp"), nowUntilNextLevelExp.ToString());
            RefNextLevelExpLabel.SetDimensions(20, 20);

            float fromExp = playerUnitDetail.ExpsTable.ValueDict.DRGetValue(playerUnitDetail.Level, true);
            float toExp = playerUnitDetail.ExpsTable.ValueDict.DRGetValue(playerUnitDetail.Level + 1, true);
            // Mathf.InverseLerp clamps to 0 through 1, so experience outside the two table values
            // still gives a valid gauge.
            float expValue = Mathf.InverseLerp(fromExp, toExp, playerUnitDetail.Experience);

            RefExpSlider.value = expValue;
        }
        // レベルMAXならMAX表示
        else
        {
            // At the cap the gauge is emptied and the stop text replaces the remaining count.
            RefExpSlider.value = 0;
            RefNextLevelExpLabel.text = Localization.Get("Detail_Count_Stop_Level");
            RefNextLevelExpLabel.SetDimensions(17, 17);
        }
    }

    /// <summary>
    /// 図鑑呼び出し表示処理
    /// </summary>
    private void InitializePictorialBoolUnitDetail()
    {
        // 図鑑のデータ
        DRDataPlayerUnitBase pictorialBookUnitDetail = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
        if(pictorialBookUnitDetail == null)
        {
            return;
        }

        RefUnitLevelNameObj.SetActive(false);

        RefUnitLevelLabel.gameObject.SetActive(false);

        RefNextLevelExpLabel.gameObject.SetActive(false);
        RefExpSlider.gameObject.SetActive(false);

        RefUnitMaxLevelLabel.text = Localization.Get("Detail_Max_Level").Replace("{0}", pictorialBookUnitDetail.LevelMax.ToString());
    }
    #endregion プライベートメソッド
}
