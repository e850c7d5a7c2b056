using UnityEngine;
using System.Collections;

/// <summary>
/// プレイヤーのモデル非表示クラス
/// </summary>
public class DRDecoratePlayerHide : DRDecorateSimpleUpdate
{
	[SerializeField]
	private float Duration;

	private Vector3 DefaultPos;

	private bool IsHiding;

	//===========================================

	void Awake()
	{
		DefaultPos = DRBattleUtility.Inst.RefPlayerParentObj.transform.localPosition;
	}

    protected override void LatterAction()
    {
		// Moves the player 10 units along back (negative z), and the coroutine restores the
		// position saved in Awake after Duration seconds.
		if( IsHiding )
		{
			return;
		}
		IsHiding = true;
		DRBattleUtility.Inst.RefPlayerParentObj.transform.localPosition += Vector3.back * 10;
		// LatterAction runs every frame after the wait until End; only the first call moves the
		// player and starts the Hide coroutine.
		StartCoroutine( Hide() );
	}

	IEnumerator Hide()
	{
		yield return new WaitForSeconds( Duration );
		DRBattleUtility.Inst.RefPlayerParentObj.transform.localPosition = DefaultPos;

		IsHiding = false;
		End();
	}
}
