/*
 * User-name entry screen of the tutorial. At scene start, the input is prefilled with a name kept
 * from an earlier pass or, if none was kept, a random one from a fixed list, and the stored name
 * is then cleared. The use button is enabled only while the input is non-empty. Pressing it sends
 * the escaped name; on success the name is stored, the tutorial advances, and the button's
 * DRSceneChange runs once tutorial mode ends. Confirming the back popup instead advances the
 * tutorial and returns to the title scene, with IsBack selecting that target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ユーザー名登録画面
/// </summary>
public class DRTutorialUserNameRegist : MonoBehaviour
{
	public UIButton Button;
	public UILabel Label;
	public UIInput InputName;

	//!< ある画面でボタンアニメーションの途中で
	//!< 次の動作に移るのを防ぐためのもの
	bool IsBack = false;
	/// <summary>
	/// Set by the confirmation popup's buttons and read only in its close callback, where a yes
	/// becomes IsBack.
	/// </summary>
	bool IsTitleBack = false;

	void OnStartScene()
	{
		IsBack = false;
		IsTitleBack = false;

		// ランダムで表示名を決定し、入力欄に表示する
		OnSettingRandomName();

		// Cleared after the prefill, so the stored name is set again only by OnSuccessCommunicate.
		DRTemporaryGameData.NewUserRegistData.UserName = string.Empty;
	}

	public void OnSubmit()
	{
		// Same rule as OnChangeInput: an empty value disables the use button and any other value
		// enables it.
		if (!string.IsNullOrEmpty(InputName.value))
		{
			ButtonEnabel(true);
		}
		else
		{
			ButtonEnabel(false);
		}
	}

	//----------------------------------------------
	//!< 入力値がかわったらボタンをアクティブにする
	public void OnChangeInput()
	{
		if (!string.IsNullOrEmpty(InputName.value))
		{
			ButtonEnabel(true);
		}
		else
		{
			ButtonEnabel(false);
		}
	}

	//!< 使用ボタンが押された
	public void OnPushButton()
	{
		string Name = InputName.value;
		// Percent-escapes the name before sending, e.g. a space becomes %20 and each Japanese
		// character becomes several %XX groups.
		Name = System.Uri.EscapeDataString(Name);
		DRPutUserNetworkCtrl ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUser) as DRPutUserNetworkCtrl;
		DRNetworkEventDefault Event = new DRNetworkEventDefault();
		Event.OnSuccess = this.OnSuccessCommunicate;
		Event.OnCloseFatalPopUp = this.OnCloseFatalPopUp;
		ctrl.Init(Name, Event);
	}

	//!< 送信に成功
	public void OnSuccessCommunicate()
	{
		// Stores the raw input value, not the escaped string that was sent.
		DRTemporaryGameData.NewUserRegistData.UserName = InputName.value;

		// 進行度+1
		DRTutorialUtility.NextTutorial();

		// チュートリアル進行
		StartCoroutine(WaitTutorialEnd());
	}

	public void OnCloseFatalPopUp()
	{
		// チュートリアルを終了する
		DRTutorialUtility.DisableTutorial();
	}

	public void OnSettingRandomName()
	{
		// The list is rebuilt on each call, and one entry is picked with Random.Range(0, Count),
		// whose upper bound is exclusive. One name appears twice, so it is twice as likely as the
		// others.
		List<string> ComputerRandomNameList = new List<string>();
		ComputerRandomNameList.Add("アイギナ");
		ComputerRandomNameList.Add("アラン");
		ComputerRandomNameList.Add("イオ");
		ComputerRandomNameList.Add("イリス");
		ComputerRandomNameList.Add("ウィル");
		ComputerRandomNameList.Add("ウーヴ");
		ComputerRandomNameList.Add("エリック");
		ComputerRandomNameList.Add("エルギス");
		ComputerRandomNameList.Add("オルストリア");
		ComputerRandomNameList.Add("オルレアン");
		ComputerRandomNameList.Add("カーラ");
		ComputerRandomNameList.Add("カイン");
		ComputerRandomNameList.Add("キューブ");
		ComputerRandomNameList.Add("キルキス");
		ComputerRandomNameList.Add("クラリス");
		ComputerRandomNameList.Add("クルト");
		ComputerRandomNameList.Add("ケルガー");
		ComputerRandomNameList.Add("ケント");
		ComputerRandomNameList.Add("コーネリアス");
		ComputerRandomNameList.Add("コルフィ");
		ComputerRandomNameList.Add("サーラ");
		ComputerRandomNameList.Add("サンク");
		ComputerRandomNameList.Add("シュウト");
		ComputerRandomNameList.Add("シリウス");
		ComputerRandomNameList.Add("スイフト");
		ComputerRandomNameList.Add("セリス");
		ComputerRandomNameList.Add("セレナ");
		ComputerRandomNameList.Add("ソアラ");
		ComputerRandomNameList.Add("ソーニャ");
		ComputerRandomNameList.Add("ダイン");
		ComputerRandomNameList.Add("ダグラス");
		ComputerRandomNameList.Add("ツヴァイス");
		ComputerRandomNameList.Add("ティト");
		ComputerRandomNameList.Add("デイン");
		ComputerRandomNameList.Add("トーマス");
		ComputerRandomNameList.Add("ナターシャ");
		ComputerRandomNameList.Add("ナタリー");
		ComputerRandomNameList.Add("ニーナ");
		ComputerRandomNameList.Add("ニンベルン");
		ComputerRandomNameList.Add("ネネ");
		ComputerRandomNameList.Add("ネルガル");
		ComputerRandomNameList.Add("ノア");
		ComputerRandomNameList.Add("ノルン");
		ComputerRandomNameList.Add("ハーメルン");
		ComputerRandomNameList.Add("ハインリッヒ");
		ComputerRandomNameList.Add("ヒューイ");
		ComputerRandomNameList.Add("ヒルダ");
		ComputerRandomNameList.Add("フェルグス");
		ComputerRandomNameList.Add("フランベル");
		ComputerRandomNameList.Add("ヘラルド");
		ComputerRandomNameList.Add("ヘレン");
		ComputerRandomNameList.Add("ホーク");
		ComputerRandomNameList.Add("ホルス");
		ComputerRandomNameList.Add("マイク");
		ComputerRandomNameList.Add("マリーナ");
		ComputerRandomNameList.Add("ミネルバ");
		ComputerRandomNameList.Add("ミルフィ");
		ComputerRandomNameList.Add("ムーラ");
		ComputerRandomNameList.Add("ムスタング");
		ComputerRandomNameList.Add("メーリン");
		ComputerRandomNameList.Add("モーリス");
		ComputerRandomNameList.Add("モルダ");
		ComputerRandomNameList.Add("ヤナフ");
		ComputerRandomNameList.Add("ヤン");
		ComputerRandomNameList.Add("ユリアン");
		ComputerRandomNameList.Add("ユリシーズ");
		ComputerRandomNameList.Add("ヨハン");
		ComputerRandomNameList.Add("ライナス");
		ComputerRandomNameList.Add("ラガルト");
		ComputerRandomNameList.Add("リューク");
		ComputerRandomNameList.Add("リンダ");
		ComputerRandomNameList.Add("ルーク");
		ComputerRandomNameList.Add("ルビィ");
		ComputerRandomNameList.Add("レオナルド");
		ComputerRandomNameList.Add("レックス");
		ComputerRandomNameList.Add("ローラ");
		ComputerRandomNameList.Add("ロット");
		ComputerRandomNameList.Add("ワード");
		ComputerRandomNameList.Add("シモーネ");
		ComputerRandomNameList.Add("チョウピル");
		ComputerRandomNameList.Add("マンゾ");
		ComputerRandomNameList.Add("ケイビィ");
		ComputerRandomNameList.Add("デラディ");
		ComputerRandomNameList.Add("パヤオウ");
		ComputerRandomNameList.Add("ハガー");
		ComputerRandomNameList.Add("ダンディ");
		ComputerRandomNameList.Add("メンプラット");
		ComputerRandomNameList.Add("エイビィ");
		ComputerRandomNameList.Add("ミチザネ");
		ComputerRandomNameList.Add("オノディ");
		ComputerRandomNameList.Add("ナガスカ");
		ComputerRandomNameList.Add("ミジュタヌ");
		ComputerRandomNameList.Add("ダブルマウント");
		ComputerRandomNameList.Add("ルーク");
		ComputerRandomNameList.Add("カトゥン");
		ComputerRandomNameList.Add("ロドリゲス");
		ComputerRandomNameList.Add("ミレーヌ");
		ComputerRandomNameList.Add("ライアン");
		ComputerRandomNameList.Add("カリン");
		ComputerRandomNameList.Add("ロベルト");
		ComputerRandomNameList.Add("スワキ");

		// 入力時にシステムが内部テキストを表示する場合があるため
		// ここでは単純に表示用のテキストだけの変更のみで行う
		InputName.value = !string.IsNullOrEmpty(DRTemporaryGameData.NewUserRegistData.UserName) ? DRTemporaryGameData.NewUserRegistData.UserName : ComputerRandomNameList[Random.Range(0, ComputerRandomNameList.Count)];

		// The prefilled name is never empty, so the use button starts enabled.
		ButtonEnabel(true);
	}

	//!< Backボタンが押された或いはAndroidBackボタンが押された
	public void OnBackButton()
	{
		PushBackButtonTitleBack();
	}

	//!< ボタンの有効化処理
	private void ButtonEnabel(bool enable)
	{
		Button.isEnabled = enable;
		if (Button.isEnabled)
		{
			Label.color = Button.hover;
		}
		else
		{
			Label.color = Button.disabledColor;
		}
	}

	IEnumerator WaitTutorialEnd()
	{
		while (DRTutorialUtility.IsTutorialMode)
		{
			yield return null;
		}
		// IsBack is set only by the title-back path, so it chooses between the boot title scene
		// and the button's own scene change.
		if (IsBack)
		{
			IsBack = false;
			DRCommonUIUtility.ChangeScene(DRConstant.Scene.BootTitleScene.ToString());
		}
		else
		{
			// Tweenの終了後にボタンを有効に戻し、シーン遷移
			DRSceneChange SceneChanger = Button.gameObject.GetComponent<DRSceneChange>();
			if (SceneChanger)
			{
				SceneChanger.OnSceneChange();
			}
		}
	}

	//!< 戻るボタンを押した場合
	private void PushBackButtonTitleBack()
	{
		DRCommonPopUpMessageBox.Settings TitleBackPopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		// Button1 (yes) arms IsTitleBack and Button2 (no) clears it; the flag is acted on only in
		// the close callback, after the popup has closed.
		DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate = (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType) => {
			switch (buttonType)
			{
				case DRCommonPopUpUIBase.EButtonType.Button1:
					IsTitleBack = true;
					break;
				case DRCommonPopUpUIBase.EButtonType.Button2:
					IsTitleBack = false;
					break;
			}
			DRPopUpUtility.Close(TitleBackPopUpSetting);
		};

		// On yes the flag moves to IsBack, the tutorial advances, and WaitTutorialEnd then goes to
		// the boot title scene.
		DRCommonPopUpUIBase.OnCloseDelegateType OnCloseDelegateType = () => {
			if (IsTitleBack == true)
			{
				IsTitleBack = false;
				IsBack = true;
				DRTutorialUtility.NextTutorial();
				StartCoroutine(WaitTutorialEnd());
			}
		};

		TitleBackPopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		TitleBackPopUpSetting.Message = Localization.Get("Common_TitleBack");
		TitleBackPopUpSetting.Button1Text = Localization.Get("Common_Yes");
		TitleBackPopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		TitleBackPopUpSetting.Button2Text = Localization.Get("Common_No");
		TitleBackPopUpSetting.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		// The Android back key acts as the No button.
		TitleBackPopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		TitleBackPopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		TitleBackPopUpSetting.OnClickDelegate = OnClickDelegate;
		TitleBackPopUpSetting.OnCloseDelegate = OnCloseDelegateType;

		DRPopUpUtility.Add(TitleBackPopUpSetting);
	}
}
