using UnityEngine;

/// <summary>
/// プレイヤー影処理
/// </summary>
public class DRPlayerShadow : MonoBehaviour
{
	public void Initialize(DRPlayerCtrl ownerCtrl)
	{
	}
}
