/*
 * Switches a button between enabled and disabled looks. ButtonEnable sets the button's enabled
 * flag, then picks the sprite name and label colour from that flag: the hover colour when enabled,
 * the disabled colour when not. Reset shows the disabled look.
 */
using UnityEngine;

/// <summary>
/// 汎用の子ウィジットを動かすボタン
/// </summary>
public class DRButtonLabelDisable : MonoBehaviour
{
	// ===========================================
	// varibales
	// ===========================================
	// 

	// 操作対象のウィジットのラベル
	public UILabel RefDisableLabel;

	// ボタンのスプライトが変化する場合のみ
	public UIButton RefButton;
	/// <summary>
	/// RefButton, RefButtonSprite and RefDisableLabel are all used by ButtonEnable without null
	/// checks, so each must be assigned.
	/// </summary>
	public UISprite RefButtonSprite;
	
	public string EnableButtonSpriteName;
	public string DisableButtonSpriteName;

	// ===========================================
	// public methods
	// ===========================================
	//
	public virtual void OnStartScene(){}

	public virtual void Reset()
	{
		ButtonEnable(false);
	}

	/// <summary>
	/// ボタンが押下不可の場合、選択肢の色を変える
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void ButtonEnable(bool enable)
	{
		RefButton.isEnabled = enable;

		if(RefButton.isEnabled)
		{
			RefButtonSprite.spriteName = EnableButtonSpriteName;
			RefDisableLabel.color = RefButton.hover;
		}
		else
		{
			RefButtonSprite.spriteName = DisableButtonSpriteName;
			RefDisableLabel.color = RefButton.disabledColor;
		}
	}
}
