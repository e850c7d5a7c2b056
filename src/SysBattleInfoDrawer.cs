using UnityEngine;

/// <summary>
/// バトル情報表示描画クラス
/// </summary>
public class SysBattleInfoDrawer : A_SysProfileDrawer
{
}
