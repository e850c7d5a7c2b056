/*
 * Static entry point that finds the scene's IntegrationUISystem object on demand and toggles one
 * of its common UI groups. After the first successful GameObject.Find, the manager reference is
 * cached in a static field. Until then, every access searches again and logs a warning when
 * nothing is found. SetActiveCommonSystemUI passes the same type to all six setters of the
 * manager. Each setter acts only when the type matches its own group, so exactly one group changes
 * per call.
 */
using UnityEngine;

/// <summary>
/// 統合UIシステムを操作するための機能を提供します。
/// </summary>
public class DRIntegrationUISystemUtility : MonoBehaviour 
{
	#region Constant.

	/// <summary>
	/// 取得するGameObject名を定義します。
	/// </summary>
	private const string GameObjectName = "IntegrationUISystem";

	#endregion Constant.

	#region Public Enum.

	///<summary>
	/// シーン開始時の統合UIシステムの制御を行うタイプを定義します。
	///</summary>
	public enum CommonSystemUIType
	{
		/// <summary>
		/// Each value matches one setter of DRIntegrationUISystemManager; a value added here
		/// without a matching setter would change nothing.
		/// </summary>
		BackgroundUI = 0,
		FadeUI,
		PopUpUI,
		SharedUI,
		SystemUI,
		TutorialUI,
	}
	#endregion Public Enum.

	#region Private Field.

	/// <summary>
	/// 取得した統合UIシステムのインスタンスを保持します。
	/// </summary>
	static DRIntegrationUISystemManager IntegrationUISystem = null;

	#endregion Private Field.

	#region Private Property.

	/// <summary>
	/// 取得した統合UIシステムのインスタンスを保持します。
	/// インスタンスを保持していない場合は、Find関数で取得します。
	/// </summary>
	static DRIntegrationUISystemManager IntegrationUISystemManager
	{
		// Unity's overloaded null check also treats a destroyed manager as null, so after a scene
		// change a new instance is searched for again.
		get
		{
			// フレーム間で実行順が不定であるため取得
			if (IntegrationUISystem == null)
			{
				GameObject managerObject = GameObject.Find(GameObjectName);
				if (managerObject != null)
				{
					IntegrationUISystem = managerObject.GetComponent<DRIntegrationUISystemManager>();
				}
			}

			if (IntegrationUISystem == null)
			{
				Debug.LogWarning("IntegrationUISystemが見つかれませんでした。");
			}

			return IntegrationUISystem;
		}
	}

	#endregion Private Property.

	#region Public Method

	/// <summary>
	/// 指定したタイプの統合UIシステムを有効にするか無効にします。
	/// </summary>
	/// <param name="type">制御する統合UIシステムのタイプ</param>
	/// <param name="enable">有効かどうか</param>
	public static void SetActiveCommonSystemUI(DRIntegrationUISystemUtility.CommonSystemUIType type, bool enable)
	{
		// 内部でタイプをチェックされます。
		IntegrationUISystemManager.SetActiveCommonBackgroundUI(type, enable);
		IntegrationUISystemManager.SetActiveCommonFadeUI(type, enable);
		IntegrationUISystemManager.SetActiveCommonPopUpUI(type, enable);
		IntegrationUISystemManager.SetActiveCommonSharedUI(type, enable);
		IntegrationUISystemManager.SetActiveCommonSystemUI(type, enable);
		IntegrationUISystemManager.SetActiveCommonTutorialUI(type, enable);
	}

	#endregion Public Method.
}
