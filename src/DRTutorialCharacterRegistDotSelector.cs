/*
 * Marks the page dot at Index as on and every other dot as off; an index outside the list, such as
 * -1, turns all dots off.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRTutorialCharacterRegistDotSelector : MonoBehaviour
{
	public List<UISprite> RefDotList;

	public void SetActiveDot(int Index)
	{
		for (int i = 0; i < RefDotList.Count; ++i)
		{
			if (i == Index)
			{
				RefDotList[i].spriteName = "Cmn_PageDot_On";
			}
			else
			{
				RefDotList[i].spriteName = "Cmn_PageDot_Off";
			}
		}
	}
}
