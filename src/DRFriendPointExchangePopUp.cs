/*
 * A popup that exchanges gold for friend points. Start fills the rate, current gold and current
 * friend point labels. Update then calls OnSubmitUseGold every frame, which cleans the typed
 * amount and clamps it to what the player's gold allows and to the friend point cap. It writes the
 * clamped value back into the input and updates the after labels, their colors and the exchange
 * button state. OnExchangeButtonClick sends the last clamped amount to the server and closes the
 * popup when the request succeeds. IsFaildInputString and RequestFriendPointValue carry state from
 * the per-frame check to the click.
 */
using UnityEngine;
using System.Text.RegularExpressions;
using DRData;



public class DRFriendPointExchangePopUp : DRPopUpWindowBase
{
    public UIInput RefRequestFriendPointInput;
    public UILabel RefExchangeRateLabel;
    public UILabel RefUseGoldLabel;
    public UILabel RefBeforeGoldLabel;
    public UILabel RefAfterGoldLabel;
    public UILabel RefBeforeFriendPointLabel;
    public UILabel RefAfterFriendPointLabel;
    public GameObject RefExchangeButtonObj;

    /// <summary>
    /// Holds the input text after non-digit characters have been removed.
    /// </summary>
    private string InputString = string.Empty;
    /// <summary>
    /// Set whenever the cleaned input does not parse as an int. This happens when the input is
    /// empty or too large for int, and it blocks the exchange click.
    /// </summary>
    private bool IsFaildInputString = false;
    /// <summary>
    /// The amount to request, after clamping by gold and by the friend point cap.
    /// OnExchangeButtonClick sends this value.
    /// </summary>
    private int RequestFriendPointValue = 0;


    private void Start()
    {
		// The exchange rate label gets the friend point amount and the gold amount of one exchange
		// step, both from EconomyParameters.
		this.RefExchangeRateLabel.text = string.Format(Localization.Get("Gacha_Friend_Point_Exchange_Rate"), DRData.DRDataManager.Instance.ParameterManager.EconomyParameters.FriendPointExchangeRate.ToString(), DRData.DRDataManager.Instance.ParameterManager.EconomyParameters.FriendPointExchangeGoldRate.ToString());
        this.RefBeforeGoldLabel.text = DRData.DRDataManager.Instance.EconomyManager.Gold.ToString();
        this.RefBeforeFriendPointLabel.text = DRData.DRDataManager.Instance.EconomyManager.FriendPoints.ToString();
        // The after labels start equal to the current values until the input changes them.
        this.RefAfterGoldLabel.text = DRData.DRDataManager.Instance.EconomyManager.Gold.ToString();
        this.RefAfterFriendPointLabel.text = DRData.DRDataManager.Instance.EconomyManager.FriendPoints.ToString();
    }

    private void Update()
    {
        // Calling this every frame keeps the labels, the input text and the button state in step
        // with whatever is typed.
        this.OnSubmitUseGold();

        if (IsPushingAndroidBackButton())
        {
            this.ClosePopUpWindow();
        }
    }

    public void OnSubmitUseGold()
    {
        // Strips every non-digit character, so a minus sign or a decimal point is dropped and the
        // value can never be negative.
        Regex regex = new Regex("[^\\d]");
        this.RefRequestFriendPointInput.value = regex.Replace(this.RefRequestFriendPointInput.value, string.Empty);
        this.InputString = this.RefRequestFriendPointInput.value;

        // An empty or overflowing string fails here. The after labels then go back to the current
        // values, the consumed gold shows 0 and the button is grayed out.
        if (int.TryParse(this.InputString, out this.RequestFriendPointValue) == false)
        {
            this.IsFaildInputString = true;
            this.RefAfterGoldLabel.text = DRData.DRDataManager.Instance.EconomyManager.Gold.ToString();
            this.RefAfterFriendPointLabel.text = DRData.DRDataManager.Instance.EconomyManager.FriendPoints.ToString();
            this.RefUseGoldLabel.text = string.Format(Localization.Get("Gacha_Friend_Point_Exchange_Consume_Gold"), "0");
            this.RefAfterGoldLabel.color = Color.white;
            this.RefAfterFriendPointLabel.color = Color.white;
            DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefExchangeButtonObj);
            return;
        }

        this.IsFaildInputString = false;

        // 足りる最大のゴールドから計算
        int maxExchangeablePoint = Mathf.FloorToInt(DRData.DRDataManager.Instance.EconomyManager.Gold / DRData.DRDataManager.Instance.ParameterManager.EconomyParameters.FriendPointExchangeGoldRate) * DRData.DRDataManager.Instance.ParameterManager.EconomyParameters.FriendPointExchangeRate;

        // 最大値が現在持っているゴールドで交換できる量を超えないようにする
        if (maxExchangeablePoint < this.RequestFriendPointValue)
        {
            // For example, with 1050 gold, a gold rate of 100 and a point rate of 10, floor(1050 /
            // 100) × 10 gives 100, so a request for 300 is cut to 100.
            this.RequestFriendPointValue = maxExchangeablePoint;
        }

        int afterFriendPoint = DRData.DRDataManager.Instance.EconomyManager.FriendPoints + this.RequestFriendPointValue;
		// If the new total would pass the friend point cap, the request is cut to whatever room is
		// left under CountStopFriendPointValue, and the total is set to that cap.
		if (DRCommonUIUtility.CheckOverValueCountStop(DRCommonUIUtility.CountStopCheckType.FriendPoint, afterFriendPoint) == true)
		{
			this.RequestFriendPointValue = DRCommonUIUtility.CountStopFriendPointValue - DRData.DRDataManager.Instance.EconomyManager.FriendPoints;
			afterFriendPoint = DRCommonUIUtility.CountStopFriendPointValue;
		}

        // Writes the clamped value back into the input, so the player sees the amount that will
        // actually be requested.
        this.RefRequestFriendPointInput.value = this.RequestFriendPointValue.ToString();

        // 消費ゴールド
        int afterGoldValue = this.CalculationAfterUseGoldValue(this.RequestFriendPointValue);

        this.RefAfterGoldLabel.text = afterGoldValue.ToString();
        this.RefAfterFriendPointLabel.text = afterFriendPoint.ToString();

        // Red marks a value that goes down and green marks one that goes up, compared with the
        // current holdings.
        this.ValueLabelColor(this.RefAfterGoldLabel, DRData.DRDataManager.Instance.EconomyManager.Gold, afterGoldValue);
        this.ValueLabelColor(this.RefAfterFriendPointLabel, DRData.DRDataManager.Instance.EconomyManager.FriendPoints, afterFriendPoint);

        // The button also stays grayed out while the input field has focus, so an exchange cannot
        // be sent while the amount is still being edited.
        if (afterGoldValue < 0 || this.RefRequestFriendPointInput.isSelected == true)
        {
            DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefExchangeButtonObj);
        }
        else
        {
            DRCommonUIUtility.ChangeButtonGrayOut(false, true, RefExchangeButtonObj);
        }
    }

    /// <summary>
    /// Sends the amount clamped by the last OnSubmitUseGold call. An input that failed to parse
    /// shows an alert instead.
    /// </summary>
    public void OnExchangeButtonClick()
    {
        if (this.IsFaildInputString)
        {
            DRPopUpUtility.CreateAlertPopup(string.Empty, Localization.Get("Gacha_Friend_Point_Exchange_Faild_Input"), Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Normal);
            return;
        }

        DRPutUserExchangeFriendPointNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserExchangeFriendPoint) as DRPutUserExchangeFriendPointNetworkCtrl;
        DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
        networkEvent.OnSuccess = OnSuccessFriendPointExchange;
        networkCtrl.Init(this.RequestFriendPointValue, networkEvent);
    }

    private void OnSuccessFriendPointExchange()
    {
        this.ClosePopUpWindow();
    }

    /// <summary>
    /// Colors a label by comparing the value after the exchange with the current one: red when
    /// lower, green when higher, white when equal.
    /// </summary>
    private void ValueLabelColor(UILabel label, int baseValue, int afterValue)
    {
        Color valueColor = Color.white;

        if (baseValue > afterValue)
        {
            valueColor = new Color(255 / 255f, 33 / 255f, 33 / 255f, 255 / 255f);
        }
        else if (baseValue < afterValue)
        {
            valueColor = new Color(33 / 255f, 255 / 255f, 33 / 255f, 255 / 255f);
        }
        else
        {
            valueColor = Color.white;
        }

        label.color = valueColor;
    }

    /// <summary>
    /// Computes the gold cost, writes it into the consumed gold label and returns the gold left
    /// afterwards. That result may be negative.
    /// </summary>
    private int CalculationAfterUseGoldValue(int requestFriendPoint)
    {
        // Integer division runs first. With a point rate of 10 and a gold rate of 100, a request
        // of 95 costs 95 / 10 × 100 = 900 gold, because the remaining 5 points are dropped.
        int dispUseGoldValue = requestFriendPoint / DRData.DRDataManager.Instance.ParameterManager.EconomyParameters.FriendPointExchangeRate * DRData.DRDataManager.Instance.ParameterManager.EconomyParameters.FriendPointExchangeGoldRate;
        RefUseGoldLabel.text = string.Format(Localization.Get("Gacha_Friend_Point_Exchange_Consume_Gold"), dispUseGoldValue.ToString());

        return DRData.DRDataManager.Instance.EconomyManager.Gold - dispUseGoldValue;
    }
}
