using UnityEngine;

/// <summary>
/// アセットバンドルに入れるアニメーションクリップの一覧
/// </summary>
public class AnimationSetting : ScriptableObject
{
	public AnimationClip[] clips;
}
