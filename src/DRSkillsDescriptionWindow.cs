/*
 * Pop-up list of a unit's active skills that scales open and shut on a button tap. Init rebuilds
 * the cells, one per skill, spaced down the list, enables scrolling only when they overflow, and
 * routes cell taps to an optional callback. IsOpenWindow and IsTweenWindow track state, and the
 * tween end callbacks clear them. The close handler also hides the window and its close collider,
 * and scene start, scene finish and Reset run it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// スキル説明ウィンドウ
/// </summary>
public class DRSkillsDescriptionWindow : MonoBehaviour
{
    [SerializeField] TweenScale _windowTweenScale;
    [SerializeField] GameObject _closeCollider;
    [SerializeField] DRUnitModelViewer _modelViewer;

    [SerializeField] UIScrollBar _scrollBar;
    [SerializeField] Transform _listView;
    [SerializeField] GameObject _cellPrefab;
    [SerializeField] BoxCollider2D _scrollCollider;
    [SerializeField] GameObject _balloon;

    /// <summary>
    /// IsTweenWindow blocks taps during a scale tween, and IsOpenWindow decides whether the next
    /// tap opens or closes.
    /// </summary>
    bool IsOpenWindow = false;
    bool IsTweenWindow = false;

    List<GameObject> _cellList = new List<GameObject>();

    /// <summary>
    /// Each cell is placed this far below the previous one.
    /// </summary>
    static float CELL_VERTICAL_SPACE = 112f;
    /// <summary>
    /// Up to this many cells fit without scrolling.
    /// </summary>
    static int FIX_CELL_COUNT = 2;

    Action<DRData.DRDataActiveSkillPlayer> _onSelectCallback;


    void OnStartScene()
    {
        OnFinishedWindowCloseTween();
    }

    void OnFinishScene()
    {
        OnFinishedWindowCloseTween();
    }

    /// <summary>
    /// スキル詳細リスト用のYガイド位置記憶など、作成したリストを有効化する前に一度実行しておく
    /// isSelectable:セルをタップできるかどうか 例）クエスト編成画面で発動不可になったスキルを押して発動OnOff
    /// </summary>
    public void Init(List<DRData.DRDataActiveSkillPlayer> skills, bool isSelectable = false, Action<DRData.DRDataActiveSkillPlayer> onSelectCallback = null)
    {
        // Old cells are always destroyed, so a null or empty list leaves the window empty and
        // keeps the previous callback.
        ClearList();

        if (skills == null || skills.Count == 0)
        {
            return;
        }

        _onSelectCallback = onSelectCallback;

        SetupList(skills, isSelectable);

        SetScrollability();

        // The balloon shows unless cells are both selectable and backed by a callback.
        bool isCallback = isSelectable && _onSelectCallback != null;
        SetBalloon(!isCallback);
    }

    /// <summary>
    /// 画面遷移のタイミング等でリストとウィンドウの状態を戻す
    /// </summary>
    public void Reset()
    {
        ClearList();
        OnFinishedWindowCloseTween();
    }

    /// <summary>
    /// タブタップこのポップアップを開閉
    /// 開いた場合は既に存在しているモデルは閉じる
    /// </summary>
    public void OnTapSkillsDescriptionButton()
    {
        // Taps during a tween are ignored so open and close cannot overlap.
        if (IsTweenWindow)
        {
            return;
        }

        if (IsOpenWindow)
        {
            // Closing only starts the shrink; the flags and visibility are cleared in
            // OnFinishedWindowCloseTween.
            IsTweenWindow = true;
            DRCommonUIUtility.PlayTweenScale(_windowTweenScale, Vector3.one, Vector3.zero, gameObject, nameof(OnFinishedWindowCloseTween));
        }
        else
        {
            // 閉じるタイミングまでモデルは表示しない
            if (_modelViewer != null)
            {
                // Opening closes the model viewer first.
                _modelViewer.Close();
            }
            if (_closeCollider.activeSelf == false)
            {
                _closeCollider.SetActive(true);
            }
            if (_windowTweenScale.gameObject.activeSelf == false)
            {
                _windowTweenScale.gameObject.SetActive(true);
            }

            IsOpenWindow = true;
            IsTweenWindow = true;

            DRCommonUIUtility.PlayTweenScale(_windowTweenScale, Vector3.zero, Vector3.one, gameObject, nameof(OnFinishedWindowOpenTween));
        }
    }

    /// <summary>
    /// 生成したセルを取得する
    /// </summary>
    public DRSkillsDescriptionWindowCell GetCell(int index)
    {
        // Out-of-range indices, including any index when the list is empty, return null.
        if (0 <= index && index < _cellList.Count)
        {
            return _cellList[index].GetComponent<DRSkillsDescriptionWindowCell>();
        }
        return null;
    }

    void ClearList()
    {
        if (_cellList.Count > 0)
        {
            foreach (GameObject cell in _cellList)
            {
                Destroy(cell);
            } 

            _cellList.Clear();
        }
    }

    void SetupList(List<DRData.DRDataActiveSkillPlayer> skills, bool isSelectable)
    {
        // Cells go down from y 0 at fixed spacing, e.g. the third sits at -224.
        float y = 0f;
        UIScrollView scrollView = _listView.GetComponent<UIScrollView>();
        foreach (DRData.DRDataActiveSkillPlayer skill in skills)
        {
            GameObject cell = DRUtility.Instantiate(_cellPrefab, _listView);
            _cellList.Add(cell);
            Vector3 loc = cell.transform.localPosition;
            loc.y = y;
            cell.transform.localPosition = loc;

            DRSkillsDescriptionWindowCell cellCtrl = cell.GetComponent<DRSkillsDescriptionWindowCell>();
            cellCtrl.SetData(skill, isSelectable, OnSelectSkill, scrollView);

            y -= CELL_VERTICAL_SPACE;
        }
    }

    void OnSelectSkill(DRData.DRDataActiveSkillPlayer skill)
    {
        if (_onSelectCallback != null)
        {
            _onSelectCallback(skill);
        }
    }

    void SetScrollability()
    {
        // Three or more cells enable the scroll collider; with two or fewer it is off.
        _scrollCollider.enabled = _cellList.Count > FIX_CELL_COUNT;
    }
    void SetBalloon(bool active)
    {
        if (_balloon != null)
        {
            _balloon.SetActive(active);
        }
    }

    void OnFinishedWindowOpenTween()
    {
        IsTweenWindow = false;
        // The scroll bar resets to the top only after the open tween finishes.
        _scrollBar.value = 0f;
    }

    /// <summary>
    /// Also used on scene start, scene finish and Reset to force the closed state without a tween.
    /// </summary>
    void OnFinishedWindowCloseTween()
    {
        IsTweenWindow = false;
        IsOpenWindow = false;
        _closeCollider.SetActive(false);
        _windowTweenScale.gameObject.SetActive(false);
    }
}
