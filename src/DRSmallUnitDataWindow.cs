using UnityEngine;
using System;

/// <summary>
/// 小型ユニットデータウインドウ
/// </summary>
public class DRSmallUnitDataWindow : MonoBehaviour
{
	#region enum宣言

	/// <summary>
	/// ボタンタイプのenum
	/// </summary>
	public enum ButtonTypeID
	{
		Single = 0, // 単体選択
		Double, // 複数選択（編成で使用するデータ用）
	}

	#endregion

	#region 構造体宣言

	[Serializable]
	public class SettingUnitData
	{
		/// <summary>
		/// レベルラベル
		/// </summary>
		public UILabel LevelLabel = null;

		/// <summary>
		/// ＨＰラベル
		/// </summary>
		public UILabel HpLabel = null;

		/// <summary>
		/// 攻撃力ラベル
		/// </summary>
		public UILabel AttackPowerLabel = null;

		/// <summary>
		/// 回復力ラベル
		/// </summary>
		public UILabel RecoveryLabel = null;

		/// <summary>
		/// 連撃オブジェクト
		/// </summary>
		public GameObject RapidFireParentObj = null;
	}

	[Serializable]
	public class SettingsUnitIconData
	{
		/// <summary>
		/// カードデータなし時管理オブジェクト
		/// </summary>
		public GameObject NoCardDataObj = null;

		/// <summary>
		/// ユニットアイコン管理オブジェクト
		/// </summary>
		public GameObject UnitIconObj = null;

		/// <summary>
		/// ユニットデータラベル管理オブジェクト
		/// </summary>
		public GameObject UnitDataLabelObj = null;

		/// <summary>
		/// ユニット選択ボタンオブジェクト
		/// </summary>
		public GameObject UnitSelectButtonObj = null;
	}

	#endregion

	#region プロパティ

	/// <summary>
	/// ボタンタイプ
	/// </summary>
	public ButtonTypeID ButtonType = ButtonTypeID.Single;

	/// <summary>
	/// スライドフェード用GameObject格納オブジェクト
	/// </summary>
	public DRUIMoveSceneStart SlideFadeUIData = null;

	/// <summary>
	/// ウインドウタイトルラベル
	/// </summary>
	public GameObject WindowTitleObj = null;

	/// <summary>
	/// ウインドウタイトルの名前
	/// </summary>
	public string WindowTitleName = string.Empty;

	/// <summary>
	/// ユニットデータ設定データ
	/// </summary>
	public SettingUnitData UnitData = null;

	/// <summary>
	/// ユニットアイコン群設定データ
	/// </summary>
	public SettingsUnitIconData UnitIconData = null;

	/// <summary>
	/// ユニット選択ボタン押し時メッセージ
	/// </summary>
	private UIButtonMessage ButtonPressMessage = null;

	/// <summary>
	/// ユニット選択ボタンクリック時メッセージ
	/// </summary>
	private UIButtonMessage ButtonReleaseMessage = null;

	/// <summary>
	/// ユニット選択ボタン押し継続からのマウスアウトメッセージ
	/// </summary>
	private UIButtonMessage ButtonMouseOutMessage = null;

	/// <summary>
	/// 押し継続状態かのフラグ管理
	/// </summary>
	private bool IsWaitStartButtonPress = false;

	/// <summary>
	/// 押し継続の兼ね合いでの開始待機時間
	/// </summary>
	private float WaitCounter = 0.0f;

	/// <summary>
	/// シーン変化中かのフラグ
	/// </summary>
	private bool IsChangingScene = false;

	#endregion

	#region Unity

	/// <summary>
	/// 開始時処理
	/// </summary>
	private void Start()
	{
		// ボタンタイプ毎にユニット選択ボタンにコンポーネント付加
		switch ( ButtonType )
		{
			// Single mode listens only for a click, so a long press does nothing here and
			// UnitButtonKeepPress exits early for this type.
			case ButtonTypeID.Single:
			{
				ButtonReleaseMessage = UnitIconData.UnitSelectButtonObj.AddComponent< UIButtonMessage >();
				ButtonReleaseMessage.target = gameObject;
				ButtonReleaseMessage.functionName = "OnUnitSelectButtonClick";
				ButtonReleaseMessage.trigger = UIButtonMessage.Trigger.OnClick;
				break;
			}
			case ButtonTypeID.Double:
			{
				// Double mode adds two UIButtonMessage components to the same button: the press
				// one starts the hold timer, the click one handles a short tap.
				ButtonPressMessage = UnitIconData.UnitSelectButtonObj.AddComponent< UIButtonMessage >();
				ButtonPressMessage.target = gameObject;
				ButtonPressMessage.functionName = "OnUnitSelectButtonPress";
				ButtonPressMessage.trigger = UIButtonMessage.Trigger.OnPress;

				ButtonMouseOutMessage = UnitIconData.UnitSelectButtonObj.AddComponent< UIButtonMessage >();
				ButtonMouseOutMessage.target = gameObject;
				ButtonMouseOutMessage.functionName = "OnUnitSelectButtonRelease";
				ButtonMouseOutMessage.trigger = UIButtonMessage.Trigger.OnRelease;

				ButtonReleaseMessage = UnitIconData.UnitSelectButtonObj.AddComponent< UIButtonMessage >();
				ButtonReleaseMessage.target = gameObject;
				ButtonReleaseMessage.functionName = "OnUnitSelectButtonClick";
				ButtonReleaseMessage.trigger = UIButtonMessage.Trigger.OnClick;
				break;
			}
		}

		// ウインドウタイトルのセット
		WindowTitleObj.GetComponent< UILocalize >().key = WindowTitleName;
		// The key is assigned before enabling so that UILocalize looks up the inspector-set title
		// name rather than whatever key it held before.
		WindowTitleObj.GetComponent< UILocalize >().enabled = true;
	}

	/// <summary>
	/// 更新時処理
	/// </summary>
	private void Update()
	{
		// ユニット選択ボタンの押し継続判定
		UnitButtonKeepPress();
	}

	/// <summary>
	/// 有効時処理
	/// </summary>
	private void OnEnable()
	{
		// These flags are cleared on every enable so a window reused after a scene change can
		// accept input again and does not resume an old hold.
		IsWaitStartButtonPress = false;
		WaitCounter = 0.0f;
		IsChangingScene = false;
	}

	#endregion

	#region オリジナル

	/// <summary>
	/// ユニット情報のセット
	/// </summary>
	public void SetUpUnitData()
	{
	}

	/// <summary>
	/// ユニット選択時（ボタン押し）
	/// </summary>
	public void OnUnitSelectButtonPress()
	{
		// 押し継続状態に
		IsWaitStartButtonPress = true;
	}

	/// <summary>
	/// ユニット選択時（ボタン離し）
	/// </summary>
	private void OnUnitSelectButtonRelease()
	{
		// 押し継続状態解除
		IsWaitStartButtonPress = false;
	}

	/// <summary>
	/// ユニット選択時（クリック）
	/// </summary>
	public void OnUnitSelectButtonClick()
	{
		// In Double mode a short tap opens unit selection, while a hold longer than
		// DRConstant.KeepPressing opens unit detail instead.
		switch ( ButtonType )
		{
			case ButtonTypeID.Single:
			{
				// ユニット詳細に遷移処理
				ChangeScene( "UnitDetailScene" );
				break;
			}
			case ButtonTypeID.Double:
			{
				// ユニットセレクトに遷移処理
				ChangeScene( "UnitSelectScene" );
				break;
			}
		}

		// フラグ関係初期化
		IsWaitStartButtonPress = false;
		// This is set after ChangeScene on purpose; setting it first would make ChangeScene return
		// at once without starting the transition.
		IsChangingScene = true;
	}

	/// <summary>
	/// ユニットボタンの押し継続時処理
	/// </summary>
	private void UnitButtonKeepPress()
	{
		// 押し継続状態ではなかったら

		if ( ( IsWaitStartButtonPress == false ) || ( ButtonType == ButtonTypeID.Single ) )
		{
			// カウンター初期化
			WaitCounter = 0.0f;
			// The counter restarts from zero whenever no press is pending, so every hold is timed
			// from its own press.
			return;
		}

		// ウエイト開始
		WaitCounter += Time.deltaTime;

		// 規定秒数数に達していなかったら
		if ( WaitCounter <= DRConstant.KeepPressing )
		{
			// The comparison uses <=, so the transition fires on the first frame where the
			// accumulated time is strictly past the threshold.
			return;
		}

		// ユニット詳細遷移処理
		ChangeScene( "UnitDetailScene" );

		// フラグ関係初期化
		IsWaitStartButtonPress = false;
		IsChangingScene = true;
	}

	/// <summary>
	/// シーン変更処理
	/// </summary>
	/// <param name="nextSceneName">遷移先の名前</param>
	private void ChangeScene( string nextSceneName )
	{
		// 遷移中だったら処理打ち切り
		if ( IsChangingScene )
		{
			// This guard stops a tap and a finished hold in the same frame from pushing two
			// scenes.
			return;
		}
		// The slide fade target has to be registered before PushScene, because the push uses
		// SlideFade.
		DRFadeUtility.SetSlideFadeTargetData( SlideFadeUIData );

		// シーン遷移開始
		DRSceneTransCtrl.Inst.PushScene( nextSceneName, DRFadeManager.FadeType.SlideFade, true, false );
		IsChangingScene = true;
	}

	#endregion
}
