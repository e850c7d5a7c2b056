/*
 * Runs the event banner carousel at the top of the home screen. At scene start, when active home
 * events exist, it loads them and lays out the banner elements. It then builds one pooled page dot
 * per event, refreshes the wrap list and starts auto-scrolling if there is more than one event;
 * with no events, banners, arrow and dots are hidden. Auto-scroll is a repeating BannerRightScroll
 * call every 7 s. The arrow buttons cancel it, and it starts again each time UICenterOnChild
 * finishes a move while the loop flag is set. Update picks the lit dot every frame from the
 * centered banner.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRHomeTopEventBannerManager : MonoBehaviour
{
    /// <summary>
    /// Scroll list wrapper that supplies the scroll view, the wrap item size, drag notifications
    /// and RefreshList.
    /// </summary>
    public DRScrollListData RefScrollListData;

    /// <summary>배너 UICenterOfChild 스크립트 레퍼런스</summary>
    public UICenterOnChild RefUICenterOfChild;

    /// <summary>화살표 아이콘 오브젝트</summary>
    public UnityEngine.GameObject RefArrowIconObj;

    /// <summary>방향키 배경 점</summary>
    public UnityEngine.GameObject RefDotIconObj;

    /// <summary>방향키 배경 점들을 모아둘 부모</summary>
    public Transform RefDotIconParentTransform;

    /// <summary>방향키 하단 배경</summary>
    public UISprite RefDotIconBackgroundSprite;

    /// <summary>이벤트 배너 데이터를 가지고 있는 스크립트 배열</summary>
    public List<DRHomeTopEventBannerData> RefEventBannerDataElementList = new List<DRHomeTopEventBannerData>();

    /// <summary>이벤트 배너 데이터</summary>
    private List<DRData.DRDataHomeEvent> TopEventDataList = new List<DRData.DRDataHomeEvent>();

    /// <summary>배너 전환 도트 아이콘 리스트</summary>
    private List<UISprite> PageDotList = new List<UISprite>();

    /// <summary>배너 데이터가 갯수</summary>
    private int BannerItemListCount;

    /// <summary>자동 스크롤 반복 시간</summary>
    private float AutoScrollRepeatTime = 7.0f;

    /// <summary>활성될 이벤트를 체크하는 시간</summary>
    private float CheckActiveEventRepeatTime = 5.0f;

    /// <summary>경계 도트들 사이 거리</summary>
    private int DotIconWidthInterval = 35;

    /// <summary>도트들 배경 우선 넓이</summary>
    private int DotIconBackgroundWidth = 206;

    /// <summary>리스트 무한 루프 시작 여부</summary>
    private bool IsLoopStart;

    /// <summary>최초 스타팅 오브젝트들 초기화 여부</summary>
    private bool IsInitialize;

    #region 유니티 기본 함수
    private void OnEnable()
    {
        // Hooked here and unhooked in OnDisable, so the centering callback is attached only while
        // this object is enabled.
        this.RefScrollListData.AddDragNotification();
        this.RefUICenterOfChild.onFinished += this.OnBannerScrollMoveFinish;
    }

    private void OnDisable()
    {
        this.RefScrollListData.RemoveDragNotification();
        this.RefUICenterOfChild.onFinished -= this.OnBannerScrollMoveFinish;
    }

    private void Update()
    {
        // Runs every frame, so the lit dot follows dragging as well as auto-scroll.
        this.RefreshPageUI();
    }
    #endregion

    /// <summary>홈 씬이 시작할때 처리하기</summary>
    private void OnStartScene()
    {
        // Clears both flags and cancels pending auto-scroll before the rebuild; with IsInitialize
        // false, InitializeListData places the banner elements again.
        this.IsLoopStart = false;
        this.IsInitialize = false;
        this.EndAutoScroll();

        bool IsHomeEvents = DRData.DRDataManager.Instance.MiscManager.GetActiveHomeEvents().Count > 0 ? true : false;

        if (false == IsHomeEvents)
        {
            for (int i = 0; i < this.RefEventBannerDataElementList.Count; ++i)
            {
                this.RefEventBannerDataElementList[i].gameObject.SetActive(false);
            }

            this.RefArrowIconObj.SetActive(false);
            this.RefDotIconParentTransform.gameObject.SetActive(false);
        }
        else
        {
            this.RefDotIconParentTransform.gameObject.SetActive(true);

            this.InitializeListData();

            // Resets the clip offset, the clip center and the scroll view position to zero, so
            // Recenter starts from the first banner.
            this.RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
            this.RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0, 0, this.RefScrollListData.ListScrollView.panel.baseClipRegion.z, this.RefScrollListData.ListScrollView.panel.baseClipRegion.w);
            this.RefScrollListData.ListScrollView.transform.localPosition = Vector3.zero;

            this.RefUICenterOfChild.Recenter();
        }
    }

    /// <summary>홈 씬이 끝날때 처리하기</summary>
    private void OnFinishScene()
    {
        // Scene end stops both repeating invokes, so no timer fires after the scene closes.
        this.IsLoopStart = false;
        this.EndAutoScroll();
        this.EndCheckActiveEvent();
    }

    /// <summary>배너 센터 오브 차일드 무브 끝나면 자동 스크롤 시작</summary>
    public void OnBannerScrollMoveFinish()
    {
        // A finished move restarts the 7 s timer only after StartLoopList has run, so every manual
        // or automatic move restarts the countdown.
        if (true == this.IsLoopStart)
        {
            this.StartAutoScroll();
        }
    }

    /// <summary>리스트 자동 무한 루프 시작</summary>
    public void StartLoopList()
    {
        this.IsLoopStart = true;
        this.StartAutoScroll();
    }

    /// <summary>왼쪽으로 스크롤하는 버튼 처리</summary>
    public void OnLeftButtonClick()
    {
        if (true == this.RefScrollListData.ListScrollView.isDragging)
            return;

        // Index of the centered element in the element list; moving left from index 0 wraps to the
        // last element.
        int nIndex = this.RefEventBannerDataElementList.IndexOf(this.RefUICenterOfChild.centeredObject.GetComponent<DRHomeTopEventBannerData>());

        int nPrevIndex = nIndex - 1;

        if (nPrevIndex < 0)
        {
            nPrevIndex = this.RefEventBannerDataElementList.Count - 1;
        }

        // Cancels auto-scroll; it restarts through OnBannerScrollMoveFinish when the centering
        // move ends.
        this.EndAutoScroll();
        this.RefUICenterOfChild.CenterOn(this.RefEventBannerDataElementList[nPrevIndex].transform);
    }

    /// <summary>오른쪽으로 스크롤하는 버튼 처리</summary>
    public void OnRightButtonClick()
    {
        if (true == this.RefScrollListData.ListScrollView.isDragging)
            return;

        int nIndex = this.RefEventBannerDataElementList.IndexOf(this.RefUICenterOfChild.centeredObject.GetComponent<DRHomeTopEventBannerData>());

        int nNextIndex = nIndex + 1;

        if (nNextIndex >= this.RefEventBannerDataElementList.Count)
        {
            nNextIndex = 0;
        }

        this.EndAutoScroll();
        this.RefUICenterOfChild.CenterOn(this.RefEventBannerDataElementList[nNextIndex].transform);
    }

    /// <summary>자동 스크롤 시작</summary>
    private void StartAutoScroll()
    {
        this.EndAutoScroll();

        // Repeats only with two or more events, and the first scroll comes one full interval after
        // the start.
        if (DRData.DRDataManager.Instance.MiscManager.GetActiveHomeEvents().Count > 1)
        {
            this.InvokeRepeating("BannerRightScroll", this.AutoScrollRepeatTime, this.AutoScrollRepeatTime);
        }
    }

    /// <summary>자동 스크롤 종료</summary>
    private void EndAutoScroll()
    {
        // Cancels only when a call is pending.
        if (true == this.IsInvoking("BannerRightScroll"))
        {
            this.CancelInvoke("BannerRightScroll");
        }
    }

    /// <summary>활성화 이벤트 확인 루프 시작</summary>
    private void StartCheckActiveEvent()
    {
        this.EndCheckActiveEvent();
        this.InvokeRepeating("CheckActiveEventData", this.CheckActiveEventRepeatTime, this.CheckActiveEventRepeatTime);
    }

    /// <summary>활성화 이벤트 확인 루프 종료</summary>
    private void EndCheckActiveEvent()
    {
        if (true == this.IsInvoking("CheckActiveEventData"))
        {
            this.CancelInvoke("CheckActiveEventData");
        }
    }

    /// <summary>배너 센터 오브 차일드 기능으로 배너 우측 스크롤 처리</summary>
    private void BannerRightScroll()
    {
        // Skips this tick while the user drags, but the repeating timer keeps running.
        if (true == this.RefScrollListData.ListScrollView.isDragging)
            return;

        int index = this.RefEventBannerDataElementList.IndexOf(this.RefUICenterOfChild.centeredObject.GetComponent<DRHomeTopEventBannerData>());

        int nextIndex = index + 1;

        if (nextIndex >= this.RefEventBannerDataElementList.Count)
        {
            nextIndex = 0;
        }

        this.RefUICenterOfChild.CenterOn(this.RefEventBannerDataElementList[nextIndex].transform);
    }

    /// <summary>리스트 초기화</summary>
    private void InitializeListData()
    {
        this.TopEventDataList = DRData.DRDataManager.Instance.MiscManager.GetActiveHomeEvents();
        this.BannerItemListCount = this.TopEventDataList.Count;

        // With 8 or more events the dot spacing shrinks to 240 divided by the count with integer
        // division; 10 events give 24 and 8 give 30.
        if (this.TopEventDataList.Count >= 8)
            this.DotIconWidthInterval = Mathf.FloorToInt(240 / this.TopEventDataList.Count);

        // Exactly two events are doubled to A, B, A, B for the wrap list, while
        // BannerItemListCount stays 2, so two dots are built and the arrow is still shown.
        if (2 == this.TopEventDataList.Count)
        {
            this.TopEventDataList.AddRange(new List<DRData.DRDataHomeEvent>(DRData.DRDataManager.Instance.MiscManager.GetActiveHomeEvents()));
        }

        bool IsUnderZeroCount = this.BannerItemListCount <= 0;
        float nextPosX = 0;

        // Earlier dots go back to the pool before new ones are built, so repeated scene starts
        // don't add more dots.
        for (int unIndex = 0; unIndex < this.PageDotList.Count; unIndex++)
        {
            DRPoolSystemUtility.DespawnObject("UIDataPool", this.PageDotList[unIndex].gameObject);
        }

        this.PageDotList.Clear();

        //이벤트 데이터 설치
        for (int nIndex = 0; nIndex < this.RefEventBannerDataElementList.Count; ++nIndex)
        {
            // An element is active only when an event exists for its index, counting the doubled
            // entries.
            bool IsActiveObject = nIndex <= (this.TopEventDataList.Count - 1);

            // Elements are placed at multiples of itemSize only on the first run; with an itemSize
            // of 600 they would sit at 0, 600 and 1200.
            if (false == this.IsInitialize)
            {
                this.RefEventBannerDataElementList[nIndex].gameObject.transform.localPosition = new Vector3(nextPosX, 0, 0);
            }

            this.RefEventBannerDataElementList[nIndex].gameObject.SetActive(IsActiveObject);

            nextPosX += this.RefScrollListData.WrapContent.itemSize;
        }

        //배너 도트 아이콘's 위치 지정
        Transform pooledDotTransform;
        // Centers the dot row: with 3 dots and a spacing of 35, the first dot sits at -35 and the
        // others at 0 and 35.
        float firstDotXPos = this.BannerItemListCount > 0 ? -((this.DotIconWidthInterval / 2f) * (this.BannerItemListCount - 1)) : 0;

        for (int nIndex = 0; nIndex < this.BannerItemListCount; nIndex++)
        {
            pooledDotTransform = DRPoolSystemUtility.SpawnObject("UIDataPool", this.RefDotIconObj.transform, this.RefDotIconParentTransform);
            pooledDotTransform.localPosition = new Vector3(firstDotXPos, -3, -10);
            pooledDotTransform.transform.localScale = Vector3.one;
            //라이티 버그로 스팟 이미지 깨짐 해소
            pooledDotTransform.GetComponent<UISprite>().SetDimensions(10, 10);
            pooledDotTransform.gameObject.SetActive(false);
            pooledDotTransform.gameObject.SetActive(true);
            this.PageDotList.Add(pooledDotTransform.gameObject.GetComponent<UISprite>());

            firstDotXPos += this.DotIconWidthInterval;
        }

        //List 재구성
        if (false == IsUnderZeroCount)
        {
            // The list is refreshed with the real event count, not the doubled count.
            this.RefScrollListData.RefreshList(DRScrollListData.ListType.Horizontal, this.BannerItemListCount, this.OnBannerElementVisible, false);
        }

        //우측 스크롤 허용
        this.RefArrowIconObj.SetActive((this.BannerItemListCount > 1) ? true : false);

        //자동 스크롤
        if (this.BannerItemListCount > 1)
        {
            this.StartLoopList();
        }

        //페이지 갯수에 도트 갯수 표시
        int nBackGroundWidth = this.DotIconBackgroundWidth;

        //6개 이상이 되면 도트가 감소됨, 그것에 맞게 Width를 늘려준다.
        if (this.PageDotList.Count > 5)
        {
            // Each dot beyond five adds one spacing to the background; 7 dots at a spacing of 35
            // give 206 + 70 = 276.
            nBackGroundWidth += (this.PageDotList.Count - 5) * this.DotIconWidthInterval;
        }

        this.RefDotIconBackgroundSprite.width = nBackGroundWidth;

        if (false == this.IsInitialize)
        {
            this.IsInitialize = true;
        }
    }

    /// <summary>배너가 출력될 때 호출 되는 콜백 감시 함수</summary>
    /// <param name="elementObject">출력 될 배너</param>
    private void OnBannerElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
    {
        DRHomeTopEventBannerData bannerData = elementObject.GetComponent<DRHomeTopEventBannerData>();

        if (null == bannerData)
            return;

        // realIndex can be negative when wrapping left, and C# % keeps the sign. With 4 entries, 5
        // maps to 1, while -1 stays -1 here and becomes 3 below.
        int tempVisbleDataIndex = (0 == realIndex) ? realIndex : realIndex % this.TopEventDataList.Count;

        if (tempVisbleDataIndex < 0)
        {
            tempVisbleDataIndex = this.TopEventDataList.Count - Mathf.Abs(tempVisbleDataIndex);
        }

        // Guards against an index past the end of the event list.
        if (tempVisbleDataIndex > (this.TopEventDataList.Count - 1))
        {
            return;
        }

        // Passes the mapped index along with the event; RefreshPageUI later reads the banner's
        // GetNowIndex to pick the dot.
        bannerData.SettingBannerData(this.TopEventDataList[tempVisbleDataIndex], tempVisbleDataIndex);
    }

    /// <summary>화면의 가운데에 배너 페이지 아이콘 업데이트</summary>
    protected void RefreshPageUI()
    {
        // 배너의 PageDot 현재 상태를 갱신
        int nCurrentPage = 0;

        // Only the centered element is used; when none matches, page 0 stays lit.
        for (int i = 0; i < this.RefEventBannerDataElementList.Count; ++i)
        {
            if (this.RefEventBannerDataElementList[i].gameObject != this.RefUICenterOfChild.centeredObject)
                continue;

            bool IsFinish = false;

            for (int j = 0; j < this.TopEventDataList.Count; ++j)
            {
                if (j == this.RefEventBannerDataElementList[i].GetNowIndex())
                    continue;

                IsFinish = true;

                if (2 == this.BannerItemListCount)
                {
                    // With two events, the doubled entries 2 and 3 light dots 0 and 1.
                    nCurrentPage = this.RefEventBannerDataElementList[i].GetNowIndex() % 2 == 0 ? 0 : 1;
                }
                else
                {
                    nCurrentPage = this.RefEventBannerDataElementList[i].GetNowIndex();
                }

                break;
            }

            if (true == IsFinish)
                break;
        }

        this.UpdatePageDotIcon(nCurrentPage);
    }

    /// <summary>배너 전환 도트 Icon 상태 변경</summary>
    /// <param name="index">선택된 인덱스</param>
    private void UpdatePageDotIcon(int index)
    {
        for (int i = 0; i < this.PageDotList.Count; ++i)
        {
            // The dot at the index is lit and all others are off; an index beyond the dot count
            // leaves every dot off.
            this.PageDotList[i].spriteName = (i == index) ? "Cmn_PageDot_On" : "Cmn_PageDot_Off";
        }
    }
}
