/*
 * Makes the particle systems under this object follow TimeGroup's time scale. Each frame it reads
 * DRTime's scale, and only when the scale differs from the last frame does it set the playback
 * speed on each particle system. A scale of 0 pauses them and any other scale plays them.
 */
using UnityEngine;

/// <summary>
/// タイムグループを持ったエフェクトのクラス
/// </summary>
public class DRTimeControlledEffect : MonoBehaviour
{
	// パーティクルシステムのコレクション
	private ParticleSystem[]	_particleSystems	=	null;
	// 前フレームのタイムスケール
	private float				_lastTimeScale		=	1.0f;

	public DRTime.Group TimeGroup { get; set; }

	// 開始
	private void Start()
	{
		// Collected once, so particle systems added later are not controlled.
		_particleSystems	=	gameObject.GetComponentsInChildren<ParticleSystem>();
	}

	// 毎フレーム更新
	private void Update()
	{
		float	timeScale	=	DRTime.GetTimeScale( TimeGroup );
		if ( timeScale != _lastTimeScale )
		{
			_lastTimeScale	=	timeScale;
			// Example: 1 to 0 pauses every system, and 0 to 0.5 resumes them at half speed.
			bool	paused	=	timeScale == 0.0f;

			foreach ( ParticleSystem particle in _particleSystems )
			{
				particle.playbackSpeed	=	timeScale;
				if ( paused != particle.isPaused )
				{
					if ( paused )
					{
						particle.Pause( true );
					}
					else
					{
						particle.Play( true );
					}
				}
			}
		}
	}
}
