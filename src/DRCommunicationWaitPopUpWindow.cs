/*
 * Shows the title of the communication wait pop-up, which Initialize writes into the label.
 */
using UnityEngine;

public class DRCommunicationWaitPopUpWindow : DRPopUpWindowBase
{
    #region PUBLIC_VARIABLES

    public UILabel RefTitleLabel;

    #endregion PUBLIC_VARIABLES

    #region UNITY_METHODS

    void Update()
    {

    }

    #endregion UNITY_METHODS

    #region PUBLIC_METHODS

    public void Initialize(string title)
    {
        RefTitleLabel.text = title;
    }
    #endregion PUBLIC_METHODS
}
