/*
 * Keeps a particle system running at real-time speed whatever Time.timeScale is. For a nonzero
 * scale it sets playbackSpeed to the inverse, for example 2 for a scale of 0.5. At a scale of zero
 * it steps the system itself with Simulate over the real time elapsed since LastTime. With
 * ApplyChildObjects set, Awake also adds this component to child objects with a particle system.
 */
using UnityEngine;

public class ParticleIgnoreTimeScale : MonoBehaviour
{
	public bool ApplyChildObjects = false;
	private ParticleSystem myParticleSystem;
	private float LastTime = 0;


	private void Awake()
	{
		applyChildObjects();


		myParticleSystem = this.particleSystem;
		if (myParticleSystem == null)
		{
			Debug.LogError("Particle System Not Found! " + this.gameObject.name);
			this.enabled = false;
			return;
		}


		if (Time.timeScale != 0f)
		{
			myParticleSystem.playbackSpeed = 1f/Time.timeScale;
		}
		else
		{
			LastTime = Time.realtimeSinceStartup;
		}
	}


	private void Update()
	{
		if (Time.timeScale != 0f)
		{
			myParticleSystem.playbackSpeed = 1f/Time.timeScale;
			// LastTime is refreshed even while no simulation is needed, so a switch to zero scale
			// steps only from the latest frame.
			LastTime = Time.realtimeSinceStartup;
		}
		else
		{
			float deltaTime = Time.realtimeSinceStartup - LastTime;


			myParticleSystem.Simulate(deltaTime, true, false);
			LastTime = Time.realtimeSinceStartup;
		}
	}


	private void applyChildObjects()
	{
		if (ApplyChildObjects == false)
		{

			return;

		}

		SysGameObject.AllTransformVisit(transform,
			delegate(Transform child)
			{

				if (child.particleSystem != null && transform != child)
				{

					child.gameObject.AddComponent<ParticleIgnoreTimeScale>();


				}


				return;

			}
		);
	}
}
