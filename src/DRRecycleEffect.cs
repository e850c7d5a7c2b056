/*
 * Pools a particle and animation effect so it can be shown, hidden and shown again without being
 * rebuilt. The constructor caches the child particle systems, mesh animations, texture-offset
 * animations and Animation components, records default particle sizes and scale, adds end-check
 * and speed helpers, and leaves the object inactive. Setup parents and places the effect and
 * applies a time group, which sets particle and animation speeds. Play activates and restarts it
 * and arms Despawn; Despawn restores the defaults, runs the one-shot callback, moves the object
 * under the recycle manager and hides it. Destroy drops references and destroys the object.
 */
using UnityEngine;

public class DRRecycleEffect
{
	public GameObject Effect { get; private set; }
	
	public Transform MyTransform { get; private set; }

	public ParticleSystem[] ParticleSystems { get; private set; }

	public ParticleMeshAnimation[] ParticleMeshAnimations { get; private set; }

	public TextureOffsetAnimation[] TextureOffsetAnimations { get; private set; }

	/// <summary>
	/// Start sizes captured in the constructor, in the same order as ParticleSystems; Despawn
	/// restores them and SetParticleStartSize scales from them.
	/// </summary>
	private float[] DefaultParticleSize = null;

	private Vector3 DefaultScale;

	private DREffectPlayEndCheck EffectPlayCheck;
	
	private DREffectAnimationSpeed EffectAnimationSpeed;

	public OnDespawnedDelegateFunc OnDespawnedDelegate { get; set; }

	private DRTime.Group? TimeGroupValue;

	/// <summary>
	/// Set by Play and cleared by Despawn, so only the first Despawn after a Play does any work.
	/// </summary>
	private bool IsDespawn = false;
	
	private Animation[] Animations;

	public DRRecycleEffect(GameObject eff)
	{
		// Activated before the GetComponentsInChildren calls, because by default those calls skip
		// inactive objects and would otherwise find nothing.
		if (!eff.activeSelf)
		{
			eff.SetActive(true);
		}

		Effect = eff;
		MyTransform = eff.transform;
		ParticleSystems = eff.GetComponentsInChildren<ParticleSystem>();
		ParticleMeshAnimations = eff.GetComponentsInChildren<ParticleMeshAnimation>();
		TextureOffsetAnimations = eff.GetComponentsInChildren<TextureOffsetAnimation>();
		Animations = eff.GetComponentsInChildren<Animation>();

		if (ParticleSystems != null)
		{
			DefaultParticleSize = new float[ParticleSystems.Length];
			for (int i = 0, max = ParticleSystems.Length; i < max; i++)
			{
				DefaultParticleSize[i] = ParticleSystems[i].startSize;
			}
		}

		DefaultScale = MyTransform.localScale;

		// Parked at local (0, 100, 0) until Setup gives it a world position.
		MyTransform.localPosition = new Vector3(0.0f, 100.0f, 0.0f);

		// The end-check helper exists only when there are particle systems; Play, StayAtTime and
		// Despawn skip it when it is null.
		if(HasParticle())
		{
			EffectPlayCheck = Effect.AddComponent<DREffectPlayEndCheck>();
			EffectPlayCheck.Setup(this);
		}
		
		if (HasAnimation())
		{
			EffectAnimationSpeed = Effect.AddComponent<DREffectAnimationSpeed>();
			EffectAnimationSpeed.Setup(this);
		}

		Effect.SetActive(false);

		IsEnabledEffectColor = true;
	}

	public void Setup(DRTime.Group? timeGroup, Transform parent, Vector3 worldPos)
	{
		TimeGroup = timeGroup;
		
		MyTransform.parent = parent;
		MyTransform.position = worldPos;
	}

	public void Setup(DRTime.Group? timeGroup, Transform parent, Vector3 worldPos, Quaternion worldRot)
	{
		TimeGroup = timeGroup;

		MyTransform.parent = parent;
		MyTransform.position = worldPos;
		MyTransform.rotation = worldRot;
	}

	/// <summary>
	/// Scales from the stored defaults, not the current sizes, so repeated calls do not compound: a
	/// default of 2 with rate 1.5 gives 3 on every call. With no particle systems, the transform's
	/// scale is multiplied instead.
	/// </summary>
	public void SetParticleStartSize(float rate)
	{
		for (int i = 0, max = ParticleSystems.Length; i < max; i++)
		{
			ParticleSystems[i].startSize = DefaultParticleSize[i] * rate;
		}
		if (!HasParticle())
		{
			Effect.transform.localScale = DefaultScale * rate;
		}
	}

	/// <summary>
	/// Turns the requested size for the first system into a ratio against its current size and
	/// applies that ratio to every default: with the first system at 2 and scale 4 the ratio is 2,
	/// so a system with a default of 1 becomes 2. isUpdateDefault makes the new sizes the ones
	/// Despawn restores.
	/// </summary>
	public void SetParticleStartSize(float scale, bool isUpdateDefault)
	{
		if (ParticleSystems.Length > 0) 
		{
			float scaleRate = scale / ParticleSystems [0].startSize;
			
			for (int i = 0, max = ParticleSystems.Length; i < max; i++) 
			{
				ParticleSystems[i].startSize = DefaultParticleSize[i] * scaleRate;
				
				if(isUpdateDefault)
				{
					DefaultParticleSize[i] = ParticleSystems[i].startSize;
				}
			}
		}

		// Without particle systems, scale is a plain multiplier on DefaultScale.
		if (!HasParticle()) 
		{
			Effect.transform.localScale = DefaultScale * scale;
			
			if(isUpdateDefault)
			{
				DefaultScale = Effect.transform.localScale;
			}		
		}
	}

	/// <summary>
	/// Only the particle systems' objects get the layer; the root and other children keep theirs.
	/// </summary>
	public void SetLayer(int layer)
	{
		for (int i = 0, max = ParticleSystems.Length; i < max; i++)
		{
			ParticleSystems[i].gameObject.layer = layer;
		}
	}

	public void Play(bool isIgnoreTimeScale = false)
	{
		Effect.SetActive(true);

		ParticleSystem ps;
		for (int i = 0, max = ParticleSystems.Length; i < max; i++)
		{
			ps = ParticleSystems[i];
			// Rewinding to 0 before Play(true) restarts each system and its child systems from the
			// beginning, even if the effect is reused mid-emission.
			ps.time = 0.0f;
			ps.Play(true);
		}

		if (EffectPlayCheck != null)
		{
			EffectPlayCheck.enabled = true;
			EffectPlayCheck.Play(isIgnoreTimeScale);
		}
		
		if (EffectAnimationSpeed != null)
		{
			EffectAnimationSpeed.enabled = true;
			EffectAnimationSpeed.SetIgnoreTimeScale(isIgnoreTimeScale);
		}

		// Arms Despawn; without this flag the next Despawn would return at once.
		IsDespawn = true;
		
		Animation anim;
		for (int i = 0, max = Animations.Length; i < max; i++)
		{
			anim = Animations[i];
			anim.enabled = true;
			anim.Play();
		}
	}
	
	public void StayAtTime(float time)
	{
		ParticleSystem ps;
		for (int i = 0, max = ParticleSystems.Length; i < max; i++)
		{
			ps = ParticleSystems[i];
			// Advances each system and its children by the given time without restarting, then
			// keeps it playing.
			ps.Simulate(time, true, false);
		    ps.Play();
		}
		
		if (EffectPlayCheck != null)
		{
			EffectPlayCheck.enabled = true;
			EffectPlayCheck.Play(true);
		}
	}

	public void Despawn()
	{
		// 二回来たらスルー
		if(!IsDespawn)
		{
			return;
		}
		// 破棄されてたらスルー
		if(Effect == null)
		{
			return;
		}
		// Cleared before the reset work, so a callback that calls Despawn again returns at once.
		IsDespawn = false;
		
		ParticleSystem ps;
		for (int i = 0, max = ParticleSystems.Length; i < max; i++)
		{
			ps = ParticleSystems[i];
			// Clear before Stop removes live particles at once instead of letting them fade out.
			ps.Clear(true);
			ps.Stop(true);
			ps.startSize = DefaultParticleSize[i];
		}
		
		MyTransform.localScale = DefaultScale;
		
		if (ParticleMeshAnimations != null)
		{
			for (int i = 0, max = ParticleMeshAnimations.Length; i < max; i++)
			{
				ParticleMeshAnimations[i].ResetAnimation();
			}
		}

		if (OnDespawnedDelegate != null)
		{
			// The callback runs once and is then removed, so the next use of the pooled effect
			// does not fire it again.
			OnDespawnedDelegate();
			OnDespawnedDelegate = null;
		}

		// Returned under the recycle manager with no rotation, ready for the next Setup.
		MyTransform.parent = DRObjectRecycleManager.Inst.transform;
		MyTransform.rotation = Quaternion.identity;

		if(EffectPlayCheck != null)
		{
			EffectPlayCheck.enabled = false;
		}

		Effect.SetActive(false);
	}

	/// <summary>
	/// Effect becomes null here, so any later Despawn returns at its null check.
	/// </summary>
	public void Destroy()
	{
		if (ParticleSystems != null)
		{
			for (int i = 0, max = ParticleSystems.Length; i < max; i++)
			{
				ParticleSystems[i] = null;
			}
			ParticleSystems = null;
		}

		if (ParticleMeshAnimations != null)
		{
			for (int i = 0, max = ParticleMeshAnimations.Length; i < max; i++)
			{
				ParticleMeshAnimations[i] = null;
			}
			ParticleMeshAnimations = null;
		}

		if (TextureOffsetAnimations != null)
		{
			for (int i = 0, max = TextureOffsetAnimations.Length; i < max; i++)
			{
				TextureOffsetAnimations[i] = null;
			}
			TextureOffsetAnimations = null;
		}
		
		MyTransform = null;

		GameObject.Destroy(Effect);
		Effect = null;
	}

	public delegate void OnDespawnedDelegateFunc();

	public void SetAnimationSpeed(float speed)
	{
		if (Animations != null && Animations.Length > 0)
		{
			for(int i = 0, max = Animations.Length; i < max; i ++)
			{
				// Enumerating an Animation yields its AnimationStates, so every clip on every
				// Animation gets the same speed.
				foreach(AnimationState state in Animations[i])
				{
					state.speed = speed;
				}
			}
		}
	}

	public bool IsEnabledEffectColor { get; set; }

	public Color EffectColor
	{
		set
		{
			// The setter only writes; nothing changes when IsEnabledEffectColor is false, which
			// the constructor sets to true.
			if(ParticleSystems == null || !IsEnabledEffectColor )
			{
				return;
			}
			
			for (int i = 0, max = ParticleSystems.Length; i < max; i++)
			{
				ParticleSystems[i].startColor = value;
			}
		}
	}

	public DRTime.Group? TimeGroup
	{
		get
		{
			return TimeGroupValue;
		}
		set
		{
			// A group uses its own scale from DRTime, and no group uses Unity's global
			// Time.timeScale. For example, a group scale of 0.5 makes particles and Animation
			// clips run at half speed, while the mesh and texture-offset animations receive the
			// group itself. The scale is read once, when the value is set.
			float timeScale = value.HasValue ? DRTime.GetTimeScale(value.Value) : Time.timeScale;
			
			if (ParticleSystems != null)
			{
				for (int i = 0, max = ParticleSystems.Length; i < max; i++)
				{
					ParticleSystems[i].playbackSpeed = timeScale;
				}
			}
			if (ParticleMeshAnimations != null)
			{
				for (int i = 0, max = ParticleMeshAnimations.Length; i < max; i++)
				{
					ParticleMeshAnimations [i].TimeGroup = value;
				}
			}
			if (TextureOffsetAnimations != null)
			{
				for (int i = 0, max = TextureOffsetAnimations.Length; i < max; i++)
				{
					TextureOffsetAnimations[i].TimeGroup = value;
				}
			}
			SetAnimationSpeed(timeScale);
			
			TimeGroupValue = value;
		}
	}

	public void ChangeShaderColor(float saturation, float brightness, float alpha)
	{
		ParticleSystem ps;
		for(int i = 0, max = ParticleSystems.Length; i < max; i ++)
		{
			ps = ParticleSystems[i];
			// Reading renderer.material gives each renderer its own material copy, so the change
			// does not touch the shared material. The hue stays as it was, and saturation,
			// brightness and alpha are replaced.
			Material mat = ps.gameObject.renderer.material;
			HSBColor color = new HSBColor(mat.GetColor("_TintColor"));
			color.s = saturation;
			color.b = brightness;
			color.a = alpha;
			mat.SetColor("_TintColor", color.ToColor());
		}
	}

	private bool HasParticle()
	{
		return ParticleSystems != null && ParticleSystems.Length > 0;
	}
	
	public bool HasAnimation()
	{
		return Animations != null && Animations.Length > 0;
	}
}
