/*
 * A ScriptableObject asset that holds only a list of animation names.
 */
using UnityEngine;

/// <summary>
/// アセットバンドルに入れるアニメーション名の一覧
/// </summary>
public class DRAnimationNameSetting : ScriptableObject
{
	public string[] AnimationNames;
}
