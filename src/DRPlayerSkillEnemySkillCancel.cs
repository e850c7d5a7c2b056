/*
 * Runs a player skill that cancels the skill an enemy is using and, as a separate effect, pushes
 * back enemy skill timers. SelectTarget builds two lists from the same enemy pools, each with its
 * own class flags, element flags and condition type: TargetList for cancellation and
 * DelayTargetList for the delay. Only enemies that currently have a UseSkill can enter either
 * list. The Update state machine works like the other player skills: send effect, then the cancel
 * and the delay together, an optional pause before a chained skill, and self-destruction once any
 * chained skill has finished.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敵スキルキャンセルのプレイヤースキル
/// </summary>
public class DRPlayerSkillEnemySkillCancel : DRPlayerSkillBase
{
	/// <summary>ディレイ効果対象の敵リスト</summary>
	private List<DRCharacterCtrlBase> DelayTargetList = new List<DRCharacterCtrlBase>();

	/// <summary>
	/// Nothing is set here; the skill data and both target lists are filled later by Setting.
	/// </summary>
	public DRPlayerSkillEnemySkillCancel()
		: base()
	{
	}

	/// <summary>キル無効時間スキルラベルに記載されている敵無効時間のプレイヤースキル</summary>
	public DRData.DRDataActiveSkillActionPlayerBreakSkillTime SkillCancelData { get; protected set; }

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// ActTime starts again from zero at each state change, so every WaitTime counts from the
		// previous step.
		ActTime += Time.deltaTime;

		switch (State)
		{
			case 0:
				if (ActTime >= WaitTime)
				{
					CreateSendEffect();

					SetWaitTime(WaitType.InReceiveEffect);

					ActTime = 0.0f;

					++State;
				}

				break;

			case 1:
				// Cancellation runs before the delay, so the delay step sees enemies after their
				// skills have been cancelled. The pause before a chained skill is 1.0 s here.
				if (ActTime >= WaitTime)
				{
					CreateReceiveEffect();

					DelayEnemySkillTimer();

					if (ChainSkillCtrl == null || ChainSkillCtrl.IsNoSkillChain() == true)
					{
						SetWaitTime(WaitType.SkillEnd);

						ActTime = 0.0f;

						State = 3;
					}
					else
					{
						WaitTime = 1.0f;

						ActTime = 0.0f;

						++State;
					}
				}

				break;

			case 2:
				if (ActTime >= WaitTime)
				{
					WaitTime = 0.0f;

					if (ChainSkillCtrl != null)
					{
						ChainSkillCtrl.CheckSkillChain();
					}

					ActTime = 0.0f;

					++State;
				}

				break;

			case 3:
				// While a chained skill is still running, the object is not destroyed.
				if (ChainSkillCtrl != null && ChainSkillCtrl.CheckRunningChainSkill() == true)
				{
					return;
				}

				if (ActTime >= WaitTime)
				{
					Destroy(gameObject);
				}

				break;
		}
	}

	/// <summary>
	/// ターゲットを選出
	/// </summary>
	private void SelectTarget()
	{
		// Both lists are rebuilt on each call, so no targets are left over from an earlier
		// selection.
		TargetList = new List<DRCharacterCtrlBase>();
		DelayTargetList = new List<DRCharacterCtrlBase>();

		DREnemyManager enemyManager = DREnemyManager.Inst;

		bool[] classFlags;

		bool[] elementFlags;

		bool[] delayClassFlags;

		bool[] delayElementFlags;

		// Without skill data every flag is on, and the condition types fall back to "OR".
		if (SkillCancelData == null)
		{
			classFlags = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };

			elementFlags = new bool[] { true, true, true, true, true, true };

			delayClassFlags = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };

			delayElementFlags = new bool[] { true, true, true, true, true, true };
		}
		else
		{
			classFlags = SkillCancelData.TargetClassFlags;

			elementFlags = SkillCancelData.TargetElementFlags;

			delayClassFlags = SkillCancelData.DelayTargetClassFlags;

			delayElementFlags = SkillCancelData.DelayTargetElementFlags;
		}
		// Without skill data both condition types default to OR, alongside the all-on flags set
		// above.
		DRData.EConditionType conditionType = SkillCancelData == null ? DRData.EConditionType.Or : SkillCancelData.ConditionType;

		DRData.EConditionType delayConditionType = SkillCancelData == null ? DRData.EConditionType.Or : SkillCancelData.DelayConditionType;

		// Each enemy is tested for both lists on its own, so it may end up in both lists, in one
		// of them, or in neither.
		for (var i = 0; i < enemyManager.WaveInfo.AppearedLesserInfos.Count; ++i)
		{
			var enemy = enemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl;

			if (IsSkillTarget(enemy, conditionType, classFlags, elementFlags))
			{
				TargetList.Add(enemy);
			}

			if (IsSkillTarget(enemy, delayConditionType, delayClassFlags, delayElementFlags))
			{
				DelayTargetList.Add(enemy);
			}
		}

		for (var i = 0; i < enemyManager.WaveInfo.AppearedServants.Count; ++i)
		{
			var enemy = enemyManager.WaveInfo.AppearedServants[i].Ctrl;

			if (IsSkillTarget(enemy, conditionType, classFlags, elementFlags))
			{
				TargetList.Add(enemy);
			}

			if (IsSkillTarget(enemy, delayConditionType, delayClassFlags, delayElementFlags))
			{
				DelayTargetList.Add(enemy);
			}
		}

		for (var i = 0; i < enemyManager.WaveInfo.AppearedPopInfos.Count; ++i)
		{
			var enemy = enemyManager.WaveInfo.AppearedPopInfos[i].Ctrl;

			if (IsSkillTarget(enemy, conditionType, classFlags, elementFlags))
			{
				TargetList.Add(enemy);
			}

			if (IsSkillTarget(enemy, delayConditionType, delayClassFlags, delayElementFlags))
			{
				DelayTargetList.Add(enemy);
			}
		}
	}

	/// <summary>
	/// ターゲット判定
	/// </summary>
	/// <returns></returns>
	/// <param name="ctrl">検索対象の敵コントローラー</param>
	/// <param name="type">条件タイプ</param>
	/// <param name="cls">"クラス"に対する検索対象のフラグ</param>
	/// <param name="ele">"属性"に対する検索対象のフラグ</param>
	private bool IsSkillTarget(DREnemyCtrlBase ctrl, DRData.EConditionType type, bool[] cls, bool[] ele)
	{
		if (ctrl == null || ctrl.IsDying == true)
		{
			return false;
		}

		// An enemy that is not using a skill is left out of both the cancel list and the delay
		// list.
		if (ctrl.UseSkill == null)
		{
			return false;
		}

		// 例外処理：クラスと属性に検索対象のフラグがない場合は、検索しない
		if (cls == null || ele == null)
		{
			return false;
		}

		// 例外処理：クラスが検索対象のフラグ配列要素を超えたクラスをもつ場合は、検索しない
		if (DRUtility.IsOverTargetClassLength(ctrl.EnemyUnitData.Class, cls.Length) == true)
		{
			return false;
		}

		// "OR"の場合
		if (type == DRData.EConditionType.Or)
		{
			// Class and element values are 1-based: class 3 reads cls[2] and element 2 reads
			// ele[1]. For OR, one matching flag is enough.
			return cls[(int)ctrl.EnemyUnitData.Class - 1] == true || ele[(int)ctrl.Element - 1] == true;
		}

		// "AND"の場合 条件タイプのLuneスキル名には明文化されていないが、"AND"として扱う。
		return cls[(int)ctrl.EnemyUnitData.Class - 1] == true && ele[(int)ctrl.Element - 1] == true;
	}

	/// <summary>
	/// スキル使用時のアニメーションを再生
	/// </summary>
	private void PlayAnimation()
	{
		// Support is used only without skill data; with data, motions not listed fall through to
		// Attack.
		var animType = DRConstant.AnimType.SkillActionSupport;

		if (SkillCancelData != null)
		{
			switch (SkillCancelData.Motion)
			{
				case DRData.ESkillMotion.Attack:
				default:
					animType = DRConstant.AnimType.SkillActionAttack;
					break;

				case DRData.ESkillMotion.Support:
					animType = DRConstant.AnimType.SkillActionSupport;
					break;

				case DRData.ESkillMotion.Shot:
					animType = DRConstant.AnimType.SkillActionShotChange;
					break;

				case DRData.ESkillMotion.Summon:
					animType = DRConstant.AnimType.SkillActionSummon;
					break;
			}
		}
		PlaySkillUserAnim(animType, true);

		if (IsSkipSkillAttackVoice == true)
		{
			return;
		}

		SysGame.Sound.PlayVoicePlayer(DRData.EVoiceType.SkillAttack, "VO_Ply_Skill", SkillUser.Model, SkillUser.UnitData);
	}

	/// <summary>
	/// 送信エフェクトを作成
	/// </summary>
	private void CreateSendEffect()
	{
		// スキル発動エフェクト
		var recycleEffect = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical == true ? DRObjectRecycleManager.SkillEffectID.EnemySkillCancelSendCritical : DRObjectRecycleManager.SkillEffectID.EnemySkillCancelSendNormal);
		// The send effect is placed at the skill user. The M camera shake and the sound are
		// started together with it.
		recycleEffect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
		recycleEffect.Play(false);

		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.M));

		SysGame.Sound.PlaySE("SE_Btl_Skill_CancelEnemySkill", recycleEffect.Effect);
	}

	/// <summary>
	/// 受信側エフェクトを作成
	/// </summary>
	private void CreateReceiveEffect()
	{
		// The drop multiplier is taken from the skill data when a value is set there; otherwise it
		// is 1. For example, a null DropMagnification gives 1.
		int dropMagnification = SkillCancelData == null ? 1 : SkillCancelData.DropMagnification.HasValue == true ? SkillCancelData.DropMagnification.Value : 1;

		// Set to -1 when there is no coop parent. When several are found, only the index of the
		// last one is kept.
		int cpuParentIdx = -1;

		for (var i = 0; i < TargetList.Count; i++)
		{
			var enemy = TargetList[i] as DREnemyCtrlBase;

			if (enemy.IsCoopParent == true)
			{
				// CPU親は、キャンセルしない。
				// Prefabの記述位置に寄らず、親子インスタンスが同時に処理しない順序になるように。
				cpuParentIdx = i;
				continue;
			}
			// Non-parent enemies are cancelled in list order, with true as the last argument; the
			// parent call below passes false instead.
			enemy.SkillCancel(null, DRPlayerManager.Inst.ActivePlayerCtrl, IsBattleItemSkill, dropMagnification, true);
		}

		// CPU親がいたら最後にキャンセルする
		if (cpuParentIdx >= 0)
		{
			var cpuParent = TargetList[cpuParentIdx] as DREnemyCtrlBase;
			cpuParent.SkillCancel(null, DRPlayerManager.Inst.ActivePlayerCtrl, IsBattleItemSkill, dropMagnification, false);
		}

		// A second M camera shake is played after all cancellations, in addition to the one played
		// at send time.
		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.M));
	}

	/// <summary>
	/// 敵スキルのディレイを遅延する
	/// </summary>
	private void DelayEnemySkillTimer()
	{
		var manager = DRObjectRecycleManager.Inst;

		// The hit sound plays once for the whole group, and only when there is at least one delay
		// target.
		if (0 < DelayTargetList.Count)
		{
			SysGame.Sound.PlaySE("SE_Btl_Skill_EnemyDefDown_FX");
		}
		for (var i = 0; i < DelayTargetList.Count; i++)
		{
			var enemy = DelayTargetList[i] as DREnemyCtrlBase;

			if (enemy == null)
			{
				continue;
			}
			// Enemies with 0 HP or less get neither the effect nor the extra delay.
			if (enemy.InstanceData.Hp <= 0)
			{
				continue;
			}

			var recycleEffect = manager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownReceive);
			recycleEffect.Setup(DRTime.Group.PlayerUnit, enemy.MyTransform, enemy.MyTransform.position, DRConstant.PlayerSkillEffectRotation);

			recycleEffect.SetParticleStartSize(GetEffectSize(enemy.EnemyUnitData.Size));

			recycleEffect.Play(false);

			// The delay amount comes from the skill data; without skill data there is no delay.
			enemy.AddSkillDelayTime(SkillCancelData == null ? 0.0f : SkillCancelData.DelayTime);
		}
	}

	/// <summary>
	/// ウエイトタイムを設定
	/// </summary>
	/// <param name="type">ウエイトタイムの区分</param>
	private void SetWaitTime(WaitType type)
	{
		// Both branches of each ternary give the same value, so the waits are 0.5 s, 0.4 s and 0.5
		// s whether or not the use is critical.
		switch (type)
		{
			case WaitType.InSendEffect:
				WaitTime = IsCritical == true ? 0.5f : 0.5f;
				break;
			case WaitType.InReceiveEffect:
				WaitTime = IsCritical == true ? 0.4f : 0.4f;
				break;
			case WaitType.SkillEnd:
				WaitTime = IsCritical == true ? 0.5f : 0.5f;
				break;
		}
	}

	public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
	{
		base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

		// The cast has to come before SelectTarget and PlayAnimation, because both read
		// SkillCancelData.
		SkillCancelData = skill as DRData.DRDataActiveSkillActionPlayerBreakSkillTime;

		SelectTarget();

		PlayAnimation();

		SetWaitTime(WaitType.InSendEffect);

		// Without skill data the chain controller receives a null skill list, with the target list
		// built above.
		ChainSkillCtrl.Initialize(SkillUser, SkillCancelData == null ? null : SkillCancelData.ActiveSkillList, TargetList, isBattleItemSkill, false);
	}

	/// <summary>
	/// ウエイトタイムの区分
	/// </summary>
	private enum WaitType : int
	{
		InSendEffect,
		InReceiveEffect,
		SkillEnd,
	}
}
