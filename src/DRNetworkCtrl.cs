using UnityEngine;
using System.Collections;

/// <summary>
/// 一つのAPIを叩く通信クラスの基底
/// GetWWW で作ったリクエストを送り、返答を DeserializeJSON で json に変換してから Finish を呼ぶ
/// </summary>
public abstract class DRNetworkCtrl : NetworkBase
{
	/// <summary>
	/// 通信中のリクエスト
	/// </summary>
	private WWW www;

	/// <summary>
	/// タイムアウト時間（nullならデフォルト）
	/// </summary>
	protected virtual float? TimeoutDiration { get { return null; } }

	/// <summary>
	/// 通信開始
	/// </summary>
	protected void StartCommunication()
	{
		StartCoroutine(Communication());
	}

	/// <summary>
	/// リクエストを送って返答を待つ
	/// </summary>
	private IEnumerator Communication()
	{
		DisposeWWW();
		json = null;
		connectionErrorMessage = string.Empty;

		www = GetWWW();

		// 通信レスポンスチェック
		yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, TimeoutDiration ?? TIMEOUT_INTERVAL));

		if (www.isDone == false)
		{
			// タイムアウト
			connectionErrorMessage = "timeout";
		}
		else
		{
			// エラー文取得
			connectionErrorMessage = www.error;
			if (string.IsNullOrEmpty(connectionErrorMessage))
			{
				// 返答データのパース
				json = DeserializeJSON(www);
			}
		}

		DisposeWWW();

		Finish();
	}

	private void DisposeWWW()
	{
		if (www != null)
		{
			www.Dispose();
			www = null;
		}
	}

	/// <summary>
	/// 破棄時に通信中のリクエストを捨てる
	/// </summary>
	protected void OnDestroy()
	{
		DisposeWWW();
	}

	/// <summary>
	/// 送るリクエストを作る
	/// </summary>
	protected abstract WWW GetWWW();

	/// <summary>
	/// 返答を変換する
	/// </summary>
	protected abstract WebApi.HttpResponse DeserializeJSON(WWW www);

	/// <summary>
	/// 通信が終わった時に呼び出される
	/// </summary>
	protected abstract void Finish();
}
