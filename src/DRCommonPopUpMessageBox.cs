/*
 * Adds a message label to the framed popup. Initialize lets the frame base set up the title,
 * buttons and layout, then applies the message text, font size and alignment from its own Settings
 * subclass.
 */
using UnityEngine;

/// <summary>
/// メッセージを表示する共通ポップアップ
/// </summary>
public class DRCommonPopUpMessageBox : DRCommonPopUpFrameBase
{
	/// <summary>メッセージの寄せ方</summary>
	public enum EPivotType
	{
		Center,
		Left,
	}

	/// <summary>
	/// メッセージボックスの設定
	/// </summary>
	public new class Settings : DRCommonPopUpFrameBase.Settings
	{
		/// <summary>メッセージ</summary>
		public string Message = string.Empty;
		/// <summary>メッセージの文字サイズ</summary>
		public float MessageSize = 26;
		/// <summary>メッセージの寄せ方</summary>
		public EPivotType MessagePivotType = EPivotType.Center;
	}

	/// <summary>メッセージ</summary>
	public UILabel RefMessageLabel;

	public override void Initialize(DRCommonPopUpUIBase.Settings settings)
	{
		base.Initialize(settings);
		Settings messageSettings = settings as Settings;

		if (RefMessageLabel != null)
		{
			RefMessageLabel.text = messageSettings.Message;
			// MessageSize is a float but the label takes an int, so it is truncated: 26.8 becomes
			// 26. Any pivot other than Left centres the text.
			RefMessageLabel.fontSize = (int)messageSettings.MessageSize;
			RefMessageLabel.pivot = (messageSettings.MessagePivotType == EPivotType.Left) ? UIWidget.Pivot.Left : UIWidget.Pivot.Center;
		}
	}
}
