/*
 * Requests a free gacha draw. It stores the draw count and a time-service flag, then hands the
 * gacha ID and event to the base Init; GetWWW sends all of these together with the retry flag.
 */
using UnityEngine;

using WebApi;
using DRData;

/// <summary>
/// ガチャ抽選(フレンドポイント等の無償ガチャ)リクエストをするクラス
/// </summary>
public class DRPostGachaFreeResultNetworkCtrl : DRPostGachaResultNetworkCtrlBase
{
	private int DrawCount;

	/// <summary>
	/// タイムサービス中の抽選なら1
	/// </summary>
	private int TimeService;

	WWWTemplete.GachaFreeResult Template = new WWWTemplete.GachaFreeResult();

	/// <summary>
	/// コマンドの初期化
	/// </summary>
	public void Init ( long gachaId, int drawCount, bool isTimeService, DRNetworkEvent<DRPostGachaResultNetworkData> eventData )
	{
		DrawCount = drawCount;
		// Sent as an int: true becomes 1 and false becomes 0.
		TimeService = isTimeService ? 1 : 0;
		Init (gachaId, eventData);
	}

	protected override WWW GetWWW ()
	{
		return Template.GetWWW(GachaID, DrawCount, TimeService, IsRetry);
	}

	protected override WebApi.HttpResponse DeserializeJSON (WWW www)
	{
		return Template.DeserializeJSON(www);
	}
}
