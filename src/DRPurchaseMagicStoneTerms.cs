/*
 * The purchase terms panel. It always shows the Android restart label and hides the iOS one, both
 * at Start and at scene start. Its two buttons each instantiate a legal notice popup under this
 * object and register it with the popup system. The fund settlement popup's close callback checks
 * whether its support button was pressed. If so, SelectSupportUI either opens a recovery URL or
 * changes to the support scene, depending on IsSupportPopUpCreate.
 */
using UnityEngine;
using static DRConstant;

public class DRPurchaseMagicStoneTerms : MonoBehaviour
{
    public GameObject RefIOSRestartLabelObj;

    public GameObject RefAndroidRestartLabelObj;

    public GameObject RefFundSettlementLawPopUpObj;

    public GameObject RefSpecifiedCommercialTransactionsPopUpObj;

    public bool IsSupportPopUpCreate;

    public DRUIMoveSceneStart SlideFadeUIData;

    void Start()
    {
        RefIOSRestartLabelObj.SetActive(false);
        RefAndroidRestartLabelObj.SetActive(true);
    }

    void OnStartScene()
    {
        RefIOSRestartLabelObj.SetActive(false);
        RefAndroidRestartLabelObj.SetActive(true);
    }

    public void OnFundSettlementLawButtonClick()
    {
        //決済代行会社の法律についての表記について
        GameObject popUpObj = DRUtility.Instantiate( RefFundSettlementLawPopUpObj, gameObject.transform );
        DRPopUpOriginalBox.Settings setting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        // The closure captures popUpObj and reads the support-click flag only when the popup
        // closes, after the user has acted.
        DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = () =>
        {
            if (popUpObj.GetComponent<DRFundSettlementLawPopUp>().IsSupportButtonClick)
            {
                SelectSupportUI();
            }
        };
        setting.Panel = popUpObj.GetComponent<UIPanel>();
        setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
        setting.CenterPanel = false;
        setting.Location = new Vector2(0,5);
        setting.OnCloseDelegate = closeDelegate;
        // The same settings object is given to the popup component and then registered, so both
        // refer to identical panel and close settings.
        popUpObj.GetComponent<DRFundSettlementLawPopUp>().Settings = setting;
        DRPopUpUtility.Add(setting);
    }

    public void OnSpecifiedCommercialTransactionsButtonClick()
    {
        //特定商取引に関する法律に基づく表記
        GameObject popUpObj = DRUtility.Instantiate( RefSpecifiedCommercialTransactionsPopUpObj, gameObject.transform );
        DRPopUpOriginalBox.Settings setting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        setting.Panel = popUpObj.GetComponent<UIPanel>();
        setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
        setting.CenterPanel = false;
        setting.Location = new Vector2(0,5);
        popUpObj.GetComponent<DRPopUpWindowBase>().Settings = setting;
        DRPopUpUtility.Add(setting);
    }

    private void SelectSupportUI()
    {
        // When set, the support request opens the recovery URL outside the app instead of changing
        // scene; the scene change uses the slide transition only when a slide helper is assigned.
        if (IsSupportPopUpCreate)
        {
            CreateSupportPopUp();
        }
        else
        {
            if(SlideFadeUIData != null)
            {
                DRCommonUIUtility.ChangeScene("SupportScene", SlideFadeUIData);
            }
            else
            {
                DRCommonUIUtility.ChangeScene("SupportScene");
            }
        }
    }

    private void CreateSupportPopUp()
    {
        string url = DRUtility.GetDataRecoveryUrl();
        Application.OpenURL(url);
    }
}
