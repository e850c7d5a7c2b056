/*
 * Creates network controllers on demand. A static table maps each communication type to a
 * NetworkBase subclass, and StartCommunication builds a new GameObject that survives scene loads
 * and carries that component. The caller gets the component back with its type and popup flags
 * already set. StopCommunication is the matching teardown and destroys the whole GameObject. No
 * pool or list of live controllers is kept, so every start creates a separate object, and the
 * caller owns it until it passes it to StopCommunication.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static DRConstant;

/// <summary>
/// 通信の種類ごとに通信クラスを一つのGameObjectとして作り、終わったら破棄する
/// </summary>
public static class DRCommunicationManager
{
	/// <summary>
	/// 通信の種類と通信クラス
	/// </summary>
	private static readonly Dictionary<ECommunicationType, Type> CtrlTypes = new Dictionary<ECommunicationType, Type>()
	{
		{ ECommunicationType.GetAvailableServer,			typeof(DRGetAvailableServerNetworkCtrl) },
		{ ECommunicationType.PostLogin,						typeof(DRPostLoginNetworkCtrl) },
		{ ECommunicationType.GetUpdateMasterTable,			typeof(DRGetUpdateMasterNetworkCtrl) },
		{ ECommunicationType.GetMasterTable,				typeof(DRGetMasterNetworkCtrl) },
		{ ECommunicationType.PutUser,						typeof(DRPutUserNetworkCtrl) },
		{ ECommunicationType.PutComment,					typeof(DRPutUserCommentNetworkCtrl) },
		{ ECommunicationType.PutUserStaminaRecover,			typeof(DRPutUserStaminaRecoverNetworkCtrl) },
		{ ECommunicationType.PutUserReviewVersion,			typeof(DRPutUserReviewVersionNetworkCtrl) },
		{ ECommunicationType.GetUserSearchByInviteCode,		typeof(DRGetUserSearchByInviteCodeNetworkCtrl) },
		{ ECommunicationType.PutUserParty,					typeof(DRPutUserPartyNetworkCtrl) },
		{ ECommunicationType.PutUserPartyPossession,		typeof(DRPutUserPartyPossessionNetworkCtrl) },
		{ ECommunicationType.PostUserPartyFeedback,			typeof(DRPostUserPartyFeedbackNetworkCtrl) },
		{ ECommunicationType.DeleteFriend,					typeof(DRDeleteFriendNetworkCtrl) },
		{ ECommunicationType.PutFriendFavorite,				typeof(DRPutFriendFavoriteNetworkCtrl) },
		{ ECommunicationType.PostFriendRequest,				typeof(DRPostFriendRequestNetworkCtrl) },
		{ ECommunicationType.GetUserHome,					typeof(DRGetUserHomeNetworkCtrl) },
		{ ECommunicationType.PutUserInfo,					typeof(DRPutUserInformationNetworkCtrl) },
		{ ECommunicationType.GetUserPresents,				typeof(DRGetUserPresentsNetworkCtrl) },
		{ ECommunicationType.PutUserPresentsReceive,		typeof(DRPutUserPresentReceiveNetworkCtrl) },
		{ ECommunicationType.PutQuestPrepare,				typeof(DRPutQuestPrepareNetworkCtrl) },
		{ ECommunicationType.PutQuestResult,				typeof(DRPutQuestResultNetworkCtrl) },
		{ ECommunicationType.PutQuestContinue,				typeof(DRPutQuestContinueNetworkCtrl) },
		{ ECommunicationType.PostVideoUploadInfo,			typeof(DRPostVideoUploadInfoNetworkCtrl) },
		{ ECommunicationType.PostVideoViewInfo,				typeof(DRPostVideoViewInfoNetworkCtrl) },
		{ ECommunicationType.PutTreasureGroupComplete,		typeof(DRPutTreasureGroupCompleteNetworkCtrl) },
		{ ECommunicationType.GetUserMission,				typeof(DRGetUserMissionNetworkCtrl) },
		{ ECommunicationType.PutUnitsGrown,					typeof(DRPutUnitsGrownNetworkCtrl) },
		{ ECommunicationType.PutUnitsEvolved,				typeof(DRPutUnitsEvolvedNetworkCtrl) },
		{ ECommunicationType.PutUnitsLimitBreak,			typeof(DRPutUnitsLimitBreakNetworkCtrl) },
		{ ECommunicationType.PutUnitsOvermaxLevel,			typeof(DRPutUnitsOverMaxLevelNetworkCtrl) },
		{ ECommunicationType.PutUnitsFavorite,				typeof(DRPutUnitsFavoriteNetworkCtrl) },
		{ ECommunicationType.DeleteUnit,					typeof(DRDeleteUnitNetworkCtrl) },
		{ ECommunicationType.PostUserInviteRegistNetwork,	typeof(DRPostUserInviteRegistNetworkCtrl) },
		{ ECommunicationType.PostCooperationIncentive,		typeof(DRPostCooperationIncentiveNetworkCtrl) },
		{ ECommunicationType.PostMagicStonePurchase,		typeof(DRPostMagicStonePurchaseNetworkCtrl) },
		{ ECommunicationType.PostShopExchange,				typeof(DRPostShopExchangeNetworkCtrl) },
		{ ECommunicationType.PostGachaFreeResult,			typeof(DRPostGachaFreeResultNetworkCtrl) },
		{ ECommunicationType.PostGachaPaidResult,			typeof(DRPostGachaPaidResultNetworkCtrl) },
		{ ECommunicationType.PostGachaTicketResult,			typeof(DRPostGachaTicketResultNetworkCtrl) },
		{ ECommunicationType.GetMigrateUserInfo,			typeof(DRGetMigrateUserInfoNetworkCtrl) },
		{ ECommunicationType.PutMigrateRegist,				typeof(DRPutMigrateRegistNetworkCtrl) },
		{ ECommunicationType.PutMigrateExecute,				typeof(DRPutMigrateExecuteNetworkCtrl) },
		{ ECommunicationType.GetSecretQuestions,			typeof(DRGetSecretQuestionsNetworkCtrl) },
		{ ECommunicationType.PostMigrateMission,			typeof(DRPostMigrateMissionNetworkCtrl) },
		{ ECommunicationType.GetResourceManifest,			typeof(DRGetResourceManifestNetworkCtrl) },
		{ ECommunicationType.PutOptionSettingRegist,		typeof(DRPutOptionSettingRegistNetworkCtrl) },
		{ ECommunicationType.GetSettings,					typeof(DRGetSettingsNetworkCtrl) },
		{ ECommunicationType.PutTutorial,					typeof(DRPutTutorialNetworkCtrl) },
		{ ECommunicationType.PutTutorialInitialUnit,		typeof(DRPutTutorialInitialUnitNetworkCtrl) },
		{ ECommunicationType.PostTutorialGachaResult,		typeof(DRPostTutorialGachaResultNetworkCtrl) },
		{ ECommunicationType.GetServerState,				typeof(DRGetServerStateNetworkCtrl) },
		{ ECommunicationType.GetUserSupportContact,			typeof(DRGetUserSupportContactNetworkCtrl) },
		{ ECommunicationType.PutUserFragmentSoulExchange,	typeof(DRPutUserFragmentSoulExchangeNetworkCtrl) },
		{ ECommunicationType.PutUserRingExchange,			typeof(DRPutUserRingExchangeNetworkCtrl) },
		{ ECommunicationType.PutUserFriendPointCharge,		typeof(DRPutUserFriendPointChargeNetworkCtrl) },
		{ ECommunicationType.PutUnitsEquipment,				typeof(DRPutUnitsEquipmentNetworkCtrl) },
		{ ECommunicationType.DeleteEquipment,				typeof(DRDeleteEquipmentNetworkCtrl) },
		{ ECommunicationType.PostFriendYell,				typeof(DRPostFriendYellNetworkCtrl) },
		{ ECommunicationType.PutUserExchangeFriendPoint,	typeof(DRPutUserExchangeFriendPointNetworkCtrl) },
		{ ECommunicationType.PostUserBattleItemDisposal,	typeof(DRPostUserBattleItemDisposalNetworkCtrl) },
		{ ECommunicationType.GetAdvertisement,				typeof(DRGetAdvertisementNetworkCtrl) },
		{ ECommunicationType.PutUseStatusPoint,				typeof(DRPutUseStatusPointNetworkCtrl) },
		{ ECommunicationType.PutResetStatusPoint,			typeof(DRPutResetStatusPointNetworkCtrl) },
		{ ECommunicationType.PutClearUsedUnits,				typeof(DRPutClearUsedUnitsNetworkCtrl) },
		{ ECommunicationType.GetSportsDayRanking,			typeof(DRGetSportsDayRankingNetworkCtrl) },
	};

	/// <summary>
	/// 通信開始：通信クラスを作って返す。呼び出し側が Init で内容を渡す
	/// </summary>
	/// <param name="type">通信の種類</param>
	/// <param name="ignoreWaitPopUp">[通信処理中] を出さない</param>
	/// <param name="ignoreCloseSuccessPopUp">成功時にダイアログを閉じない</param>
	public static NetworkBase StartCommunication(ECommunicationType type, bool ignoreWaitPopUp = false, bool ignoreCloseSuccessPopUp = false)
	{
		Type ctrlType;
		// A type missing from the table logs an error and returns null, so callers must null-check
		// the result before calling Init.
		if (!CtrlTypes.TryGetValue(type, out ctrlType))
		{
			Debug.LogError("DRCommunicationManager: no communication for " + type);
			return null;
		}

		// The object is named after the controller class, for example DRPostLoginNetworkCtrl, so
		// each live request is identifiable by name in the hierarchy.
		GameObject ctrlObject = new GameObject(ctrlType.Name);
		// The controller is not destroyed by scene loads, so a request started before a scene
		// change keeps running. Only an explicit destroy, such as StopCommunication, removes it.
		GameObject.DontDestroyOnLoad(ctrlObject);

		// Every type in the table must derive from NetworkBase. Otherwise the "as" cast yields
		// null and the assignments below throw.
		NetworkBase ctrl = ctrlObject.AddComponent(ctrlType) as NetworkBase;
		ctrl.Type = type;
		// The popup flags are set after AddComponent, so they are not yet set while the
		// component's Awake or OnEnable runs.
		ctrl.IgnoreCommunincationWaitPopUp = ignoreWaitPopUp;
		ctrl.IgnoreCloseSuccessCommunincationPopUp = ignoreCloseSuccessPopUp;
		return ctrl;
	}

	/// <summary>
	/// 通信終了：通信クラスのGameObjectを破棄する
	/// </summary>
	public static void StopCommunication(NetworkBase ctrl)
	{
		// Passing null is a no-op. Destroying the GameObject removes the controller component with
		// it, at the end of the current frame.
		if (ctrl != null)
		{
			GameObject.Destroy(ctrl.gameObject);
		}
	}
}

