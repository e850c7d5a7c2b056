// Stands in for the NGUI plug-in: UIWrapContent, a few children reused as the items of a long scroll list.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its children out one itemSize apart (rightwards for a horizontal scroll view, downwards
/// otherwise) and moves a child that leaves the clip region to the other end of the row, as long
/// as its new index lies within minIndex..maxIndex (no limit when they are equal). Each child is
/// then handed to onInitializeItem with its place among the children and its index in the list
/// (its position divided by itemSize, negative downwards).
/// </summary>
public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public int minIndex = 0;
	public int maxIndex = 0;
	public OnInitializeItem onInitializeItem;

	List<Transform> mChildren = new List<Transform>();

	bool horizontal
	{
		get
		{
			UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
			return sv == null || sv.movement != UIScrollView.Movement.Vertical;
		}
	}

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
	}

	void CollectChildren()
	{
		bool same = mChildren.Count > 0;
		int active = 0;
		for (int i = 0; i < transform.childCount; ++i) if (transform.GetChild(i).gameObject.activeSelf) ++active;
		if (active != mChildren.Count) same = false;
		foreach (Transform t in mChildren) if (t == null || t.parent != transform || !t.gameObject.activeSelf) same = false;
		if (same) return;
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) mChildren.Add(t);
		}
	}

	/// <summary>Orders the children by their place along the scroll direction and lays them out from index 0.</summary>
	public void SortBasedOnScrollMovement()
	{
		mChildren.Clear();
		CollectChildren();
		bool h = horizontal;
		if (h) mChildren.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else mChildren.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			t.localPosition = h ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	/// <summary>Wraps the children that have left the clip region and hands every child to onInitializeItem.</summary>
	public void WrapContent()
	{
		CollectChildren();
		if (mChildren.Count == 0 || itemSize == 0) return;
		bool h = horizontal;
		float center = 0f;
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel != null)
		{
			Vector4 clip = panel.finalClipRegion;
			Vector3 self = UIScrollView.PositionIn(transform, panel.transform);
			center = h ? clip.x - self.x : clip.y - self.y;
		}
		float extents = itemSize * mChildren.Count * 0.5f;
		bool limited = minIndex != maxIndex;
		for (int i = 0; i < mChildren.Count; ++i)
		{
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			float along = h ? pos.x : pos.y;
			while (true)
			{
				float distance = along - center;
				float shift = distance < -extents ? extents * 2f : (distance > extents ? -extents * 2f : 0f);
				if (shift == 0f) break;
				int realIndex = Mathf.RoundToInt((along + shift) / itemSize);
				if (limited && (realIndex < minIndex || realIndex > maxIndex)) break;
				along += shift;
			}
			if (h) pos.x = along; else pos.y = along;
			t.localPosition = pos;
			UpdateItem(t, i);
		}
	}

	void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null || itemSize == 0) return;
		int realIndex = horizontal ? Mathf.RoundToInt(item.localPosition.x / itemSize) : Mathf.RoundToInt(item.localPosition.y / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}
