/*
 * Opens the data recovery URL from DRUtility with Application.OpenURL when the link is clicked.
 */
using UnityEngine;

public class DRDataRecoveryRequestButton : MonoBehaviour
{
    public void OnLinkClick()
    {
        Application.OpenURL( DRUtility.GetDataRecoveryUrl() );
    }
}
