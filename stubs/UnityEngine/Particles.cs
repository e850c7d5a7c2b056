// Stands in for the Unity engine: ParticleSystem and its renderer (play state and settings are kept; nothing is emitted; a system that does not loop ends on the frame loop's clock).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool playing, paused;
		float playedAt;
		// A system that does not loop stops once its duration and the last particles' lifetime have passed.
		public bool isPlaying { get { return playing && (loop || (Time.time - playedAt) * playbackSpeed < duration + startLifetime); } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !isPlaying && !paused; } }
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public float time { get; set; }
		public float playbackSpeed { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float emissionRate { get; set; } = 10f;

		ParticleSystem[] Tree(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) { p.playing = true; p.paused = false; p.time = 0f; p.playedAt = Time.time; } }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (var p in Tree(withChildren)) { p.playing = false; p.paused = false; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (var p in Tree(withChildren)) { p.playing = false; p.paused = true; } }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { time += t; }
		public void Simulate(float t, bool withChildren) { time += t; }
		public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
	}

	public class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh { get; set; }
	}
}
