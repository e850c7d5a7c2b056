/*
 * Switches a tab button's sprite between the active and inactive sprite names. It does this at
 * scene start from the stored tab type and again on each tab change message.
 */
using UnityEngine;

public class DRGachaTopExchangeTabButtonTextureSetter : DRUIMonoBehaviour
{
    private const string ActiveSpriteName = "Other_CreditTab02";
    private const string InactiveSpriteName = "Other_CreditTab01";

    [SerializeField]
    private DRData.EExchangeType type;
    [SerializeField]
    private UISprite refSprite;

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
        refSprite.spriteName = GetSpriteName(type);
    }

    private string GetSpriteName(DRData.EExchangeType type)
    {
        // Returns the active sprite name only when the selected type equals the type configured on
        // this button.
        return this.type == type ? ActiveSpriteName : InactiveSpriteName;
    }
}
