using UnityEngine;

/// <summary>
/// デバイス情報表示描画クラス
/// </summary>
public class SysDeviceInfoDrawer : A_SysProfileDrawer
{

}
