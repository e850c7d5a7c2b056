/*
 * Keeps an app store link and opens it from the update button or whenever the Android back key is
 * detected in Update.
 */
using UnityEngine;

public class DRCommunicationVersionUpPopUpWindow : DRPopUpWindowBase 
{
    #region PRIVATE_VARIABLES

    private string StoreURL;

    #endregion PRIVATE_VARIABLES

    #region UNITY_METHODS

    void Update()
    {
        if (IsPushingAndroidBackButton())
        {
            OnVersionUpButtonClick();
        }
    }

    #endregion UNITY_METHODS

    #region PUBLIC_METHODS

    public void SettingURL(string url)
    {
        // StoreURL is null until this runs, so it has to be called before the button or back key
        // can open anything.
        StoreURL = url;
    }

    public void OnVersionUpButtonClick()
    {
        Application.OpenURL(StoreURL);
    }

    #endregion PUBLIC_METHODS
}
