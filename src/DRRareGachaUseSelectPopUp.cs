/*
 * A popup that lets the player pay for a rare gacha draw with rings or with magic stones.
 * Initialize stores the draw count and both costs, then fills the labels of both buttons. A click
 * writes the chosen consume type into DRTemporaryGameData.GachaTopData and starts the given
 * communication controller. A magic stone shortage opens a purchase prompt instead, or a plain
 * notice when payment is disabled. Choosing to buy sets a flag that the prompt's close callback
 * reads, so the purchase popup opens only after the prompt has closed.
 */
using UnityEngine;
using System;
using DRData;




public class DRRareGachaUseSelectPopUp : DRPopUpWindowBase
{
	[SerializeField]
	private GachaButtonData RefRingButtonData = null;

	[SerializeField]
	private GachaButtonData RefMagicStoneButtonData = null;

    /// <summary>
    /// The prefab instantiated as the magic stone purchase popup.
    /// </summary>
    [SerializeField]
    private GameObject RefPurchaseMagicStonePopUpObj = null;

    private int DrawCount = 0;
    private int NeedMagicStone = 0;
    private int NeedRing = 0;
    private DRGachaTopGachaCommunicationController GachaCommunicationController = null;
    /// <summary>
    /// Set when the player picks Button1 on the shortage prompt. The prompt's close callback reads
    /// it and then clears it.
    /// </summary>
    private bool IsCreatePurchaseMagicStonePopUp = false;

	public void Initialize(int drawCount, int needMagicStone, int needRing, DRGachaTopGachaCommunicationController gachaCommunicationController)
	{
		this.DrawCount = drawCount;
		this.NeedMagicStone = needMagicStone;
		this.NeedRing = needRing;
		this.GachaCommunicationController = gachaCommunicationController;
        // Clears any flag left from an earlier shortage prompt.
        this.IsCreatePurchaseMagicStonePopUp = false;

		this.SettingRingData();
		this.SettingMagicStoneData();
	}

	public void OnUseRingButtonClick()
	{
		// The consume type must be set before the request starts, because DRRareGachaCommunication
		// reads it from the shared game data. The ring button needs no balance check here, because
		// SettingRingData grays it out on shortage.
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType = DRData.EGachaConsumptionAmountConsumeType.Ring;
		this.GachaCommunicationController.StartCommunication();
	}

	public void OnUseMagicStoneButtonClick()
	{
		// The balance is passed through CheckValueCountStop before it is compared, the same value
		// the button labels show.
		int magicStoneValue = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicStone, DRData.DRDataManager.Instance.EconomyManager.MagicStones);

		// The magic stone button is not grayed out on shortage. The check happens here, and a
		// shortage opens the shortage popup instead of a request.
		if (this.NeedMagicStone > magicStoneValue)
		{
            this.CreateShortageMagicStonePopUp();
            return;
		}
		
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType = DRData.EGachaConsumptionAmountConsumeType.MagicStone;
		this.GachaCommunicationController.StartCommunication();
	}

	private void SettingRingData()
	{
		int ringValue = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Ring_Long, DRData.DRDataManager.Instance.EconomyManager.Ring);
		bool isShortage = (NeedRing > ringValue);

		// Grays out the ring button when the player holds fewer rings than the cost.
		DRCommonUIUtility.ChangeButtonGrayOut(isShortage, !isShortage, RefRingButtonData.ButtonObj);
		RefRingButtonData.GachaCountLabel.text = Localization.Format("Common_Count_Colon", this.DrawCount);

		RefRingButtonData.NeedValueLabel.text = Localization.Format("Common_Item_Value", NeedRing);

		// On shortage the held amount is wrapped in NGUI color tags so it shows in red.
		string ringValueString = (isShortage == true) ? "[c][FF0000]" + ringValue.ToString() + "[-][/c]" : ringValue.ToString();
		RefRingButtonData.PossessionLabel.text = Localization.Format("Common_Item_Value", ringValueString);
	}

	private void SettingMagicStoneData()
	{
		int magicStoneValue = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicStone, DRData.DRDataManager.Instance.EconomyManager.MagicStones);
		bool isShortage = (NeedMagicStone > magicStoneValue);

		RefMagicStoneButtonData.GachaCountLabel.text = Localization.Format("Common_Count_Colon", this.DrawCount);

		RefMagicStoneButtonData.NeedValueLabel.text = Localization.Format("Common_Item_Value", NeedMagicStone);

		string magicStoneValueString = (isShortage == true) ? "[c][FF0000]" + magicStoneValue.ToString() + "[-][/c]" : magicStoneValue.ToString();
		RefMagicStoneButtonData.PossessionLabel.text = Localization.Format("Common_Item_Value", magicStoneValueString);
	}

    /// <summary>
    /// 魔石不足のポップアップを出す
    /// </summary>
    private void CreateShortageMagicStonePopUp()
    {
        string title = Localization.Get("Gacha_PopUpRare_Title");
        string message = string.Empty;
        DRCommonPopUpMessageBox.Settings popupSettings = null;

        // When payment is enabled, a yes/no prompt is shown. Its click and close callbacks lead to
        // the purchase popup.
        if (DRData.DRDataManager.Instance.ParameterManager.UserParameters.DisablePayment == false)
        {
            message = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpMessage");

            // Button2 is used as the back key button.
            popupSettings = DRPopUpUtility.CreateYesNoPopupNotAdd(title, message, ShortageMagicStonePopUpClick, new DRCommonPopUpUIBase.OnCloseDelegateType(this.ShortageMagicStonePopUpClose), DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
            popupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
            DRPopUpUtility.Add(popupSettings);
        }
        else
        {
            // When payment is disabled, only a notice with a close button is shown.
            message = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpNotifyMessage");

            popupSettings = DRPopUpUtility.CreateAlertPopupNotAdd(title, message, Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.System, null);
            DRPopUpUtility.CreateAlertPopup(title, message, Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Normal);
        }
    }

    private void ShortageMagicStonePopUpClick(DRCommonPopUpUIBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // Only Button1 sets the flag. Any button closes the prompt, and that in turn runs
        // ShortageMagicStonePopUpClose.
        if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
        {
            this.IsCreatePurchaseMagicStonePopUp = true;
        }

        popupBox.Close();
    }

    private void ShortageMagicStonePopUpClose()
    {
        // Opens the purchase popup only after the prompt has fully closed. The flag is then
        // cleared either way.
        if (this.IsCreatePurchaseMagicStonePopUp == true)
        {
            this.CreatePurchaseMagicStonePopUp();
        }

        this.IsCreatePurchaseMagicStonePopUp = false;
    }

    private void CreatePurchaseMagicStonePopUp()
    {
        // Instantiates the purchase popup under this popup's object, then registers it through
        // DRPopUpUtility with settings that are not centered, sit at offset (0, 5) and use System
        // priority.
        GameObject popupObj = DRUtility.Instantiate(this.RefPurchaseMagicStonePopUpObj, base.gameObject.transform);
        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        settings.Panel = popupObj.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new Vector2(0f, 5f);
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

        DRPopUpPurchaseMagicStoneManager purchaseMagicStoneManager = popupObj.GetComponent<DRPopUpPurchaseMagicStoneManager>();
        // The purchase popup manager receives the same settings object that is added to
        // DRPopUpUtility.
        purchaseMagicStoneManager.Settings = settings;

        DRPopUpUtility.Add(settings);
    }

	/// <summary>
	/// The references for one payment button: the button object and its labels for draw count, cost
	/// and amount held.
	/// </summary>
	[Serializable]
	public class GachaButtonData
	{
		public GameObject ButtonObj = null;
		public UILabel GachaCountLabel = null;
		public UILabel NeedValueLabel = null;
		public UILabel PossessionLabel = null;
	}
}
