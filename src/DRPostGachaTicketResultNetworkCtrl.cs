/*
 * Sends a gacha draw paid with tickets. Init stores the draw count and then calls the base Init
 * for locking and the server-state check. GetWWW builds the request from the gacha ID, the draw
 * count and the retry flag.
 */
using UnityEngine;

using WebApi;
using DRData;

/// <summary>
/// ガチャ抽選(チケット)リクエストをするクラス
/// </summary>
public class DRPostGachaTicketResultNetworkCtrl : DRPostGachaResultNetworkCtrlBase
{
	private int DrawCount;
	
	WWWTemplete.GachaTicketsResult Template = new WWWTemplete.GachaTicketsResult();
	
	//--------------------------
	//--- 初期化
	//--------------------------
	public DRPostGachaTicketResultNetworkCtrl ()
	{
	}

	/// <summary>
	/// コマンドの初期化
	/// </summary>
	/// <param name='gachaId'>
	/// ガチャID
	/// </param>
	public void Init ( long gachaId, int drawcount, DRNetworkEvent<DRPostGachaResultNetworkData> eventData )
	{
		// Set before the base Init because the request that base flow sends reads DrawCount.
		DrawCount = drawcount;
		Init (gachaId, eventData);
	}
	
	protected override WWW GetWWW ()
	{
		// Also sends IsRetry, which the base class supplies for resent requests.
		return Template.GetWWW(GachaID, DrawCount, IsRetry);
	}
	
	protected override WebApi.HttpResponse DeserializeJSON (WWW www)
	{
		return Template.DeserializeJSON(www);
	}
}
