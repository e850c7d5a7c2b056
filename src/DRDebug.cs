using System;
using UnityEngine;

/// <summary>
/// Logging for the game's own code. The calls go to the engine log; Assert logs a failed
/// condition, and Assert.RaiseException (DRDebugAssertExtension) reports a data error.
/// </summary>
public static class DRDebug
{
	public delegate void AssertHandler(bool condition);

	/// <summary>
	/// Logs an error when the condition is false.
	/// </summary>
	public static readonly AssertHandler Assert = AssertCondition;

	/// <summary>
	/// Set by the scene transitions when the requested scene name or object was missing.
	/// </summary>
	public static bool SceneNameError { get; set; }

	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogWarning(object message)
	{
		Debug.LogWarning(message);
	}

	public static void LogWarningFormat(string format, params object[] args)
	{
		Debug.LogWarning(string.Format(format, args));
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}

	public static void LogException(Exception exception)
	{
		Debug.LogException(exception);
	}

	/// <summary>
	/// Reports a scene change that found no scene once, then clears the flag.
	/// </summary>
	public static void CheckWrongSceneName()
	{
		if (SceneNameError)
		{
			SceneNameError = false;
			Debug.LogError("Wrong scene name: the requested scene was not found.");
		}
	}

	private static void AssertCondition(bool condition)
	{
		if (!condition)
		{
			Debug.LogError("Assertion failed");
		}
	}
}
