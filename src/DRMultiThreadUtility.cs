/*
 * Runs actions either on the thread pool or later on the main thread. Main-thread actions are
 * queued and drained each frame by Update, which a DRMultiThreadRunner created on first use calls.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// 処理を別スレッドで動かす、またはメインスレッドの次のフレームで動かす
/// </summary>
public static class DRMultiThreadUtility
{
	/// <summary>メインスレッドで動かす処理</summary>
	private static readonly Queue<Action> MainThreadActions = new Queue<Action>();

	private static DRMultiThreadRunner Runner = null;

	/// <summary>
	/// 処理を追加
	/// </summary>
	/// <param name="action">処理</param>
	/// <param name="isMainThread">true ならメインスレッド(次のフレーム)、false なら別スレッド</param>
	public static void AddAction(Action action, bool isMainThread = false)
	{
		// The first call creates a GameObject and a component, so it has to be made from Unity's
		// main thread.
		if (Runner == null)
		{
			GameObject go = GameObject.Find("_OtherObjects");
			if (go == null)
			{
				go = new GameObject("_OtherObjects");
			}
			Runner = go.AddComponent<DRMultiThreadRunner>();
		}

		if (isMainThread)
		{
			lock (MainThreadActions)
			{
				MainThreadActions.Enqueue(action);
			}
			return;
		}

		ThreadPool.QueueUserWorkItem(_ =>
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				// Exceptions from pool work are caught and handed to DRDebugLogBuffer instead of
				// escaping the worker.
				DRDebugLogBuffer.LogError(e.ToString());
			}
		});
	}

	/// <summary>
	/// メインスレッドの処理を動かし、別スレッドのログを出す(DRMultiThreadRunner から毎フレーム)
	/// </summary>
	public static void Update()
	{
		while (true)
		{
			Action action;
			lock (MainThreadActions)
			{
				if (MainThreadActions.Count == 0)
				{
					break;
				}
				action = MainThreadActions.Dequeue();
			}
			// The action runs outside the lock, so it can enqueue further actions; those run in
			// this same loop before Update returns.
			action();
		}
		DRDebugLogBuffer.Flush();
	}
}
