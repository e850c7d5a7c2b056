/*
 * Plays the slide sound, then shows either the all-complete text or the acquisition message with
 * itemName inserted.
 */
using UnityEngine;

public class DRHomeLoginBonusItemMessage : MonoBehaviour
{
	public UILabel RefMessageLabel;
	
	public void UpdateItemMessageLabel( string itemName, bool isAllComplete = false )
	{
		//SE
		SysGame.Sound.PlaySE("SE_UI_Slide", null, 0f);

		if( isAllComplete )
		{
			RefMessageLabel.text = Localization.Get( "LoginBonus_All_Complete" );
		}
		else
		{
			RefMessageLabel.text = string.Format(Localization.Get( "LoginBonus_AcquisitionMessage" ), itemName);
		}

		return;
	}
}
