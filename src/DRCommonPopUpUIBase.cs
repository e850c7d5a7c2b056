/*
 * Base component for common popups. Initialize stores the Settings, copies the close callback,
 * toggles the dark fade and input mask, and places the panel either at the centre or at Location.
 * Close starts a short delayed teardown that notifies DRPopUpUIManager, invokes OnCloseDelegate
 * and destroys the object. IsClosing blocks repeated closes and Back-key handling during that
 * delay. Update turns an Escape key release into OnPushBackKey, but only for the popup that the
 * manager reports as frontmost.
 */
using UnityEngine;

/// <summary>
/// 共通ポップアップの基底クラス
/// DRPopUpUIManager が Settings から生成し、閉じる時も DRPopUpUIManager に戻す
/// </summary>
public class DRCommonPopUpUIBase : MonoBehaviour
{
	#region enum・delegate

	/// <summary>
	/// 優先順位(表示レイヤー)、下ほど前面
	/// </summary>
	public enum EPriorityLevel
	{
		None,
		Normal,
		Game,
		System,
		Communication,
	}

	/// <summary>ボタンの数</summary>
	public enum EButtonNumber
	{
		None,
		One,
		Two,
	}

	/// <summary>押されたボタン</summary>
	public enum EButtonType
	{
		Button1,
		Button2,
		ButtonClose,
	}

	/// <summary>Android の Back キーで押したことにするボタン</summary>
	public enum EBackKeyButtonType
	{
		None,
		Button1,
		Button2,
	}

	/// <summary>ポップアップが閉じた時に呼ばれる</summary>
	public delegate void OnCloseDelegateType();

	#endregion

	#region 設定

	/// <summary>
	/// ポップアップの設定
	/// DRPopUpUtility.Add に渡したインスタンスが、Close の時のハンドルになる
	/// </summary>
	public class Settings
	{
		/// <summary>優先順位</summary>
		public EPriorityLevel PriorityLevel = EPriorityLevel.Normal;
		/// <summary>Back キーの動作</summary>
		public EBackKeyButtonType BackButtonType = EBackKeyButtonType.None;
		/// <summary>閉じた時の処理</summary>
		public OnCloseDelegateType OnCloseDelegate = null;
		/// <summary>背景を暗くするか</summary>
		public bool UseDarkFade = true;
		/// <summary>後ろの入力を止めるか</summary>
		public bool UseInputMask = true;
		/// <summary>画面中央に表示するか(false なら Location)</summary>
		public bool CenterPanel = true;
		/// <summary>横だけ中央にするか</summary>
		public bool CenterX = false;
		/// <summary>表示位置</summary>
		public Vector2 Location = Vector2.zero;
	}

	#endregion

	#region インスペクター

	/// <summary>背景の暗幕</summary>
	public GameObject RefDarkFadeObj;
	/// <summary>後ろの入力を止めるコライダー</summary>
	public GameObject RefInputMaskObj;
	/// <summary>表示の元になるパネル</summary>
	public UIPanel RefPanel;

	#endregion

	/// <summary>閉じてから消えるまでの時間</summary>
	protected const float CloseTime = 0.1f;

	/// <summary>このポップアップの設定</summary>
	public Settings PopUpSettings { get; private set; }

	/// <summary>閉じた時の処理(設定からコピー、閉じる処理中に追加できる)</summary>
	public OnCloseDelegateType OnCloseDelegate;

	/// <summary>閉じる処理中か</summary>
	public bool IsClosing { get; private set; }

	/// <summary>
	/// 設定を反映して表示する
	/// </summary>
	public virtual void Initialize(Settings settings)
	{
		PopUpSettings = settings;
		// The callback is copied into a public field because WaitClose reads this field, not the
		// settings. Handlers added to it after Initialize, even during the close delay, are
		// therefore still called.
		OnCloseDelegate = settings.OnCloseDelegate;
		IsClosing = false;

		if (RefDarkFadeObj != null)
		{
			RefDarkFadeObj.SetActive(settings.UseDarkFade);
		}
		if (RefInputMaskObj != null)
		{
			RefInputMaskObj.SetActive(settings.UseInputMask);
		}

		// 表示位置
		Vector3 pos = transform.localPosition;
		// With CenterPanel true, Location and CenterX are ignored and the panel goes to (0, 0). z
		// is kept from the current position in every case.
		if (settings.CenterPanel)
		{
			pos.x = 0.0f;
			pos.y = 0.0f;
		}
		else
		{
			// With CenterPanel false and CenterX true, only x is centred: Location (120, -50)
			// gives (0, -50).
			pos.x = settings.CenterX ? 0.0f : settings.Location.x;
			pos.y = settings.Location.y;
		}
		transform.localPosition = pos;
	}

	/// <summary>
	/// 前面に表示するパネルの深度を設定
	/// </summary>
	public virtual void SetDepth(int depth)
	{
		if (RefPanel != null)
		{
			RefPanel.depth = depth;
		}
	}

	/// <summary>
	/// ポップアップを閉じる
	/// 閉じ終わった時に OnCloseDelegate が呼ばれ、オブジェクトは破棄される
	/// </summary>
	public virtual void Close()
	{
		if (IsClosing)
		{
			return;
		}
		IsClosing = true;

		if (RefInputMaskObj != null)
		{
			// The input mask is enabled while closing even when UseInputMask was false, so touches
			// behind the popup are blocked during the close delay.
			RefInputMaskObj.SetActive(true);
		}

		StartCoroutine(WaitClose());
	}

	private System.Collections.IEnumerator WaitClose()
	{
		// The object stays alive for CloseTime (0.1 s) before the manager is told and the callback
		// runs.
		yield return new WaitForSeconds(CloseTime);

		if (DRPopUpUIManager.Inst != null)
		{
			// The manager is notified first, then the close callback runs, then the object is
			// destroyed. Destroy only takes effect at the end of the frame, so the callback can
			// still touch this component.
			DRPopUpUIManager.Inst.OnClosedPopUp(this);
		}

		if (OnCloseDelegate != null)
		{
			OnCloseDelegate();
		}

		Destroy(gameObject);
	}

	/// <summary>
	/// Android の Back キーが押された時(最前面のポップアップのみ)
	/// </summary>
	public virtual void OnPushBackKey()
	{
	}

	protected virtual void Update()
	{
		// A null PopUpSettings means Initialize has not run yet, so Back-key input is ignored
		// until then.
		if (IsClosing || PopUpSettings == null)
		{
			return;
		}
		if (!Input.GetKeyUp(KeyCode.Escape))
		{
			return;
		}
		if (DRPopUpUIManager.Inst != null && DRPopUpUIManager.Inst.IsFrontPopUp(this))
		{
			OnPushBackKey();
		}
	}
}
