using UnityEngine;

/// <summary>
/// Scales a particle mesh's vertices per frame around PivotPosition using three per-axis curves
/// sampled over the particle start lifetime.
/// </summary>
public class ParticleMeshAnimation : A_ParticleMeshEffect {

	public AnimationCurve ScaleCurveX;

	public AnimationCurve ScaleCurveY;

	public AnimationCurve ScaleCurveZ;

	public Vector3 PivotPosition;

    public DRTime.Group? TimeGroup { get; set; }

	private Matrix4x4 moveMatrix;

	private Matrix4x4 scaleMatrix;

	private Vector3[] vertex;

	private float animTime;

	public float Scale = 1.0f;

	private void Reset() {
		ScaleCurveX = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
		ScaleCurveY = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
		ScaleCurveZ = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

		this.Scale = 1.0f;

		PivotPosition = new Vector3(0.0f, 0.0f, 0.0f);
	}
	
	public void ResetAnimation() {
		//Reset Animation Time
		this.animTime = 0.0f;

		//Set Animation Matrix : Pivot Point
		this.SetPivotMoveMatrix();

		//Make Effect Works
		this.isMeshEffectEnabled = true;
	}
	
	protected override void AwakeEffect() {
		ResetAnimation ();
	}
	
	protected override void UpdateEffect() {
        // With no TimeGroup the global Unity delta is used; otherwise the group's own delta, so
        // group slow-down affects looping scale.
        float delta = TimeGroup == null ? Time.deltaTime : DRTime.deltaTime[(int)TimeGroup];

		this.vertex = this.currentParticleMesh.vertices;
		
		
		// Once the system time passes its duration, time is accumulated from delta so the curves
		// keep advancing past one cycle; before that it tracks the system time directly.
		if (this.particleSystem.time > this.particleSystem.duration) {
			//Loop Animation (if particle system circuleted)
			this.animTime += delta;
		}
		else {
			//one time Animation
			this.animTime = this.particleSystem.time;
		}
		

		//calculate matrix to scale
		scaleMatrix[0,0] = ScaleCurveX.Evaluate(animTime / this.particleSystem.startLifetime);
		scaleMatrix[1,1] = ScaleCurveY.Evaluate(animTime / this.particleSystem.startLifetime);
		scaleMatrix[2,2] = ScaleCurveZ.Evaluate(animTime / this.particleSystem.startLifetime);
		scaleMatrix[3,3] = 1.0f;
	
		for (int i = 0;i < this.vertex.Length; i ++) {
			//Animation
			//   : Translate xyzToZero -> Scaling -> Translate zeroToxyz
			this.vertex[i] = scaleMatrix.MultiplyPoint3x4(moveMatrix.MultiplyPoint3x4(this.vertex[i])) - (Vector3)moveMatrix.GetColumn(3);
		}

		//Vertices Update
		this.currentParticleRenderer.mesh.vertices = this.vertex;
	}
	
	/// <summary>
	/// Builds a translation by the negated pivot; pivot (1,2,0) gives column 3 of (-1,-2,0,0).
	/// SetColumn replaces the whole column, so its w entry becomes 0, not the identity's 1.
	/// </summary>
	private void SetPivotMoveMatrix() {
		//Identity Matrix
		this.moveMatrix = Matrix4x4.identity;
		
		//Setting Field of Matrix1x3 To PivotPoint
		this.moveMatrix.SetColumn(3, (Vector4)((-1.0f) * this.PivotPosition));
	}
}
