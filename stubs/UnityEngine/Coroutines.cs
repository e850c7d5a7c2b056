// Stands in for the Unity engine: Coroutine and the yield instructions (WaitForSeconds, WaitForEndOfFrame, ...), AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal object waitingOn;
		internal float resumeTime;
		internal Coroutine() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal float progressValue;
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1f : progressValue; } }
		/// <summary>
		/// Ignored here; in Unity it orders queued async loads.
		/// </summary>
		public int priority { get; set; }
		internal void Complete() { done = true; progressValue = 1f; }
	}
}
