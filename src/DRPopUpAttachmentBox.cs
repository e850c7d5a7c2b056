/*
 * Attaches a prebuilt UIPanel inside the common frame popup, offsets it by the frame's padding and
 * keeps its depth one above the popup's. A null panel leaves the frame as set up by the base
 * class.
 */
using UnityEngine;

/// <summary>
/// 共通の枠とボタンの中に、画面ごとに作ったパネル(Settings.Panel)を付けて表示するポップアップ
/// </summary>
public class DRPopUpAttachmentBox : DRCommonPopUpFrameBase
{
	/// <summary>
	/// 付けるポップアップの設定
	/// </summary>
	public new class Settings : DRCommonPopUpFrameBase.Settings
	{
		/// <summary>枠の中に表示するパネル(生成済みのもの)</summary>
		public UIPanel Panel = null;
	}

	/// <summary>パネルを置く場所</summary>
	public Transform RefPanelParent;

	public override void Initialize(DRCommonPopUpUIBase.Settings settings)
	{
		base.Initialize(settings);
		Settings attachmentSettings = settings as Settings;
		UIPanel panel = attachmentSettings.Panel;
		if (panel == null)
		{
			return;
		}

		Transform panelTrans = panel.transform;
		panelTrans.parent = RefPanelParent != null ? RefPanelParent : transform;
		panelTrans.localScale = Vector3.one;
		// 余白(左、上、右、下)の差の分だけ中心からずらす
		Vector4 padding = attachmentSettings.PanelPadding;
		// With left 20 and right 10 the panel moves 5 to the right; with top 10 and bottom 30 it
		// moves 10 up.
		panelTrans.localPosition = new Vector3((padding.x - padding.z) * 0.5f, (padding.w - padding.y) * 0.5f, 0.0f);
		panel.gameObject.SetActive(true);
	}

	public override void SetDepth(int depth)
	{
		base.SetDepth(depth);
		UIPanel panel = (PopUpSettings as Settings).Panel;
		// Only a panel that is not RefPanel gets depth + 1, so it sits one step above the depth
		// passed in.
		if (panel != null && panel != RefPanel)
		{
			panel.depth = depth + 1;
		}
	}
}
