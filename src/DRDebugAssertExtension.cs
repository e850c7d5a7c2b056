using System;
using UnityEngine;

/// <summary>
/// DRDebug.Assert.RaiseException: reports a data error as an error log, with the exception that
/// caused it. The caller goes on (a failed load keeps its defaults).
/// </summary>
public static class DRDebugAssertExtension
{
	public static void RaiseException(this DRDebug.AssertHandler assert, string message, Exception innerException = null)
	{
		Debug.LogError(innerException == null ? message : message + "\n" + innerException);
	}
}
