/*
 * Shows one piece of user equipment in a window: its icon, name, HP, attack, recovery, cost and
 * limit text, plus icon buttons whose UIButtonMessage actions come from a list the caller passes
 * in. Callers pass the data with SettingEquipmentData and then draw it with RefreshEquipmentUI, or
 * with TweenRefreshEquipmentUI to fade the old values out, swap them and fade back in. Update runs
 * a long-press timer that opens the detail scene, and it copies the optional TweenAlpha value onto
 * the parameter labels each frame. EquipmentData is shared by every method and may be null, which
 * draws an empty slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class DREquipmentWindowData : MonoBehaviour
{
	//===========================================================================
	// SerializeField
	//===========================================================================

	/// <summary>
	/// 装備パラメータデータ
	/// </summary>
	public EquipmentParameterData RefEquipmentParameterData;

	/// <summary>
	/// 装備アイコンデータのオブジェクト
	/// </summary>
	public GameObject RefEquipmentIconDataObj;

	/// <summary>
	/// スライドフェードSceneStartのデータ
	/// </summary>
	public DRUIMoveSceneStart RefSlideFadeUIData;

	/// <summary>
	/// 長押しで装備詳細に遷移するのを待っているか
	/// </summary>
	private bool IsWaitStartButtonPress;

	/// <summary>
	/// 経過時間
	/// </summary>
	private float WaitCounter;

	//===========================================================================
	// Public
	//===========================================================================

	/// <summary>
	/// パラメータラベルの色
	/// </summary>
	public Color LabelColor = Color.white;
	/// <summary>
	/// Used only for the cost label, in both the empty and filled states; the HP, attack and
	/// recovery labels use LabelColor.
	/// </summary>
	public Color CostLabelColor = Color.white;

	/// <summary>
	/// 輝度調整をする文字列にするか
	/// </summary>
	public bool IsBrightColor = true;

	/// <summary>
	/// アウトラインを無視するか
	/// </summary>
	public bool IsIgnoreOutline = true;

	/// <summary>
	/// 詳細シーンから戻るときの遷移元のシーン名
	/// </summary>
	public string DetailPreviousSceneName = string.Empty;

	/// <summary>
	/// ボタンメッセージリスト
	/// </summary>
	private List<UIButtonMessage> ButtonMessageList = new List<UIButtonMessage>();

	//===========================================================================
	// Private
	//===========================================================================

	/// <summary>
	/// 装備データ
	/// </summary>
	private DRData.DRDataUserEquipment EquipmentData;

	/// <summary>
	/// アイコンボタンデータ
	/// </summary>
	private List<DRCommonUIUtility.IconButtonData> IconButtonDataList = new List<DRCommonUIUtility.IconButtonData>();

	/// <summary>
	/// 装備ステータスデータ用の構造体
	/// </summary>
	[System.Serializable]
	public class EquipmentParameterData
	{
		/// <summary>
		/// 装備名ラベル
		/// </summary>
		public UILabel EquipmentNameLabel;

		/// <summary>
		/// HPラベル
		/// </summary>
		public UILabel HpValueLabel;

		/// <summary>
		/// 攻撃ラベル
		/// </summary>
		public UILabel AttackValueLabel;

		/// <summary>
		/// 回復ラベル
		/// </summary>
		public UILabel RecoveryValueLabel;

		/// <summary>
		/// コストラベル
		/// </summary>
		public UILabel CostValueLabel;

		/// <summary>
		/// 制限説明ラベル
		/// </summary>
		public UILabel EquipLimitDescriptionLabel;

		/// <summary>
		/// 装備アイコンテクスチャ
		/// </summary>
		public UITexture EquipmentIconTexture;

		/// <summary>
		/// パラメータのTween
		/// </summary>
		public TweenAlpha ParameterTweenAlpha;
	}

	/// <summary>
	/// The long-press check runs before the alpha copy. The alpha copy makes the name and value
	/// labels follow ParameterTweenAlpha.value while it plays.
	/// </summary>
	private void Update()
	{
		SelectEquipmentButtonKeepPress();
		UpdateParameterLabelAlpha();
	}

	/// <summary>
	/// UIに必要な情報を設定する
	/// </summary>
	/// <param name="equipmentData">装備データ</param>
	/// <param name="iconButtonDataList">アイコンボタンデータ</param>
	public void SettingEquipmentData(DRData.DRDataUserEquipment equipmentData, List<DRCommonUIUtility.IconButtonData> iconButtonDataList)
	{
		EquipmentData = equipmentData;
		// When a different list is passed in, the list held until now is emptied in place before
		// the reference is replaced. Passing the same list again leaves its contents intact.
		if (IconButtonDataList != iconButtonDataList)
		{
			IconButtonDataList.Clear();
		}
		IconButtonDataList = iconButtonDataList;

		// 装備ステータスTweenAlphaがあれば、アルファをリセット
		if (RefEquipmentParameterData.ParameterTweenAlpha != null)
		{
			// Resets to fully visible, so new data is not hidden by a value of 0 left over from an
			// earlier fade-out.
			RefEquipmentParameterData.ParameterTweenAlpha.value = 1.0f;
		}

		// 装備アイコンのアクティブセット
		bool isEquipmentIconActive = !(EquipmentData == null);
		// With no equipment the icon object is turned off and no texture load starts.
		RefEquipmentParameterData.EquipmentIconTexture.gameObject.SetActive(isEquipmentIconActive);

		// 装備アイコンテクスチャを設定する
		if (isEquipmentIconActive)
		{
			// Loads the icon for this equipment's master data into the UITexture in the
			// background, so the texture can appear a little after this method returns.
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexEquipmentIcon,
			                               EquipmentData.MasterEquipMent,
			                               RefEquipmentParameterData.EquipmentIconTexture,
			                               null,
			                               false);
		}

		// ボタンメッセージリストを初期化
		ButtonMessageList.Clear();

		// ボタンメッセージをリストに追加
		if (RefEquipmentIconDataObj != null)
		{
			// GetComponents returns every UIButtonMessage on that single object. SettingIconButton
			// pairs the i-th component with the i-th IconButtonData, so the component order
			// decides which action each button gets.
			UIButtonMessage[] tempButtonMessage = RefEquipmentIconDataObj.GetComponents<UIButtonMessage>();
			ButtonMessageList.AddRange(tempButtonMessage);
		}

		// With empty function names the buttons do nothing until RefreshEquipmentUI calls
		// SettingIconButton. That is why SettingEquipmentData must come first.
		for (int i = 0; i < ButtonMessageList.Count; i++)
		{
			// まずは機能をリセットしておく
			ButtonMessageList[i].functionName = string.Empty;
		}
	}

	/// <summary>
	/// 装備UIを更新する
	/// </summary>
	public void RefreshEquipmentUI()
	{
		// 装備ステータスの設定
		if (RefEquipmentParameterData.EquipmentNameLabel != null)
		{
			// The name label is optional. The four value labels below are not null-checked and
			// must be assigned.
			RefEquipmentParameterData.EquipmentNameLabel.text = EquipmentData != null ? EquipmentData.MasterEquipMent.EquipmentName : string.Empty;
		}

		// An empty slot shows the localized hyphen in every value label and restores the plain
		// colors.
		if (EquipmentData == null)
		{
			RefEquipmentParameterData.HpValueLabel.text = Localization.Get("Common_Hyphen");
			RefEquipmentParameterData.AttackValueLabel.text = Localization.Get("Common_Hyphen");
			RefEquipmentParameterData.RecoveryValueLabel.text = Localization.Get("Common_Hyphen");
			RefEquipmentParameterData.CostValueLabel.text = Localization.Get("Common_Hyphen");

			if (RefEquipmentParameterData.EquipLimitDescriptionLabel != null)
			{
				RefEquipmentParameterData.EquipLimitDescriptionLabel.text = string.Empty;
			}

			RefEquipmentParameterData.HpValueLabel.color = LabelColor;
			RefEquipmentParameterData.AttackValueLabel.color = LabelColor;
			RefEquipmentParameterData.RecoveryValueLabel.color = LabelColor;
			RefEquipmentParameterData.CostValueLabel.color = CostLabelColor;
		}
		else
		{
			// The correction is always 0 here, so each label shows only the master value.
			int correctionValue = 0;

			DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.HpValueLabel, EquipmentData.MasterEquipMent.Hp, correctionValue, LabelColor, true, true, IsBrightColor, IsIgnoreOutline);
			DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.AttackValueLabel, EquipmentData.MasterEquipMent.Attack, correctionValue, LabelColor, true, true, IsBrightColor, IsIgnoreOutline);
			DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.RecoveryValueLabel, EquipmentData.MasterEquipMent.RecoveryCapacity, correctionValue, LabelColor, true, true, IsBrightColor, IsIgnoreOutline);
			// The cost label uses CostLabelColor and passes false as the sixth argument, where the
			// other three labels pass true.
			DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.CostValueLabel, EquipmentData.MasterEquipMent.Cost, correctionValue, CostLabelColor, true, false, IsBrightColor, IsIgnoreOutline);

			if (RefEquipmentParameterData.EquipLimitDescriptionLabel != null)
			{
				RefEquipmentParameterData.EquipLimitDescriptionLabel.text = EquipmentData.MasterEquipMent.LimitDescription;
			}
		}

		// Applies the current tween value right away, so labels just rewritten do not stay at full
		// alpha until the next Update.
		UpdateParameterLabelAlpha();

		// アイコンボタンセットを設置する
		SettingIconButton(IconButtonDataList);
	}

	/// <summary>
	/// 装備UIのTweenのセットを行う
	/// </summary>
	public void TweenRefreshEquipmentUI(bool isForward)
	{
		// Tweenがなければ、すぐに表示するUIの設定を行う
		if (RefEquipmentParameterData.ParameterTweenAlpha == null)
		{
			// Without a tween the new values are drawn at once and nothing fades.
			RefreshEquipmentUI();
			return;
		}

		// 表示する前のステータスのTweenを作成
		RefEquipmentParameterData.ParameterTweenAlpha.from       = isForward ? 0.0f : 1.0f;
		RefEquipmentParameterData.ParameterTweenAlpha.to         = isForward ? 1.0f : 0.0f;
		RefEquipmentParameterData.ParameterTweenAlpha.eventReceiver    = gameObject;
		RefEquipmentParameterData.ParameterTweenAlpha.callWhenFinished = isForward ? "" : "FinishedDisableTweenAlpha";
		// Rewinds first, so the tween starts from the new `from` value even if it played to the
		// end before.
		RefEquipmentParameterData.ParameterTweenAlpha.ResetToBeginning();
		RefEquipmentParameterData.ParameterTweenAlpha.Play(true);
	}

	//---------------------------------------------
	// ボタンイベント関連
	//---------------------------------------------

	/// <summary>
	/// 装備選択ボタン押下
	/// </summary>
	public void OnSelectAttachEquipmentButtonClick()
	{
		// Cancels any long press in progress, so Update cannot also open the detail scene after
		// this click.
		IsWaitStartButtonPress = false;
		WaitCounter = 0.0f;

		// Prepares the attach-equipment selection list with AttachEquipScene as the scene to
		// return to, before the scene change below.
		DREquipmentSelectUIUtility.SetUpEquipmentSelectUI(DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment, "AttachEquipScene", "Formation_EquipmentSelect_Select");

		if (!IsWaitStartButtonPress)
		{
			SysGame.Sound.PlaySE("SE_Cmn_Button_Unit");
		}

		// Uses the slide-fade transition data when it is assigned, and the default transition
		// otherwise.
		if (RefSlideFadeUIData != null)
		{
			DRCommonUIUtility.ChangeScene("EquipmentSelectScene", RefSlideFadeUIData);
		}
		else
		{
			DRCommonUIUtility.ChangeScene("EquipmentSelectScene");
		}
	}

	/// <summary>
	/// 装備詳細ボタン押下
	/// </summary>
	public void OnEquipmentDetailButtonClick()
	{
		// An empty slot has no details to show, so a click on it does nothing and plays no sound.
		if (EquipmentData == null)
		{
			return;
		}

		IsWaitStartButtonPress = false;
		WaitCounter = 0.0f;

		// Opens the detail scene for this equipment and passes DetailPreviousSceneName as the
		// scene to return to.
		DRCommonUIUtility.ChangeEquipmentDetailScene(DetailPreviousSceneName, this.EquipmentData);
		SysGame.Sound.PlaySE("SE_Cmn_Button_Unit");
	}

	/// <summary>
	/// 装備詳細ボタン押下中
	/// </summary>
	public void OnEquipmentDetailButtonPress()
	{
		if (EquipmentData == null)
		{
			return;
		}

		// Starts the long-press timer. If a click clears the flag before the threshold, the detail
		// scene opens through the click handler instead.
		IsWaitStartButtonPress = true;
		WaitCounter = 0.0f;

		SysGame.Sound.PlaySE("SE_Cmn_Button_Unit");
	}

	/// <summary>
	/// 装備データ得る
	/// </summary>
	public DRData.DRDataUserEquipment GetEquipmentData()
	{
		return this.EquipmentData;
	}

	//---------------------------------------------
	// Pure Private
	//---------------------------------------------

	/// <summary>
	/// アイコンボタンのメッセージ設定
	/// </summary>
	private void SettingIconButton(List<DRCommonUIUtility.IconButtonData> buttonData)
	{
		for (int i = 0; i < ButtonMessageList.Count; i++)
		{
			// The target is set before the count check, so buttons beyond the data also point here
			// but keep the empty function name from SettingEquipmentData. For example, 3 buttons
			// and 2 data entries give the third button a target and no action.
			ButtonMessageList[i].target = gameObject;

			// ボタン受け渡し用のデータが無くなれば終了
			if (buttonData.Count <= i) 
			{
				break;
			}

			ButtonMessageList[i].functionName = buttonData[i].FunctionName;
			ButtonMessageList[i].trigger      = buttonData[i].ButtonTrigger;
		}
	}

	//---------------------------------------------
	// Update
	//---------------------------------------------

	/// <summary>
	/// 装備名ボタンキープ押下
	/// </summary>
	private void SelectEquipmentButtonKeepPress()
	{
		// While no press is pending the counter stays at 0, so every new press times from zero.
		if (!IsWaitStartButtonPress)
		{
			WaitCounter = 0.0f;
			return;
		}

		WaitCounter += Time.deltaTime;

		// The comparison is strict, so the detail scene opens on the first frame where the total
		// time held goes past DRConstant.KeepPressing.
		if (WaitCounter <= DRConstant.KeepPressing)
		{
			return;
		}

		// The flag is cleared before the scene change, so the transition is requested only once
		// per press.
		IsWaitStartButtonPress = false;
		DRCommonUIUtility.ChangeEquipmentDetailScene(DetailPreviousSceneName, this.EquipmentData);
	}

	//---------------------------------------------
	// MessageBroadcast
	//---------------------------------------------

	/// <summary>
	/// ステータスを最初の状態に戻して表示
	/// </summary>
	private void FinishedDisableTweenAlpha()
	{
		// This method is reached by name through callWhenFinished, so renaming it stops the fade
		// back in. It redraws the data while the labels are at alpha 0 and then starts the forward
		// fade.
		RefreshEquipmentUI();
		TweenRefreshEquipmentUI(true);
	}

	//---------------------------------------------
	// UI
	//---------------------------------------------

	/// <summary>
	/// 装備UIを登録したTweenAlpha値で更新する
	/// </summary>
	private void UpdateParameterLabelAlpha()
	{
		// When a tween is assigned, all five labels below must be assigned as well, because none
		// of them is null-checked.
		if (RefEquipmentParameterData.ParameterTweenAlpha == null)
		{
			return;
		}

		RefEquipmentParameterData.EquipmentNameLabel.alpha   = RefEquipmentParameterData.ParameterTweenAlpha.value;
		RefEquipmentParameterData.HpValueLabel.alpha         = RefEquipmentParameterData.ParameterTweenAlpha.value;
		RefEquipmentParameterData.AttackValueLabel.alpha     = RefEquipmentParameterData.ParameterTweenAlpha.value;
		RefEquipmentParameterData.RecoveryValueLabel.alpha   = RefEquipmentParameterData.ParameterTweenAlpha.value;
		RefEquipmentParameterData.CostValueLabel.alpha       = RefEquipmentParameterData.ParameterTweenAlpha.value;
	}
}
