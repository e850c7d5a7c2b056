/*
 * Downloads the master tables from the server and writes each table to a file. Progress is
 * reported from 0 to 0.5 while the download runs and from 0.5 to 1 while tables are saved. Init
 * stores the request parameters and starts the request, and Retry starts the same request again.
 * The Progress coroutine waits for the WWW response and parses it, then hands an OK response to
 * InsertData. InsertData decodes and saves tables on a worker thread while the main-thread
 * coroutine polls the shared counter and failure flag. Success forwards to the event data; Failed
 * resets the progress to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using System.IO;
using WebApi;
using DRData;

/// <summary>
/// 初期データ取得リクエストをするクラス
/// </summary>
public class DRGetMasterNetworkCtrl : NetworkBase
{
	/// <summary>
	/// アップデート時進捗通知デリゲート
	/// 進捗は0～1
	/// </summary>
	public delegate void UpdateProgress( float progress );
	/// <summary>
	/// アップデート時進捗通知コールバック登録変数
	/// 中でDRDataManagerを初期化するのでDRDataManagerを呼んでいいのはこのデリゲート内のみになります
	/// </summary>
	public UpdateProgress OnUpdateProgress;

	/// <summary>
	/// Builds the master-table request and parses its response; Progress and InsertData share it.
	/// </summary>
	private WWWTemplete.GetMasterTable template = new WWWTemplete.GetMasterTable();
	//--------------------------
	//--- 初期化メソッド
	//--------------------------
	private string TableName = string.Empty;
	/// <summary>
	/// Holds the Unix time of the last update as a decimal string, as it is sent with the request.
	/// </summary>
	private string DataVersion = string.Empty;
	private string AppVersion = string.Empty;
	
	/// <summary>
	/// マスターの初期データ取得リクエスト初期化処理
	/// </summary>
	/// <param name='tableName'>
	/// 取得したいテーブル名
	/// </param>
	/// <param name='lastUpdateAt'>
	/// 最終更新日時
	/// </param>
	public void Init ( string tableName, DateTime lastUpdateAt, DRNetworkEventDefault eventData )
	{
		// For example, a lastUpdateAt that converts to Unix time 1000 is sent as the string
		// "1000".
		DataVersion = SystemTime.GetUnixTime(lastUpdateAt).ToString();
		TableName = tableName;
		AppVersion = SysGame.Config.VERSION;

		EventData = eventData;

		// A connection error leads to retry handling rather than an immediate failure.
		ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;

		// All fields are set before this call because the request is built from them.
		StartCommunication();
	}

	public override void Retry ()
	{
		base.Retry ();
		// Runs after the base reset, so the whole download starts again from an empty response and
		// error.
		StartCommunication();
	}

	/// <summary>
	/// 通信開始
	/// </summary>
	protected void StartCommunication ()
	{
		// When communication is disabled, no request is made and the command fails at once.
		if (SysGame.CommunicationEnabled == true)
		{
			StartCoroutine(Progress());
		}
		else
		{
			// 通信失敗
			OnFailed();
		}
	}

	/// <summary>
	/// マスターリクエスト
	/// </summary>
	private IEnumerator Progress ()
	{
		// Cleared before every attempt so a retry never reuses the previous attempt's error or
		// response.
		connectionErrorMessage = string.Empty;
		json = null;

		// The using block disposes the WWW, so the body, text and headers are read inside it.
		using (WWW www = template.GetWWW(TableName, DataVersion, AppVersion))
		{
			// 通信レスポンスチェック
			//  プログレスは完了フラグが立つまでチェック
			while (www.isDone == false)
			{
				// 進捗率通知
				if (OnUpdateProgress != null)
				{
					// www DLは50%で終わるので0.5にします		
					OnUpdateProgress (www.progress * 0.5f);
				}
				// Yields one frame per check, so progress updates run about once per frame.
				yield return 0;
			}

			// エラー文取得
			connectionErrorMessage = www.error;
			
			// エラー確認
			if (string.IsNullOrEmpty(connectionErrorMessage) == true)
			{
				// Parsed only when there is no error; otherwise json stays null and the failure
				// branch runs.
				json = template.DeserializeJSON(www.bytes, www.text, www.responseHeaders);
			}
		}
		// 返答データのパース
		if (json != null && json.isOk<GetMasterTable> ())
		{
			// Saving runs as its own coroutine so progress keeps updating while tables are
			// written.
			StartCoroutine(InsertData());
		}
		else
		{
			// Registers Failed so that the progress callback is reset to 0 when the failure is
			// handled.
			FailedEvent += Failed;
			OnFailed();
		}
	}

	/// <summary>
	/// Inserts the data.
	/// 生成が重いのでコルーチン式で
	/// </summary>
	/// <returns>The data.</returns>
	IEnumerator InsertData ()
	{
		// The cast holds because InsertData only starts after isOk<GetMasterTable> succeeds.
		GetMasterTable master = json as GetMasterTable;

		DRDatabaseManager dbMan = DRDatabaseManager.Instance;

		string fileDataPath = DRDatabaseManager.Instance.FileDataPath;
		// The directory is created on the main thread before the worker starts writing files into
		// it.
		if ( !Directory.Exists(fileDataPath) ) { Directory.CreateDirectory(fileDataPath); }

		// Read on the main thread and captured by the worker delegate along with the manager and
		// the counters.
		bool IsEncrypted = DRDataManager.Instance.ParameterManager.ServerInfos.MasterDataEncrypt;
		// Each name in table_names must also be a key in records, or the lookup in the worker
		// throws and insertFailed is set.
		int max_count = master.table_names.Length;
		// Shared with the worker: the worker advances it after each saved table, and the coroutine
		// reads it for progress and to detect completion.
		int current_count = 0;
		bool insertFailed = false;

		// Loadは別スレッドでやる
		DRMultiThreadUtility.AddAction (delegate {
			// When a table fails, the flag is set before the exception is rethrown, so the polling
			// loop stops instead of spinning.
			try
			{
			// Tables are processed in table_names order, one at a time.
			while( current_count < max_count )
			{
                // テーブル名の取得
                string tableName = master.table_names [current_count];
                // 中身をデコード
                string record_json = DecodeRecords(master.records[tableName], IsEncrypted);
                // テーブル保存
                dbMan.SaveTableToFile(tableName, record_json);

                // インクリメントはデコード終わってから
                current_count++;
			}
			}
			catch (Exception) { insertFailed = true; throw; }
		});

		// This loop spins until the worker has saved every table. If the worker stops on an
		// error, the loop ends and failure is reported.
		while( current_count < max_count && !insertFailed )
		{
			// 進捗率通知
			if (OnUpdateProgress != null)
			{
				// www DLは50%で終わってるので残りの50%
				float downloadProgress = 0.5f;
				// For example, after 3 of 10 tables are saved the reported value is 0.5 + 0.3 ×
				// 0.5 = 0.65.
				float insertProgress = (((float)current_count) / ((float)max_count)) * 0.5f;
				OnUpdateProgress (downloadProgress + insertProgress);
			}
			// Waits one frame between checks of the worker's progress.
			yield return 0;
		}


		// Reached when the worker stopped early; the counter is then below max_count.
		if (insertFailed)
		{
			// Without a response the failure takes the connection error path, whose popup retries.
			json = null;
			// Same failure handling as a bad response, so the progress callback is reset to 0.
			FailedEvent += Failed;
			OnFailed();
			yield break;
		}

		// Success runs when the base class handles OnSuccess, and it notifies the event data.
		SuccessEvent += Success;
		OnSuccess(true, false, false);
	}

	/// <summary>
	/// Returns the text unchanged when unencrypted. Otherwise it Base64-decodes the text, inflates
	/// the bytes with SharpZipLib's InflaterInputStream, and reads the result as UTF-8.
	/// </summary>
	private string DecodeRecords( string ServerResp, bool IsEncrypted )
	{
		// そのまま返す
		if ( IsEncrypted == false ) { return ServerResp; }

		Byte[] resultBytes;
		using ( MemoryStream ms = new MemoryStream( Convert.FromBase64String(ServerResp) ) )
		{
			using (InflaterInputStream inf = new InflaterInputStream( ms ) )
			{
				using (MemoryStream outms = new MemoryStream())
				{
					// Reads in 4096-byte chunks until Read returns 0 at the end of the compressed
					// stream.
					byte[] writeData = new byte[4096];
					while (true)
					{
						int size = inf.Read( writeData, 0, writeData.Length );
						if ( size > 0 )
						{
							outms.Write( writeData, 0, size );
						}
						else { break; }
					}
					// Collects every inflated chunk into one array before it is converted to text.
					resultBytes = outms.ToArray();
				}
			}
		}
		return System.Text.Encoding.UTF8.GetString( resultBytes );
	}

	/// <summary>
	/// 成功時に呼ばれる
	/// </summary>
	private void Success ()
	{
		(EventData as DRNetworkEventDefault).OnSuccess();
	}

	/// <summary>
	/// 失敗時に呼ばれる
	/// </summary>
	private void Failed ()
	{
		// Resets the progress display to 0 after a failed download or save.
		if( OnUpdateProgress != null ) { OnUpdateProgress(0f); }
	}

	
}
