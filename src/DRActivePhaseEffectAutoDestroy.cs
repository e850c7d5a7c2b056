/*
 * Destroys its own GameObject on the first frame in which the phase manager reports any phase
 * other than Active.
 */
using UnityEngine;

/// <summary>
/// アクティブフェーズの間のエフェクトが終わったら消す為のクラス
/// </summary>
public class DRActivePhaseEffectAutoDestroy : MonoBehaviour
{

	// 毎フレーム更新
	private void Update()
	{
		if ( DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active )
		{
			DestroyObject();
		}
	}

	// オブジェクト削除
	public void DestroyObject()
	{
		GameObject.Destroy( gameObject );
	}
}
