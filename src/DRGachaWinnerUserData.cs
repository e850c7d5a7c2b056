/*
 * Fills the rare gacha winner panel with the winner's name, the obtained unit's name and that
 * unit's face icon.
 */
using UnityEngine;
using DRData;


/// <summary>
/// 「ガチャ_レアガチャ抽選中の表示」処理制御クラス
/// 当選者のプレイヤー名、ユニット名、ユニットアイコンを取得して表示する
/// </summary>
public class DRGachaWinnerUserData : MonoBehaviour
{
    #region SerializeField

    /// <summary>
    /// 当選者プレイヤー名表示用ラベル
    /// </summary>
    [SerializeField]
    UILabel refWinnerPlayerNameLabel;

    /// <summary>
    /// 獲得したユニット名表示ラベル
    /// </summary>
    [SerializeField]
    UILabel refWinnerUnitNameLabel;
    
    /// <summary>
    /// 当選者ユニットのアイコン
    /// </summary>
    [SerializeField]
    UITexture refWinnerUnitIconTexture;

    #endregion

    #region PublicFunction

    /// <summary>
    /// Both labels are set at once, the unit name formatted through the Gacha_RareUnit_Get
    /// localization key, while the face texture loads asynchronously into refWinnerUnitIconTexture
    /// and appears later.
    /// </summary>
    public void Initialize(string winnerUserName, DRDataPlayerUnitBase winnerUnitData)
    {
        //プレイヤー名のラベル更新
        refWinnerPlayerNameLabel.text = winnerUserName;

        //ユニット名のラベル更新
        refWinnerUnitNameLabel.text = Localization.Format("Gacha_RareUnit_Get", winnerUnitData.Name);

        //ユニットアイコン更新
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace,
                                        winnerUnitData,
                                        refWinnerUnitIconTexture);
    }

    #endregion
}
