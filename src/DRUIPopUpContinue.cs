/*
 * Drives the "continue" popup: Yes moves the manager to the shop popup state, and No or the
 * Android back key moves it to the retire popup state, through the base class's OnClick. Before
 * its settings are built, it localizes the child label named by MAGIC_STONE_LABEL_NAME and formats
 * it with GetMagicStoneCount. The popup is not centred, sits 200 below the centre, and uses the
 * prefab's UIPanel.
 */
using UnityEngine;

/// <summary>
/// 「続ける」ﾎﾟｯﾌﾟｱｯﾌﾟ
/// </summary>
public class DRUIPopUpContinue : DRUIPopUpContinueBase
{
	#region Variables Property
	static string MAGIC_STONE_LABEL_NAME = "Label3";
	static string MAGIC_STONE_LABEL_TEXT_KEY = "Battle_Continue_MagicStone";
	#endregion Variables Property

	#region Functions

	private void Awake()
	{
		// Set in Awake so both states are in place before any tap; the base OnClick passes them to
		// the manager.
		StateYes = DRUIContinuePopUpManager.EState.PpShop;
		StateNo = DRUIContinuePopUpManager.EState.PpRetire;
	}

	private void Update()
	{
		// ｱﾝﾄﾞﾛｲﾄﾞの戻るﾎﾞﾀﾝ対応
		if (IsPushingAndroidBackButton())
		{
			// The back key is treated as No, which leads to the retire popup.
			OnClickButtonNo();
		}
	}

	/// <summary>
	/// As written this returns 0, so the label's {0} is filled with 0.
	/// </summary>
	private static int GetMagicStoneCount()
	{
		int result = 0;

		return result;
	}

	/// <summary>
	/// ﾎﾟｯﾌﾟｱｯﾌﾟの設定を作成して返す。
	/// </summary>
	/// <returns></returns>
	protected override DRCommonPopUpUIBase.Settings GetOriginalPopUpSettings(GameObject popUpObj)
	{
		// 事前にﾗﾍﾞﾙを変更する
		Transform child = popUpObj.transform.Find(MAGIC_STONE_LABEL_NAME);
		// When no child has that name, the label update is skipped and the settings are still
		// built.
		if (child)
		{
			// 「{0}個所持しています。」という風ﾃｷｽﾄを変更
			UILabel label = child.GetComponent<UILabel>();
			DRCommonUIUtility.LabelTextLocalize(label.gameObject, MAGIC_STONE_LABEL_TEXT_KEY);
			// Localizing first loads the format text, whose {0} placeholder is then filled with
			// the count.
			label.text = string.Format(label.text, GetMagicStoneCount());
		}

		// 設定を作成
		DRPopUpOriginalBox.Settings s = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		s.CenterPanel = false;
		s.Location = new Vector2(0f, -200f);
		s.Panel = popUpObj.GetComponent<UIPanel>();
		return s;
	}
	#endregion Functions
}
