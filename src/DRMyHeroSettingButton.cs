/**
 * @file DRMyHeroSettingButton.cs
 * @brief マイ・ヒーロー 設定ボタン
 */

using UnityEngine;

/**
 * @brief マイ・ヒーロー 設定ボタン
 */
public class DRMyHeroSettingButton : MonoBehaviour {

	[SerializeField]
	GameObject _onIcon;

	[SerializeField]
	GameObject _offIcon;

	// 初期化
	public void Init( bool enabled, bool isOn )
	{
		// Hiding the object does not stop the icons being set, so they are correct when it is
		// shown again.
		this.gameObject.SetActive( enabled );
		Switch( isOn );
	}

	// スイッチ切替
	public void Switch( bool isOn )
	{
		// Exactly one of the two icons is active at any time.
		_onIcon.SetActive( isOn );
		_offIcon.SetActive( !isOn );
	}
}
