/*
 * Purchase list shown in a popup. Start initializes it, Update polls the shop bonus flag, and the
 * close button hands the stored Settings to DRPopUpUtility.Close.
 */
using UnityEngine;

/// <summary>
/// ポップアップで表示する魔石購入一覧
/// </summary>
public class DRPopUpPurchaseMagicStoneManager : DRPurchaseMagicStoneListBase
{
	/// <summary>
	/// ポップアップ設定（閉じる時に使用）
	/// </summary>
	public DRCommonPopUpUIBase.Settings Settings { get; set; }

	private int _updateCnt = 0;

	void Start()
	{
		Initialize();
		_updateCnt = 0;
	}

	void Update()
	{
		// 購入ボーナスの更新を100フレーム毎に確認する
		if (_updateCnt > 0 && _updateCnt % 100 == 0)
		{
			// The counter starts at 0 and the check skips 0, so the first poll is on the 100th
			// update, then the 200th, 300th and so on.
			if (DRTemporaryGameData.ShopItemBonus.IsRecordUpdated)
			{
				CheckMagicStoneListIsValid();
				// Clearing the flag after the refresh keeps the same change from being handled
				// again at the next poll.
				DRTemporaryGameData.ShopItemBonus.IsRecordUpdated = false;
			}
		}

		++_updateCnt;
	}

	/// <summary>
	/// 購入通信で致命的エラーが出た後、一覧を再取得する
	/// </summary>
	public void OnCloseFatalErrorPopUp()
	{
		ReCreateList();
	}

	public void OnPushCloseButton()
	{
		DRPopUpUtility.Close(Settings);
	}
}
