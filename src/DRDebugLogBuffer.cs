/*
 * Queues error and warning messages from any thread and writes them to the Unity log later, when
 * Flush runs on the main thread.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メインスレッド以外のログを貯めておき、メインスレッドでまとめて出す
/// </summary>
public static class DRDebugLogBuffer
{
	private class LogData
	{
		public bool IsError;
		public string Message;
	}

	private static readonly List<LogData> Logs = new List<LogData>();

	public static void LogError(string message)
	{
		Add(true, message);
	}

	public static void LogWarning(string message)
	{
		Add(false, message);
	}

	private static void Add(bool isError, string message)
	{
		// Logs is also the lock object, so Add and Flush never change the list at the same time.
		lock (Logs)
		{
			LogData data = new LogData();
			data.IsError = isError;
			data.Message = message;
			Logs.Add(data);
		}
	}

	/// <summary>
	/// 貯めたログを出す(メインスレッドから呼ぶ)
	/// </summary>
	public static void Flush()
	{
		LogData[] logs;
		lock (Logs)
		{
			if (Logs.Count == 0)
			{
				return;
			}
			// Copying and clearing under the lock, then logging outside it, lets other threads
			// keep adding; their messages wait for the next Flush.
			logs = Logs.ToArray();
			Logs.Clear();
		}
		foreach (LogData data in logs)
		{
			if (data.IsError)
			{
				Debug.LogError(data.Message);
			}
			else
			{
				Debug.LogWarning(data.Message);
			}
		}
	}
}
