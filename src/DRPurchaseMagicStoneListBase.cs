/*
 * Builds the paid magic stone shop list for the running platform and lays it out with slide-in
 * animations. GetShopProductList copies the platform's product list, drops products that are not
 * buyable or that have no buyable counterpart on the other platform, and sorts the rest.
 * Initialize shows one reusable button per product, registers each button and the terms block with
 * the slide/fade helper, and hands the scroll list a callback that fills each visible element from
 * ShopProductList. CheckMagicStoneListIsValid fetches the list again and rebuilds everything when
 * a shown product's purchase count has changed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static DRConstant;
using DRData;

public class DRPurchaseMagicStoneListBase : MonoBehaviour
{
    public DRUIMoveSceneStart RefSlideFadeUIData;

    public GameObject RefMagicStoneItemDataObj;

    public GameObject RefPurchaseTermsDataObj;

    //ReUse
    public List<DRBootPurchaseMagicStoneButton> RefPurchaseMagicStoneList = new List<DRBootPurchaseMagicStoneButton>();

    //Scroll
    public DRScrollListData RefScrollListData;

    /// <summary>
    /// Per-row height used only to place the terms block below the product rows.
    /// </summary>
    private static readonly int   LIST_ITEM_HEIGHT = 162;

    //WindowList
    protected List<GameObject> WindowList = new List<GameObject>();

    /// <summary>
    /// The filtered, sorted products that Initialize and OnMagicStoneElementVisible share;
    /// Initialize and CheckMagicStoneListIsValid each replace it with a new list.
    /// </summary>
    protected List<DRDataShopProduct> ShopProductList = new List<DRDataShopProduct>();

    //---------------------------------------------------
    // このuiが持っている関数
    //---------------------------------------------------
    void OnEnable()
    {
        // Registered here and removed in OnDisable, so the drag notification exists only while
        // this object is enabled.
        RefScrollListData.AddDragNotification();
    }

    void OnDisable()
    {
        RefScrollListData.RemoveDragNotification();
    }

    /// <summary>
    /// Resets the slide/fade helper first, so that Initialize registers its moves on a clean
    /// helper, and then starts the slide-in once the layout is built.
    /// </summary>
    public void ReCreateList()
    {
        if (RefSlideFadeUIData != null)
        {
            RefSlideFadeUIData.InitializeMoveUI();
        }

        Initialize();

        if (RefSlideFadeUIData != null)
        {
            RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
        }
    }

    protected void Initialize()
    {
        // Fetch the products before the loop, because the number of visible buttons depends on
        // this count.
        ShopProductList = GetShopProductList();

        float listBaseHeight = 0.0f;
        for (int i = 0; i < RefPurchaseMagicStoneList.Count; i++)
        {
            // Slots past the product count are hidden; for example, with 6 buttons and 4 products,
            // buttons 4 and 5 are deactivated.
            bool isValidIndex = (i <= ShopProductList.Count - 1);
            RefPurchaseMagicStoneList[i].gameObject.SetActive(isValidIndex);
            if (isValidIndex == true)
            {
                //出現演出設定
                Transform tweenTransform = RefPurchaseMagicStoneList[i].RefTweenParentTransform;
                // Each row slides horizontally from x = 800 to x = 0 and keeps its current y.
                Vector3 targetPosition = new Vector3(800.0f, tweenTransform.localPosition.y, 0.0f);
                Vector3 prePosition = new Vector3(0.0f, tweenTransform.localPosition.y, 0.0f);
                if (RefSlideFadeUIData != null)
                {
                    RefSlideFadeUIData.AddMoveUI(RefPurchaseMagicStoneList[i].RefTweenParentTransform.gameObject, false, targetPosition, prePosition,
                        RefPurchaseMagicStoneList[i].gameObject, "OnFinishSlideInMove", RefPurchaseMagicStoneList[i].transform);
                }

                listBaseHeight -= RefScrollListData.WrapContent.itemSize;
            }
        }

        //リストアイテム数が足りない場合はスクロールバーを非表示
        RefScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(ShopProductList.Count > 0);
        RefScrollListData.ListScrollView.verticalScrollBar.value = 0.0f;

        RefScrollListData.DammyElementWidget.height = 1;
        // The scroll list is sized to the product count, and OnMagicStoneElementVisible fills each
        // element as it becomes visible.
        RefScrollListData.RefreshList(DRScrollListData.ListType.Vertical, ShopProductList.Count, OnMagicStoneElementVisible, true);

        //課金盗用規約
        float termsListHeight = 340.0f - 160.0f - (LIST_ITEM_HEIGHT * ShopProductList.Count);
        if (RefPurchaseTermsDataObj != null)
        {
            if (RefSlideFadeUIData != null)
            {
                // With the slide helper, the block starts off to the side at x = 800 and is
                // registered to move to x = 0; without the helper it is placed at x = 0 directly.
                RefPurchaseTermsDataObj.transform.localPosition = new Vector3(800.0f, termsListHeight, 0.0f);
                RefSlideFadeUIData.AddMoveUI(RefPurchaseTermsDataObj, false, RefPurchaseTermsDataObj.transform.localPosition, 
                    new Vector3(0.0f, termsListHeight, 0.0f), RefPurchaseTermsDataObj.transform);
            }
            else
            {
                RefPurchaseTermsDataObj.transform.localPosition = new Vector3(0.0f, termsListHeight, 0.0f);
            }
        }

        if (RefSlideFadeUIData != null)
        {
            RefSlideFadeUIData.SortingAdditionalUIDataHeight();
        }
    }

    protected void OnMagicStoneElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
    {
        // The index is made non-negative, so -2 maps to product 2; indices past the end of the
        // list leave the element unchanged.
        realIndex = Mathf.Abs(realIndex);

        DRBootPurchaseMagicStoneButton data = elementObject.GetComponent<DRBootPurchaseMagicStoneButton>();
        if (data == null)
        {
            return;
        }
        if (realIndex > ShopProductList.Count - 1)
        {
            return;
        }

        data.SetUpPurchaseMagicStoneData(ShopProductList[realIndex], this);

        if (RefSlideFadeUIData != null)
        {
            RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
        }
    }

    /// <summary>
    /// 魔石一覧が正しくない場合は一覧の再生成を行う
    /// </summary>
    protected void CheckMagicStoneListIsValid()
    {
        // Refreshes ShopProductList as well, so later visibility callbacks read the newest data
        // even when no rebuild happens.
        ShopProductList = GetShopProductList();

        for (int i = 0; i < RefPurchaseMagicStoneList.Count; i++)
        {
            DRDataShopProduct nowData = RefPurchaseMagicStoneList[i].GetShopProductData();
            // Buttons with no product or no bonus data cannot be compared and are skipped.
            if (nowData == null || nowData.Bonus == null)
            {
                continue;
            }

            if (!IsSameBuyCount(ShopProductList, nowData))
            {
                // Stops at the first mismatch because ReCreateList rebuilds every row in one pass.
                ReCreateList();
                break;
            }
        }
    }

    /// <summary>
    /// Returns true when the target's ID is not in the list, so a product that has disappeared does
    /// not trigger a rebuild by itself; only a changed PurchaseCount on a matching ID does.
    /// </summary>
    private bool IsSameBuyCount(List<DRDataShopProduct> productList, DRDataShopProduct target)
    {
        for (int i = 0; i < productList.Count; i++)
        {
            DRDataShopProduct nowData = productList[i];
            if (nowData.ID == target.ID)
            {
                return nowData.Bonus.PurchaseCount == target.Bonus.PurchaseCount;
            }
        }

        return true;
    }

    /// <summary>
    /// With current set, returns the platform's own type (iPhone → iOS, any other platform →
    /// Android); without it, returns the opposite type.
    /// </summary>
    private static EPlatformType GetPlatformType(RuntimePlatform platform, bool current)
    {
        if (current)
        {
            return (platform == RuntimePlatform.IPhonePlayer) ? EPlatformType.iOS : EPlatformType.Android;
        }
        return (platform == RuntimePlatform.IPhonePlayer) ? EPlatformType.Android : EPlatformType.iOS;
    }

    private static void RemoveUnAvailableProducts(ref List<DRDataShopProduct> products)
    {
        // Walks backward so that RemoveAt does not shift entries that have not been checked yet.
        for (int i = products.Count - 1; i >= 0; i--)
        {
            if (!products[i].IsBuyable())
            {
                products.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns the IDs of buyable current-platform products whose paired ID is not buyable on the
    /// other platform. IDs pair even with odd: 12 pairs with 11, and 11 pairs with 12.
    /// </summary>
    private static List<long> GetRemoveIdList(RuntimePlatform platform)
    {
        DRDataDictionary<EPlatformType, List<DRDataShopProduct>> dataDict = DRDataManager.Instance.EconomyManager.ShopPaidCurrency.ProductListDict;
        List<DRDataShopProduct> leftPlatformProductList = new List<DRDataShopProduct>(dataDict[GetPlatformType(platform, true)]);
        List<DRDataShopProduct> rightPlatfrominProductList = new List<DRDataShopProduct>(dataDict[GetPlatformType(platform, false)]);
        RemoveUnAvailableProducts(ref leftPlatformProductList);
        RemoveUnAvailableProducts(ref rightPlatfrominProductList);

        List<long> removeIdList = new List<long>();
        for (int i = 0; i < leftPlatformProductList.Count; i++)
        {
            DRDataShopProduct leftData = leftPlatformProductList[i];
            long otherPlatformId = (leftData.ID % 2 == 0) ? leftData.ID - 1 : leftData.ID + 1;
            if (!rightPlatfrominProductList.Exists(delegate (DRDataShopProduct x) { return x.ID == otherPlatformId; }))
            {
                removeIdList.Add(leftData.ID);
            }
        }

        return removeIdList;
    }

    /// <summary>
    /// The list is copied before filtering, so the shared dictionary list is never modified.
    /// </summary>
    public static List<DRDataShopProduct> GetShopProductList()
    {
        List<DRDataShopProduct> targetList = new List<DRDataShopProduct>();
        RuntimePlatform platform = Application.platform;
        DRDataDictionary<EPlatformType, List<DRDataShopProduct>> dataDict = DRDataManager.Instance.EconomyManager.ShopPaidCurrency.ProductListDict;
        if (platform == RuntimePlatform.IPhonePlayer)
        {
            targetList = new List<DRDataShopProduct>(dataDict[EPlatformType.iOS]);
        }
        else if (platform == RuntimePlatform.Android)
        {
            targetList = new List<DRDataShopProduct>(dataDict[EPlatformType.Android]);
        }
        else
        {
            targetList = new List<DRDataShopProduct>(dataDict[EPlatformType.iOS]);
        }

        RemoveUnAvailableProducts(ref targetList);

        List<long> removeIdList = GetRemoveIdList(platform);
        for (int i = 0; i < removeIdList.Count; i++)
        {
            // Each listed ID removes at most its first matching entry.
            for (int j = 0; j < targetList.Count; j++)
            {
                if (targetList[j].ID == removeIdList[i])
                {
                    targetList.RemoveAt(j);
                    break;
                }
            }
        }

        targetList.Sort(Comparer);
        return targetList;
    }

    /// <summary>
    /// Sorts by higher Priority first and breaks ties with the lower ID; for example, (priority 5,
    /// ID 3) comes before (priority 2, ID 1), and among equal priorities ID 1 comes before ID 4.
    /// </summary>
    private static int Comparer(DRDataShopProduct product1, DRDataShopProduct product2)
    {
        int priorityResult = product2.Priority.CompareTo(product1.Priority);
        return (priorityResult != 0) ? priorityResult : product1.ID.CompareTo(product2.ID);
        
    }
}
