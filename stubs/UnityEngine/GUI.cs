// Stands in for the Unity engine: the immediate-mode GUI (the frame loop calls OnGUI once a frame; nothing is drawn; a button reports the click that the host gives by its text, EngineHost.ClickButton, and a toggle flips on it).
namespace UnityEngine
{
	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) { fontSize = other.fontSize; fixedWidth = other.fixedWidth; } }
		public int fontSize { get; set; }
		public float fixedWidth { get; set; }
	}


	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
	}

	public static class GUI
	{
		static GUISkin defaultSkin;
		static GUISkin currentSkin;
		public static GUISkin skin
		{
			get { return currentSkin ?? (defaultSkin ?? (defaultSkin = new GUISkin())); }
			set { currentSkin = value; }
		}
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static int depth { get; set; }

		// The text of the button or toggle that the host clicks on the next OnGUI pass; the first one with that text takes it.
		internal static string pendingClick;
		static bool Clicked(string text)
		{
			if (pendingClick == null || pendingClick != text) return false;
			pendingClick = null;
			return true;
		}

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static bool Button(Rect position, string text) { return Clicked(text); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Clicked(text); }
		public static bool RepeatButton(Rect position, string text) { return false; }
		public static bool Toggle(Rect position, bool value, string text) { return Clicked(text) ? !value : value; }
		public static int Toolbar(Rect position, int selected, string[] texts) { return selected; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout }

	// The event that OnGUI handles: the host gives no input events, so it is always a layout pass.
	public class Event
	{
		public static Event current { get; } = new Event();
		public EventType type { get; set; } = EventType.Layout;
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style) { return selected; }
	}
}
