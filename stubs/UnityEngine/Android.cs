// Stands in for the Unity engine: the Android Java bridge and Handheld. No device here: calls do nothing and return their type's
// default, but the FCM helper's obtainRegistrationToken(key, object, tokenMethod, ...) answers as the plug-in does: it makes a
// token and, on the next frame, sends it to that GameObject's tokenMethod by SendMessage (as UnitySendMessage delivers it).
using System;
using System.Collections;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { ClassName = className; }
		internal AndroidJavaObject() { }
		internal string ClassName { get; set; }
		public void Call(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public void CallStatic(string methodName, params object[] args)
		{
			if (methodName != "obtainRegistrationToken") return;
			GameObject receiver = GameObject.Find((string)args[1]);
			receiver.GetComponent<MonoBehaviour>().StartCoroutine(SendNextFrame(receiver, (string)args[2], "fcm-" + Guid.NewGuid().ToString("N")));
		}
		static IEnumerator SendNextFrame(GameObject receiver, string methodName, string value)
		{
			yield return null;
			receiver.SendMessage(methodName, value);
		}
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public FieldType Get<FieldType>(string fieldName) { return default(FieldType); }
		public void Set<FieldType>(string fieldName, FieldType val) { }
		public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { ClassName = className; }
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
		public static int PushLocalFrame(int capacity) { return 0; }
		public static IntPtr PopLocalFrame(IntPtr ptr) { return IntPtr.Zero; }
	}

	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public static class Profiler
	{
		public static uint usedHeapSize { get { return (uint)GC.GetTotalMemory(false); } }
	}
}
