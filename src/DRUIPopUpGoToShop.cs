/*
 * Drives the "go to shop" popup: Yes and the Android back key both report GoShop to the manager,
 * whose close handler opens nothing further for that state. The popup uses the same placement as
 * the continue popup.
 */
using UnityEngine;

/// <summary>
/// 「ｼｮｯﾌﾟへ行く」ﾎﾟｯﾌﾟｱｯﾌﾟ
/// </summary>
public class DRUIPopUpGoToShop : DRUIPopUpContinueBase
{
	#region Functions

	private void Awake()
	{
		StateYes = DRUIContinuePopUpManager.EState.GoShop;
		// The base OnClick ignores None, so a No tap neither closes the popup nor changes state.
		StateNo = DRUIContinuePopUpManager.EState.None;
	}

	private void Update()
	{
		// ｱﾝﾄﾞﾛｲﾄﾞの戻るﾎﾞﾀﾝ対応
		if (IsPushingAndroidBackButton())
		{
			// Here the back key chooses Yes, which closes the popup with GoShop.
			OnClickButtonYes();
		}
	}

	/// <summary>
	/// ﾎﾟｯﾌﾟｱｯﾌﾟの設定を作成して返す。
	/// </summary>
	/// <returns></returns>
	protected override DRCommonPopUpUIBase.Settings GetOriginalPopUpSettings(GameObject popUpObj)
	{
		// 設定を作成
		DRPopUpOriginalBox.Settings s = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		s.CenterPanel = false;
		s.Location = new Vector2(0f, -200f);
		s.Panel = popUpObj.GetComponent<UIPanel>();
		return s;
	}
	#endregion Functions
}
