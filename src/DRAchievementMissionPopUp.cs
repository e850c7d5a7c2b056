/*
 * Shows one mission's details in a popup. Initialize fills the title, the condition text, and the
 * reward line and icon, taking the reward from the first entry of the mission's reward set. The
 * close button and the Android back button (checked each frame in Update) both close the popup
 * through the Settings held by the base window.
 */
using UnityEngine;

/// <summary>
/// ミッションポップアップ.
/// </summary>
public class DRAchievementMissionPopUp : DRPopUpWindowBase
{
	[SerializeField]
	private	UILabel									RefTitleLabel = null;
	[SerializeField]
	private	UISprite								RefTitleSprite = null;
	[SerializeField]
	private	UILabel									RefConditionLabel = null;
	[SerializeField]
	private	UILabel									RefGetRewardLabel = null;
	[SerializeField]
	private	UITexture								RefRewardIconTexture;


	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		// ポップアップが閉じられるか、開かされている間にバックボタンが押された時の処理.
		if(IsPushingAndroidBackButton())
		{
			OnPushCloseButton();
		}
	}

	/// <summary>
	/// ポップアップ初期化.
	/// </summary>
	/// <param name="missionData">表示するミッション.</param>
	/// <param name="isResult">長押しをした時</param>
	public void Initialize(DRData.DRDataMission missionData, bool isResult)
	{
		//長押し時はタイトルはスプライトで表示
		if (isResult) {
			//スプライトの表示に切り替え
			RefTitleLabel.gameObject.SetActive (false);
			// When isResult is true, the label is hidden and the sprite is shown, so no title text
			// is set.
			RefTitleSprite.gameObject.SetActive (true);
		} else {
			//ミッションタイトル文言をセット
			RefTitleLabel.gameObject.SetActive (true);
			RefTitleSprite.gameObject.SetActive (false);

			// Only the Daily and Infinity terms set text; any other term leaves the label's
			// previous text in place.
			switch(missionData.Term)
			{
			case DRData.EMissionTermType.Daily:
				RefTitleLabel.text = Localization.Get("Mission_Daily_Title");
				break;
			case DRData.EMissionTermType.Infinity:
				RefTitleLabel.text = Localization.Get("Mission_Condition_Title");
				break;
			}
		}

		// 条件文言をセット
		RefConditionLabel.text = missionData.Description.Replace("\\n", "\n");

		// 依頼達成時、ガチャの文言でライブラリ内利用なため、報酬数が増えたらInitializeRewardに数引数の追加が必要.
		string itemText = DRCommonUIUtility.GetRewardDataName(missionData.RewardSet.RewardList[0]);
		// 報酬に合わせ文言をセット
		RefGetRewardLabel.text = Localization.Format("Mission_ItemRecieve_Message", itemText);

		//報酬の画像を非同期読み込み
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, missionData.RewardSet.RewardList[0], RefRewardIconTexture);
	}

	/// <summary>
	/// Called when [push close button].
	/// </summary>
	public void OnPushCloseButton()
	{
		DRPopUpUtility.Close(Settings);
	}

}
