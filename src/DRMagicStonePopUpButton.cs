/*
 * Opens a one-button popup on tap: it instantiates the prefab under this object and gives its
 * UIPanel to the default attachment-box settings. It then sets a blue close button, also used by
 * the back key, with fixed position and size, and calls DRPopUpUtility.Add.
 */
using UnityEngine;

public class DRMagicStonePopUpButton : MonoBehaviour
{
	[SerializeField]
	private GameObject _prefab;

	public void OnTap()
	{
		GameObject popUpMagicStone = DRUtility.Instantiate(_prefab, gameObject.transform);
		DRPopUpAttachmentBox.Settings set = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
		set.Panel = popUpMagicStone.GetComponent<UIPanel>();
		// Centering is turned off for the whole panel but kept on the X axis, so the Location
		// offset of 120 applies vertically.
		set.CenterPanel = false;
		set.CenterX = true;
		set.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		set.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		set.Button1Text = Localization.Get("Common_Close");
		set.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		set.Location = new Vector2(0, 120);
		set.SizeOverride = new Vector2(480, 380);
		DRPopUpUtility.Add(set);
	}
}
