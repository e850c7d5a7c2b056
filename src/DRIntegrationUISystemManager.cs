using UnityEngine;

/// <summary>
/// シーン開始時の統合UIシステムを管理します。
/// あらかじめ設定されたGameObject毎にシーンの開始時にActive状態を制御します。
/// </summary>
public class DRIntegrationUISystemManager : MonoBehaviour 
{
	#region Inspector Field.

	/// <summary>
	/// Each reference is switched on or off only when the matching CommonSystemUIType is passed in.
	/// </summary>
	public GameObject RefCommonBackgroundUI;	//!< BackgroundUI を指定します。
	public GameObject RefCommonFadeUI;			//!< FadeUI を指定します。
	public GameObject RefCommonPopUpUI;			//!< PopUpUI を指定します。
	public GameObject RefCommonSharedUI;		//!< SharedUI を指定します。
	public GameObject RefCommonSystemUI;		//!< SystemUI を指定します。
	public GameObject RefCommonTutorialUI;		//!< TutorialUI を指定します。

	#endregion Inspector Field.

	#region Public Method.
	
	/// <summary>
	/// 指定したタイプの BackgroundUIのActive状態を、指定した状態にします。
	/// </summary>
	/// <param name="type">指定した CommonSystemUIのタイプ</param>
	/// <param name="enable">設定する状態</param>
	/// <returns>制御処理を実行した場合は <c>true</c>。実行しなかった場合は <c>false</c>。</returns>
	public bool SetActiveCommonBackgroundUI(DRIntegrationUISystemUtility.CommonSystemUIType type, bool enable)
	{
		// Returns false without touching anything for every other type. This lets the utility call
		// all six setters and exactly one of them act.
		if (type != DRIntegrationUISystemUtility.CommonSystemUIType.BackgroundUI) return false;

		RefCommonBackgroundUI.SetActive(enable);
		return true;
	}
	
	/// <summary>
	/// 指定したタイプの FadeUIのActive状態を、指定した状態にします。
	/// </summary>
	/// <param name="type">指定した CommonSystemUIのタイプ</param>
	/// <param name="enable">設定する状態</param>
	/// <returns>制御処理を実行した場合は <c>true</c>。実行しなかった場合は <c>false</c>。</returns>
	public bool SetActiveCommonFadeUI(DRIntegrationUISystemUtility.CommonSystemUIType type, bool enable)
	{
		// Acts only for FadeUI. Other types return false so the caller can try every setter in
		// turn.
		if (type != DRIntegrationUISystemUtility.CommonSystemUIType.FadeUI) return false;

		RefCommonFadeUI.SetActive(enable);
		return true;
	}

	/// <summary>
	/// 指定したタイプの PopUpUIのActive状態を、指定した状態にします。
	/// </summary>
	/// <param name="type">指定した CommonSystemUIのタイプ</param>
	/// <param name="enable">設定する状態</param>
	/// <returns>制御処理を実行した場合は <c>true</c>。実行しなかった場合は <c>false</c>。</returns>
	public bool SetActiveCommonPopUpUI(DRIntegrationUISystemUtility.CommonSystemUIType type, bool enable)
	{
		// Acts only for PopUpUI. Any other type leaves the popup layer as it is.
		if (type != DRIntegrationUISystemUtility.CommonSystemUIType.PopUpUI) return false;

		RefCommonPopUpUI.SetActive(enable);
		return true;
	}

	/// <summary>
	/// 指定したタイプの SharedUIのActive状態を、指定した状態にします。
	/// </summary>
	/// <param name="type">指定した CommonSystemUIのタイプ</param>
	/// <param name="enable">設定する状態</param>
	/// <returns>制御処理を実行した場合は <c>true</c>。実行しなかった場合は <c>false</c>。</returns>
	public bool SetActiveCommonSharedUI(DRIntegrationUISystemUtility.CommonSystemUIType type, bool enable)
	{
		// Acts only for SharedUI. Any other type leaves the shared layer as it is.
		if (type != DRIntegrationUISystemUtility.CommonSystemUIType.SharedUI) return false;

		RefCommonSharedUI.SetActive(enable);
		return true;
	}
	
	/// <summary>
	/// 指定したタイプの SystemUIのActive状態を、指定した状態にします。
	/// </summary>
	/// <param name="type">指定した CommonSystemUIのタイプ</param>
	/// <param name="enable">設定する状態</param>
	/// <returns>制御処理を実行した場合は <c>true</c>。実行しなかった場合は <c>false</c>。</returns>
	public bool SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType type, bool enable)
	{
		// Acts only for SystemUI. The method has the same name as the utility's entry point but
		// takes a single layer.
		if (type != DRIntegrationUISystemUtility.CommonSystemUIType.SystemUI) return false;

		RefCommonSystemUI.SetActive(enable);
		return true;
	}

	/// <summary>
	/// 指定したタイプの TutorialUIのActive状態を、指定した状態にします。
	/// </summary>
	/// <param name="type">指定した CommonSystemUIのタイプ</param>
	/// <param name="enable">設定する状態</param>
	/// <returns>制御処理を実行した場合は <c>true</c>。実行しなかった場合は <c>false</c>。</returns>
	public bool SetActiveCommonTutorialUI(DRIntegrationUISystemUtility.CommonSystemUIType type, bool enable)
	{
		// Acts only for TutorialUI. An unassigned reference throws only when this type is
		// requested.
		if (type != DRIntegrationUISystemUtility.CommonSystemUIType.TutorialUI) return false;

		RefCommonTutorialUI.SetActive(enable);
		return true;
	}
	
	#endregion Public Method.
}
