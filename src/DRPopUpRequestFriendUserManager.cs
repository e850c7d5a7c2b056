/*
 * Runs the popup that shows another player's unit data and sends them a friend request. While the
 * popup is enabled, its label setters are subscribed to the tween events of
 * DRGlobalCalculateManager. On success the request stores the player in the static fields of
 * DRPopUpRequestFriendUserUtility and closes the popup. Hitting the user's own friend maximum
 * closes it and opens DRPopUpFriendRequestLimitManager in its place.
 */
using UnityEngine;
using DRData;
using static DRConstant;

public class DRPopUpRequestFriendUserManager : DRUserDataWindowBase
{
	#region メンバー変数の宣言

	/// <summary>
	/// 遷移前の自Scene
	/// </summary>
	public DRUIMoveSceneStart RefSlideFadeUIData;

	/// <summary>
	/// 友好度最大POPUPのGameObject
	/// </summary>
	public GameObject FriendRequestLimitPopUpObj;
	#endregion

	#region プロパティの宣言
	/// <summary>
	/// POPUP情報
	/// </summary>
	public DRCommonPopUpUIBase.Settings Settings
	{
		// Used by every Close call here; it must be assigned before Update runs, since
		// IsPushingAndroidBackButton reads its PriorityLevel.
		get;
		set;
	}
	#endregion

	#region 独自関数の定義
	// Update is called once per frame
	private void Update()
	{
		UpdateUnitDataTween();

		if (IsPushingAndroidBackButton())
		{
			OnCancelButtonClick();
		}
	}

	/// <summary>
	/// このオブジェクトが有効になるとき
	/// </summary>
	private void OnEnable()
	{
		// Paired with the removals in OnDisable so that a disabled popup gets no tween callbacks.
		DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
	}

	/// <summary>
	/// このオブジェクトが無効になるとき
	/// </summary>
	private void OnDisable()
	{
		DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
	}

	public void OnRequestFriendUnitDetailButtonClick()
	{
		// Opens the detail scene for the first entry of UnitDataList.
		DRCommonUIUtility.ChangeUnitDetailScene(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, UnitDataList[0].UnitInstanceData, true);
		DRPopUpUtility.Close(Settings);
	}

	public void OnCloseFatalErrorPopUp()
	{
		DRPopUpUtility.Close(Settings);
	}

	public void OnRegistrationButtonClick()
	{
		DRPostFriendRequestNetworkCtrl network = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostFriendRequest) as DRPostFriendRequestNetworkCtrl;
		DRNetworkEventFriend networkEvent = new DRNetworkEventFriend();
		networkEvent.OnSuccess = OnSuccess;
		networkEvent.OnFailedOwnFriendMax = OnFailedOwnFriendMax;
		networkEvent.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;
		network.Init(PlayerData.ID, networkEvent);
	}

	public void OnCancelButtonClick()
	{
		DRPopUpUtility.Close(Settings);
	}

	public void OnFailedOwnFriendMax()
	{
		DRPopUpUtility.Close(Settings);
		// Stored so the limit popup's back button returns to the scene shown now.
		DRTemporaryGameData.FriendMenuPropearty.PreviousSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
		CreateFriendLimitPopUp();
	}

	/// <summary>
	/// 表示しているObjectのLevelの更新
	/// 派生先でOverrideすること
	/// </summary>
	protected override void SettingLevelLabel()
	{
		base.SettingLevelLabel();
	}

	/// <summary>
	/// 表示しているObjectのSubDataの更新
	/// 派生先でOverrideすること
	/// </summary>
	protected override void SettingSubDataLabel()
	{
		base.SettingSubDataLabel();
	}

	/// <summary>
	/// ゲージ表示の更新
	/// </summary>
	protected override void UpdateUnitDataTween()
	{
		base.UpdateUnitDataTween();
	}

	private void OnSuccess()
	{
		DRPopUpRequestFriendUserUtility.IsRequestSuccess = true;
		DRPopUpRequestFriendUserUtility.RequestSuccessUser = base.PlayerData;
		DRPopUpUtility.Close(Settings);
	}

	private void CreateFriendLimitPopUp()
	{
		GameObject instance = DRUtility.Instantiate(FriendRequestLimitPopUpObj, gameObject.transform);
		DRPopUpOriginalBox.Settings PopUpBoxSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		PopUpBoxSettings.Panel = instance.GetComponent<UIPanel>();
		PopUpBoxSettings.CenterPanel = false;
		// The limit popup is parented under this object and placed at a fixed offset rather than
		// centered; its Settings are assigned before it is added.
		PopUpBoxSettings.Location = new Vector2(0, 5);
		instance.GetComponent<DRPopUpFriendRequestLimitManager>().Settings = PopUpBoxSettings;
		DRPopUpUtility.Add(PopUpBoxSettings);
	}

	protected bool IsPushingAndroidBackButton()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			// On Escape release, a popup of priority None ignores the key while a system popup
			// exists; in every other case the key counts.
			if (Settings.PriorityLevel == DRCommonPopUpUIBase.EPriorityLevel.None)
			{
				if (DRPopUpUIManager.Inst.IsCreatedSystemPopUp())
				{
					return false;
				}
			}
			return true;
		}

		return false;
	}
	#endregion
}
