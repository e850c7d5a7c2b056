/*
 * Sale confirmation popup for the equipment in FormationEquipmentData.SaleEquipmentDataList.
 * Shortly after Start it fills a column of pooled rows, totals the sale price and fragment gain,
 * and switches to the rare-item title when any item has a rarity of 3 or more. Yes sends a
 * DeleteEquipment request with the IDs of every listed item. On success it resets and rebuilds
 * whichever equipment select or list manager is assigned, closes and plays the sale sound. No, or
 * closing a fatal error popup, only closes this popup.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class DRPopUpEquipmentSaleManager: DRPopUpWindowBase
{
	/// <summary>
	/// "売却確認"タイトルラベルのオブジェクト
	/// </summary>
	public GameObject RefTitleLabelObj = null;

	/// <summary>
	/// "レアアイテム含まれているので売却確認"タイトルラベルのオブジェクト
	/// </summary>
	public GameObject RefRareTitleLabelObj = null;

	/// <summary>
	/// 売却装備表示用のオブジェクト
	/// </summary>
	public GameObject RefSaleEquipmentDataObj = null;

	/// <summary>
	/// 売却ラベルメッセージラベルのオブジェクト
	/// </summary>
	public UILabel RefSaleMessageLabel = null;

	/// <summary>
	/// 売却装備リストメンバ
	/// </summary>
	private List<GameObject> EquipmentDataList = new List<GameObject>();

	/// <summary>
	/// 装備選択マネージャーを得る
	/// </summary>
	public DREquipmentSelectManager EquipmentSelectManager { get; set; }

	/// <summary>
	/// 装備リストマネージャーを得る
	/// </summary>
	public DREquipmentListManager EquipmentListManager { get; set; }


	private void Start()
	{
		// Initialize runs 0.16 seconds after Start rather than at once.
		Invoke("Initialize", 0.16f);
	}

	/// <summary>
	/// はいボタン押下
	/// </summary>
	public void OnYesButtonClick()
	{
		OnCommunicationEquipmentSale();
	}

	/// <summary>
	/// いいえボタン押下
	/// </summary>
	public void OnNoButtonClick()
	{
		DRPopUpUtility.Close(Settings);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Initialize()
	{
		// プールマネージャーを準備
		SpawnPool EquipmentDataPool = PoolManager.Pools["SaleEquipmentDataPool"];

		// プールマネージャーを解放
		for (int i = 0; i < EquipmentDataList.Count; i++)
		{
			// Returns rows spawned earlier to the pool before new ones are spawned.
			EquipmentDataPool.Despawn(EquipmentDataList[i].transform);
		}

		// 装備一覧を更新
		int sellingPrice = 0;			// 売却額
		int fragmentNum = 0;			// 魔法石獲得数
		bool isRare = false;			// レアアイテムを含んでるかどうか


		Transform equipmentRow;
		// Rows are placed downward from the top. Row i sits at 248 - 72 * i, so four items sit at
		// 248, 176, 104 and 32.
		float startHeight = 248.0f;		// 装備一覧のスタートの高さ
		float heightInterval = 72.0f;	// 装備一覧の高さの感覚
		float nowHeight = startHeight;	// 装備一覧の高さ

		// 装備の数だけ繰り返す
		for (int i = 0; i < DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Count; i++)
		{
			// プールマネージャーから表示するオブジェクトを生成して設定
			equipmentRow = EquipmentDataPool.Spawn(RefSaleEquipmentDataObj.transform);
			equipmentRow.localPosition = new Vector3(0, nowHeight, 0);
			equipmentRow.localScale = Vector3.one;

			// Each row shows the item at the same index in the sale list, so the rows follow the
			// list order.
			equipmentRow.gameObject.GetComponent<DREquipmentData>().SettingEquipmentData(DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i]);

			// 装備リスト配列に格納
			EquipmentDataList.Add(equipmentRow.gameObject);

			// 売却額を計算
			sellingPrice += DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i].MasterEquipMent.Price;

			// 魔法石獲得数を計算
			fragmentNum += DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i].MasterEquipMent.FragmentSoulValue;

			// レアリティが3以上のアイテムが１つでも含まれていればフラグを立てる
			if (DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i].MasterEquipMent.Rarity >= 3)
			{
				// One item of rarity 3 or more is enough to show the rare title instead of the
				// normal one.
				isRare = true;
			}

			// 次の計算と設定をする為に、装備一覧の高さを変える
			nowHeight -= heightInterval;
		}

		// メッセージを表示
		RefTitleLabelObj.SetActive(!isRare);
		RefRareTitleLabelObj.SetActive(isRare);
		// The localized message receives the total sale price first and the fragment total second.
		RefSaleMessageLabel.text = string.Format(Localization.Get("Formation_UnitSale_PopupMessage"), sellingPrice.ToString(), fragmentNum.ToString());
	}

	/// <summary>
	/// 通信
	/// </summary>
	private void OnCommunicationEquipmentSale()
	{
		// 売却の通信を作成・開始
		DRDeleteEquipmentNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.DeleteEquipment) as DRDeleteEquipmentNetworkCtrl;

		// 通信基底クラス
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		// On success the lists are rebuilt and the popup closes. A fatal error popup only closes
		// this popup on its own close.
		networkEvent.OnSuccess = new DRNetworkEventDefault.SuccessEvent(OnDeleteEquipmentSuccess);
		networkEvent.OnCloseFatalPopUp = new DRNetworkEventBase.OnCloseEvent(OnCloseFatalErrorPopUp);

		// 売却装備データID配列を作成
		List<long> equipmentIDs = new List<long>();
		for (int i = 0; i < DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Count; i++)
		{
			// The IDs are sent in sale list order; an empty list sends an empty ID list.
			equipmentIDs.Add (DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList[i].ID);
		}

		// 初期化
		networkCtrl.Init(equipmentIDs, networkEvent);
	}

	/// <summary>
	/// 通信成功
	/// </summary>
	private void OnDeleteEquipmentSuccess()
	{
		// 装備選択マネージャーを持っている場合のみ
		if (EquipmentSelectManager != null)
		{
			// 装備選択マネージャーのリセットする
			EquipmentSelectManager.OnSelectedEquipmentResetButton();

			// 装備一覧のリセットする
			EquipmentSelectManager.ReCreateEquipmentList();
		}

		// 装備一覧マネージャーを持っている場合のみ
		if (EquipmentListManager != null)
		{
			// 装備一覧マネージャーのリセットする
			EquipmentListManager.OnSelectedEquipmentResetButton();

			// 装備一覧のリセットする
			EquipmentListManager.ReCreateEquipmentList();
		}

		// closeする
		DRPopUpUtility.Close(Settings);

		// SEの再生
		SysGame.Sound.PlaySE("SE_Cmn_Sell");
	}

	/// <summary>
	/// 致命的なエラーポップアップ閉じる通信失敗
	/// </summary>
	private void OnCloseFatalErrorPopUp()
	{
		// closeする
		DRPopUpUtility.Close(Settings);
	}

	private void OnFailed()
	{
	}

	private void OnRetry()
	{
	}

	private void OnProgress(float progress)
	{
	}
}
