/*
 * Keeps one object that survives scene loads and holds the magic stone purchase controller. On
 * first access it creates the object and adds the purchase controller with its communication type.
 * It also adds a receipt controller and links the two both ways, so receipt results return to the
 * purchase flow.
 */
using UnityEngine;

/// <summary>
/// 画面の通信とは別に裏で動き続ける通信（魔法石の購入処理）を持つ
/// 購入の途中で画面が変わっても続けられるよう、シーンをまたいで残る
/// </summary>
public class DRBGCommunicationManager : MonoBehaviour
{
	private static DRBGCommunicationManager _instance = null;
	public static DRBGCommunicationManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("DRBGCommunicationManager");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<DRBGCommunicationManager>();
				_instance.ConsumeMagicStoneCtrl = obj.AddComponent<DRBGConsumeMagicStoneNetworkCtrl>();
				_instance.ConsumeMagicStoneCtrl.Type = DRConstant.ECommunicationType.PostMagicStonePurchase;

				// レシートの送信結果は購入の流れに戻す
				PostReceiptController receipt = obj.AddComponent<PostReceiptController>();
				receipt.paymentController = _instance.ConsumeMagicStoneCtrl;
				_instance.ConsumeMagicStoneCtrl.postReceiptController = receipt;
			}
			return _instance;
		}
	}

	/// <summary>
	/// 魔法石の購入・消費
	/// </summary>
	public DRBGConsumeMagicStoneNetworkCtrl ConsumeMagicStoneCtrl { get; private set; }
}
