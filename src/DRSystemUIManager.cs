/*
 * Component on the shared system UI root. It toggles the development capture-mode text and, when
 * the app comes back from a pause, asks DRDateChangeCheck to look for a date change. The flag that
 * skips this check is cleared at each scene start through the delegate registered in Start.
 */
using UnityEngine;

/// <summary>
/// 共通のシステムUI(05_CommonSystemUIRoot)
/// 開発用の撮影モード表示と、アプリ復帰時の日付変更チェックを持つ
/// </summary>
public class DRSystemUIManager : MonoBehaviour
{
	/// <summary>開発用の撮影モード中の表示</summary>
	public GameObject RefDevelopCapturedModeTextObj;

	/// <summary>アプリ復帰時の日付変更チェックをしないか(次のシーン開始まで)</summary>
	public bool IsIgnoreApplicationReturnDataChangeCheck { get; set; }

	void Start()
	{
		DRSceneTransCtrl.Inst.StartDelegateRegistration(OnStartScene);
	}

	private void OnStartScene(string sceneName)
	{
		IsIgnoreApplicationReturnDataChangeCheck = false;
	}

	/// <summary>開発用の撮影モード中の表示</summary>
	public void EnableDevelopCapturedModeText(bool enable)
	{
		if (RefDevelopCapturedModeTextObj != null)
		{
			RefDevelopCapturedModeTextObj.SetActive(enable);
		}
	}

	/// <summary>
	/// アプリに戻った時に日付が変わっていれば日付変更シーンへ
	/// </summary>
	void OnApplicationPause(bool isPause)
	{
		// The check runs only on resume (isPause false) and only while no caller has asked to skip
		// it.
		if (isPause || IsIgnoreApplicationReturnDataChangeCheck)
		{
			return;
		}
		DRDateChangeCheck.Inst.CheckDateChange();
	}
}
