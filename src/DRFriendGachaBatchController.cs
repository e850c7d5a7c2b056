/*
 * Shows the number of friend gacha draws the player can afford as a badge. The count is refreshed
 * when the scene starts and again when the friend point charge effect ends.
 */
using UnityEngine;

/// <summary>
/// フレンドガチャの引ける回数をバッジで表示するコントローラーです
/// </summary>
public class DRFriendGachaBatchController : MonoBehaviour
{
    private const int Max = 999;

	[SerializeField]
	private GameObject refBatchObject = null;

	[SerializeField]
	private UILabel refCountLabel = null;

	private void OnStartScene()
	{
		this.SetLabelText();
	}

	private void OnEndFriendPointChargeEffect()
	{
		this.SetLabelText();
	}

	private void SetLabelText()
	{
		int friendGachaCount = DRGachaUtility.PossibleFriendGachaCount;
        // Caps the value at 999 for display, so a possible count of 1500 is shown as 999.
        friendGachaCount = (friendGachaCount > Max) ? Max : friendGachaCount;

		// Hides the badge when no draw is affordable.
		refBatchObject.SetActive(friendGachaCount != 0);
		refCountLabel.text = friendGachaCount.ToString();
	}
}
