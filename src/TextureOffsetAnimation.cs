/*
 * Scrolls the material's texture offset every frame by scrollX and scrollY per second. When
 * TimeGroup is set, it uses that DRTime group's delta and time scale.
 */
using UnityEngine;

public class TextureOffsetAnimation : MonoBehaviour {
	Material _material;
	Vector2 offset;
	public float scrollX = 0.25f;
	public float scrollY = 0.25f;
	public bool IgnoreTimeScale;

    public DRTime.Group? TimeGroup { get; set; }

	void Awake()
	{
		_material = renderer.material;
		offset = _material.mainTextureOffset;
	}
	void Update()
	{
        float delta = TimeGroup == null ? Time.deltaTime : DRTime.deltaTime[(int)TimeGroup];
        float timeScale = TimeGroup == null ? Time.timeScale : DRTime.GetTimeScale((DRTime.Group)TimeGroup);

		if (delta > 1.0f && IgnoreTimeScale == false) {
			return;
		}
		
		offset.x = calcScrollOffset(offset.x, scrollX, delta, timeScale);
		offset.y = calcScrollOffset(offset.y, scrollY, delta, timeScale);
		
		_material.mainTextureOffset = offset;
	}

	private float calcScrollOffset(float textureOffset, float scroll, float deltaTime, float timeScale) {
		if (timeScale == 0) {
			return 0;
		}
		// With IgnoreTimeScale, the delta is divided by the time scale, so delta 0.01 at scale 0.5
		// moves 0.02 times scroll. A time scale of 0 resets the offset to 0.
		float amount = IgnoreTimeScale ? 1 / timeScale * deltaTime: deltaTime;
		
		float offset = textureOffset + amount * scroll;
		if (Mathf.Abs(offset) > 1) {
			// Wrapping keeps only the fraction: 1.2 becomes 0.2 and -1.3 becomes 0.7.
			offset -= Mathf.Floor(offset);
		}
		
		return offset;
	}
}
