/*
 * Marks the connection-retry pop-up so the utility can find and close it by type.
 */
using UnityEngine;

public class DRCommunicationRetryPopUpWindow : DRPopUpWindowBase
{
    #region PRIVATE_METHODS

    void Update()
    {

    }

    #endregion PRIVATE_METHODS
}
