// Stands in for the touch-gesture input plug-in: the static Gesture events and their info classes, fired by GestureDetector from the engine's mouse input.
using UnityEngine;

public class DragInfo
{
	public Vector2 pos;
	public Vector2 delta;
	public DragInfo(Vector2 p, Vector2 d) { pos = p; delta = d; }
}

public class SwipeInfo
{
	public Vector2 startPoint;
	public Vector2 endPoint;
	public Vector2 direction;
	/// <summary>Degrees, counter-clockwise from the right (0..360).</summary>
	public float angle;
	public float duration;
	public float speed;
}

public class ChargedInfo
{
	public Vector2 pos;
	public float percent;
	public ChargedInfo(Vector2 p, float pct) { pos = p; percent = pct; }
}

public static class Gesture
{
	public delegate void PositionHandler(Vector2 pos);
	public delegate void DraggingHandler(DragInfo dragInfo);
	public delegate void SwipeHandler(SwipeInfo swipeInfo);
	public delegate void ChargingHandler(ChargedInfo chargedInfo);

	public static event PositionHandler onTouchDownE;
	public static event PositionHandler onTouchUpE;
	public static event PositionHandler onMouse1DownE;
	public static event PositionHandler onMouse1UpE;
	public static event PositionHandler onShortTapE;
	public static event DraggingHandler onDraggingE;
	public static event PositionHandler onDraggingEndE;
	public static event SwipeHandler onSwipeE;
	public static event ChargingHandler onChargingE;

	internal static void TouchDown(Vector2 p) { if (onTouchDownE != null) onTouchDownE(p); }
	internal static void TouchUp(Vector2 p) { if (onTouchUpE != null) onTouchUpE(p); }
	internal static void Mouse1Down(Vector2 p) { if (onMouse1DownE != null) onMouse1DownE(p); }
	internal static void Mouse1Up(Vector2 p) { if (onMouse1UpE != null) onMouse1UpE(p); }
	internal static void ShortTap(Vector2 p) { if (onShortTapE != null) onShortTapE(p); }
	internal static void Dragging(DragInfo d) { if (onDraggingE != null) onDraggingE(d); }
	internal static void DraggingEnd(Vector2 p) { if (onDraggingEndE != null) onDraggingEndE(p); }
	internal static void Swipe(SwipeInfo s) { if (onSwipeE != null) onSwipeE(s); }
	internal static void Charging(ChargedInfo c) { if (onChargingE != null) onChargingE(c); }
}

/// <summary>
/// Watches the left mouse button (the engine stand-in's touch) each frame and fires the Gesture events:
/// down/up, dragging while moved, dragging end, a short tap on a quick release without a drag,
/// a swipe on a quick dragged release, and charging while held still.
/// </summary>
public class GestureDetector : MonoBehaviour
{
	public float shortTapTime = 0.3f;
	public float swipeMaxTime = 0.35f;
	public float swipeMinDistance = 15f;
	public float chargeTime = 1f;

	bool down;
	bool dragging;
	float downTime;
	Vector2 downPos;
	Vector2 lastPos;

	void Update()
	{
		Vector2 pos = Input.mousePosition;
		bool pressed = Input.GetMouseButton(0);
		if (pressed && !down)
		{
			down = true;
			dragging = false;
			downTime = Time.time;
			downPos = lastPos = pos;
			Gesture.TouchDown(pos);
			Gesture.Mouse1Down(pos);
		}
		else if (pressed)
		{
			if (pos != lastPos)
			{
				dragging = true;
				Gesture.Dragging(new DragInfo(pos, pos - lastPos));
			}
			else if (!dragging)
			{
				Gesture.Charging(new ChargedInfo(pos, Mathf.Clamp01((Time.time - downTime) / chargeTime)));
			}
			lastPos = pos;
		}
		else if (down)
		{
			down = false;
			float duration = Time.time - downTime;
			Gesture.TouchUp(pos);
			Gesture.Mouse1Up(pos);
			if (dragging)
			{
				Gesture.DraggingEnd(pos);
				Vector2 dir = pos - downPos;
				if (duration <= swipeMaxTime && dir.magnitude >= swipeMinDistance)
				{
					float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
					Gesture.Swipe(new SwipeInfo { startPoint = downPos, endPoint = pos, direction = dir.normalized, angle = angle < 0 ? angle + 360f : angle, duration = duration, speed = dir.magnitude / Mathf.Max(duration, 0.0001f) });
				}
			}
			else if (duration <= shortTapTime)
			{
				Gesture.ShortTap(pos);
			}
		}
	}
}
