/*
 * Extends the common popup base with a frame, an optional title and up to two buttons, all
 * configured from the nested Settings passed to Initialize. Initialize runs the base setup first,
 * then resizes the frame, fills the title, binds each button's click to
 * OnClickButton1/OnClickButton2, and positions the buttons from the frame height and padding.
 * Clicks and the Back key all pass through OnClickButton. It either hands the popup and button
 * type to the configured delegate, which must then close the popup itself, or closes the popup
 * directly. Clicks are ignored once closing has begun.
 */
using UnityEngine;

/// <summary>
/// 枠・タイトル・ボタン(最大2つ)付きの共通ポップアップの基底クラス
/// </summary>
public class DRCommonPopUpFrameBase : DRCommonPopUpUIBase
{
	#region enum・delegate

	/// <summary>ボタンの見た目</summary>
	public enum EButtonStyle
	{
		Blue,
		Green,
	}

	/// <summary>
	/// ボタンが押された時に呼ばれる
	/// 設定されている場合、閉じるのは呼ばれた側が行う
	/// </summary>
	public delegate void OnClickDelegateType(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType);

	#endregion

	#region 設定

	/// <summary>
	/// 枠付きポップアップの設定
	/// </summary>
	public new class Settings : DRCommonPopUpUIBase.Settings
	{
		/// <summary>タイトル</summary>
		public string Title = string.Empty;
		/// <summary>タイトルの文字サイズ</summary>
		public int TitleSize = 30;
		/// <summary>ボタンの数</summary>
		public EButtonNumber NumberOfButtons = EButtonNumber.One;
		/// <summary>ボタン1</summary>
		public string Button1Text = string.Empty;
		public EButtonStyle Button1Style = EButtonStyle.Green;
		/// <summary>ボタン1の幅(0 ならプレハブのまま)</summary>
		public float Button1WidthScale = 0.0f;
		/// <summary>ボタン2</summary>
		public string Button2Text = string.Empty;
		public EButtonStyle Button2Style = EButtonStyle.Blue;
		/// <summary>ボタンが押された時の処理</summary>
		public OnClickDelegateType OnClickDelegate = null;
		/// <summary>枠の大きさ(zero ならプレハブのまま)</summary>
		public Vector2 SizeOverride = Vector2.zero;
		/// <summary>中身の余白(左、上、右、下)</summary>
		public Vector4 PanelPadding = Vector4.zero;
		/// <summary>ボタンの余白(左、上、右、下)</summary>
		public Vector4 ButtonPadding = Vector4.zero;
	}

	#endregion

	#region インスペクター

	/// <summary>枠</summary>
	public UIWidget RefFrame;
	/// <summary>タイトル</summary>
	public UILabel RefTitleLabel;
	/// <summary>ボタン1</summary>
	public UIButton RefButton1;
	public UILabel RefButton1Label;
	public UISprite RefButton1Sprite;
	/// <summary>ボタン2</summary>
	public UIButton RefButton2;
	public UILabel RefButton2Label;
	public UISprite RefButton2Sprite;

	#endregion

	/// <summary>ボタンの見た目ごとのスプライト</summary>
	public const string BlueButtonSpriteName = "Cmn_Button_Default02";
	public const string GreenButtonSpriteName = "Cmn_Button_Default01";

	/// <summary>ボタンを2つ並べる時の中心からの距離</summary>
	private const float TwoButtonOffsetX = 130.0f;

	/// <summary>枠の設定</summary>
	protected Settings FrameSettings { get; private set; }

	public override void Initialize(DRCommonPopUpUIBase.Settings settings)
	{
		base.Initialize(settings);
		// Callers must pass this class's Settings or a subclass of it. With a plain base Settings
		// the cast yields null, and the reads below would throw.
		FrameSettings = settings as Settings;

		// A zero vector keeps the prefab's frame size. The override is truncated to ints, so
		// (600.7, 400.2) gives 600 by 400.
		if (RefFrame != null && FrameSettings.SizeOverride != Vector2.zero)
		{
			RefFrame.SetDimensions((int)FrameSettings.SizeOverride.x, (int)FrameSettings.SizeOverride.y);
		}

		if (RefTitleLabel != null)
		{
			RefTitleLabel.text = FrameSettings.Title;
			RefTitleLabel.fontSize = FrameSettings.TitleSize;
			// The title object is hidden when Title is null or empty, but its text and size are
			// still written.
			RefTitleLabel.gameObject.SetActive(!string.IsNullOrEmpty(FrameSettings.Title));
		}

		SetButton(RefButton1, RefButton1Label, RefButton1Sprite, FrameSettings.Button1Text, FrameSettings.Button1Style, OnClickButton1);
		SetButton(RefButton2, RefButton2Label, RefButton2Sprite, FrameSettings.Button2Text, FrameSettings.Button2Style, OnClickButton2);

		// Only positive values apply, and the value is truncated and assigned as the sprite width:
		// 250.9 sets a width of 250. Zero or negative keeps the prefab width.
		if (RefButton1Sprite != null && 0.0f < FrameSettings.Button1WidthScale)
		{
			RefButton1Sprite.width = (int)FrameSettings.Button1WidthScale;
		}

		// ボタンの数と配置
		bool useButton1 = FrameSettings.NumberOfButtons != EButtonNumber.None;
		// None hides both buttons, One shows button 1 centred at x = 0, and Two shows button 1 at
		// x = -130 and button 2 at x = +130.
		bool useButton2 = FrameSettings.NumberOfButtons == EButtonNumber.Two;
		float buttonY = GetButtonPositionY();
		if (RefButton1 != null)
		{
			RefButton1.gameObject.SetActive(useButton1);
			RefButton1.transform.localPosition = new Vector3(useButton2 ? -TwoButtonOffsetX : 0.0f, buttonY, 0.0f);
		}
		if (RefButton2 != null)
		{
			RefButton2.gameObject.SetActive(useButton2);
			RefButton2.transform.localPosition = new Vector3(TwoButtonOffsetX, buttonY, 0.0f);
		}
	}

	/// <summary>
	/// ボタンの高さ: 枠の下端からボタンの余白分上
	/// </summary>
	private float GetButtonPositionY()
	{
		if (RefButton1 == null)
		{
			return 0.0f;
		}
		if (RefFrame == null)
		{
			return RefButton1.transform.localPosition.y;
		}
		float buttonHeight = (RefButton1Sprite != null) ? RefButton1Sprite.height : 0.0f;
		// This places the button centre half its height above the frame's bottom edge plus the
		// bottom padding. Example: frame height 400, ButtonPadding.w 20 and sprite height 80 give
		// -200 + 20 + 40 = -140.
		return -RefFrame.height * 0.5f + FrameSettings.ButtonPadding.w + buttonHeight * 0.5f;
	}

	private void SetButton(UIButton button, UILabel label, UISprite sprite, string text, EButtonStyle style, EventDelegate.Callback onClick)
	{
		if (button == null)
		{
			return;
		}
		// EventDelegate.Set replaces the click list rather than appending to it, so a second
		// Initialize does not stack handlers.
		EventDelegate.Set(button.onClick, onClick);
		if (label != null)
		{
			label.text = text;
		}
		if (sprite != null)
		{
			// Any style other than Green gets the blue sprite.
			sprite.spriteName = (style == EButtonStyle.Green) ? GreenButtonSpriteName : BlueButtonSpriteName;
		}
	}

	/// <summary>ボタン1が押された</summary>
	public void OnClickButton1()
	{
		OnClickButton(EButtonType.Button1);
	}

	/// <summary>ボタン2が押された</summary>
	public void OnClickButton2()
	{
		OnClickButton(EButtonType.Button2);
	}

	/// <summary>閉じるボタンが押された</summary>
	public void OnClickCloseButton()
	{
		OnClickButton(EButtonType.ButtonClose);
	}

	/// <summary>
	/// ボタンが押された時、処理があれば呼び(閉じるのは呼ばれた側)、なければ閉じる
	/// </summary>
	protected virtual void OnClickButton(EButtonType buttonType)
	{
		// During the close delay a second click returns here, so the delegate is not invoked
		// twice.
		if (IsClosing)
		{
			return;
		}
		// With a delegate set, this method does not close the popup; the delegate must call Close
		// itself, or the popup stays open.
		if (FrameSettings.OnClickDelegate != null)
		{
			FrameSettings.OnClickDelegate(this, buttonType);
		}
		else
		{
			Close();
		}
	}

	/// <summary>
	/// Back キーは設定されたボタンを押したことにする
	/// </summary>
	public override void OnPushBackKey()
	{
		// None and any other value do nothing, and the Back key never maps to the close button
		// here.
		switch (FrameSettings.BackButtonType)
		{
			case EBackKeyButtonType.Button1:
				OnClickButton1();
				break;
			case EBackKeyButtonType.Button2:
				OnClickButton2();
				break;
		}
	}
}
