/*
 * Builds one quest's cell in the talk history list. It lays out a numbered button for each stored
 * talk ID in a two-column grid, resizes the background to fit, and hands the chosen talk ID to a
 * callback. On selection, the button index is mapped back to a talk ID by reading the stored list
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRData;

public class DRTalkHistoryData : MonoBehaviour {
	[SerializeField]
	private UILabel _questTitle;
	[SerializeField]
	private Transform _buttonHolder;
	[SerializeField]
	private GameObject _talkHistoryShowButtonPrefab;

	private DRDataQuest _questData;
	private UISprite _bgSprite;
	private Action<long> _selectCallback;

	private int _column = 2;
	private float _spaceX = 40f;
	private float _spaceY = 85f;
	private float _paddingTop = 60f;
	private float _paddingBottom = 20f;
	
	/// <summary>
	/// Caches the "Background" child's sprite on first use; the setter does nothing.
	/// </summary>
	public float width
	{
		get
		{
			if (this._bgSprite == null)
			{
				Transform background = this.transform.Find("Background");
				this._bgSprite = background.GetComponent<UISprite>();
			}
			return this._bgSprite.width;
		}
		private set { }
	}
	public float height
	{
		get
		{
			if (this._bgSprite == null)
			{
				Transform background = this.transform.Find("Background");
				this._bgSprite = background.GetComponent<UISprite>();
			}
			return this._bgSprite.height;
		}
		private set { }
	}

	public void SetItemData(DRDataQuest questData, Action<long> callback, UIScrollView scrollView)
	{
		this._questData = questData;
		this._selectCallback = callback;
		List<long> talkIDs = this.GetTalkIDs();
		float itemWidth = DRTalkHistoryShowButton.WIDTH;
		float itemHeight = DRTalkHistoryShowButton.HEIGHT;
		// Side padding centers the grid; a width of 400 gives (400 - 240 - 40) / 2 = 60, so the
		// first column center is -200 + 60 + 60 = -80.
		float paddingSideWidth = (this.width - (this._column * itemWidth) - ((this._column - 1) * this._spaceX)) / 2f;
		float itemX = -(this.width / 2f) + paddingSideWidth + (itemWidth / 2f);
		float itemY = -(itemHeight / 2f) - this._paddingTop;
		int lastItemY = 0;
		for (int i = 0, max = talkIDs.Count; i < max; i++)
		{
			GameObject item = DRUtility.Instantiate(this._talkHistoryShowButtonPrefab, this._buttonHolder);
			DRTalkHistoryShowButton showButton = item.GetComponent<DRTalkHistoryShowButton>();
			showButton.SetData(i, this.OnSelectButton, scrollView);
			int indexX = i % this._column;
			// Integer division gives the row; rows are 85 apart, and the first row center is -25 -
			// 60 = -85.
			int indexY = Mathf.FloorToInt(i / this._column);
			// The column step uses the instantiated button's actual width rather than WIDTH.
			float posX = itemX + indexX * (showButton.width + this._spaceX);
			float posY = itemY - indexY * this._spaceY;
			// A lone button is centered horizontally.
			if (max == 1)
			{
				posX = 0f;
			}
			showButton.transform.localPosition = new Vector2(posX, posY);
			if (i == talkIDs.Count - 1)
			{
				lastItemY = Mathf.RoundToInt(showButton.transform.localPosition.y);
			}
		}

		Transform background = this.transform.Find("Background");
		UIWidget widget = background.GetComponent<UIWidget>();
		// Height reaches the last row's bottom plus padding; two rows give 170 + 25 + 20 = 215,
		// and no buttons give 45.
		widget.height = Mathf.Abs(lastItemY) + Mathf.RoundToInt(itemHeight / 2f + this._paddingBottom);

		this._questTitle.text = this._questData.OriginalName;
	}

	/// <summary>
	/// The index comes from the button's SetData call and is looked up in a freshly read ID list.
	/// </summary>
	private void OnSelectButton(int index)
	{
		List<long> talkIDs = this.GetTalkIDs();
		long selectTalkID = talkIDs[index];
		if (this._selectCallback != null) this._selectCallback(selectTalkID);
	}

	private List<long> GetTalkIDs()
	{
		return DRTalkSystemPlayerPrefs.GetTalkManagedIDList(this._questData.ID);
	}
}
