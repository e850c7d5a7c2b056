/*
 * Shows a prebuilt UIPanel as the whole popup body. Initialize moves it under RefPanelParent, or
 * under this object when that is unset, and makes it RefPanel if none is set yet.
 */
using UnityEngine;

/// <summary>
/// 画面ごとに作ったパネル(Settings.Panel)をそのまま表示するポップアップ
/// パネル側の処理(DRPopUpWindowBase 等)が DRPopUpUtility.Close で閉じる
/// </summary>
public class DRPopUpOriginalBox : DRCommonPopUpUIBase
{
	/// <summary>
	/// オリジナルポップアップの設定
	/// </summary>
	public new class Settings : DRCommonPopUpUIBase.Settings
	{
		/// <summary>表示するパネル(生成済みのもの)</summary>
		public UIPanel Panel = null;
	}

	/// <summary>パネルを置く場所</summary>
	public Transform RefPanelParent;

	public override void Initialize(DRCommonPopUpUIBase.Settings settings)
	{
		base.Initialize(settings);
		AttachPanel((settings as Settings).Panel, RefPanelParent != null ? RefPanelParent : transform);
	}

	/// <summary>
	/// パネルをこのポップアップの下に移す(位置はポップアップ側で決める)
	/// </summary>
	protected void AttachPanel(UIPanel panel, Transform parent)
	{
		if (panel == null)
		{
			return;
		}
		Transform panelTrans = panel.transform;
		panelTrans.parent = parent;
		// The position is reset to the parent's origin, with no padding offset as in the
		// attachment box.
		panelTrans.localPosition = Vector3.zero;
		panelTrans.localScale = Vector3.one;
		panel.gameObject.SetActive(true);
		// Only the first attached panel becomes RefPanel. Once it has, SetDepth's depth + 1 step
		// skips it because it equals RefPanel.
		if (RefPanel == null)
		{
			RefPanel = panel;
		}
	}

	public override void SetDepth(int depth)
	{
		base.SetDepth(depth);
		UIPanel panel = (PopUpSettings as Settings).Panel;
		if (panel != null && panel != RefPanel)
		{
			panel.depth = depth + 1;
		}
	}
}
