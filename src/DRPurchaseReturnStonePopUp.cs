/*
 * A popup that lists return stone products and buys them with magic stones. Start delays list
 * creation; each row is spawned from a named pool and linked back to this popup. When a row
 * confirms a purchase, StartPurchaseReturnStone either shows a shortage prompt or sends an
 * exchange request whose success shows a completion alert. IsCreatePurchaseMagicStone tells the
 * caller whether the popup closed because the user chose to go buy magic stones.
 */
using UnityEngine;
using System.Collections.Generic;
using static DRConstant;
using DRData;

public class DRPurchaseReturnStonePopUp : DRPopUpWindowBase
{
    [SerializeField]
    private Transform RefListTransform;
    [SerializeField]
    private UIScrollView RefScrollView;
    [SerializeField]
    private UIScrollBar RefScrollBar;

    [SerializeField]
    private GameObject RefReturnStoneItemDataObj;

    /// <summary>
    /// Saved before the request is sent, so the success callback can show the purchased amount.
    /// </summary>
    private int PurchaseReturnStoneNum;

    [SerializeField]
    private float ListStartHeight = 132.0f;

    [SerializeField]
    private float ListHeight = 122.0f;
    
    /// <summary>
    /// CreateReturnStoneList looks this pool up by name, so the name must exist in
    /// PoolManager.Pools.
    /// </summary>
    private string PoolName = "ReturnStonePopUpShopPool";

    private List<DRPurchaseReturnStoneData> ReturnStoneDataList = new List<DRPurchaseReturnStoneData>();

    public bool IsCreatePurchaseMagicStone
    {
        get;
        private set;
    }

    void Start()
    {
        // Invoke finds the method by its name string, so renaming CreateReturnStoneList stops the
        // list from being built.
        Invoke("CreateReturnStoneList", 0.17f);
    }

    void Update()
    {
        if(IsPushingAndroidBackButton())
        {
            OnPushCloseButton();
        }
    }

    public void OnPushCloseButton()
    {
        //魔石購入画面を起動するかのフラグ
        IsCreatePurchaseMagicStone = false;
        ClosePopUpWindow();
    }

    public void StartPurchaseReturnStone(DRDataShopProduct purchaseShopProduct)
    {
        // The shortage prompt appears only when the balance is strictly less than the cost; a
        // balance equal to the cost goes ahead with the purchase.
        if(DRDataManager.Instance.EconomyManager.MagicStones < purchaseShopProduct.Cost)
        {
            DRCommonPopUpMessageBox.Settings setting = DRPopUpUtility.CreateYesNoPopupNotAdd(string.Empty, Localization.Get("ReturnStoneShop_Shortage_MagicStone"), OnShortageReturnStonePopUpButtonClick,
                OnShortageReturnStonePopUpClose, DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
            setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
            DRPopUpUtility.Add(setting);
        }
        else
        {
            PurchaseReturnStoneNum = purchaseShopProduct.Item.Amount;
            DRPostShopExchangeNetworkCtrl netWorkShop = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostShopExchange, false) as DRPostShopExchangeNetworkCtrl;
            DRNetworkEventDefault callbacks = new DRNetworkEventDefault();
            callbacks.OnSuccess = OnSuccessPurchaseReturnStone;
            // Requests one unit of the product; the completion alert appears only through the
            // OnSuccess callback.
            netWorkShop.Init(purchaseShopProduct.ID, 1, callbacks);
        }
    }

    private void CreateReturnStoneList()
    {
        Transform instance;
        PathologicalGames.SpawnPool spowner = PathologicalGames.PoolManager.Pools[PoolName];

        int i = 0;
        float firstItemPosition = ListStartHeight;
        List<DRDataShopProduct> returnStoneShopList = new List<DRDataShopProduct>();

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Uses the dictionary's list directly, without copying or filtering by buyability;
            // other platforms fall back to the iOS list.
            returnStoneShopList = DRDataManager.Instance.EconomyManager.ShopFeedbackStone.ProductListDict[EPlatformType.iOS];
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            returnStoneShopList = DRDataManager.Instance.EconomyManager.ShopFeedbackStone.ProductListDict[EPlatformType.Android];
        }
        else
        {
            returnStoneShopList = DRDataManager.Instance.EconomyManager.ShopFeedbackStone.ProductListDict[EPlatformType.iOS];
        }

        for (int returnStoneIndex = 0; returnStoneIndex < returnStoneShopList.Count; returnStoneIndex++)
        {
            instance = spowner.Spawn(RefReturnStoneItemDataObj.transform);
            instance.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            instance.localPosition = new Vector3(0.0f, firstItemPosition - (ListHeight * i), 0.0f);
            DRPurchaseReturnStoneData returnStoneData = instance.gameObject.GetComponent<DRPurchaseReturnStoneData>();
            returnStoneData.SettingReturnStoneData(returnStoneShopList[returnStoneIndex], this);
            // Each spawned row is kept in ReturnStoneDataList.
            ReturnStoneDataList.Add(returnStoneData);

            //インデックス増加
            i++;
        }
    }

    private void OnSuccessPurchaseReturnStone()
    {
        DRPopUpUtility.CreateAlertPopup(string.Empty,
            Localization.Format("ReturnStoneShop_Complete_Purchase", PurchaseReturnStoneNum.ToString()),
            Localization.Get("Common_Close"),DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Communication);
    }

    private void OnShortageReturnStonePopUpButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
        {
            // Only "Yes" sets the flag; the close callback then closes the whole popup so the
            // caller can read it.
            IsCreatePurchaseMagicStone = true;
        }
        popupBox.Close();
    }
    
    private void OnShortageReturnStonePopUpClose()
    {
        if (!IsCreatePurchaseMagicStone)
        {
            return;
        }

        ClosePopUpWindow();
    }
}
