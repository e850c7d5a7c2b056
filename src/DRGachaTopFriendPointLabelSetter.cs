/*
 * At scene start, writes the player's friend point total into the label after passing it through
 * CheckValueCountStop for display.
 */
using DRData;
using UnityEngine;

public class DRGachaTopFriendPointLabelSetter : MonoBehaviour
{
    [SerializeField]
    private UILabel refLabel;

    /// <summary>
    /// 開始時に呼ばれます.
    /// </summary>
    private void OnStartScene()
    {
        refLabel.text =
            DRCommonUIUtility.CheckValueCountStop(
                DRCommonUIUtility.CountStopCheckType.FriendPoint, DRDataManager.Instance.EconomyManager.FriendPoints).ToString();
    }
}
