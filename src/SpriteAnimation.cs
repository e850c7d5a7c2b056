/*
 * Plays a flipbook from a tile sheet by moving the material's texture offset, with TimeList
 * holding each frame's duration in seconds. Update drives three states: Start sets the scale and
 * first frame, Play advances frames, and Stop leaves the last frame shown.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour {
	
	private enum SpriteAnimState {
		Start,
		Play,
		Stop
	}
	
	public bool Looping;
	public bool Randomize;
	public Vector2 Tiles;
	public float[] TimeList;

	private SpriteAnimState animState;

	private Material targetMaterial;
	
	private Vector2 textureOffset; 

	private float animTime;
	private int animStep;

	private void Awake() {
		targetMaterial = this.renderer.material;

		animState = SpriteAnimState.Start;
	}
	
	private void Update() {
		switch(animState) {
			case SpriteAnimState.Start: InternalStart(); break;
			case SpriteAnimState.Play: InternalPlay(); break;
			case SpriteAnimState.Stop: InternalStop(); break;
		}
	}
	
	private void InternalStart() {
		InitTextureSetting();
	
		animState = SpriteAnimState.Play;
	}
	
	private void InternalPlay() {
		animTime += Time.deltaTime;
		
		// A frame ends once its time is exceeded, and the offset changes only when the step
		// changes.
		if(animTime > TimeList[animStep]) {
			animTime = 0.0f;

			animStep ++;
			if(animStep == TimeList.Length) { //last frame
				if(Looping) {
					animStep = 0;
				} else {
					animState = SpriteAnimState.Stop;
					return;
				}
			}
			
			targetMaterial.mainTextureOffset = GetTextureOffset(animStep);
		}
	}
	
	private void InternalStop() {
	}
	
	private void InitTextureSetting() {
		animTime = 0.0f;
		if(Randomize) {
			// Integer Random.Range excludes the upper bound, so the start frame is 0 to Length -
			// 1.
			animStep = Random.Range(0, TimeList.Length);
		} else {
			animStep = 0;
		}

		targetMaterial.mainTextureScale = GetTextureScale();
		targetMaterial.mainTextureOffset = GetTextureOffset(animStep);
	}
	
	private Vector2 GetTextureScale() {
		return new Vector2() {
			x = 1.0f / Tiles.x,
			y = 1.0f / Tiles.y
		};
	}
	
	/// <summary>
	/// Frames run left to right, top row first. With Tiles (4, 2), index 0 gives (0, 0.5) and index
	/// 5 gives (0.25, 0).
	/// </summary>
	private Vector2 GetTextureOffset(int index) {
		return new Vector2() {
			x = ((index % (int)Tiles.x) / Tiles.x),
			y = 1.0f - ((index / (int)Tiles.x) + 1) / Tiles.y
		};
	}
}
