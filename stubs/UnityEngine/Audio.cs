// Stands in for the Unity engine: audio sources, clips, the listener and the audio filters (they hold their values and play state; nothing is heard).
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
	public enum AudioReverbPreset { Off = 0, User = 27 }

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
	}

	public class AudioSource : Behaviour
	{
		bool playing;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public int priority { get; set; } = 128;
		public float pan { get; set; }
		public float panLevel { get; set; } = 1f;
		public float dopplerLevel { get; set; } = 1f;
		public bool ignoreListenerVolume { get; set; }
		public bool bypassEffects { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }
		/// <summary>
		/// Playback never advances time or timeSamples here, and only Play resets them to zero; in
		/// Unity they move with the playhead.
		/// </summary>
		public float time { get; set; }
		public int timeSamples { get; set; }
		float playedAt;
		// A clip of known length that does not loop ends on the frame loop's clock.
		public bool isPlaying { get { return playing && (clip == null || loop || clip.length <= 0f || (Time.time - playedAt) * pitch < clip.length); } }
		public void Play() { playing = true; playedAt = Time.time; time = 0f; timeSamples = 0; }
		/// <summary>
		/// The delay is ignored and playing starts at once; Unity holds the start back by that many
		/// samples.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = false; }
		/// <summary>
		/// Pause works like Stop here; in Unity a paused source can resume where it stopped.
		/// </summary>
		public void Pause() { playing = false; }
	}

	public static class AudioSettings
	{
		// The audio clock follows the frame loop's unscaled time.
		public static double dspTime { get { return Time.unscaledTime; } }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public sealed class AudioReverbFilter : Behaviour
	{
		public AudioReverbPreset reverbPreset { get; set; } = AudioReverbPreset.User;
		public float dryLevel { get; set; }
		public float room { get; set; }
		public float roomHF { get; set; }
		public float roomLF { get; set; }
		public float roomRolloff { get; set; }
		public float decayTime { get; set; } = 1f;
		public float decayHFRatio { get; set; } = 0.5f;
		public float reflectionsLevel { get; set; } = -10000f;
		public float reflectionsDelay { get; set; }
		public float reverbLevel { get; set; }
		public float reverbDelay { get; set; } = 0.04f;
		public float hfReference { get; set; } = 5000f;
		public float lFReference { get; set; } = 250f;
		public float diffusion { get; set; } = 100f;
		public float density { get; set; } = 100f;
	}
	public sealed class AudioChorusFilter : Behaviour
	{
		public float dryMix { get; set; } = 0.5f;
		public float wetMix1 { get; set; } = 0.5f;
		public float wetMix2 { get; set; } = 0.5f;
		public float wetMix3 { get; set; } = 0.5f;
		public float delay { get; set; } = 40f;
		public float rate { get; set; } = 0.8f;
		public float depth { get; set; } = 0.03f;
	}
	public sealed class AudioEchoFilter : Behaviour
	{
		public float delay { get; set; } = 500f;
		public float decayRatio { get; set; } = 0.5f;
		public float dryMix { get; set; } = 1f;
		public float wetMix { get; set; } = 1f;
	}
	public sealed class AudioDistortionFilter : Behaviour
	{
		public float distortionLevel { get; set; } = 0.5f;
	}
	public sealed class AudioHighPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
		public float highpassResonaceQ { get; set; } = 1f;
	}
	public sealed class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; } = 5000f;
		public float lowpassResonaceQ { get; set; } = 1f;
	}
}
