/*
 * Base for battle phase controllers; it tracks how long the current phase has been enabled.
 */
using UnityEngine;

/// <summary>
/// バトルのフェーズ制御の基底。DRPhaseManagerが有効にしている一つだけが動く。
/// </summary>
public class DRPhaseCtrlBase : MonoBehaviour
{
	/// <summary> このフェーズで表示するUI </summary>
	[SerializeField]
	protected GameObject RefPhaseUIObj;

	/// <summary> フェーズが有効になってからの経過時間 </summary>
	public float ElapsedTime { get; protected set; }

	protected virtual void Start()
	{
	}

	protected virtual void OnEnable()
	{
		// Subclasses that override OnEnable or Update must call the base versions, or ElapsedTime
		// is not reset or advanced.
		ElapsedTime = 0.0f;
	}

	protected virtual void OnDisable()
	{
	}

	protected virtual void Update()
	{
		ElapsedTime += Time.deltaTime;
	}
}
