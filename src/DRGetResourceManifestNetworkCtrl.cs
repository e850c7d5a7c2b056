/*
 * Downloads the resource manifest and parses it with MiniJSON into a ResultData holding the "data"
 * dictionary and the raw JSON text. DeserializeJSON builds Result itself. It returns an error
 * response when the body is empty, is not a JSON object, or lacks "data". Finish then branches on
 * Result rather than on the response. In both branches the caller's OnSuccess is invoked: with
 * Result on success, or with null after closing the popup and stopping communication.
 */
using UnityEngine;
using System.Collections.Generic;
using WebApi;

/// <summary>
/// リソースのマニフェスト（ダウンロードできるファイルの一覧）を取得する
/// 取れなかった時は結果 null で通知し、呼び出し元が時間をおいてやり直す
/// </summary>
public class DRGetResourceManifestNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// マニフェストの中身
	/// </summary>
	public class ResultData
	{
		/// <summary>
		/// "data" の中身：キーが端末のパス、値がファイル情報
		/// </summary>
		public Dictionary<string, object> PathDatas;

		/// <summary>
		/// 受け取ったJSONそのまま（端末に保存する）
		/// </summary>
		public string JsonData;
	}

	private WWWTemplete.Manifest template = new WWWTemplete.Manifest();

	private ResultData Result;

	/// <summary>
	/// 内部ダウンロードでも取得するマニフェストは同じ（待ちダイアログの有無は StartCommunication で指定済み）
	/// </summary>
	public void Init(DRNetworkEvent<ResultData> eventData, bool isInternalDownload)
	{
		EventData = eventData;

		StartCommunication();
	}

	public override void Retry()
	{
		base.Retry();
		StartCommunication();
	}

	protected override WWW GetWWW()
	{
		return template.GetWWW();
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		string json = null;
		template.DeserializeJSON(www, ref json);

		// Reset on every response so a failed retry cannot leave an earlier result for Finish to
		// report.
		Result = null;
		if (!string.IsNullOrEmpty(json))
		{
			Dictionary<string, object> manifest = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
			if (manifest != null && manifest.ContainsKey("data"))
			{
				Result = new ResultData();
				// If "data" exists but is not an object, PathDatas is null while Result is
				// non-null, so Finish still treats it as success.
				Result.PathDatas = manifest["data"] as Dictionary<string, object>;
				Result.JsonData = json;
			}
		}
		return (Result != null) ? new HttpResponse() : new HttpResponse.ErrorResponse();
	}

	protected override void Finish()
	{
		if (Result != null)
		{
			SuccessEvent += Success;
			OnSuccess(false, false, false);
		}
		else
		{
			// 呼び出し元がやり直すのでダイアログは出さない
			ClosePopup();
			(EventData as DRNetworkEvent<ResultData>).OnSuccess(null);
			DRCommunicationManager.StopCommunication(this);
		}
	}

	private void Success()
	{
		(EventData as DRNetworkEvent<ResultData>).OnSuccess(Result);
	}
}
