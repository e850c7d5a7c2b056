/*
 * Renders one row of the friend list, showing the friend's leader units, how long ago they last
 * logged in, a new-friend marker, and yell and best-friend invite buttons. The owning
 * DRFriendListManager calls SetUpFriendData with the friend and the row index, and the row keeps
 * that manager to reach its sort buttons, its unit menu and its list refresh. While enabled, the
 * row subscribes its label setters to static tween-start events on DRGlobalCalculateManager and
 * removes them on disable. Each frame it copies a shared alpha value onto the new icon, so every
 * row blinks in step.
 */
using UnityEngine;
using DRData;

public class DRFriendUserDataWindow : DRUserDataWindowBase
{
	/// <summary>新着アイコン（点滅用）
	/// </summary>
	[SerializeField] private UISprite RefNewIconSprite = null;
	/// <summary>ユニットお気に入りのパネル
	/// </summary>
	[SerializeField] private UIPanel RefUnitFavoritePanel = null;
	/// <summary>エルボタンのオブジェクト
	/// </summary>
	[SerializeField] private GameObject RefYellButtonObj = null;
	/// <summary>エルアイコンのオブジェクト
	/// </summary>
	[SerializeField] private UISprite RefYellIconSprite = null;
	/// <summary>フレンド申請ポップアップオブジェクト
	/// </summary>
	[SerializeField] private GameObject RefInvitePopUpObj = null;
	/// <summary>フレンド申請ボタンオブジェクト
	/// </summary>
	[SerializeField] private GameObject RefInviteButtonObj = null;
	/// <summary>ユーザー情報
	/// </summary>
	private DRData.DRDataFriend FriendData = null;
	/// <summary>親のオブジェクト
	/// </summary>
	protected DRFriendListManager FriendListManager = null;
	/// <summary>このクラスのトランスフォーム
	/// </summary>
	private Transform MyTransform = null;
	
	/// <summary>終わっているか
	/// </summary>
	public bool IsFinishedAddSlideData
	{
		get{ return this.IsFinishedAdd; }
	}
	
	/// <summary>終わっているか
	/// </summary>
	private bool IsFinishedAdd = false;
	
	/// <summary>申請開始の場合
	/// </summary>
	private bool IsInviteStart = false;
	
	void Start()
	{
		// Whichever of Start and SetUpFriendData runs first caches the transform.
		if(this.MyTransform == null){ this.MyTransform = gameObject.transform; }
	}
	
	private void Update()
	{
		// ユニットデータのTweenUpdate
		this.UpdateUnitDataTween();
		// 新着アイコンのTweenUpdate.
		this.UpdateNewIconTween();
	}
	
	void OnEnable()
	{
		// These events are static, so the handlers must be removed in OnDisable or disabled rows
		// would keep receiving them.
		DRGlobalCalculateManager.OnUnitLevelTweenStart += this.SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += this.SettingSubDataLabel;
	}
	
	void OnDisable()
	{
		DRGlobalCalculateManager.OnUnitLevelTweenStart -= this.SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= this.SettingSubDataLabel;
	}
	
	/// <summary>フレンドデータのセットアップ
	/// </summary>
	public void SetUpFriendData(DRFriendListManager manager, DRUIMoveSceneStart slideFadeUIData, DRData.DRDataFriend inFriendData, int nowListOrderIndex)
	{
		if(this.MyTransform == null){ this.MyTransform = gameObject.transform; }
		
		this.FriendListManager = manager;
		this.FriendData = inFriendData;
		this.NowListOrderIndex = nowListOrderIndex;
		// NowListOrderIndex and SortButtonManager belong to DRUserDataWindowBase.
		this.SortButtonManager = this.FriendListManager.RefSortButtonManager;
		
		this.IsFavorite = this.FriendData.Favorite;
		
		this.SetUpUnitData(slideFadeUIData, this.FriendData.Player, this.FriendData.LeaderUnits);
		
		if(this.RefNewIconSprite != null)
		{
			this.RefNewIconSprite.gameObject.SetActive(this.FriendData.IsNew);
		}
		
		// Once a yell has been sent to this friend, the button is grayed out and the icon is
		// tinted gray.
		DRCommonUIUtility.ChangeButtonGrayOut(FriendData.IsYellTransmited, !FriendData.IsYellTransmited, RefYellButtonObj);
		RefYellIconSprite.color = FriendData.IsYellTransmited ? Color.gray : Color.white;
		
		if(this.LastLoginDateLabelObj)
		{
			// The elapsed time is measured against server time rather than device time.
			System.TimeSpan time = DRServerTime.Time - this.FriendData.Player.LastAccessDate;
			
			UILabel label = this.LastLoginDateLabelObj.GetComponent<UILabel>();
			// The largest non-zero unit is shown: 1 day 5 hours shows 1 day, 3 hours 40 minutes
			// shows 3 hours, and 20 seconds is raised to 1 minute.
			if(time.Days > 0)
			{
				label.text = string.Format(Localization.Get("Common_LastLogin_Date"), time.Days.ToString());
			}
			else if(time.Hours > 0)
			{
				label.text = string.Format(Localization.Get("Common_LastLogin_Hour"), time.Hours.ToString());
			}
			else
			{
				int minute = time.Minutes;
				if( minute < 1 ){ minute = 1; }
				label.text = string.Format(Localization.Get("Common_LastLogin_Minute"), minute.ToString());
			}
		}
		
		// フレンド申請ボタン
		if( !DRData.DRDataManager.Instance.UserManager.Player.InviteFlag && 0 < DRData.DRDataManager.Instance.MiscManager.GetActiveInvite().Count ) {
			RefInviteButtonObj.SetActive(true);
		} else {
			RefInviteButtonObj.SetActive(false);
		}
	}
	
	public DRData.DRDataFriend GetFriendData()
	{
		return this.FriendData;
	}
	
	/// <summary>フレンドデータの移動開始が終わっているか
	/// </summary>
	public void FinishAddSlideData()
	{
		this.IsFinishedAdd = true;
	}
	
	/// <summary>詳細確認ボタンが押された場合
	/// </summary>
	public void OnUserDetailButonClick()
	{
		if(this.FriendListManager)
		{
			DRTemporaryGameData.FriendMenuPropearty.WatchDetailFriendData = this.FriendData;
			// The menu is set up before it is activated because DRFriendUnitMenuManager.OnEnable
			// reads the friend data.
			FriendListManager.RefUnitMenuObj.GetComponent<DRFriendUnitMenuManager>().SetUpFriendData(DRTemporaryGameData.FriendMenuPropearty.WatchDetailFriendData, FriendListManager.OnSuccessFavorite);
			FriendListManager.RefUnitMenuObj.SetActive(true);
		}
	}
	
	/// <summary>応援ボタンが押された場合
	/// </summary>
	public void OnYellButonClick()
	{
		// 応援送信残可能数を超過している場合はポップアップ表示.
		if(DRCommonUIUtility.GetRestYellSendNum() <= 0) {
			// 超過ポップアップ表示
			DRPopUpUtility.CreateAlertPopup(
				string.Empty,
				Localization.Get("Yell_Transmission_Impossible"),
				Localization.Get("Common_Close"),
				DRCommonPopUpFrameBase.EButtonStyle.Blue,
				DRCommonPopUpUIBase.EPriorityLevel.Normal
				);
			return;
		}
		
		var controller = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostFriendYell, false) as DRPostFriendYellNetworkCtrl;
		var e = new DRNetworkEventDefault();
		e.OnSuccess = this.OnSuccessYell;
		// The request targets the friend's player ID, and OnSuccessYell runs only when it
		// succeeds.
		controller.Init(this.FriendData.Player.ID, e);
	}
	
	/// <summary>申請　ボタンが押された場合
	/// </summary>
	public void OnInviteButtonClick()
	{
		// Players whose InviteFlag is already set cannot start another invite.
		if(DRData.DRDataManager.Instance.UserManager.Player.InviteFlag)
			return;
		
		// Reset on every click so that a yes from an earlier popup does not carry over.
		IsInviteStart = false;
		
		// Button1 records a yes, and every button closes the popup; the back key is mapped to
		// Button2 and so counts as no.
		DRCommonPopUpFrameBase.OnClickDelegateType callback
					= delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
					{
						if( buttonType == DRCommonPopUpUIBase.EButtonType.Button1) {
							IsInviteStart = true;
						}
						
						popupBox.Close();
					};
		
		DRCommonPopUpUIBase.OnCloseDelegateType closeCallback
					= () =>
					{
						// The request is started from the close callback, after the popup has
						// closed, and only if yes was chosen.
						if( !IsInviteStart ) {
							return;
						}
						StartInviteCommunication();
					};
		
		// ポップアップ
		DRPopUpUtility.CreateYesNoPopup(Localization.Get("Friend_List_Best_Request"), Localization.Format("Friend_Best_Friend_Request_Message", FriendData.Player.Name), callback, closeCallback, DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
	}
	
	protected override void SettingLevelLabel()
	{
		base.SettingLevelLabel();
	}
	
	protected override void SettingSubDataLabel()
	{
		base.SettingSubDataLabel();
	}
	
	protected override void UpdateUnitDataTween()
	{
		base.UpdateUnitDataTween();
	}
	
	/// <summary>新着アイコンのTween更新処理
	/// </summary>
	private void UpdateNewIconTween()
	{
		// No blinking happens when the global manager is not present.
		if(DRGlobalCalculateManager.Inst == null) return;
		
		if(this.RefNewIconSprite != null)
		{
			this.RefNewIconSprite.alpha = DRGlobalCalculateManager.Inst.RefNewIconLowSpeedSyncTweenAlpha.value;
		}
	}
	
	/// <summary>応援送信が成功した場合
	/// </summary>
	private void OnSuccessYell()
	{
		DRCommonUIUtility.RegisterLocalNotification();
		DRPopUpUtility.CreateAlertPopup(
			Localization.Get("Yell_Send_Title"),
			string.Format(Localization.Get("Yell_Send_Message"), DRData.DRDataManager.Instance.ParameterManager.YellParameters.SenderStaminaRecoveryValue),
			Localization.Get("Common_Close"),
			DRCommonPopUpFrameBase.EButtonStyle.Blue,
			DRCommonPopUpUIBase.EPriorityLevel.Normal
			);
		// Reapplies the gray-out from FriendData.IsYellTransmited, as SetUpFriendData does.
		DRCommonUIUtility.ChangeButtonGrayOut(FriendData.IsYellTransmited, !FriendData.IsYellTransmited, RefYellButtonObj);
		RefYellIconSprite.color = FriendData.IsYellTransmited ? Color.gray : Color.white;
		this.FriendListManager.RefreshYellCount(); // フレンドの応援送信可能回数更新
		DRSharedUIUtility.ChangeFriendBadge();
	}
	
	/// <summary>申請開始通信
	/// </summary>
	private void StartInviteCommunication()
	{
		var controller = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostUserInviteRegistNetwork, false) as DRPostUserInviteRegistNetworkCtrl;
		var e = new DRNetworkEvent<DRData.DRDataPlayer>();
		e.OnSuccess = this.OnSuccessInvite;
		// The invite request is keyed by the friend's invite code, not the player ID.
		controller.Init(FriendData.Player.InviteCode, e);
	}
	
	/// <summary>申請開始 通信成功
	/// </summary>
	private void OnSuccessInvite(DRData.DRDataPlayer inviter)
	{
		// Closing this alert calls ReCreateFriendList to rebuild the whole list.
		DRPopUpUtility.CreateAlertPopup(
			Localization.Get("UserInvitation_InvitePopUP_Title"),
			Localization.Format("Friend_Best_Friedn_Send_Request", FriendData.Player.Name),
			Localization.Get("Common_Close"),
			DRCommonPopUpFrameBase.EButtonStyle.Blue,
			DRCommonPopUpUIBase.EPriorityLevel.Game,
			this.FriendListManager.ReCreateFriendList
		);
	}
}
