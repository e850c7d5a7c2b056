using UnityEngine;

/// <summary>
/// モデルの顔に付くコンポーネント。表情の種類ごとの顔テクスチャに差し替える。
/// </summary>
public class DRFacialAnimation : MonoBehaviour
{
	/// <summary> 顔を描画するレンダラー </summary>
	[SerializeField]
	private Renderer FaceRenderer;
	/// <summary> 表情ごとのテクスチャ（DRConstant.FacialAnimTypeの順） </summary>
	[SerializeField]
	private Texture[] FaceTextures;

	/// <summary> 現在の表情 </summary>
	public DRConstant.FacialAnimType NowType { get; private set; }

	/// <summary>
	/// 表情を変える
	/// </summary>
	public void ChangeFace(DRConstant.FacialAnimType type)
	{
		NowType = type;
		int index = (int)type;
		if (FaceRenderer == null || FaceTextures == null || index >= FaceTextures.Length)
		{
			return;
		}
		FaceRenderer.material.mainTexture = FaceTextures[index];
	}
}
