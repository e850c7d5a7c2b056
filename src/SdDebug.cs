/*
 * The Conditional attribute removes calls to Log, including evaluation of their arguments, from
 * builds without SD_DEBUG.
 */
using System.Diagnostics;

/// <summary>
/// サウンドのデバッグログ(SD_DEBUG 定義時のみ出力)
/// </summary>
public static class SdDebug
{
	[Conditional("SD_DEBUG")]
	public static void Log(object message)
	{
		UnityEngine.Debug.Log("[Sound] " + message);
	}
}
