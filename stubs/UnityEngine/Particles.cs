// Stands in for the Unity engine: ParticleSystem and its renderer (play state and settings are kept; nothing is emitted).
namespace UnityEngine
{
	public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4 }

	public class ParticleSystem : Component
	{
		bool playing, paused;
		public bool isPlaying { get { return playing; } }
		public bool isPaused { get { return paused; } }
		public bool isStopped { get { return !playing && !paused; } }
		public bool isAlive() { return playing; }
		public bool IsAlive() { return playing; }
		public bool IsAlive(bool withChildren) { return playing; }
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public float playbackSpeed { get; set; } = 1f;
		public float startDelay { get; set; }
		public float startLifetime { get; set; } = 5f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public float startRotation { get; set; }
		public Color startColor { get; set; } = Color.white;
		public float gravityModifier { get; set; }
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public int maxParticles { get; set; } = 1000;
		public int particleCount { get { return 0; } }
		public int randomSeed { get; set; }

		ParticleSystem[] Tree(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) { p.playing = true; p.paused = false; p.time = 0f; } }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { foreach (var p in Tree(withChildren)) { p.playing = false; p.paused = false; } }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (var p in Tree(withChildren)) { p.playing = false; p.paused = true; } }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { time += t; }
		public void Simulate(float t, bool withChildren) { time += t; }
		public void Simulate(float t, bool withChildren, bool restart) { time = restart ? t : time + t; }
		public void Emit(int count) { }
	}

	public class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh { get; set; }
		public ParticleSystemRenderMode renderMode { get; set; }
		public float lengthScale { get; set; } = 2f;
		public float velocityScale { get; set; }
		public float maxParticleSize { get; set; } = 0.5f;
	}
}
