/*
 * Confirmation popup for the initial party choice in the tutorial. The opener fills in the party
 * faces, the user name and the chosen type, and the register button sends that type to the server.
 * On success the popup closes and tells the owning character-selection window to finish. On a
 * fatal error it disables the tutorial and closes. Closing with the back button restores the
 * tutorial window color that the opener darkened.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// パーティーポップアップクラス
/// </summary>
public class DRTutorialRegistrationPopup : DRPopUpWindowBase
{
	public UILabel UserName;
	public List<UITexture> PartyTextureList = new List<UITexture>(); //!< 絵を表示するためのList
	public DRTutorialUserCharacterRegist TutorialWindow;
	public DRData.EInitialUnitsType SelectType;

	// Update is called once per frame
	void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnPushBuckButton();
		}
	}

	/// <summary>
	/// 戻るボタンが押された
	/// </summary>
	public void OnPushBuckButton()
	{
		DRPopUpUtility.Close(this.Settings);

		Color light = new Color(1.0f, 1.0f, 1.0f);
		// White undoes the 0.5 gray that DRTutorialUserCharacterRegist.OnPushSelectButton applied
		// when opening this popup.
		DRTutorialUtility.SetTutorialWindowColor(light);
	}

	/// <summary>
	/// 使用ボタンが押された
	/// </summary>
	public void OnPushRegistButton()
	{
		DRPutTutorialInitialUnitNetworkCtrl ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutTutorialInitialUnit) as DRPutTutorialInitialUnitNetworkCtrl;
		DRNetworkEventDefault Event = new DRNetworkEventDefault();
		Event.OnSuccess = this.OnSuccessSelectInitialUnit;
		Event.OnCloseFatalPopUp = this.OnCloseFatalPopUp;
		// SelectType must already be set through InitializeType before this button is pressed,
		// since it is the value sent.
		ctrl.Init(SelectType, Event);
	}

	/// <summary>
	/// 初期パーティ選択の通信に成功した
	/// </summary>
	void OnSuccessSelectInitialUnit()
	{
		DRPopUpUtility.Close(this.Settings);

		TutorialWindow.FinishCharacterSelect();
	}

	/// <summary>
	/// FatalPopUpを抜けた
	/// </summary>
	void OnCloseFatalPopUp()
	{
		// チュートリアルを終了する
		DRTutorialUtility.DisableTutorial();
		DRPopUpUtility.Close(this.Settings);
	}

	/// <summary>
	/// ユーザーパーティのList初期化処理
	/// </summary>
	public void InitializePartyList(DRData.DRDataInitialUnitGroup GroupData)
	{
		for (int i = 0; i < PartyTextureList.Count; ++i)
		{
			// Unit i goes into texture i, so GroupData.UnitList needs at least as many entries as
			// PartyTextureList.
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, GroupData.UnitList[i], PartyTextureList[i]);
		}
	}

	//!< ユーザー名初期化処理
	public void InitializeUserName()
	{
		UserName.text = DRTemporaryGameData.NewUserRegistData.UserName;
	}

	//!< 選択タイプ初期化処理
	public void InitializeType(DRData.EInitialUnitsType type)
	{
		SelectType = type;
	}

}
