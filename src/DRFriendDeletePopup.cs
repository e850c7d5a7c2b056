/*
 * A confirmation popup. SetUpFriendData must run before the delete button, because deleting reads
 * FriendData.Player.ID. Only a successful DeleteFriend response sets IsDeleteSuccess, resets the
 * stored delete data, refreshes the friend badge and closes the popup. Cancel and the Android back
 * button close it with IsDeleteSuccess left false.
 */
using UnityEngine;

/// <summary>
/// フレンド削除確認ポップアップ
/// </summary>
public class DRFriendDeletePopup : DRPopUpWindowBase
{
	/// <summary>削除するフレンドの名前
	/// </summary>
	public UILabel RefUserNameLabel;

	/// <summary>呼び出し元のフレンドユニットメニュー
	/// </summary>
	public DRFriendUnitMenuManager UnitMenuManager { get; set; }

	/// <summary>削除通信に成功したか（閉じた時に呼び出し元が見る）
	/// </summary>
	public bool IsDeleteSuccess { get; private set; }

	private DRUIMoveSceneStart SlideFadeUIData;

	private DRData.DRDataFriend FriendData;

	void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnCancelButtonClick();
		}
	}

	/// <summary>削除するフレンドの設定
	/// </summary>
	public void SetUpFriendData(DRUIMoveSceneStart slideFadeUIData, DRData.DRDataFriend friendData)
	{
		SlideFadeUIData = slideFadeUIData;
		FriendData = friendData;
		// Reset on each setup so a reused popup does not report an earlier success.
		IsDeleteSuccess = false;
		if (RefUserNameLabel != null && FriendData != null)
		{
			RefUserNameLabel.text = FriendData.Player.Name;
		}
	}

	/// <summary>削除ボタン
	/// </summary>
	public void OnDeleteButtonClick()
	{
		var controller = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.DeleteFriend, false) as DRDeleteFriendNetworkCtrl;
		var e = new DRNetworkEventDefault();
		// Only a success handler is set, so on failure the popup stays open.
		e.OnSuccess = OnSuccessDelete;
		controller.Init(FriendData.Player.ID, e);
	}

	/// <summary>キャンセルボタン
	/// </summary>
	public void OnCancelButtonClick()
	{
		DRPopUpUtility.Close(Settings);
	}

	private void OnSuccessDelete()
	{
		IsDeleteSuccess = true;
		DRTemporaryGameData.DeleteFriendUserData.ResetDeleteFriendUserData();
		DRSharedUIUtility.ChangeFriendBadge();
		DRPopUpUtility.Close(Settings);
	}
}
