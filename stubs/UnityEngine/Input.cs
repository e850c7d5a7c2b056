// Stands in for the Unity engine: Input, Touch, Screen and SystemInfo (no device here: no touches, keys up, a fixed 640x1136 screen).
using System;
using System.IO;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum KeyCode { None = 0, Escape = 27, V = 118, RightShift = 303, LeftShift = 304 }
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
		public static float dpi { get { return 326f; } }
		public static int sleepTimeout { get; set; } = -2;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Here the identifier is a random GUID kept in device-id.txt under
				// EngineHost.DataRoot, not one read from the device as in Unity. A new DataRoot
				// gives a new identifier.
				var file = Path.Combine(EngineHost.DataRoot, "device-id.txt");
				if (File.Exists(file)) return File.ReadAllText(file).Trim();
				var id = Guid.NewGuid().ToString("N");
				File.WriteAllText(file, id);
				return id;
			}
		}
		public static string deviceModel { get { return "StandIn Phone"; } }
		public static string operatingSystem { get { return "Android OS 7.0 / API-24"; } }
		public static int systemMemorySize { get { return 2048; } }
	}
}
