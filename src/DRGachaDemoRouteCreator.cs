/*
 * A phase machine timed with Time.deltaTime. Start picks the normal summon path unless
 * RareGachaInitialize ran earlier. The rare path goes WaitCharge, then OnStartEnergyCharge to
 * Charge, then OnStartRareGachaDropDemo to Drop, then a timer to End. WaitCharge and Charge have
 * no timer and advance only through those calls, each of which is ignored in any other phase.
 * StartPhase always resets PhaseTimer.
 */
using UnityEngine;

/// <summary>
/// ガチャ演出のルートを進めるクラス。
/// 通常は召喚演出を流して終了、レアガチャはチャージ待ち → チャージ演出 → ドロップ演出の順に進む
/// </summary>
public class DRGachaDemoRouteCreator : MonoBehaviour
{
	/// <summary>演出の段階</summary>
	private enum DemoPhase
	{
		Summon,			// 召喚演出
		WaitCharge,		// チャージボタン待ち
		Charge,			// チャージ中
		Drop,			// ドロップ演出
		End,
	}

	/// <summary>通常の召喚演出の時間</summary>
	public float SummonDemoTime = 3.0f;

	/// <summary>ドロップ演出の時間</summary>
	public float DropDemoTime = 2.0f;

	private DemoPhase NowPhase = DemoPhase.Summon;

	private float PhaseTimer = 0.0f;

	/// <summary>
	/// Set only by RareGachaInitialize, which must run before Start for the rare path to be kept.
	/// </summary>
	private bool IsInitialized = false;

	void Start()
	{
		// レアガチャの初期化が呼ばれていなければ通常演出
		if (!IsInitialized)
		{
			StartPhase(DemoPhase.Summon);
			SysGame.Sound.PlaySE("SE_Cmn_Gacha00");
		}
	}

	void Update()
	{
		PhaseTimer += Time.deltaTime;

		switch (NowPhase)
		{
			case DemoPhase.Summon:
				if (PhaseTimer >= SummonDemoTime)
				{
					StartPhase(DemoPhase.End);
				}
				break;
			case DemoPhase.Drop:
				// ボタンを離してからの待ちとチャージの光の後にドロップ演出
				if (PhaseTimer >= DRGachaGetDemoUIUtility.WaitAfterChargeButtonReleaseTimer + DRGachaGetDemoUIUtility.WaitEnergyChargeFlashTimer + DropDemoTime)
				{
					StartPhase(DemoPhase.End);
				}
				break;
		}
	}

	/// <summary>
	/// レアガチャ用の演出（チャージボタン待ち）で初期化
	/// </summary>
	public void RareGachaInitialize()
	{
		IsInitialized = true;
		StartPhase(DemoPhase.WaitCharge);
	}

	/// <summary>
	/// チャージ開始
	/// </summary>
	public void OnStartEnergyCharge()
	{
		if (NowPhase != DemoPhase.WaitCharge)
		{
			return;
		}
		StartPhase(DemoPhase.Charge);
		SysGame.Sound.PlaySE("SE_Cmn_Gacha00");
	}

	/// <summary>
	/// チャージ終了、ドロップ演出開始
	/// </summary>
	public void OnStartRareGachaDropDemo()
	{
		if (NowPhase != DemoPhase.Charge)
		{
			return;
		}
		StartPhase(DemoPhase.Drop);
		SysGame.Sound.PlaySE("SE_Cmn_Gacha01");
	}

	/// <summary>
	/// レアガチャのチャージ演出中か（スキップ不可）
	/// </summary>
	public bool IsNowRareGachaChargeDemo()
	{
		return NowPhase == DemoPhase.Charge;
	}

	/// <summary>
	/// 全ての演出が終わったか
	/// </summary>
	public bool IsAllEndDemo()
	{
		return NowPhase == DemoPhase.End;
	}

	private void StartPhase(DemoPhase phase)
	{
		NowPhase = phase;
		PhaseTimer = 0.0f;
	}
}
