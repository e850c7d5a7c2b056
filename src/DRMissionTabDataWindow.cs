/*
 * One numbered tab of the mission list. SetUpTabData binds the tab to the list manager and sets
 * its label, and SelectTab changes how it looks. A press on an unselected tab rebuilds the list
 * and selects the tab. Each frame, the new-item icon blinks with a shared tween.
 */
using UnityEngine;
using static DRConstant;
using DRData;

public class DRMissionTabDataWindow : MonoBehaviour
{
    public UISprite RefBackgoundSprite;
    public UISprite RefNewIconSprite;
    public UISprite RefCompleteIconSprite;
    public UILabel RefTabPageLabel;
    /// <summary>タブ選択中の表現</summary>
    public GameObject RefTabSelectObj;
    /// <summary>ミッションリストの対応オブジェクト</summary>
    DRMissionDataListManager ListManager;

    public Color SelectTabLabelOutLineColor;

    bool IsAllSelect = false;
    
    bool IsSelect = false;

    /// <summary>
    /// Page number given at setup; 0 marks the All tab.
    /// </summary>
    int SelectPageNo = 1;

    void Update()
    {
        UpdateNewIconAlpha();
    }

    /// <summary>数字が書かれたボタンを押した時の処理</summary>
    public void OnTabButtonClick()
    {
        // A press on a tab that is already selected does nothing, and this method does not
        // deselect the other tabs.
        if (IsSelect == false)
        {
            ReCreateMissionDataList();

            SelectTab(true);
        }
    }

    /// <summary>データをセットアップする</summary>
    public void SetUpTabData(DRMissionDataListManager manager ,int tabIndex)
    {
        ListManager = manager;

        SelectPageNo = tabIndex;
        IsAllSelect = tabIndex == 0;
        // Tab 0 shows the localized All text; tab 2, for example, shows the page format filled
        // with "2".
        RefTabPageLabel.text = IsAllSelect ? Localization.Get("Common_All") : string.Format(Localization.Get("Mission_Tab_Page_Btn"), SelectPageNo.ToString());
    }

    /// <summary>タブ押下時の見た目の変更</summary>
    public void SelectTab(bool isSelect)
    {
        IsSelect = isSelect;

        RefTabSelectObj.SetActive(IsSelect);

        if (IsSelect)
        {
            RefBackgoundSprite.spriteName = "Quest_Tab02";

            if (RefTabPageLabel != null)
            {
                RefTabPageLabel.effectColor = SelectTabLabelOutLineColor;
            }
        }
        else
        {
            RefBackgoundSprite.spriteName = "Quest_Tab01";

            if (RefTabPageLabel != null)
            {
                // Unselected tabs go back to an opaque black outline, and selected ones use the
                // configured color.
                RefTabPageLabel.effectColor = new Color(0f, 0f, 0f, 1f);
            }
        }
    }

    public bool GetIsSelect()
    {
        return IsSelect;
    }

    public int GetTabIndex()
    {
        return SelectPageNo;
    }

    public void SetCompleteIcon(bool isComplete)
    {
        RefCompleteIconSprite.gameObject.SetActive(isComplete);
    }

    public void SetNewIcon(bool isNew)
    {
        RefNewIconSprite.gameObject.SetActive(isNew);
    }

    /// <summary>
    /// リストを再構築する
    /// </summary>
    void ReCreateMissionDataList()
    {
        // The rebuild goes through the manager's EndMoveMissionDataList.
        ListManager.EndMoveMissionDataList();
    }

    void UpdateNewIconAlpha()
    {
        // Skips the blink while the shared manager instance is missing.
        if (DRGlobalCalculateManager.Inst == null)
        {
            return;
        }

        RefNewIconSprite.alpha = DRGlobalCalculateManager.Inst.RefNewIconHighSpeedSyncTweenAlpha.value;
    }
}
