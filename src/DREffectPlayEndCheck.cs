/*
 * After Play, each frame sets every particle system's playback speed from the time scale and
 * returns the effect to its pool once none is still playing.
 */
using UnityEngine;

/// <summary>
/// パーティクルのエフェクトが再生し終わったらプールに返す。
/// 時間グループの時間で進み、全てのパーティクルが止まったら Despawn する。
/// </summary>
public class DREffectPlayEndCheck : MonoBehaviour
{
	private DRRecycleEffect Owner;
	private bool IsIgnoreTimeScale;
	private bool IsPlaying;

	public void Setup(DRRecycleEffect owner)
	{
		Owner = owner;
	}

	public void Play(bool isIgnoreTimeScale)
	{
		IsIgnoreTimeScale = isIgnoreTimeScale;
		IsPlaying = true;
	}

	void Update()
	{
		if (!IsPlaying || Owner == null || Owner.ParticleSystems == null)
		{
			return;
		}

		// 時間グループの時間に合わせてパーティクルの速さを変える
		float speed = IsIgnoreTimeScale ? 1.0f : (Owner.TimeGroup.HasValue ? DRTime.GetTimeScale(Owner.TimeGroup.Value) : Time.timeScale);

		// Null entries are skipped, so a list with no live systems despawns on the first frame
		// after Play.
		bool isAllStop = true;
		foreach (ParticleSystem ps in Owner.ParticleSystems)
		{
			if (ps == null)
			{
				continue;
			}
			ps.playbackSpeed = speed;
			if (ps.isPlaying)
			{
				isAllStop = false;
			}
		}

		if (isAllStop)
		{
			// Clearing IsPlaying first makes Despawn run only once per Play.
			IsPlaying = false;
			Owner.Despawn();
		}
	}
}
