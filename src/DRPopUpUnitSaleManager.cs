/*
 * Shows a confirmation popup for selling the units in
 * DRTemporaryGameData.SaleUnitData.SaleUnitDataList. On Start, one pooled entry object is spawned
 * per unit, the price and fragment soul totals are summed, the background and the top and bottom
 * blocks are sized to the row count, and the title and message are set; the next Update then
 * places the entries on a five-column grid. Yes sends the sale at once, or, if any unit has class
 * EventSacrifice, first opens a two-button alert whose close callback starts the sale only when
 * Button1 was pressed. On success, my-hero settings and synthetic history for the sold units are
 * cleared, the unit selection list is rebuilt and the popup closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DRPopUpUnitSaleManager : DRPopUpWindowBase 
{
    public GameObject RefTitleLabelObj = null;
    public GameObject RefRareTitleLabelObj = null;
	public GameObject RefMessageLabelObj = null;
	public GameObject RefYesButtonObj = null;
	public GameObject RefNoButtonObj = null;
    public GameObject RefBackgroundObj = null;
    public GameObject RefUpDataObj = null;
    public GameObject RefBottomDataObj = null;
    public DRSceneChange SceneChange = null;

    public GameObject			RefSaleUnitObj	    = null;
    /// <summary>
    /// Spawned entry objects, built in the same order as the sale data list; used for grid layout
    /// and to read unit data back after a successful sale.
    /// </summary>
    private List<GameObject>	SaleUnitDataObjList = new List<GameObject>();
    /// <summary>
    /// Used only after a successful sale, so it must be assigned before the sale request can
    /// finish.
    /// </summary>
    public DRUnitSelectUIManager UnitSelectUIManager { get; set; }
    public float    SaleUnitWidthInterval   = 118.0f;
    public float    SaleUnitHeightInterval  = 110.0f;
    /// <summary>
    /// Background size for a single row; InitializeSaleUnitList adds SaleUnitHeightInterval to the
    /// height for each extra row.
    /// </summary>
    public Vector3  DefaultBackgroundScale  = new Vector3(595.0f, 360.0f, 0.0f);
    /// <summary>
    /// Set at the end of InitializeSaleUnitList so the next Update positions the entries once and
    /// then clears it.
    /// </summary>
    private bool createListFirstFrame = false;
    /// <summary>
    /// True when any unit in the sale list has class EventSacrifice; it sends Yes to the alert
    /// instead of straight to the sale.
    /// </summary>
    private bool IsCreateAlert = false;
    /// <summary>
    /// Written by the alert's click delegate and read by its close delegate, which starts the sale
    /// only when this is true.
    /// </summary>
    private bool IsStartSale   = false;

    void Start()
    {
        InitializeSaleUnitList();
    }

    void Update()
    {
        // The Android back key acts like No, and layout is skipped for this frame.
        if (IsPushingAndroidBackButton())
        {
            OnNoButtonClick();
            return;
        }

        if (createListFirstFrame)
        {
            // The row count is the ceiling of count / 5. For example, 7 entries give 7 / 5 = 1,
            // and the remainder bumps it to 2 rows.
            int verticalMaxNumber = SaleUnitDataObjList.Count / 5;
            if ((SaleUnitDataObjList.Count % 5) != 0)
            {
                verticalMaxNumber++;
            }
            // This is the y of the top row, chosen so the rows are centred on zero. With 2 rows
            // and an interval of 110 it is 55.
            float defaultInterval_y = (SaleUnitHeightInterval / 2.0f) * (verticalMaxNumber - 1);
            for (int dataIndex = 0; dataIndex < SaleUnitDataObjList.Count; dataIndex++)
            {
                float posY = 0.0f;
                // This gives a 1-based row number as the ceiling of (index + 1) / 5. Index 4 gives
                // 5 / 5 = 1 (row 1), and index 5 gives 6 / 5 = 1 plus the remainder (row 2), so
                // posY = 55 - 110 = -55.
                int verticalNumber = (dataIndex + 1) / 5;
                if (((dataIndex + 1) % 5) != 0)
                {
                    verticalNumber++;
                }
                posY = defaultInterval_y - SaleUnitHeightInterval * (verticalNumber - 1);

                float posX = 0.0f;
                float defaultInterval_x = 0.0f;
                int horizontalMaxNumber = 0;
                // With more than one row, the columns are centred across a full five. A single row
                // is centred on its own unit count: 3 units give -(118 / 2) * 2 = -118, so x is
                // -118, 0 and 118.
                if (verticalMaxNumber > 1)
                {
                    horizontalMaxNumber = 5;
                }
                else
                {
                    horizontalMaxNumber = DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count;
                }
                defaultInterval_x = -(SaleUnitWidthInterval / 2.0f) * (horizontalMaxNumber - 1);
                
                int horizontalNumber = 0;
                // The column index runs from 0 to 4 within each row.
                horizontalNumber = dataIndex % 5;


                posX = defaultInterval_x + SaleUnitWidthInterval * horizontalNumber;
                
                SaleUnitDataObjList[dataIndex].transform.localPosition = new Vector3(posX, posY, 0.0f);
            }
            createListFirstFrame = false;
        }
    }


    /// <summary>
    /// Noボタンを押した時の処理
    /// </summary>
    public void OnNoButtonClick()
    {
        DRPopUpUtility.Close(Settings);
    }


    /// <summary>
    /// Yesボタンを押した時の処理
    /// </summary>
    public void OnYesButtonClick()
    {
        // When an alert is required, the sale starts only through the alert's callbacks.
        if (IsCreateAlert)
        {
            CreateAlertPopUp();
        }
        else
        {
            OnCommunicationUnitSale();
        }

    }


    /// <summary>
    /// 売却予定ユニットリストの初期化
    /// </summary>
    private void InitializeSaleUnitList()
    {
        int tempPriceNumber = 0;
        int tempFragmentSoulValue = 0;
        bool tempRareHero = false;

        // The entry objects come from the spawn pool registered under this name and are returned
        // to it when the list is rebuilt.
        PathologicalGames.SpawnPool unitDataPool = PathologicalGames.PoolManager.Pools["SaleUnitDataPool"];
        // Entries from any earlier build have their position reset and their data cleared before
        // going back to the pool. On the first Start the list is empty, so this loop does nothing.
        for (int dataIndex = 0; dataIndex < SaleUnitDataObjList.Count; dataIndex++)
        {
            SaleUnitDataObjList[dataIndex].transform.localPosition = Vector3.zero;
            SaleUnitDataObjList[dataIndex].GetComponent<DRSaleUnitData>().ClearUnitData();
            unitDataPool.Despawn(SaleUnitDataObjList[dataIndex].transform);
        }
        SaleUnitDataObjList.Clear();

        // With an empty sale list this is 0, so (verticalMaxNumber - 1) is -1. The background then
        // becomes 110 shorter than the default, and the top and bottom blocks move 55 toward the
        // centre.
        int verticalMaxNumber = DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count / 5;
        if ((DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count % 5) != 0)
        {
            verticalMaxNumber++;
        }

        IsCreateAlert = false;
        for (int dataIndex = 0; dataIndex < DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count; dataIndex++)
        {
            // Each entry is a pooled copy of the RefSaleUnitObj prefab, filled with the matching
            // unit's data.
            Transform cloneData = unitDataPool.Spawn(RefSaleUnitObj.transform);
            cloneData.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            
            cloneData.gameObject.GetComponent<DRSaleUnitData>().SetUpUnitData(DRTemporaryGameData.SaleUnitData.SaleUnitDataList[dataIndex]);
            
            SaleUnitDataObjList.Add(cloneData.gameObject);

            tempPriceNumber = tempPriceNumber + DRTemporaryGameData.SaleUnitData.SaleUnitDataList[dataIndex].Price;
            tempFragmentSoulValue = tempFragmentSoulValue + DRTemporaryGameData.SaleUnitData.SaleUnitDataList[dataIndex].FragmentSoulSellValue;

            // Any unit of rank 3 or higher switches the popup to the rare title.
            if (DRTemporaryGameData.SaleUnitData.SaleUnitDataList[dataIndex].Rank >= 3)
            {
                tempRareHero = true;
            }
            
			if (DRTemporaryGameData.SaleUnitData.SaleUnitDataList[dataIndex].Class == DRData.EClass.EventSacrifice)
			{
				IsCreateAlert = true;
			}
        }
        // Positioning waits for Update, which uses the freshly filled SaleUnitDataObjList.
        createListFirstFrame = true;

        // 売却一覧背景のサイズ調整
        RefBackgroundObj.GetComponent<UISprite>().SetDimensions(Mathf.RoundToInt(DefaultBackgroundScale.x), Mathf.RoundToInt(DefaultBackgroundScale.y + (verticalMaxNumber - 1) * SaleUnitHeightInterval));
        // 売却一覧上下のポジション調整
        RefUpDataObj.transform.localPosition = new Vector3(0.0f, (verticalMaxNumber - 1) * (SaleUnitHeightInterval / 2.0f), 0.0f);
        // The bottom block mirrors the top one. With 2 rows the top sits at +55, the bottom at
        // -55, and the background is 360 + 110 = 470 high.
        RefBottomDataObj.transform.localPosition = new Vector3(0.0f, -((verticalMaxNumber - 1) * (SaleUnitHeightInterval / 2.0f)), 0.0f);

        // タイトルのテキスト変更
        if (tempRareHero)
        {
            RefRareTitleLabelObj.SetActive(true);
            RefTitleLabelObj.SetActive(false);
        }
        else
        {
            RefRareTitleLabelObj.SetActive(false);
            RefTitleLabelObj.SetActive(true);
        }

        // ポップアップメッセージのテキスト変更
        string popupMessageDisplayed = string.Format(Localization.Get("Formation_UnitSale_PopupMessage"), tempPriceNumber.ToString(),
            tempFragmentSoulValue.ToString());
        // The localized format string receives the price total and the fragment soul total, in
        // that order.
        RefMessageLabelObj.GetComponent<UILabel>().text = popupMessageDisplayed;
    }

	private void CreateAlertPopUp()
	{
		// The flag is reset so that only a Button1 press in this alert can start the sale.
		IsStartSale = false;

        DRCommonPopUpMessageBox.Settings PopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        DRCommonPopUpFrameBase.OnClickDelegateType OnClickdelegateType
        = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType) {
            // Button1 is the green Yes button and sets the flag. Every button closes the alert,
            // and the sale then begins from the close delegate.
            if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
            {
                this.IsStartSale = true;
            }
            DRPopUpUtility.Close(PopupSettings);
        };

        DRCommonPopUpUIBase.OnCloseDelegateType closeDelegateType
        = delegate () {
            if (this.IsStartSale)
            {
                this.OnCommunicationUnitSale();
            }
        };
        
        PopupSettings.Location = new Vector2(0, 0);
        PopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        PopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        PopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        PopupSettings.Button1Text = Localization.Get("Common_Yes");
        PopupSettings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        PopupSettings.Button2Text = Localization.Get("Common_No");
        // The back key maps to Button2 (No), so backing out of the alert never starts the sale.
        PopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;

        PopupSettings.Message = Localization.Get("Formation_UnitSale_Popup_AlertMessage");
        PopupSettings.MessageSize = 24;

        PopupSettings.OnClickDelegate = OnClickdelegateType;
        PopupSettings.OnCloseDelegate = closeDelegateType;
        DRPopUpUtility.Add(PopupSettings);
    }
	
	/// <summary>
	/// 売却リストの中にOwnerが入っていたら、マイヒーロー情報をクリアする
	/// </summary>
	private void ClearMyHeroFromSoldUnits(List<DRData.DRDataPlayerUnitInstance> units)
	{
		// If any unit being sold has the current my-hero unit ID, all my-hero settings are
		// cleared.
		var myHeroId = DRMyHero.Instance.GetUserUnitId();
		var isSoldMyHero = units.Any(x => x.ID == myHeroId);
		if (isSoldMyHero)
			DRMyHero.Instance.ClearAllSettings();
	}


    /// <summary>
    /// ユニットを売却する処理
    /// </summary>
    private void OnCommunicationUnitSale()
    {
        // The delete-unit communication is started, and its controller is cast with as to receive
        // the unit IDs.
        DRDeleteUnitNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.DeleteUnit) as DRDeleteUnitNetworkCtrl;
        DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
        networkEvent.OnSuccess = this.OnDeleteUnitSuccess;
        networkEvent.OnCloseFatalPopUp = this.OnCloseFatalErrorPopUp;
        List<long> unitIDs = new List<long>();

        // Every unit ID in the sale data list is sent, in list order.
        for (int dataIndex = 0; dataIndex < DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count; dataIndex++)
        {
            unitIDs.Add(DRTemporaryGameData.SaleUnitData.SaleUnitDataList[dataIndex].ID);
        }

        // On success, OnDeleteUnitSuccess runs. When a fatal error popup is closed,
        // OnCloseFatalErrorPopUp runs.
        networkCtrl.Init(unitIDs, networkEvent);
    }


    /// <summary>
    /// 売却処理が成功したときの処理
    /// </summary>
    private void OnDeleteUnitSuccess()
    {
        // The sale data list is still intact here, so it is used to check for the my-hero unit
        // before the unit list is rebuilt.
        this.ClearMyHeroFromSoldUnits(DRTemporaryGameData.SaleUnitData.SaleUnitDataList);
		
		// 売却したユニット情報をアルゴリズムのプログラム用に変換する
		List<DRData.DRDataPlayerUnitInstance> soldUnitDataList = new List<DRData.DRDataPlayerUnitInstance>();
		// Unit data is read back from the spawned entries; any entry without a DRSaleUnitData
		// component is skipped.
		for (int dataIndex = 0; dataIndex < this.SaleUnitDataObjList.Count; dataIndex++)
		{
			DRSaleUnitData saleUnitData = this.SaleUnitDataObjList[dataIndex].transform.GetComponent<DRSaleUnitData>();
			if (saleUnitData == null) continue;
			soldUnitDataList.Add(saleUnitData.GetUnitData());
		}
		DRSyntheticHistoryPlayerPrefs.DeleteHistory(soldUnitDataList);

		// The selection is reset before the unit list is rebuilt, and the sell sound plays after
		// this popup closes.
		UnitSelectUIManager.OnSelectedUnitResetButton();
        UnitSelectUIManager.ReCreateUnitList(0.0f);
        DRPopUpUtility.Close(Settings);
        SysGame.Sound.PlaySE("SE_Cmn_Sell");
    }


    /// <summary>
    /// 致命的なエラーが発生したときにポップアップを閉じたときの処理
    /// </summary>
    private void OnCloseFatalErrorPopUp()
    {
        // After a fatal error, this popup closes without clearing any data or rebuilding the unit
        // list.
        DRPopUpUtility.Close(Settings);
    }


    /// <summary>
    /// ダウンロードに失敗した時
    /// </summary>
    private void OnFailed()
    {

    }


    /// <summary>
    /// リトライをする時
    /// </summary>
    private void OnRetry()
    {

    }


    /// <summary>
    /// プログレスバーの処理中
    /// </summary>
    private void OnProgress(float progress)
    {

    }
}
