/*
 * Shows a balloon in the shop holding the message of the highest-priority product bonus that has
 * one, and hides the balloon when no such bonus exists. The background is sized around the label,
 * and the balloon is shifted left when it grows wider than 120 units.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DRShopBalloonMessage : MonoBehaviour
{
	private readonly int WIDTH_FOR_1_CHAR = 17;		// 1文字の描画幅
	private readonly int PADDING = 12;				// 左右の余白の幅

	[SerializeField]
	private UILabel _label;

	[SerializeField]
	private UISprite _bg;


	/// <summary>
	/// Scene開始
	/// </summary>
	private void OnStartScene()
	{
		List<DRData.DRDataShopProduct> shopProductList = DRPurchaseMagicStoneListBase.GetShopProductList();


		var bonusList = shopProductList
				.Where(x => x.Bonus != null)
				.Where(x => x.Bonus.BalloonMessage != string.Empty)
				.Select(x => x.Bonus)
				.ToList();


		if ((bonusList == null) || (bonusList.Count <= 0))
		{
			this.Hide();
			return;
		}

		this.Show();

		// Only bonuses with a non-empty BalloonMessage count; on equal Priority the first in
		// product order wins, because OrderByDescending keeps ties in their original order.
		var data = bonusList.OrderByDescending(x => x.Priority).First();
		this.UpdateMessage(data);
	}


	private void UpdateMessage(DRData.DRDataShopBonus bonus)
	{
		if (_label.text == bonus.BalloonMessage)
		{
			return;
		}

		string message = bonus.BalloonMessage;
		// NGUIは\nが使えないため代替対応
		if (message != string.Empty)
		{
			message = message.Replace("\\n", "\n");
		}
		_label.text = message;

		// The background is 24 wider and 12 taller than the label; a 150-wide label gives a width
		// of 174, which shifts the balloon to x = -(174 - 120) / 2 = -27 using integer division.
		_bg.width	= _label.width  + (PADDING * 2);
		_bg.height	= _label.height + (PADDING);


		if (_bg.width > 120)
		{
			// 方向はdivmapに依存するためこう処理にしている
			Vector3 diff = transform.localPosition;
			diff.x = -(_bg.width - 120) / 2;
			transform.localPosition = diff;
		}
		else
		{
			Vector3 diff = transform.localPosition;
			diff.x = 0;
			transform.localPosition = diff;
		}
	}

	private void Show()
	{
		if (!this._label.gameObject.activeSelf)
		{
			this._label.gameObject.SetActive(true);
		}

		if (!this._bg.gameObject.activeSelf)
		{
			this._bg.gameObject.SetActive(true);
		}
	}

	private void Hide()
	{
		if (this._label.gameObject.activeSelf)
		{
			this._label.gameObject.SetActive(false);
		}

		if (this._bg.gameObject.activeSelf)
		{
			this._bg.gameObject.SetActive(false);
		}
	}

}
