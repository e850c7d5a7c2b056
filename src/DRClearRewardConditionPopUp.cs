/*
 * Closes the pop-up through its Settings on close or Android back.
 */
using UnityEngine;

public class DRClearRewardConditionPopUp : DRPopUpWindowBase
{
	void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnPushCloseButton();
		}
	}

	public void OnPushCloseButton()
	{
		DRPopUpUtility.Close(Settings);
	}
}
