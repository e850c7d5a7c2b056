/*
 * Sets a tab button label's effect color at scene start and on each tab change. The label gets
 * ActiveColor when the selected exchange type equals the type configured on this component, and
 * InactiveColor otherwise.
 */
using UnityEngine;

public class DRGachaTopExchangeTabButtonLabelSetter : MonoBehaviour
{
    [SerializeField]
    private DRData.EExchangeType type;
    [SerializeField]
    private UILabel refLabel;
    /// <summary>
    /// Channel values are written on a 0 to 255 scale and divided by 255 to get Unity's 0 to 1
    /// floats; with three arguments, alpha is 1.
    /// </summary>
    private readonly Color ActiveColor = new Color(
        95 / 255f, 34 / 255f, 0 / 255f
        );
    private readonly Color InactiveColor = new Color(
        37 / 255f, 69 / 255f, 7 / 255f
        );

    /// <summary>
    /// 開始時に呼ばれます.
    /// </summary>
    private void OnStartScene()
    {
        Set(DRTemporaryGameData.GachaTopData.CurrentFragmentSoulTabType);
    }

    /// <summary>
    /// 交換一覧に表示するデータタブが変更された
    /// </summary>
    /// <param name="type">ID after change</param>
    private void OnModifiedExchangeTabType(DRData.EExchangeType type)
    {
        Set(type);
    }

    private void Set(DRData.EExchangeType type)
    {
        refLabel.effectColor = GetColor(type);
    }

    private Color GetColor(DRData.EExchangeType type)
    {
        return this.type == type ? ActiveColor : InactiveColor;
    }
}
