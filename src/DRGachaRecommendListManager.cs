/*
 * Drives the horizontally wrapping list of featured units shown for the current gacha table.
 * OnModifiedGachaTableData resets the scroll view, rebuilds the element slots from the table's
 * featured units and recenters. When there is more than one unit, it enables the slide buttons and
 * a timed auto-scroll. The slide buttons and the auto-scroll both move by centering the next or
 * previous element slot, wrapping at the ends. IsMoving is set when a move starts and cleared by
 * the centering component's onFinished event. That keeps the auto-scroll from stacking moves.
 */
using System.Collections.Generic;
using DRData;
using UnityEngine;
using System.Linq;

public class DRGachaRecommendListManager : MonoBehaviour
{
    public DRScrollListData RefScrollListData;
    public UICenterOnChild RefUICenterOfChild;

    public GameObject RefLeftSlideButtonObj;
    public GameObject RefRightSlideButtonObj;

    public List<DRRecommendUnitUIManager> RefRecommendUnitDataElementList = new List<DRRecommendUnitUIManager>();

    /// <summary>
    /// Used both as the first delay and as the repeat interval, so the first auto move happens 7
    /// units after the list starts and every 7 after that.
    /// </summary>
    private float AutoScrollRepeatTime = 7f;

    List<DRDataGachaFeaturedUnit> FeaturedUnitList = new List<DRDataGachaFeaturedUnit>();

    private bool IsLoopStart;

    DRDataGachaTable NowRareGachaData;

    bool IsMoving;

    #region Life Cycle


    private void OnEnable()
    {
        // The drag notification and the onFinished handler are paired between enable and disable,
        // so a disabled list registers neither.
        RefScrollListData.AddDragNotification();
        RefUICenterOfChild.onFinished += OnRecommendScrollMoveFinish;
    }
    
    private void OnDisable()
    {
        RefScrollListData.RemoveDragNotification();
        RefUICenterOfChild.onFinished -= OnRecommendScrollMoveFinish;
    }

    private void OnFinishScene()
    {
        IsLoopStart = false;
        IsMoving = false;

        EndAutoScroll();
    }

    #endregion

    #region Event

    /// <summary>
    /// Invoked by name rather than from this class. It stores the new table, stops the auto-scroll,
    /// then resets the clip offset, the clip region's x and the scroll view's position before
    /// rebuilding. Without the reset, the new list would be laid out from the previous scroll
    /// position.
    /// </summary>
    private void OnModifiedGachaTableData(DRDataGachaTable data)
    {
        NowRareGachaData = data;
        IsLoopStart = false;
        IsMoving = false;
        EndAutoScroll();

        RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
        RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0f, RefScrollListData.ListScrollView.panel.baseClipRegion.y,
            RefScrollListData.ListScrollView.panel.baseClipRegion.z, RefScrollListData.ListScrollView.panel.baseClipRegion.w);
        RefScrollListData.ListScrollView.transform.localPosition = Vector3.zero;

        InitializeListData();
        RefUICenterOfChild.Recenter();
    }

    public void OnRecommendScrollMoveFinish()
    {
        IsMoving = false;
    }

    public void OnFotterRightSlideButton(GameObject SelectButtonObj)
    {
        // Moves are ignored with one or no featured unit and while the list is being dragged.
        if (FeaturedUnitList.Count <= 1)
            return;

        if (RefScrollListData.ListScrollView.isDragging)
            return;

        // If the centered object's component isn't in the slot list, IndexOf gives -1, so a right
        // move goes to slot 0.
        int nowIndex = RefRecommendUnitDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRRecommendUnitUIManager>());
        int nextIndex = nowIndex + 1;
        if (nextIndex >= RefRecommendUnitDataElementList.Count)
        {
            nextIndex = 0;
        }

        IsMoving = true;
        RefUICenterOfChild.CenterOn(RefRecommendUnitDataElementList[nextIndex].transform);
    }

    public void OnFotterLeftSlideButton(GameObject SelectButtonObj)
    {


        if (FeaturedUnitList.Count <= 1)
            return;

        if (RefScrollListData.ListScrollView.isDragging)
            return;

        int nowIndex = RefRecommendUnitDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRRecommendUnitUIManager>());
        int nextIndex = nowIndex - 1;
        if (nextIndex < 0)
        {
            // Moving left from slot 0 wraps to the last slot in the element list, not the last
            // featured unit.
            nextIndex = RefRecommendUnitDataElementList.Count - 1;
        }

        IsMoving = true;
        RefUICenterOfChild.CenterOn(RefRecommendUnitDataElementList[nextIndex].transform);
    }

    public void StartLoopList()
    {
        IsLoopStart = true;
        StartAutoScroll();
    }

    #endregion

    #region Process

    /// <summary>
    /// The list takes the table's FeaturedUnitList directly. Two units become four by repeating
    /// them in order, for example A, B becomes A, B, A, B. Every element slot is then placed one
    /// itemSize further along x, for example 0, 200, 400 for an itemSize of 200, and only slots
    /// whose index is below the unit count are left active.
    /// </summary>
    void InitializeListData()
    {
        FeaturedUnitList = NowRareGachaData.FeaturedUnitList;
        if (FeaturedUnitList.Count == 2)
            FeaturedUnitList.AddRange(new List<DRDataGachaFeaturedUnit>(NowRareGachaData.FeaturedUnitList));

        var isEmptyFeaturedUnit = FeaturedUnitList.Count <= 0;
        var elementMoveLength = 0.0f;
        for (int iii = 0; iii < RefRecommendUnitDataElementList.Count; iii++)
        {
            var isActive = iii <= FeaturedUnitList.Count - 1;

            RefRecommendUnitDataElementList[iii].gameObject.transform.localPosition =
                new Vector3(elementMoveLength, 0f, 0f);
            RefRecommendUnitDataElementList[iii].gameObject.SetActive(isActive);

            elementMoveLength += RefScrollListData.WrapContent.itemSize;
        }

        // The wrap list is refreshed only when there is at least one unit. With none, every slot
        // has already been deactivated.
        if (!isEmptyFeaturedUnit)
            RefScrollListData.RefreshList(
                DRScrollListData.ListType.Horizontal,
                FeaturedUnitList.Count,
                OnRecommendElementVisible,
                isLimited: false,
                isIgnoreResetScroll: false);

        if (FeaturedUnitList.Count > 1)
            StartLoopList();

        RefLeftSlideButtonObj.SetActive(FeaturedUnitList.Count > 1);
        RefRightSlideButtonObj.SetActive(FeaturedUnitList.Count > 1);
    }

    /// <summary>
    /// Maps the wrap content's unbounded realIndex onto the featured unit list, in both directions.
    /// Example with 3 units: realIndex 4 gives 4 % 3 = 1, realIndex -1 gives 3 - 1 = 2, and
    /// realIndex -3 gives 0. So scrolling left runs 0, 2, 1, 0 in order.
    /// </summary>
    void OnRecommendElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
    {
        DRRecommendUnitUIManager ctrl = elementObject.GetComponent<DRRecommendUnitUIManager>();

        int index = 0;
        if (realIndex > 0)
        {
            index = Mathf.Abs(realIndex) % FeaturedUnitList.Count;
        }
        else if (realIndex < 0)
        {
            index = Mathf.Abs(realIndex) % FeaturedUnitList.Count;
            if (index != 0)
            {
                index = FeaturedUnitList.Count - index;
            }
        }

        if (ctrl == null)
            return;

        // Guards the list access for a slot that falls outside the unit list.
        if (index < 0 || index > FeaturedUnitList.Count - 1)
            return;

        ctrl.SettingRecommendUnit(FeaturedUnitList[index], RefUICenterOfChild);
    }

    /// <summary>
    /// Any running repeat is cancelled first, so calling this twice does not start two auto-scroll
    /// loops.
    /// </summary>
    void StartAutoScroll()
    {
        EndAutoScroll();
        if (FeaturedUnitList.Count > 1)
            InvokeRepeating("ListRightScroll", AutoScrollRepeatTime, AutoScrollRepeatTime);
    }

    void EndAutoScroll()
    {
        if (IsInvoking("ListRightScroll"))
            CancelInvoke("ListRightScroll");
    }

    /// <summary>
    /// Called by name through InvokeRepeating. A tick is skipped while the player drags or while a
    /// previous move has not finished, and it uses the same wrap-to-slot-0 rule as the right slide
    /// button.
    /// </summary>
    void ListRightScroll()
    {
        if (RefScrollListData.ListScrollView.isDragging)
            return;

        if (IsMoving)
            return;

        IsMoving = true;

        int nowIndex = RefRecommendUnitDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRRecommendUnitUIManager>());
        int nextIndex = nowIndex + 1;
        if (nextIndex >= RefRecommendUnitDataElementList.Count)
        {
            nextIndex = 0;
        }
        RefUICenterOfChild.CenterOn(RefRecommendUnitDataElementList[nextIndex].transform);
    }

    #endregion
}
