/*
 * Declares empty MonoBehaviour bases for a debug profile and its drawers.
 */
using UnityEngine;

public class SysDebugProfile : MonoBehaviour
{

}

// 抽象的なプロファイルドローワー
public class A_SysProfileDrawer : MonoBehaviour
{

}
