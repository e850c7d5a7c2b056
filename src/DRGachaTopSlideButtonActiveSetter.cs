/*
 * Shows or hides the two horizontal slide arrows whenever the tab manager announces a tab change,
 * so each arrow reflects whether the new tab sits at that end.
 */
using UnityEngine;

/// <summary>
/// ガチャトップシーンにおける横スワイプのボタンをアクティブ化するクラス.
/// </summary>
public class DRGachaTopSlideButtonActiveSetter : MonoBehaviour
{
    /// <summary>
    /// タブ管理マネージャ.
    /// </summary>
    [SerializeField]
    private DRGachaTopTabManager refTabManager;

    /// <summary>
    /// 横スワイプ用左側_タブアクティブ化ボタンオブジェクト参照.
    /// </summary>
    [SerializeField]
    private GameObject refSlideLeftButtonObj;
    
    /// <summary>
    /// 横スワイプ用右側_タブアクティブ化ボタンオブジェクト参照.
    /// </summary>
    [SerializeField]
    private GameObject refSlideRightButtonObj;

    /// <summary>
    /// 修正フッターボタンののメッセージ受信用メソッド.
    /// </summary>
    /// <param name="arg">修正入りのフッターボタンメッセージ引数.</param>
    private void OnModifiedFutterButtonType(DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg)
    {
        DRConstant.GachaFutterButtonType type = arg.NewType;
        // The left arrow is hidden only while the new tab is Rare.
        refSlideLeftButtonObj.SetActive(type != DRConstant.GachaFutterButtonType.Rare);
        // The right arrow is hidden on the last tab, whose value is TabCount - 1; with 5 tabs it
        // disappears at value 4.
        refSlideRightButtonObj.SetActive(type != (DRConstant.GachaFutterButtonType)(refTabManager.TabCount - 1));
    }
}
