/*
 * After the wait, plays the sound effect named SeName and calls End; an empty name skips playback.
 */
using UnityEngine;

/// <summary>
/// SEを再生するクラス
/// </summary>
public class DRDecoratePlaySE : DRDecorateSimpleUpdate
{
	[SerializeField]
	private string SeName = string.Empty;

    protected override void LatterAction()
    {
		if( SeName == string.Empty )
		{
			End();
			return;
		}

		SysGame.Sound.PlaySE( SeName );
		End();
	}
}
