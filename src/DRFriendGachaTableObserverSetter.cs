/*
 * Sets the DRGachaTableObserver's Content to the economy manager's active friend-point gacha
 * table, both at scene start and whenever Set is called.
 */
using UnityEngine;

public class DRFriendGachaTableObserverSetter : MonoBehaviour
{
    #region メンバ変数
    [SerializeField]
    private DRGachaTableObserver refObserver;
    #endregion // メンバ変数

    #region メッセージ
    #region システム
    void OnStartScene()
    {
        Set();
    }
    #endregion // システム
    #endregion // メッセージ

    #region セッター
    public void Set()
    {
        refObserver.Content = DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable;
    }
    #endregion // セッター
}
