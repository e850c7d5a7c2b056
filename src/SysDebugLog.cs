/*
 * Keeps the last 38 messages in a fixed ring buffer, forwards each to Debug.Log, and draws them
 * oldest first when SysDebug calls Draw with LogDrawSw on.
 */
using UnityEngine;

/////////////////////////////////////////////////////////////////////////////////////////////////////////////
//【GUI表示ログ】ログクラスは表示行数未定。表示OFF(描画制御)制御
/////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class SysDebugLog {
	//说明：设置过长的话会出问题
	//设的时候注意调整表示行的换算comment代码Draw Function部分
	private static string[] debugLog = new string[38];
	private static int logIndex = 0;
	public static string[] DebugLog {
		get {
			return debugLog;
		}
	}
	public static int LogIndex {
		get {
			return logIndex;
		}
	}
	
	public static void Log (object message)
	{
		Log(message.ToString());
	}
	
	//FunctionOverride
	private static void Log(string message)
	{
		Debug.Log(message);
		// logIndex is always the next slot to write, which is also the oldest entry once the
		// buffer has wrapped.
		debugLog[LogIndex] = message;
		logIndex++;
		
		if(logIndex >= debugLog.Length)
		{
			logIndex = 0;
		}
	}
	
	private static bool logDrawSw = false;
	public static bool LogDrawSw {
		get {
			return logDrawSw;
		}
		set {
			logDrawSw = value;
		}
	}
	public static void Draw()
	{
		
		//argument in GUI.Box
		Rect guiRect = new Rect(0,180,640,960);
		GUI.Box(guiRect, "");
		// Starting at logIndex and wrapping prints entries from oldest to newest; empty slots are
		// skipped, and each line sits 20 units below the last.
		int i = LogIndex;
		for (int j = 0, cnt = DebugLog.Length; j < cnt; j++)
		{
			if (!string.IsNullOrEmpty(DebugLog[i])) {
				GUI.Label(new Rect(20, guiRect.y, 640, 40), DebugLog[i]);
				guiRect.y += 20.0f; //in GUI.Label
			}
			i++;
			if(i >= DebugLog.Length)
			{
				i = 0;
			}	
		}
	}
}
