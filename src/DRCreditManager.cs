/*
 * Switches between two credit windows so that only one window and its matching button arrow are
 * visible at a time. OnStartScene shows the BRASALIO pair, and each button handler switches to its
 * own pair and records it in NowCreditType.
 */
using UnityEngine;
using static DRConstant;

/// <summary>
/// クレジット表記の管理スクリプト
/// </summary>
public class DRCreditManager : MonoBehaviour
{
    /// <summary>
    /// クレジットのタイプ
    /// </summary>
    public enum CreditTypeID
    {
        /// <summary>
        /// The BRASALIO value is paired with the BRASALIO window and arrow objects.
        /// </summary>
        BRASALIO,
        Dorvanix,
    }

    public GameObject RefCC2CreditWindowObj;
    public GameObject RefDorvanixCreditWindowObj;

    public GameObject RefCC2ButtonArrowObj;
    public GameObject RefDorvanixButtonArrowObj;

    /// <summary>
    /// Tracks which pair is shown, so a click on the button that is already active does nothing.
    /// </summary>
    CreditTypeID NowCreditType;


    /// <summary>
    /// Sets the starting state whatever the scene had active: the BRASALIO window and arrow are
    /// turned on and the Dorvanix ones off.
    /// </summary>
    void OnStartScene()
    {
        NowCreditType = CreditTypeID.BRASALIO;
        RefCC2ButtonArrowObj.SetActive(true);
        RefDorvanixButtonArrowObj.SetActive(false);
        RefCC2CreditWindowObj.SetActive(true);
        RefDorvanixCreditWindowObj.SetActive(false);
    }


    public void OnCC2ButtonClick()
    {
        if (NowCreditType == CreditTypeID.BRASALIO)
        {
            return;
        }

        NowCreditType = CreditTypeID.BRASALIO;
        RefCC2ButtonArrowObj.SetActive(true);
        RefDorvanixButtonArrowObj.SetActive(false);
        RefCC2CreditWindowObj.SetActive(true);
        RefDorvanixCreditWindowObj.SetActive(false);
    }

    public void OnDorvanixButtonClick()
    {
        // Works like OnCC2ButtonClick with the two pairs swapped.
        if (NowCreditType == CreditTypeID.Dorvanix)
        {
            return;
        }

        NowCreditType = CreditTypeID.Dorvanix;
        RefCC2ButtonArrowObj.SetActive(false);
        RefDorvanixButtonArrowObj.SetActive(true);
        RefCC2CreditWindowObj.SetActive(false);
        RefDorvanixCreditWindowObj.SetActive(true);
    }
}
