/*
 * Base component for effects that edit the mesh a ParticleSystemRenderer draws. Awake swaps in a
 * copy of the renderer's mesh and keeps the original in currentParticleMesh, then runs AwakeEffect
 * and UpdateEffect once. LateUpdate runs UpdateEffect again while the particle system plays, and
 * turns isMeshEffectEnabled off once it stops.
 */
using UnityEngine;

public class A_ParticleMeshEffect : MonoBehaviour {
	
	protected ParticleSystemRenderer currentParticleRenderer;
	protected Mesh currentParticleMesh;
	protected bool isMeshEffectEnabled;
	
	void Awake () {
		init();
		AwakeEffect ();
		UpdateEffect ();
	}
	
	void LateUpdate() {
		if(!isMeshEffectEnabled) {
			return;
		}
		
		if(particleSystem.isPlaying) {
			UpdateEffect();
		}
		else {
			isMeshEffectEnabled = false;
		}
	}
	
	protected virtual void AwakeEffect() {
	}
	
	protected virtual void UpdateEffect() {
	}
	
	private void init() {
		currentParticleRenderer	= renderer as ParticleSystemRenderer;
		if(currentParticleRenderer == null) {
			Destroy(this);
		}
		
		currentParticleMesh 					= currentParticleRenderer.mesh;
		// Edits then touch only this copy, not the mesh asset that currentParticleMesh still
		// refers to.
		currentParticleRenderer.mesh 			= Instantiate(currentParticleRenderer.mesh) as Mesh;
		
		if(currentParticleRenderer.mesh == null) {
			Destroy(this);
		}
		
		isMeshEffectEnabled	= true;
	}
	
	protected Vector3 ConvertVector4ToVector3(Vector4 vec) {
		return new Vector3(vec.x, vec.y, vec.z);
	}
	
	protected Vector4 ConvertVector3ToVector4(Vector3 vec) {
		return new Vector4(vec.x, vec.y, vec.z, 1);
	}
}
