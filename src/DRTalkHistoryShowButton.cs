/*
 * A numbered button in a talk history cell. It shows its index plus one through a localized
 * format, sends drags to the given scroll view, and reports its index when tapped.
 */
using System;
using UnityEngine;
using DRData;

public class DRTalkHistoryShowButton : MonoBehaviour {
	/// <summary>
	/// Layout size that DRTalkHistoryData uses for padding and row height; the width and height
	/// properties read the sprite instead.
	/// </summary>
	public static float WIDTH = 120f;
	public static float HEIGHT = 50f;

	[SerializeField]
	private UILabel _numberLabel;

	private UISprite _bgSprite;
	private Action<int> _selectCallback;
	private int _index;
	
	public float width
	{
		get
		{
			return this.GetBackgroundSprite().width;
		}
		private set { }
	}
	public float height
	{
		get
		{
			return this.GetBackgroundSprite().height;
		}
		private set { }
	}

	public void SetData(int index, Action<int> callback, UIScrollView scrollView)
	{
		this._index = index;
		UIDragScrollView dragScrollView = this.transform.GetComponent<UIDragScrollView>();
		dragScrollView.scrollView = scrollView;
		this._numberLabel.text = string.Format(Localization.Get("Quest_TalkHistoryPopup_Button"), (this._index + 1).ToString());
		this._selectCallback = callback;
	}

	public void OnTap()
	{
		// SetData must have set a callback before the first tap.
		this._selectCallback(this._index);
	}

	private UISprite GetBackgroundSprite()
	{
		if (this._bgSprite == null)
		{
			Transform background = this.transform.Find("Background");
			this._bgSprite = background.GetComponent<UISprite>();
		}
		return this._bgSprite;
	}
}
