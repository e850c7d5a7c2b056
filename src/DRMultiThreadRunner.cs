using UnityEngine;

/// <summary>
/// DRMultiThreadUtility のメインスレッド側を毎フレーム動かす
/// </summary>
public class DRMultiThreadRunner : MonoBehaviour
{
	void Update()
	{
		DRMultiThreadUtility.Update();
	}
}
