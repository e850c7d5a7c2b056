/*
 * Keeps one optional object per DemoType alongside a parallel IsPlaying flag array. Subclasses
 * call OnPlayDemo and OnStopDemo to restart or hide an effect and record its state. Awake must run
 * before either call, because it creates IsPlaying with one slot per enum value.
 */
using UnityEngine;

/// <summary>
/// クエストの背景演出（開始・ウェーブ開始/終了・終了）のプレハブに付き、
/// 背景の OnPlayDemo / OnStopDemo の通知で種類ごとの演出オブジェクトを出し入れする。
/// </summary>
public class DRQuestDemoCreator : MonoBehaviour
{
	public enum DemoType
	{
		BattleStart,
		MainEffect,
		WaveStartEffect,
		WaveEndEffect,
		WaveEndLoopEffect,
		BattleLoop,
		BattleEnd,
	}

	/// <summary> DemoType の順に並べた演出オブジェクト（無い種類は null） </summary>
	[SerializeField]
	private GameObject[] RefDemoObjects;

	/// <summary> 再生中の演出 </summary>
	public bool[] IsPlaying { get; private set; }

	void Awake()
	{
		IsPlaying = new bool[System.Enum.GetValues(typeof(DemoType)).Length];
	}

	/// <summary>
	/// 演出を出す（最初から再生し直す）
	/// </summary>
	protected void OnPlayDemo(DemoType type)
	{
		GameObject demoObject = GetDemoObject(type);
		IsPlaying[(int)type] = true;
		if (demoObject == null)
		{
			return;
		}
		// Turning the object off and on restarts it even if it was already active. Play(true) then
		// starts every particle system beneath it, nested ones included.
		demoObject.SetActive(false);
		demoObject.SetActive(true);
		foreach (ParticleSystem ps in demoObject.GetComponentsInChildren<ParticleSystem>())
		{
			ps.Play(true);
		}
	}

	/// <summary>
	/// 演出を止める
	/// </summary>
	protected void OnStopDemo(DemoType type)
	{
		GameObject demoObject = GetDemoObject(type);
		IsPlaying[(int)type] = false;
		if (demoObject != null)
		{
			demoObject.SetActive(false);
		}
	}

	private GameObject GetDemoObject(DemoType type)
	{
		int index = (int)type;
		// An array shorter than the enum is allowed: the missing trailing types give null, and
		// play or stop then only updates the flag.
		if (RefDemoObjects == null || index >= RefDemoObjects.Length)
		{
			return null;
		}
		return RefDemoObjects[index];
	}
}
