/*
 * Shows a unit's level and, while switching is on, alternates it with the debuff object. The
 * switching flag and its clock are static and shared by every enabled label in Labels. Only a
 * label whose SortOrder is still -1 advances the clock, and each phase change redraws all labels
 * together.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユニットのレベル表示。デバフ（ペナルティ）がかかっている間は、
/// レベル表示とデバフ表示を一定間隔で交互に切り替える（パーティー全体で同期）。
/// </summary>
public class DRPlayerLevelLabelCtrl : MonoBehaviour
{
	/// <summary> レベルのラベル </summary>
	[SerializeField]
	private UILabel RefLevelLabel;
	/// <summary> 切り替えでレベルと交互に出すオブジェクト（デバフ表示） </summary>
	[SerializeField]
	private GameObject RefSwitchObj;
	/// <summary> 切り替えの間隔（秒） </summary>
	[SerializeField]
	private float SwitchInterval = 1.5f;

	/// <summary> 表示しているユニットの並び順（-1ならパーティー全体の管理用） </summary>
	public int SortOrder { get; private set; }
	/// <summary> 切り替え中か </summary>
	public static bool IsSwitching { get; private set; }
	/// <summary> 切り替え開始からの時間 </summary>
	private static float SwitchTime;

	private static List<DRPlayerLevelLabelCtrl> Labels = new List<DRPlayerLevelLabelCtrl>();

	void Awake()
	{
		// Stays -1 until InitializeLevelLabel assigns a party index; until then this label is the
		// one that drives the shared clock.
		SortOrder = -1;
	}

	void OnEnable()
	{
		if (!Labels.Contains(this))
		{
			Labels.Add(this);
		}
	}

	void OnDisable()
	{
		Labels.Remove(this);
	}

	/// <summary>
	/// ユニットのレベルを表示する
	/// </summary>
	public void InitializeLevelLabel(int sortOrder)
	{
		SortOrder = sortOrder;
		// sortOrder must be a valid index into RefPlayerCtrls.
		DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.RefPlayerCtrls[sortOrder];
		if (RefLevelLabel != null && playerCtrl.UnitData != null)
		{
			RefLevelLabel.text = "Lv" + playerCtrl.UnitData.Level.ToString();
		}
		Apply();
	}

	/// <summary>
	/// レベルとデバフの切り替えを始める
	/// </summary>
	public void StartLevelLabelSwich()
	{
		// Changes shared state, so calling this on any label starts switching for all of them.
		IsSwitching = true;
		SwitchTime = 0.0f;
		ApplyAll();
	}

	/// <summary>
	/// 切り替えをやめてレベル表示に戻す
	/// </summary>
	public void StopSwitchLevelLabel()
	{
		IsSwitching = false;
		SwitchTime = 0.0f;
		ApplyAll();
	}

	/// <summary> 今レベル側を表示する時間か </summary>
	public bool IsShowLevel
	{
		// For example, with SwitchInterval 1.5, SwitchTime 0 to 1.5 gives interval 0 (level), 1.5
		// to 3 gives 1 (debuff), then level again.
		get { return !IsSwitching || ((int)(SwitchTime / SwitchInterval)) % 2 == 0; }
	}

	void Update()
	{
		// 時間はパーティー全体の管理用だけが進める
		if (SortOrder >= 0 || !IsSwitching)
		{
			return;
		}
		bool before = IsShowLevel;
		SwitchTime += Time.deltaTime;
		// Labels are redrawn only when the displayed side flips, not every frame.
		if (before != IsShowLevel)
		{
			ApplyAll();
		}
	}

	private static void ApplyAll()
	{
		foreach (DRPlayerLevelLabelCtrl label in Labels)
		{
			label.Apply();
		}
	}

	private void Apply()
	{
		bool isShowLevel = IsShowLevel;
		if (RefLevelLabel != null)
		{
			RefLevelLabel.enabled = isShowLevel;
		}
		if (RefSwitchObj != null)
		{
			RefSwitchObj.SetActive(!isShowLevel);
		}
	}
}
