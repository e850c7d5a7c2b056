/*
 * Keeps an icon pinned above an enemy's screen position in every LateUpdate and animates its scale
 * and alpha. Setup must run first, because it caches the transform and the base scale that Play,
 * End and the scale setters use. Play and End show or hide the GameObject, and FlashReactIcon,
 * StartAppeal, StopLoop and ResetScale switch flags that LateUpdate reads. For scale, the appeal
 * pulse takes precedence over the loop, while flashing drives alpha on its own. All of them share
 * Timer, so starting one restarts the others' phase.
 */
using UnityEngine;

/// <summary>
/// 敵の頭上に出るアイコン（特殊行動・反応スキル・危険・貫通無効）。
/// 敵の画面位置に付いていき、ループ（拡大縮小）・点滅・アピール（一度だけ大きく）の演出をする。
/// </summary>
public class DREnemySpecialActionIconCtrl : MonoBehaviour
{
	public enum IconType
	{
		SpecialAction,
		ReactSkill,
		Danger,
	}

	/// <summary> アイコンの画像 </summary>
	[SerializeField]
	private UISprite RefIconSprite;
	/// <summary> ループ時の拡大率の振れ幅 </summary>
	[SerializeField]
	private float LoopScaleRange = 0.1f;
	/// <summary> ループの周期（秒） </summary>
	[SerializeField]
	private float LoopCycle = 1.0f;

	/// <summary> 敵の足元からのずらし（種類ごと） </summary>
	private static readonly Vector3[] AddPositions =
	{
		new Vector3(0f, 90f, 0f),
		new Vector3(-40f, 90f, 0f),
		new Vector3(40f, 90f, 0f),
	};

	public DREnemyCtrlBase Owner { get; private set; }
	public IconType Type { get; private set; }
	public bool IsLoop { get; private set; }
	public bool IsFlash { get; private set; }
	public bool IsAppeal { get; private set; }

	private Transform MyTransform;
	private Vector3 BaseScale = Vector3.one;
	private float Timer;

	public void Setup(DREnemyCtrlBase owner, IconType type)
	{
		Owner = owner;
		Type = type;
		MyTransform = transform;
		BaseScale = MyTransform.localScale;
		IsLoop = false;
		IsFlash = false;
		IsAppeal = false;
	}

	public UISprite GetIconSprite()
	{
		return RefIconSprite;
	}

	/// <summary>
	/// 表示開始。isLoopなら拡大縮小を繰り返す
	/// </summary>
	public void Play(bool isLoop)
	{
		gameObject.SetActive(true);
		IsLoop = isLoop;
		IsAppeal = false;
		Timer = 0.0f;
		MyTransform.localScale = BaseScale;
	}

	/// <summary>
	/// 表示終了
	/// </summary>
	public void End()
	{
		IsLoop = false;
		IsFlash = false;
		IsAppeal = false;
		MyTransform.localScale = BaseScale;
		SetIconAlpha(1.0f);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 敵の画面位置へ動かす
	/// </summary>
	public void SetPosition()
	{
		if (Owner == null || Owner.MyTransform == null || DRPhaseManager.Inst == null)
		{
			return;
		}
		// The offset is indexed by the enum value. SpecialAction sits centred, ReactSkill 40 to
		// the left and Danger 40 to the right, all 90 above the projected point, so Type must be
		// one of these three values.
		MyTransform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, Owner.MyTransform.position) + AddPositions[(int)Type];
	}

	/// <summary> 点滅開始（反撃可能） </summary>
	public void FlashReactIcon()
	{
		IsFlash = true;
		Timer = 0.0f;
	}

	/// <summary> 点滅をやめる </summary>
	public void ResetReactIcon()
	{
		IsFlash = false;
		SetIconAlpha(1.0f);
	}

	/// <summary> ループをやめて指定の大きさにする </summary>
	public void StopLoop(Vector3 scale)
	{
		IsLoop = false;
		// Replacing BaseScale means later Play, End and appeal pulses all use the new size instead
		// of the size cached in Setup.
		BaseScale = scale;
		MyTransform.localScale = scale;
	}

	/// <summary> 一度だけ大きくしてから元の大きさに戻す </summary>
	public void StartAppeal()
	{
		IsAppeal = true;
		Timer = 0.0f;
	}

	/// <summary> 演出をやめて指定の大きさに戻す </summary>
	public void ResetScale(Vector3 scale)
	{
		IsAppeal = false;
		BaseScale = scale;
		MyTransform.localScale = scale;
	}

	void LateUpdate()
	{
		// Before Setup, Owner is null, so the icon neither follows an enemy nor animates.
		if (Owner == null)
		{
			return;
		}
		SetPosition();

		Timer += Time.deltaTime;
		// phase is a sine wave with a period of LoopCycle seconds. With LoopCycle 1 and Timer
		// 0.25, phase is 1, so the loop scale is 1.1 times the base. A LoopCycle of 0 or less
		// gives 0, so the loop holds the base scale and flashing holds an alpha of 0.5.
		float phase = (LoopCycle <= 0.0f) ? 0.0f : Mathf.Sin(Timer / LoopCycle * Mathf.PI * 2.0f);
		if (IsAppeal)
		{
			// 0.5秒で1.5倍まで大きくして戻す
			float rate = Mathf.Clamp01(Timer / 0.5f);
			// rate climbs from 0 to 1 over 0.5 s. The sine peaks at Timer 0.25, giving 1.5 times
			// BaseScale, then falls back to 1.0 times at 0.5 s.
			MyTransform.localScale = BaseScale * (1.0f + 0.5f * Mathf.Sin(rate * Mathf.PI));
			if (rate >= 1.0f)
			{
				IsAppeal = false;
				MyTransform.localScale = BaseScale;
			}
		}
		else if (IsLoop)
		{
			MyTransform.localScale = BaseScale * (1.0f + LoopScaleRange * phase);
		}
		if (IsFlash)
		{
			// Alpha stays between 0.5 and 1.0. Abs makes it pulse twice per LoopCycle.
			SetIconAlpha(0.5f + 0.5f * Mathf.Abs(phase));
		}
	}

	private void SetIconAlpha(float alpha)
	{
		if (RefIconSprite != null)
		{
			RefIconSprite.alpha = alpha;
		}
	}
}
