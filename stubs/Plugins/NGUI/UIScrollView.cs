// Stands in for the NGUI plug-in: UIScrollView and UIDragScrollView (content moved under a panel's clip region).
using UnityEngine;

/// <summary>
/// Moves its panel's content: the panel's transform moves by an amount and its clip offset by the
/// opposite amount, so the clip region stays where it is and the content slides under it.
/// There is no touch input here, so the content only moves when code asks.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public bool disableDragIfFits = false;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public Vector3 currentMomentum = Vector3.zero;

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;

	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>There is no touch input here, so the content is never being dragged.</summary>
	public bool isDragging { get { return false; } }

	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

	/// <summary>The position of a transform in the space of an ancestor (scales and positions of the chain between them).</summary>
	static public Vector3 PositionIn(Transform t, Transform ancestor)
	{
		Vector3 p = Vector3.zero;
		for (; t != null && t != ancestor; t = t.parent) p = Vector3.Scale(p, t.localScale) + t.localPosition;
		return p;
	}

	/// <summary>The rectangle that the widgets under the scroll view cover, in the panel's space.</summary>
	public bool GetContentBounds(out Vector2 min, out Vector2 max)
	{
		min = Vector2.zero;
		max = Vector2.zero;
		bool found = false;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			if (w.transform == transform) continue;
			Vector3 p = PositionIn(w.transform, transform);
			float ox = 0.5f, oy = 0.5f;
			switch (w.pivot)
			{
				case UIWidget.Pivot.TopLeft: ox = 0f; oy = 1f; break;
				case UIWidget.Pivot.Top: oy = 1f; break;
				case UIWidget.Pivot.TopRight: ox = 1f; oy = 1f; break;
				case UIWidget.Pivot.Left: ox = 0f; break;
				case UIWidget.Pivot.Right: ox = 1f; break;
				case UIWidget.Pivot.BottomLeft: ox = 0f; oy = 0f; break;
				case UIWidget.Pivot.Bottom: oy = 0f; break;
				case UIWidget.Pivot.BottomRight: ox = 1f; oy = 0f; break;
			}
			Vector2 wMin = new Vector2(p.x - ox * w.width, p.y - oy * w.height);
			Vector2 wMax = new Vector2(wMin.x + w.width, wMin.y + w.height);
			if (!found) { min = wMin; max = wMax; found = true; }
			else
			{
				min = Vector2.Min(min, wMin);
				max = Vector2.Max(max, wMax);
			}
		}
		return found;
	}

	/// <summary>Slides the content by the amount (the clip region stays in place).</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}

	/// <summary>
	/// Places the content by amounts from 0 to 1: 0 shows its left/top edge, 1 its right/bottom
	/// edge; content smaller than the clip region stays at its left/top edge.
	/// </summary>
	public void SetDragAmount(float x, float y)
	{
		UIPanel p = panel;
		Vector2 min, max;
		if (p == null || !GetContentBounds(out min, out max)) return;
		Vector4 clip = p.finalClipRegion;
		Vector3 move = Vector3.zero;
		if (canMoveHorizontally)
		{
			float left = min.x + Mathf.Max(0f, (max.x - min.x) - clip.z) * Mathf.Clamp01(x);
			move.x = (clip.x - clip.z * 0.5f) - left;
		}
		if (canMoveVertically)
		{
			float top = max.y - Mathf.Max(0f, (max.y - min.y) - clip.w) * Mathf.Clamp01(y);
			move.y = (clip.y + clip.w * 0.5f) - top;
		}
		MoveRelative(move);
	}

	/// <summary>Sets the scroll bars' values (and sizes) from where the content lies under the clip region.</summary>
	public void UpdateScrollbars()
	{
		UIPanel p = panel;
		Vector2 min, max;
		if (p == null || !GetContentBounds(out min, out max)) return;
		Vector4 clip = p.finalClipRegion;
		if (horizontalScrollBar != null)
		{
			float extra = (max.x - min.x) - clip.z;
			horizontalScrollBar.value = extra > 0f ? ((clip.x - clip.z * 0.5f) - min.x) / extra : 0f;
			UIScrollBar sb = horizontalScrollBar as UIScrollBar;
			if (sb != null) sb.barSize = max.x > min.x ? clip.z / (max.x - min.x) : 1f;
		}
		if (verticalScrollBar != null)
		{
			float extra = (max.y - min.y) - clip.w;
			verticalScrollBar.value = extra > 0f ? (max.y - (clip.y + clip.w * 0.5f)) / extra : 0f;
			UIScrollBar sb = verticalScrollBar as UIScrollBar;
			if (sb != null) sb.barSize = max.y > min.y ? clip.w / (max.y - min.y) : 1f;
		}
	}

	/// <summary>Shows the start of the content and sets the scroll bars to 0.</summary>
	public void ResetPosition()
	{
		SetDragAmount(0f, 0f);
		if (horizontalScrollBar != null) horizontalScrollBar.value = 0f;
		if (verticalScrollBar != null) verticalScrollBar.value = 0f;
	}

	/// <summary>Places the content where the scroll bars' values say.</summary>
	public void UpdatePosition()
	{
		SetDragAmount(horizontalScrollBar != null ? horizontalScrollBar.value : 0f,
			verticalScrollBar != null ? verticalScrollBar.value : 0f);
	}
}

/// <summary>Hands drags on its object to a scroll view (its parents' one when none is set).</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	protected virtual void Start()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}
}
