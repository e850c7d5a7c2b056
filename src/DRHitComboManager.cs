/*
 * Scene component for the battle hit combo. Each frame it drains the combo gauge and keeps the
 * combo UI in step with the static count and gauge in DRHitComboUtility. It also tracks combo
 * shots waiting to fire. Awake publishes the instance through Inst, which DRHitComboUtility uses
 * to redraw the UI, and OnFinishScene clears it. Initialize resets the shared state for a new
 * battle, and Resume restores it from saved data. FireReady flags a shot as ready. SetCheckFired
 * and Fired bracket the firing and hold the type in KeepFireType until it is shot.
 */
using UnityEngine;
using DRData;

/// <summary>
/// ヒットコンボの管理。コンボゲージの減少、コンボUIの更新、
/// コンボショット(ボッコンボ)の発射待ちを扱う。
/// </summary>
public class DRHitComboManager : MonoBehaviour
{
	public static DRHitComboManager Inst { get; private set; }

	/// <summary> コンボのUI </summary>
	[SerializeField]
	private DRComboUIController RefComboUI;

	/// <summary> コンボゲージの最大時間（秒） </summary>
	[SerializeField]
	private float GaugeTime = 3.0f;

	/// <summary> ゲージが減り始めるまでの残り時間 </summary>
	public float GaugeStayTime { get; private set; }

	/// <summary> コンボショットの種類ごとの発射待ち（添字は種類-1） </summary>
	public bool[] IsFireComboArray { get; private set; }

	/// <summary> 発射待ちのコンボショットを撃ち終えたか </summary>
	public bool IsFired { get; private set; }

	/// <summary> 次のユニットへ持ち越すコンボショットの種類 </summary>
	public EComboShotType KeepFireType { get; private set; }

	/// <summary> コンボスキル選択中か </summary>
	public bool IsComboSkillActive { get; private set; }

	/// <summary> リザルトに入ったら止める </summary>
	private bool IsStopped;

	void Awake()
	{
		Inst = this;
		// There is one slot per shot type above None, and the count equals SSS's enum value.
		// FireReady stores type N at index N-1, so a type valued above SSS would fall outside the
		// array.
		IsFireComboArray = new bool[(int)EComboShotType.SSS];
		// True means no combo shot is waiting to be fired.
		IsFired = true;
		KeepFireType = EComboShotType.None;
	}

	void OnFinishScene()
	{
		Inst = null;
	}

	/// <summary>
	/// 初回描画用にコンボUIを一度だけ出しておく
	/// </summary>
	public void PreRender()
	{
		if (RefComboUI != null)
		{
			RefComboUI.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// バトル開始時の初期化
	/// </summary>
	public void Initialize()
	{
		// The static maximum takes this scene's inspector value, replacing the 3-second default
		// from the utility's static constructor.
		DRHitComboUtility.HitGaugeMax = GaugeTime;
		DRHitComboUtility.HitComboCount = 0;
		DRHitComboUtility.HitGauge = 0.0f;
		GaugeStayTime = 0.0f;
		IsStopped = false;
		IsFired = true;
		KeepFireType = EComboShotType.None;
		for (int i = 0; i < IsFireComboArray.Length; i++)
		{
			IsFireComboArray[i] = false;
		}
		if (RefComboUI != null)
		{
			RefComboUI.Initialize();
		}
	}

	/// <summary>
	/// 中断からの復帰
	/// </summary>
	public void Resume()
	{
		DRHitComboUtility.HitComboCount = DRBattleResumeManager.PlayerData.ComboCount;
		DRHitComboUtility.HitGauge = DRBattleResumeManager.PlayerData.ComboRemainTime;
		GaugeStayTime = DRBattleResumeManager.PlayerData.ComboDecreaseStayTime;
		// Redraws the counter and gauge so the restored values show at once.
		OnComboCountChanged();
	}

	/// <summary>
	/// ヒットしたのでゲージが減り始めるまでの時間を戻す
	/// </summary>
	public void ResetGaugeStayTime()
	{
		// While GaugeStayTime is above zero, Update holds the gauge instead of draining it.
		GaugeStayTime = DRConstant.ComboGaugeStayTime;
	}

	/// <summary>
	/// ダメージスキルでのコンボ加算
	/// </summary>
	public void AddDamageSkillCombo()
	{
		ResetGaugeStayTime();
		DRHitComboUtility.CountUpHitCombo();
	}

	/// <summary>
	/// コンボショットの発射待ちにする
	/// </summary>
	public void FireReady(EComboShotType type)
	{
		if (type == EComboShotType.None)
		{
			return;
		}
		// None is filtered out above because it would index -1.
		IsFireComboArray[(int)type - 1] = true;
		if (RefComboUI != null)
		{
			RefComboUI.StartBokkombo(type);
		}
	}

	/// <summary>
	/// 発射待ちのコンボショットを撃つ状態にした（撃ち終えるまで次のユニットへ持ち越す）
	/// </summary>
	public void SetCheckFired(EComboShotType type)
	{
		KeepFireType = type;
		IsFired = false;
	}

	/// <summary>
	/// コンボショットを撃った
	/// </summary>
	public void Fired()
	{
		IsFired = true;
		KeepFireType = EComboShotType.None;
	}

	/// <summary>
	/// コンボスキル選択中の表示
	/// </summary>
	public void SetComboSkillActive(bool isActive)
	{
		IsComboSkillActive = isActive;
		if (RefComboUI != null)
		{
			RefComboUI.SetComboGlow(isActive);
		}
	}

	/// <summary>
	/// リザルト開始：コンボを止める
	/// </summary>
	public void OnResultStarted()
	{
		IsStopped = true;
		if (RefComboUI != null)
		{
			RefComboUI.SetComboGlow(false);
		}
	}

	/// <summary>
	/// コンボ数が変わったのでUIを更新する
	/// </summary>
	public void OnComboCountChanged()
	{
		if (RefComboUI == null)
		{
			return;
		}
		RefComboUI.StartSetCounter(DRHitComboUtility.HitComboCount);
		// The gauge is shown as a fraction. Example: 1.5 seconds left of 3 shows 0.5.
		RefComboUI.SetComboGauge(DRHitComboUtility.HitGauge / DRHitComboUtility.HitGaugeMax);
	}

	void Update()
	{
		// Nothing runs after the result starts or while the gauge is empty. Only DRHitComboUtility
		// refills the gauge.
		if (IsStopped || DRHitComboUtility.HitGauge <= 0.0f)
		{
			return;
		}

		// Uses the player unit time group's delta, so that group's time scale also slows or pauses
		// the gauge.
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
		if (GaugeStayTime > 0.0f)
		{
			// Stay time is used up first. Even the frame that takes it to zero or below does not
			// drain the gauge.
			GaugeStayTime -= deltaTime;
			return;
		}

		// 攻撃中のユニットのサポートスキルでゲージの減りが遅くなる
		DRPlayerCtrl activeCtrl = DRPlayerManager.Inst != null ? DRPlayerManager.Inst.ActivePlayerCtrl : null;
		// The rate is 1 when there is no active unit or support skill. Example: a rate of 0.5
		// halves the drain, so a full 3-second gauge lasts 6 seconds.
		float rate = (activeCtrl != null && activeCtrl.SupportSkillCtrl != null) ? activeCtrl.SupportSkillCtrl.GetComboGaugeDecrementRate() : 1.0f;

		bool isBreak = DRHitComboUtility.DecreaseHitGauge(deltaTime * rate);
		if (RefComboUI != null)
		{
			RefComboUI.SetComboGauge(DRHitComboUtility.HitGauge / DRHitComboUtility.HitGaugeMax);
			if (isBreak)
			{
				// On a break the counter shows 0, matching the count reset inside
				// DecreaseHitGauge.
				RefComboUI.StartSetCounter(0);
			}
		}
	}
}
