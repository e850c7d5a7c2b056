/*
 * ScriptableObject asset holding BGM and SE AudioClip arrays.
 */
using UnityEngine;

//サウンドセッティング用スクリプタブルオブジェクト
public class SoundSetting : ScriptableObject {
	public AudioClip[] BGM;
	public AudioClip[] SE;
}
