using UnityEngine;

/// <summary>
/// FPS表示描画クラス
/// </summary>
public class SysFPSDrawer : A_SysProfileDrawer
{

}
