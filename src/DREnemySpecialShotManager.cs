/*
 * Keeps the list of live enemy special bullets behind a scene-wide Inst, set by the first Awake.
 * Bullets add themselves in Start and remove themselves in OnDestroy; repeated adds and removes of
 * unlisted bullets are ignored. Each frame Update turns off collision for bullets past local z -7.
 * The wait and active notifications pass gauge show and hide calls on to every bullet that is
 * still alive.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 敵オリジナルのIR弾の管理.
/// </summary>
public class DREnemySpecialShotManager : MonoBehaviour
{
	// =================================================================
	// プロパティ
	// =================================================================
	/// <summary>シーン上に配置されているDREnemySpecialShotManager。</summary>
	public static DREnemySpecialShotManager Inst { get; private set; }

	/// <summary>生成されているスペシャルショットリスト.</summary>
	public List<DREnemySpecialShot> SpecialShotList { get; private set; }

	// =================================================================
	// 通常のメソッド
	// =================================================================
	/// <summary>
	/// インスタンス化時にコールされます.
	/// </summary>
	private void Awake()
	{
		//------------------------------
		// シーン上に存在したら生成しない.
		//------------------------------
		if (DREnemySpecialShotManager.Inst != null)
		{
			// A later instance leaves Inst pointing at the first one and never creates its own
			// list.
			return;
		}

		//-----------------------------
		// 一度のみ.
		//-----------------------------
		DREnemySpecialShotManager.Inst = this;

		//-----------------------------
		// 初期化.
		//-----------------------------
		this.SpecialShotList = new List<DREnemySpecialShot>(1);
	}

	/// <summary>
	/// 毎フレームコールされます.
	/// </summary>
	private void Update()
	{
		//------------------------------
		// 衝突判定を検査する範囲を設定
		//------------------------------
		for (int cnt = 0; cnt < this.SpecialShotList.Count; cnt++)
		{
			// Destroyed objects compare equal to null in Unity, so stale entries are skipped along
			// with dying ones.
			if (this.SpecialShotList[cnt] == null || this.SpecialShotList[cnt].IsDying)
			{
				continue;
			}

			if (this.SpecialShotList[cnt].IsCollision == false)
			{
				continue;
			}

			// Checked on local z past -7; bullets hide their gauge at -6.5 and direct-damage
			// bullets strike at -6, so collision ends just after those points.
			if ( this.SpecialShotList[cnt].transform.localPosition.z < -7.0f  )
			{
				this.SpecialShotList[cnt].SetDisableCollision();
			}
		}
	}

	/// <summary>
	/// クエスト終了時.
	/// </summary>
	private void OnFinishScene()
	{
		for (int cnt = 0; cnt < this.SpecialShotList.Count; cnt++)
		{
			if (this.SpecialShotList[cnt] == null)
			{
				continue;
			}

			if (this.SpecialShotList[cnt].IsDying)
			{
				continue;
			}

			// Only gauges are destroyed and the list emptied; the bullets stay, and their later
			// RemoveSpecialShot calls find nothing and return.
			this.SpecialShotList[cnt].DestroyHpGauge();
		}

		this.SpecialShotList.Clear();
	}

	/// <summary>
	/// end_dragの場合の移動完了通知.
	/// </summary>
	public void OnWaitStarted()
	{
		for (int cnt = 0; cnt < this.SpecialShotList.Count; cnt++)
		{
			if (this.SpecialShotList[cnt] == null || this.SpecialShotList[cnt].IsDying)
			{
				continue;
			}

			this.SpecialShotList[cnt].WaitStarted();
		}
	}

	/// <summary>
	/// 戦闘開始.
	/// </summary>
	public void OnActiveStarted()
	{
		for (int cnt = 0; cnt < this.SpecialShotList.Count; cnt++)
		{
			if (this.SpecialShotList[cnt] == null || this.SpecialShotList[cnt].IsDying)
			{
				continue;
			}

			this.SpecialShotList[cnt].ActiveStarted();
		}
	}

	/// <summary>
	/// 生成通知.
	/// </summary>
	/// <param name="Shot"></param>
	public void AddSpecialShot(DREnemySpecialShot Shot)
	{
		// Repeated adds are ignored, so each bullet appears once.
		if (this.SpecialShotList.Contains(Shot))
		{
			return;
		}
		
		this.SpecialShotList.Add(Shot);
	}

	/// <summary>
	/// 破棄通知.
	/// </summary>
	/// <param name="Shot"></param>
	public void RemoveSpecialShot(DREnemySpecialShot Shot)
	{
		if (!this.SpecialShotList.Contains(Shot))
		{
			return;
		}

		this.SpecialShotList.Remove(Shot);
	}
}
