/*
 * After the wait, sends CreateDamageEffect to the parent object and calls End.
 */
using UnityEngine;

/// <summary>
/// Damageするきっかけとなるクラス
/// バレット到達の際等に呼ぶ
/// </summary>
public class DRDecoratePlayDamage : DRDecorateSimpleUpdate
{
    protected override void LatterAction()
    {
		transform.parent.SendMessage( "CreateDamageEffect" );
		End();
	}
}
