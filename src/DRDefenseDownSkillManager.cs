/*
 * Tracks a defense-lowering effect per enemy, each entry with its own remaining time and an icon
 * that follows the enemy on screen. Resume, which CreateIcon also calls, drops any entry for the
 * same enemy number, applies the ratio and spawns the icon. UpdateDefenseDownTime counts the time
 * down, moves the icons and drops expired entries. End resets the enemy's ratio to 0 while the
 * enemy still exists and destroys the icon.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敵の防御力低下（スキル効果）の管理。敵ごとに効果時間を数え、切れたら防御力を戻す。
/// 効果中は敵の上にアイコンを出す。
/// </summary>
public class DRDefenseDownSkillManager : MonoBehaviour
{
	public static DRDefenseDownSkillManager Inst { get; private set; }

	/// <summary> アイコンのプレハブ </summary>
	[SerializeField]
	private GameObject RefIconPf;
	/// <summary> アイコンの親 </summary>
	[SerializeField]
	private Transform RefIconParentTrans;

	private static readonly Vector3 IconAddPos = new Vector3(0f, -44f, 0f);

	/// <summary>
	/// 敵一体分の防御力低下
	/// </summary>
	public class DefenseDownData
	{
		public DREnemyCtrlBase User { get; private set; }
		public float BaseTime { get; private set; }
		public float RemainTime { get; set; }
		public float Ratio { get; private set; }
		public GameObject Icon { get; set; }

		public DefenseDownData(DREnemyCtrlBase user, float baseTime, float remainTime, float ratio)
		{
			User = user;
			BaseTime = baseTime;
			RemainTime = remainTime;
			Ratio = ratio;
		}
	}

	private List<DefenseDownData> DataList = new List<DefenseDownData>();
	/// <summary>
	/// New icons take this flag, so an icon spawned while icons are hidden starts hidden too.
	/// </summary>
	private bool IsActiveIcon = true;

	void Awake()
	{
		Inst = this;
	}

	void OnFinishScene()
	{
		AllReset();
	}

	/// <summary>
	/// 防御力低下をかける（同じ敵には上書き）
	/// </summary>
	public void CreateIcon(DREnemyCtrlBase user, float time, float ratio)
	{
		Resume(user, time, time, ratio);
	}

	/// <summary>
	/// 中断復帰で防御力低下を戻す
	/// </summary>
	public void Resume(DREnemyCtrlBase user, float baseTime, float remainTime, float ratio)
	{
		if (user == null)
		{
			return;
		}
		// Clearing the old entry first keeps one entry per enemy; a second call on the same enemy
		// restarts the time with the new ratio.
		Remove(user.MyNumber);

		DefenseDownData data = new DefenseDownData(user, baseTime, remainTime, ratio);
		user.SetDefenseDownRatio(ratio);
		if (RefIconPf != null && RefIconParentTrans != null)
		{
			data.Icon = DRUtility.Instantiate(RefIconPf, RefIconParentTrans);
			data.Icon.SetActive(IsActiveIcon);
		}
		DataList.Add(data);
		SetIconPosition(data);
	}

	/// <summary>
	/// 効果時間を進め、切れたものを外す（敵の時間で進む）
	/// </summary>
	public void UpdateDefenseDownTime()
	{
		float deltaTime = DRTime.deltaTime[(int)DRData.TimeType.EnemyOnly];
		for (int i = 0; i < DataList.Count; ++i)
		{
			DefenseDownData data = DataList[i];
			data.RemainTime -= deltaTime;
			// An entry also ends when its enemy is gone or dying. E.g., 3 seconds left and a delta
			// of 0.5 leave 2.5; at 0 or below, End resets the ratio.
			if (data.User == null || data.User.IsDying || data.RemainTime <= 0.0f)
			{
				End(data);
				// Decrementing i after RemoveAt makes the next pass read the entry that shifted
				// into this slot.
				DataList.RemoveAt(i--);
				continue;
			}
			SetIconPosition(data);
		}
	}

	/// <summary>
	/// シールドが張られた敵の防御力低下は消える
	/// </summary>
	public void CheckUseShield(int myNumber)
	{
		Remove(myNumber);
	}

	/// <summary>
	/// 中断保存用に防御力低下を取得する
	/// </summary>
	public bool GetDefenseDownData(int myNumber, out float baseTime, out float remainTime, out float ratio)
	{
		// Returns the first entry for that enemy number; with none, every out value is 0 and the
		// result is false.
		foreach (DefenseDownData data in DataList)
		{
			if (data.User != null && data.User.MyNumber == myNumber)
			{
				baseTime = data.BaseTime;
				remainTime = data.RemainTime;
				ratio = data.Ratio;
				return true;
			}
		}
		baseTime = 0.0f;
		remainTime = 0.0f;
		ratio = 0.0f;
		return false;
	}

	/// <summary>
	/// アイコンの表示切り替え（スキル演出中は消す）
	/// </summary>
	public void SetActive(bool isActive)
	{
		IsActiveIcon = isActive;
		foreach (DefenseDownData data in DataList)
		{
			if (data.Icon != null)
			{
				data.Icon.SetActive(isActive);
			}
		}
	}

	public void AllReset()
	{
		foreach (DefenseDownData data in DataList)
		{
			End(data);
		}
		DataList.Clear();
	}

	private void Remove(int myNumber)
	{
		for (int i = 0; i < DataList.Count; ++i)
		{
			if (DataList[i].User != null && DataList[i].User.MyNumber == myNumber)
			{
				End(DataList[i]);
				DataList.RemoveAt(i);
				return;
			}
		}
	}

	private void End(DefenseDownData data)
	{
		if (data.User != null)
		{
			data.User.SetDefenseDownRatio(0.0f);
		}
		if (data.Icon != null)
		{
			Destroy(data.Icon);
			data.Icon = null;
		}
	}

	private void SetIconPosition(DefenseDownData data)
	{
		if (data.Icon == null || data.User == null || DRPhaseManager.Inst == null)
		{
			return;
		}
		// The icon sits at the enemy's screen position, offset by IconAddPos (y -44).
		data.Icon.transform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, data.User.MyTransform.position) + IconAddPos;
	}
}
