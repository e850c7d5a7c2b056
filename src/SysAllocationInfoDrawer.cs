using UnityEngine;
using DRData;

/// <summary>
/// リソースロード情報表示描画クラス
/// </summary>
public class SysAllocationInfoDrawer : A_SysProfileDrawer
{

}
