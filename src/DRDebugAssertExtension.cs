using System;
using UnityEngine;

/// <summary>
/// DRDebug.Assert.RaiseException: logs the message and raises it as an exception, carrying the
/// exception that caused it.
/// </summary>
public static class DRDebugAssertExtension
{
	public static void RaiseException(this DRDebug.AssertHandler assert, string message, Exception innerException = null)
	{
		Debug.LogError(innerException == null ? message : message + "\n" + innerException);
		throw new Exception(message, innerException);
	}
}
