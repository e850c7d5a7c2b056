/*
 * Keeps the last 30 messages from Unity's log callback, and OpenEmail drains them into one text
 * that it opens in the mail client through a mailto link. SaveLog keeps a separate bounded queue
 * of plain strings.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class DebugWithEmail : MonoBehaviour
{
	[System.Serializable]
	public class DebugLogQueue
	{
		public string log;
		public string logType;
	}
	
	public bool registerLog = false;
	
	/// <summary>
	/// エラー履歴用Queueオブジェクト
	/// </summary>
	public Queue<DebugLogQueue> debugLogQueue = new Queue<DebugLogQueue>();
	
	/// <summary>
	/// Bound for both queues: a queue already holding 30 items drops its oldest before adding, so
	/// the 31st message removes the first.
	/// </summary>
	private int logMax = 30;
	/// <summary>
	/// エラー履歴用Queueオブジェクト
	/// </summary>
	public Queue<string> simpleLog = new Queue<string>();
	
	/// <summary>
	/// Unityの起動時に呼ばれる
	/// </summary>
	private void Start ()
	{
		// エラーログ取得時に呼ばれるメソッドを登録
		Application.RegisterLogCallback(HandleLogDebug);
	}
	
	private void OnDisable ()
	{
		// エラーログ取得時に呼ばれるメソッドを削除
		Application.RegisterLogCallback(null);
	}
	
	/// <summary>
	/// エラーログ取得時に呼ばれるメソッド
	/// </summary>
	private void HandleLogDebug (string logString, string stackTrace, LogType type)
	{
		// エラー履歴Queueが上限件数以上なら
		if (debugLogQueue.Count >= logMax) {
			// 一番古い履歴を削除する
			debugLogQueue.Dequeue ();
		}
		
		// エラー情報を保持するインスタンスを生成
		DebugLogQueue DebugLogQueue = new DebugLogQueue ();
		
		// エラー情報から必要な物を取得
		DebugLogQueue.log = logString;
		// Only the message text and the type name are kept; the stack trace is dropped.
		DebugLogQueue.logType = type.ToString ();
		
		// エラー履歴Queueにエラー情報を追加
		debugLogQueue.Enqueue (DebugLogQueue);
		
	}
	
	
	public void SaveLog (string log)
	{
		if (simpleLog.Count >= logMax) {
			simpleLog.Dequeue ();
		}
		simpleLog.Enqueue (log);
	}
	
	/// <summary>
	/// 外からメール起動処理を呼ぶメソッド
	/// </summary>
	public void OpenEmail ()
	{
		// Draining empties the queue, so each message is mailed at most once and the history
		// starts over.
		List<DebugLogQueue> tLogs = new List<DebugLogQueue> ();
		while (debugLogQueue.Count > 0) {
			tLogs.Add (debugLogQueue.Dequeue ());
		}
		StringBuilder t_allLogSB = new StringBuilder ();
		for (int i = 0; i < tLogs.Count; i++) {
			t_allLogSB.Append ("[logtype]: " + tLogs [i].logType
			+ "\n[log]: " + tLogs [i].log
			+ "\n\n");
		}
		debugLogQueue.Clear ();
		
		// Subject and body are URL-escaped so that line breaks and symbols in the log do not break
		// the link.
		Application.OpenURL (
			"mailto:dev.one@mail.example;dev.two@mail.example;dev.three@mail.example;" +
			"?subject=[ DrifLog ]" + WWW.EscapeURL (DateTime.Now.ToString ()) +
			"&body=" + WWW.EscapeURL (t_allLogSB.ToString ())
			);
	}
}
