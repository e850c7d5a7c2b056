using UnityEngine;

/// <summary>
/// ポップアップ数表示描画クラス
/// </summary>
public class SysGeneratedPopUpInfoDrawer : A_SysProfileDrawer
{
}
