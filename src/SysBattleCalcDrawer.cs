using UnityEngine;

/// <summary>
/// バトル計算数表示描画クラス
/// </summary>
public class SysBattleCalcDrawer : A_SysProfileDrawer
{

}
