/*
 * Remembers the camera's local position and rotation at Awake. It puts them back once the attached
 * Animation stops after having played, and again when the component is destroyed.
 */
using UnityEngine;

/// <summary>
/// カメラに付けてアニメーション（カメラ演出）を再生させるコンポーネント。
/// 付けた時のカメラの位置と向きを覚えておき、ループしない演出が終わったら元に戻す。
/// </summary>
public class DRCameraAnimCtrl : MonoBehaviour
{
	/// <summary> カメラを動かすアニメーション </summary>
	public Animation Anim;

	private Vector3 DefaultLocalPosition;
	private Quaternion DefaultLocalRotation;
	private bool IsPlayed;

	void Awake()
	{
		DefaultLocalPosition = transform.localPosition;
		DefaultLocalRotation = transform.localRotation;
	}

	void LateUpdate()
	{
		if (Anim == null)
		{
			return;
		}
		if (Anim.isPlaying)
		{
			IsPlayed = true;
			return;
		}
		// A looping clip keeps isPlaying true, so the restore only happens after a clip ends or is
		// stopped.
		if (IsPlayed)
		{
			// 演出が終わったのでカメラを元の位置に戻す
			IsPlayed = false;
			transform.localPosition = DefaultLocalPosition;
			transform.localRotation = DefaultLocalRotation;
		}
	}

	void OnDestroy()
	{
		transform.localPosition = DefaultLocalPosition;
		transform.localRotation = DefaultLocalRotation;
	}
}
