/*
 * Unity component holding an inspector-set project name, a list of scene names and a texture; it
 * defines no behavior of its own.
 */
using UnityEngine;

public class SysTestMenu : MonoBehaviour
{
    // テスト対象プロジェクト名
    [SerializeField]
    private string ProjectName;
	
	// テスト対象シーン名
    [SerializeField]
    private string[] SceneName;
    
    // メニューに使用するテクスチャー
    [SerializeField]
    private Texture2D BgTexture;
}
