/*
 * Destroys its game object once every ParticleSystem on it and its children has stopped. Start
 * collects the systems once and schedules CheckParticlePlayEnd every second, starting immediately.
 * A paused system counts as still running, and systems added after Start are not checked.
 */
using UnityEngine;

/// <summary>
/// 自身のオブジェクトが持っているすべてのパーティクルが再生し終わったら自動的に破壊する
/// </summary>
public class DRParticleAutoDestructComp : MonoBehaviour
{
    /// <summary>
    /// パーティクル情報
    /// </summary>
    public ParticleSystem[] Particles
    {
        get;
        protected set;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        this.Particles = this.gameObject.GetComponentsInChildren<ParticleSystem>();
        this.InvokeRepeating("CheckParticlePlayEnd", 0f, 1f);
    }

    /// <summary>
    /// パーティクルの再生状態を確認
    /// </summary>
    private void CheckParticlePlayEnd()
    {
        if (null == this.Particles) return;

        // If the object has no particle systems, the loop never runs and this stays false, so the
        // object is never destroyed.
        bool isRelease = false;

        // 全てのパーティクルが再生していなかったら解放とする
        for (int i = 0; i < this.Particles.Length; i++)
        {
            // A single playing or paused system is enough to keep the object alive for at least
            // another second.
            if (this.Particles[i].isPlaying || this.Particles[i].isPaused)
            {
                isRelease = false;
                break;
            }
            else
            {
                isRelease = true;
            }
        }

        if (isRelease)
            Destroy(this.gameObject);
    }
}
