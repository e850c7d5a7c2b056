/*
 * While servant data and an owner are set, Update counts AppearTimer down on the enemy clock
 * during the active phase. Each time the timer reaches 0, a coroutine spawns one batch of
 * servants. Each servant is built at the owner's level, placed at a wave slot or on the owner, and
 * added to the wave's appeared-servant list. It is activated for collision once its model has
 * loaded. An owner found dying stops new batches.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ボス等が呼び出す僕（サーヴァント）の出現管理。サーヴァントデータに従い、
/// アクティブフェーズの間、出現間隔ごとに決まった数の僕を出現位置に呼び出す。
/// </summary>
public class DREnemyServantManager : MonoBehaviour
{
	/// <summary> 呼び出し中のサーヴァントデータ </summary>
	public DRData.DRDataServant Servant { get; private set; }
	/// <summary> 呼び出している敵 </summary>
	public DREnemyCtrlBase Owner { get; private set; }
	/// <summary> ここまでの出現回数 </summary>
	public int AppearCount { get; private set; }

	/// <summary> 次の出現までの時間 </summary>
	private float AppearTimer;

	/// <summary>
	/// 僕の呼び出しを始める（最初の呼び出しはすぐ）
	/// </summary>
	public void StartServant(DRData.DRDataServant servant, DREnemyCtrlBase owner)
	{
		Servant = servant;
		Owner = owner;
		AppearCount = 0;
		// A timer of 0 makes the first batch start on the next Update that passes the phase
		// checks.
		AppearTimer = 0.0f;
	}

	/// <summary>
	/// 僕の呼び出しをやめる（出ている僕はそのまま）
	/// </summary>
	public void StopServant()
	{
		// A batch coroutine already running keeps its own owner reference, so it goes on unless
		// that owner is destroyed or dying.
		Servant = null;
		Owner = null;
		AppearCount = 0;
		AppearTimer = 0.0f;
	}

	/// <summary>
	/// その敵が僕を呼び出しているか
	/// </summary>
	public bool IsServantUser(DREnemyCtrlBase ctrl)
	{
		return Servant != null && Owner != null && Owner == ctrl;
	}

	/// <summary>
	/// デッドライン到達で、出ている僕（モグラ挙動以外）を奥へずらす
	/// </summary>
	public void AddDeadlineMove(float slideValue)
	{
		foreach (DREnemyManager.EnemyCtrlInfo info in DREnemyManager.Inst.WaveInfo.AppearedServants)
		{
			if (info == null || info.Ctrl == null || info.Ctrl.IsMoleBehavior)
			{
				continue;
			}
			info.Ctrl.MyTransform.localPosition += Vector3.forward * slideValue;
		}
	}

	void Update()
	{
		if (Servant == null || Owner == null)
		{
			return;
		}
		if (Owner.IsDying)
		{
			StopServant();
			return;
		}
		// While any of these holds, the timer stands still, so pauses push back the next batch.
		if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active || DRPlayerManager.Inst.PauseActiveTime
			|| DREnemyManager.Inst.SkillTimeStopMode != DRConstant.EnemySkillTimeStopMode.None)
		{
			return;
		}
		// 出現回数が0なら無制限
		if (Servant.NumAppearances > 0 && AppearCount >= Servant.NumAppearances)
		{
			return;
		}

		AppearTimer -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
		if (AppearTimer > 0.0f)
		{
			return;
		}
		// E.g., 3 appearances with interval 5 give batches at about 0, 5 and 10 seconds of enemy
		// time, then none.
		AppearTimer = Servant.AppearanceInterval;
		AppearCount++;
		StartCoroutine(AppearServants(Servant, Owner));
	}

	/// <summary>
	/// 一回分の僕を、僕ごとの間隔をあけて呼び出す
	/// </summary>
	private IEnumerator AppearServants(DRData.DRDataServant servant, DREnemyCtrlBase owner)
	{
		int pointCount = servant.ServantAppearancePointList != null ? servant.ServantAppearancePointList.Count : 0;
		for (int i = 0; i < servant.NumEnemiesPerAppearance; i++)
		{
			if (owner == null || owner.IsDying)
			{
				yield break;
			}
			// Points cycle by index: 5 enemies over 2 points use points 0, 1, 0, 1, 0; with no
			// points, the servant's own enemy and the owner's position are used.
			DRData.DRDataServantAppearancePoint point = pointCount > 0 ? servant.ServantAppearancePointList[i % pointCount] : null;
			CreateServant(servant, point, owner);
			if (servant.EnemyInterval > 0.0f)
			{
				// WaitForSeconds counts scaled Unity time, not the enemy group clock.
				yield return new WaitForSeconds(servant.EnemyInterval);
			}
		}
	}

	private void CreateServant(DRData.DRDataServant servant, DRData.DRDataServantAppearancePoint point, DREnemyCtrlBase owner)
	{
		DREnemyManager mgr = DREnemyManager.Inst;
		// A point's enemy overrides the servant's; with neither, this servant is skipped.
		DRData.DRDataEnemyUnit enemy = (point != null && point.Enemy != null) ? point.Enemy : servant.Enemy;
		if (enemy == null)
		{
			return;
		}

		int level = owner.EnemyBattleInfo.Level;
		int hp, attack, defense;
		enemy.GetParametersForLevel(level, out hp, out attack, out defense);
		DRData.DREnemyBattleInfo info = new DRData.DREnemyBattleInfo(0L, enemy, level, hp, attack, defense, null,
			DRData.DREnemyBattleInfo.EDropUnitType.None, false, false, false, false, false, 0, DRData.DREnemyBattleInfo.EDropItemType.None, 0L);

		GameObject servantObj = DRUtility.Instantiate(mgr.RefPrefServantEnemysObj, mgr.RefEnemysParentTrans);
		DRServantEnemyCtrl ctrl = servantObj.GetComponent<DRServantEnemyCtrl>();
		ctrl.Init(info, mgr, owner.MyNumber, servant.IsMoleBehavior, servant.IsUseSkill);

		// 出現位置：ウェーブの配置番号（行×列数＋列）
		if (point != null)
		{
			int row = point.AppearancePoint / DRConstant.WaveColumnCount;
			// E.g., with 3 columns, point 7 gives row 2, column 1, passed on as (0, 0).
			int column = point.AppearancePoint % DRConstant.WaveColumnCount;
			ctrl.MyTransform.localPosition = DRBattleUtility.Inst.GetEnemyArrangePos(row - 2, column - 1) + DRBattleUtility.Inst.GetModelCenterOffset(enemy.Size);
		}
		else
		{
			ctrl.MyTransform.localPosition = owner.MyTransform.localPosition;
		}

		mgr.WaveInfo.AppearedServants.Add(new DREnemyManager.EnemyCtrlInfo(-1, -1, ctrl));
		StartCoroutine(ActivateWhenLoaded(ctrl));
	}

	/// <summary>
	/// モデルの読み込みを待って表示し、当たり判定に入れる
	/// </summary>
	private IEnumerator ActivateWhenLoaded(DRServantEnemyCtrl ctrl)
	{
		// Waits one frame at a time; a destroyed servant ends the wait and nothing more happens.
		while (ctrl != null && !ctrl.IsLoadedModel)
		{
			yield return null;
		}
		if (ctrl == null)
		{
			yield break;
		}
		NGUITools.SetActive(ctrl.gameObject, true);
		if (ctrl.ShadowSyncPosition != null)
		{
			ctrl.ShadowSyncPosition.gameObject.SetActive(true);
		}
		DRCollisionManager.Inst.AddEnemyCharacter(ctrl);
		ctrl.WaveStartSetting();
	}
}
