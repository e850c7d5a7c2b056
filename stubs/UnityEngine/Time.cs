// Stands in for the Unity engine: Time, advanced by the frame loop (EngineHost.Step).
namespace UnityEngine
{
	public static class Time
	{
		static float timeScaleValue = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get { return timeScaleValue; } set { timeScaleValue = value < 0f ? 0f : value; } }

		internal static void Advance()
		{
			float dt = EngineHost.FrameTime;
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			// realtimeSinceStartup advances by the host's fixed frame time, not by the wall clock
			// as in Unity, so it moves in step with frameCount.
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScaleValue;
			time += deltaTime;
		}

		internal static void ResetClock()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScaleValue = 1f;
		}
	}
}
