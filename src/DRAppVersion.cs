using UnityEngine;

/// <summary>
/// タイトルシーンにバージョンを表示する
/// </summary>
public class DRAppVersion : MonoBehaviour
{
	/// <summary>
	/// バージョン表示用ラベルオブジェクト
	/// </summary>
	public UILabel RefAppVersionLabel;

	private void OnStartScene()
	{
		// Called by the scene message OnStartScene, not by Unity itself.
		RefAppVersionLabel.text = SysGame.Config.VERSION;
	}
}
