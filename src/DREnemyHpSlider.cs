/*
 * Sizes the gauge widgets, follows the target's screen position plus AddPosition in LateUpdate,
 * and shows a clamped HP rate. Each RefreshHpSlider restarts the DispTime countdown. Unless
 * AlwaysDisp is set, LateUpdate deactivates the object when the countdown runs out, and from then
 * on LateUpdate stops running, so showing the gauge again is up to callers.
 */
using UnityEngine;

/// <summary>
/// 敵（バリア・技エネミー弾）のHPゲージ。3Dの対象の画面位置に付いていき、
/// HPの割合をゲージに出す。常時表示でない時はダメージを受けた後しばらくして消える。
/// </summary>
public class DREnemyHpSlider : MonoBehaviour
{
	/// <summary> ゲージ本体 </summary>
	[SerializeField]
	private UISlider RefSlider;
	/// <summary> 大きさを合わせるウィジェット（背景・ゲージ） </summary>
	[SerializeField]
	private UIWidget[] RefResizeWidgets;
	/// <summary> 対象の足元からの表示位置のずらし </summary>
	[SerializeField]
	private Vector3 AddPosition = new Vector3(0f, -20f, 0f);
	/// <summary> 常時表示でない時、ダメージ後に表示している時間 </summary>
	[SerializeField]
	private float DispTime = 1.5f;

	/// <summary> 付いていく3Dの対象（nullなら位置は外から決める） </summary>
	public GameObject Target { get; private set; }
	/// <summary> 現在のHPの割合 </summary>
	public float Value { get; private set; }
	/// <summary> 常に表示するか </summary>
	public bool AlwaysDisp { get; set; }

	private float DispRemainTime;
	private Transform MyTransform;

	void Awake()
	{
		MyTransform = transform;
		Value = 1.0f;
	}

	/// <summary>
	/// 対象とゲージの大きさを決める
	/// </summary>
	public void SettingSlider(GameObject target, Vector2 size)
	{
		Target = target;
		if (RefResizeWidgets != null)
		{
			foreach (UIWidget widget in RefResizeWidgets)
			{
				// Sizes are truncated to whole pixels; e.g., 120.7 becomes 120.
				widget.width = (int)size.x;
				widget.height = (int)size.y;
			}
		}
		// Starts full and restarts the display timer.
		RefreshHpSlider(1.0f);
		UpdatePosition();
	}

	/// <summary>
	/// HPの割合(0～1)をゲージに出す
	/// </summary>
	public void RefreshHpSlider(float rate)
	{
		// E.g., 1.3 shows as 1 and -0.2 as 0.
		Value = Mathf.Clamp01(rate);
		if (RefSlider != null)
		{
			RefSlider.value = Value;
		}
		DispRemainTime = DispTime;
	}

	/// <summary>
	/// 3Dの位置の画面位置へゲージを動かす（バリア・技エネミー弾用）
	/// </summary>
	public void RepositioningBarrierSlider(Vector3 worldPosition)
	{
		if (DRPhaseManager.Inst == null)
		{
			return;
		}
		// This position has no AddPosition, and if Target is set, the next LateUpdate replaces it.
		MyTransform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, worldPosition);
	}

	/// <summary>
	/// 表示するパネルを切り替える（スキル演出中の前面表示）
	/// </summary>
	public void SetLayer(Transform parent, UIPanel outPanel, UIPanel inPanel)
	{
		DRBattleUtility.Inst.SetNGUIObjectLayer(gameObject, parent, outPanel, inPanel);
	}

	void LateUpdate()
	{
		// Runs in LateUpdate so it uses the target's position after this frame's Update movement.
		UpdatePosition();

		if (AlwaysDisp)
		{
			return;
		}
		DispRemainTime -= Time.deltaTime;
		if (DispRemainTime <= 0.0f)
		{
			gameObject.SetActive(false);
		}
	}

	private void UpdatePosition()
	{
		if (Target == null || DRPhaseManager.Inst == null)
		{
			return;
		}
		MyTransform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, Target.transform.position) + AddPosition;
	}
}
