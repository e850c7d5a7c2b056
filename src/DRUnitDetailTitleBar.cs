/*
 * Fills the unit detail title bar with the unit's name, number and rarity, and handles leaving the
 * screen. OnStartScene records the previous scene name, then tries both the owned-unit source and
 * the encyclopedia-unit source. Each returns early when its getter gives null; if both return
 * data, the encyclopedia one runs second and its values win. OnSceneChange either diverts to the
 * unit overflow scene or returns to the recorded previous scene.
 */
using UnityEngine;

/// <summary>
/// ユニット詳細のタイトルバー
/// </summary>
public class DRUnitDetailTitleBar : MonoBehaviour
{
    /// <summary>ユニット名のラベル</summary>
    public UILabel                  RefUnitNameLabel;
    /// <summary>ユニットナンバーのラベル</summary>
    public UILabel                  RefUnitNumberLabel;
    /// <summary>レアリティを表すスプライト</summary>
    public UISprite                 RefRarityIconSprite;


    /// <summary>遷移元のシーン名称</summary>
    private string                  PreviousSceneName = string.Empty;


    /// <summary>
    /// シーン初期化
    /// </summary>
    private void OnStartScene()
    {
        // 遷移元のシーン名称を取得
        PreviousSceneName = DRTemporaryGameData.SelectDetailUnitData.PreviousSceneName;

        // 各データセッティング
        InitializePlayerUnitDetail();
        InitializePictorialBoolUnitDetail();
    }


    /// <summary>
    /// シーンを切り替え
    /// </summary>
    public void OnSceneChange()
    {
        // 遷移先がガチャかつ管理数の上限に達しているかチェック
        if ( DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count >= DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax &&
             PreviousSceneName.Equals( "GachaTopScene" ) )
        {
            // ユニットオーバーシーンの次の遷移先を更新する
            DRTemporaryGameData.UnitCheckData.UnitOverNextSceneName = PreviousSceneName;

            // ユニットオーバーシーンに遷移
            DRSceneTransCtrl.Inst.PushScene( "UnitOverScene", DRFadeManager.FadeType.DarkFade, true, false );
        }
        else
        {
            // ユニット編成のスクロール座標を保管する
            DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange( true, DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail );

            // Every other case goes straight back to the recorded scene, including a full unit box
            // reached from somewhere other than the gacha top scene.
            DRSceneTransCtrl.Inst.PushScene( PreviousSceneName, DRFadeManager.FadeType.DarkFade, true, false );
        }
    }


    /// <summary>
    /// プレイヤーユニットの詳細の初期化
    /// </summary>
    private void InitializePlayerUnitDetail()
    {
        // The owned-unit path ends here when no owned unit is selected, which leaves the
        // encyclopedia initializer to fill the bar.
        var playerUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
        if ( playerUnitData == null ) return;

        // ユニットデータのセッティング
        SettingUnitData( playerUnitData.Name, playerUnitData.SortOrder, playerUnitData.Rank );
    }


    /// <summary>
    /// 図鑑ユニットの詳細の初期化
    /// </summary>
    private void InitializePictorialBoolUnitDetail()
    {
        var playerUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
        if ( playerUnitData == null ) return;

        // ユニットデータのセッティング
        SettingUnitData( playerUnitData.Name, playerUnitData.SortOrder, playerUnitData.Rank );
    }


    /// <summary>
    /// ユニットデータのセッティング
    /// </summary>
    /// <param name="unitName">ユニット名</param>
    /// <param name="unitNumber">ユニットナンバー</param>
    /// <param name="unitRank">ユニットランク</param>
    private void SettingUnitData( string unitName, int unitNumber, int unitRank )
    {
        // ユニット情報のセッティング
        RefUnitNameLabel.text = unitName;
        // The {0} placeholder in the localized format is replaced by plain string substitution,
        // not string.Format, so other braces in the text are left alone. The rarity sprite below
        // is 23 pixels wide per rank, so rank 4 gives 92.
        RefUnitNumberLabel.text = Localization.Get( "Formation_Pictorial_No" ).Replace( "{0}", unitNumber.ToString() );

        // レアリティの桁数書き換え
        RefRarityIconSprite.width = unitRank * 23;
    }
}
