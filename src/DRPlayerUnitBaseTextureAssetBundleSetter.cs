/*
 * On each unit base update, loads an asset bundle of the Inspector-chosen type, passing the unit
 * data and its ID to the base class Load.
 */
using UnityEngine;

public class DRPlayerUnitBaseTextureAssetBundleSetter : DRAssetBundleLoadSyncComponentBase
{
    #region メンバ変数
    [SerializeField]
    private DRConstant.DetailedAssetBundleType type;
    #endregion // メンバ変数

    #region メッセージ
    #region データ更新通知
    void OnModifiedPlayerUnitBaseData(DRData.DRDataPlayerUnitBase data)
    {
        Load(type, data, data.ID);
    }
    #endregion // データ更新通知
    #endregion // メッセージ
}
