/*
 * After the wait, sends CreateSkillEffect to the parent object and calls End.
 */
using UnityEngine;

/// <summary>
/// BulletがEffectを表示するためのきっかけとなるクラス
/// </summary>
public class DRDecoratePlayEffect : DRDecorateSimpleUpdate
{
    protected override void LatterAction()
    {
		transform.parent.SendMessage( "CreateSkillEffect" );
		End();
	}
}
