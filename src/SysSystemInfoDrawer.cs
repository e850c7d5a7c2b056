using UnityEngine;

/// <summary>
/// システム情報表示描画クラス
/// </summary>
public class SysSystemInfoDrawer : A_SysProfileDrawer
{
}
