/*
 * Requests a paid gacha draw. It stores the consume type and draw count, then passes the gacha ID
 * and event to the base Init; GetWWW sends all of these together with the retry flag.
 */
using UnityEngine;

using WebApi;
using DRData;

/// <summary>
/// ガチャ抽選(魔法石を使うレアガチャ)リクエストをするクラス
/// </summary>
public class DRPostGachaPaidResultNetworkCtrl : DRPostGachaResultNetworkCtrlBase
{
	private int DrawCount;

	/// <summary>
	/// 消費の種類（無償・有償の魔法石など）
	/// </summary>
	private EGachaConsumptionAmountConsumeType ConsumeType;

	WWWTemplete.GachaPaidResult Template = new WWWTemplete.GachaPaidResult();

	/// <summary>
	/// コマンドの初期化
	/// </summary>
	public void Init ( long gachaId, EGachaConsumptionAmountConsumeType consumeType, int drawCount, DRNetworkEvent<DRPostGachaResultNetworkData> eventData )
	{
		ConsumeType = consumeType;
		DrawCount = drawCount;
		Init (gachaId, eventData);
	}

	protected override WWW GetWWW ()
	{
		// The consume type is sent as its underlying enum integer.
		return Template.GetWWW(GachaID, (int)ConsumeType, DrawCount, IsRetry);
	}

	protected override WebApi.HttpResponse DeserializeJSON (WWW www)
	{
		return Template.DeserializeJSON(www);
	}
}
