/*
 * Runs a privilege screen that switches between a veteran-rewards list and a login-bonus panel.
 * Scene start shows veteran rewards: sorted total-login bonuses are split into groups of five,
 * each group fills one row of a wrapped scroll list, and rows slide in through the shared
 * DRUIMoveSceneStart helper. The switch button flips NowPrivilegeType and relabels the title and
 * button. Unless the veteran list is empty, it then hands the next setup method's name to the
 * helper's end-move call. IsListOnlySlideMove is set by the switch methods and read and cleared by
 * each setup, deciding which slide-start call runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRData;
using UnityEngine;

public class DRPrivilegeManager : MonoBehaviour
{
	/// <summary>
	/// Drag notification is registered while the object is enabled and removed on disable, keeping
	/// the two calls paired.
	/// </summary>
	private void OnEnable()
	{
		this.RefScrollListData.AddDragNotification();
	}

	private void OnDisable()
	{
		this.RefScrollListData.RemoveDragNotification();
	}

	private void OnStartScene()
	{
		// Scene entry always starts on veteran rewards with the full slide-in, so the list-only
		// flag is cleared.
		this.IsListOnlySlideMove = false;
		this.NowPrivilegeType = DRPrivilegeManager.PrivilegeTypeID.VeteranRewards;
		this.SettingNowPrivilegeType();
		// Parks the login-bonus panel at x = 800, the same start point InitializeLoginBonus slides
		// it from.
		this.RefLoginBonusParentObj.transform.localPosition = new Vector3(800f, 65f, 0f);
		this.InitializeVeteranReward();
		this.RefTotalLoginDaysLabel.text = Localization.Format("Privilege_Total_Login_Days", new object[]
		{
			DRDataManager.Instance.EconomyManager.LoginTotalCount
		});
	}

	public void OnSwitchRewardsButtonClick()
	{
		// The button always goes to the other mode; the label set by SettingNowPrivilegeType names
		// that target.
		switch (this.NowPrivilegeType)
		{
		case DRPrivilegeManager.PrivilegeTypeID.LoginBonus:
			this.SwitchVeteranRewards();
			break;
		case DRPrivilegeManager.PrivilegeTypeID.VeteranRewards:
			this.SwitchLoginBonus();
			break;
		}
	}

	private void InitializeLoginBonus()
	{
		// Resets the move list and fills the reward items, then registers one slide of the panel
		// from x = 800 to x = 0 at its fixed y of 65.
		this.RefSlideFadeUIData.InitializeMoveUI();
		this.SettingLoginBonusRewardItemData();
		Vector3 fromVector = new Vector3(800f, 65f, 0f);
		Vector3 toVector = new Vector3(0f, 65f, 0f);
		this.RefSlideFadeUIData.AddMoveUI(this.RefLoginBonusParentObj, false, fromVector, toVector, this.RefLoginBonusParentObj, string.Empty, this.RefLoginBonusParentObj.transform);
		// A full slide-in runs on first use; after a switch the flag is set and the temp move call
		// runs instead. The flag is cleared either way.
		if (!this.IsListOnlySlideMove)
		{
			this.RefSlideFadeUIData.StartMoveUI();
		}
		else
		{
			this.RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
		}
		this.IsListOnlySlideMove = false;
	}

	private void InitializeVeteranReward()
	{
		// Rebuilds the list from the economy manager's sorted bonuses. Groups are counted as the
		// ceiling of count over 5: 12 bonuses give ceil(2.4) = 3 groups, and 0 bonuses give 0,
		// which hides every row.
		this.VeteranRewardDataList.Clear();
		this.VeteranRewardDataList = new List<DRDataLoginTotalBonus>(DRDataManager.Instance.EconomyManager.GetSortedLoginTotalBonus());
		this.VeteranRewardGroupDataListCount = Mathf.CeilToInt((float)this.VeteranRewardDataList.Count / 5f);
		this.SettingVeteranRewardGroup();
		// Grouping must run first, because InitializeListData reads the group count and the row
		// callback reads the group dictionary.
		this.InitializeListData();
		this.RefBannerObj.SetActive(true);
		// Restarts the banner tween from its beginning each time the view is built.
		this.RefBannerTweenPosition.ResetToBeginning();
		this.RefBannerTweenPosition.tweenFactor = 0f;
		this.RefBannerTweenPosition.Play(true);
	}

	private void InitializeListData()
	{
		this.RefSlideFadeUIData.InitializeMoveUI();
		bool isListEmpty = this.VeteranRewardGroupDataListCount <= 0;
		float shownRowsOffset = 0f;
		for (int i = 0; i < this.RefVeteranRewardDataElementList.Count; i++)
		{
			// Row i is shown only for i below the group count; with 3 groups and 5 row objects,
			// rows 0 to 2 are enabled and rows 3 and 4 hidden. Each shown row gets a slide from x
			// = 800 to 0 at its own y.
			bool isRowShown = i <= this.VeteranRewardGroupDataListCount - 1;
			this.RefVeteranRewardDataElementList[i].gameObject.SetActive(isRowShown);
			if (isRowShown)
			{
				Transform refTweenParentTransform = this.RefVeteranRewardDataElementList[i].RefTweenParentTransform;
				Vector3 fromVector = new Vector3(800f, refTweenParentTransform.localPosition.y, 0f);
				Vector3 toVector = new Vector3(0f, refTweenParentTransform.localPosition.y, 0f);
				this.RefSlideFadeUIData.AddMoveUI(this.RefVeteranRewardDataElementList[i].RefTweenParentTransform.gameObject, false, fromVector, toVector, this.RefVeteranRewardDataElementList[i].gameObject, "OnFinishSlideInMove", this.RefVeteranRewardDataElementList[i].transform);
				shownRowsOffset -= this.RefScrollListData.WrapContent.itemSize;
			}
		}
		// The scrollbar appears only when there is at least one group, and RefreshList is skipped
		// for an empty list.
		this.RefScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(this.VeteranRewardGroupDataListCount > 0);
		this.RefScrollListData.DammyElementWidget.height = 1;
		if (!isListEmpty)
		{
			this.RefScrollListData.RefreshList(DRScrollListData.ListType.Vertical, this.VeteranRewardGroupDataListCount, new UIWrapContent.OnInitializeItem(this.OnVeteranRewardGroupElementVisible), true, false);
		}
		this.RefSlideFadeUIData.SortingAdditionalUIDataHeight();
		if (!this.IsListOnlySlideMove)
		{
			this.RefSlideFadeUIData.StartMoveUI();
		}
		else
		{
			this.RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
		}
		this.IsListOnlySlideMove = false;
	}

	private void OnVeteranRewardGroupElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		// The wrap content can report negative indices for a vertical list; the absolute value
		// maps e.g. -2 to group 2.
		realIndex = Mathf.Abs(realIndex);
		DRVeteranRewardsGroupData rewardGroupData = elementObject.GetComponent<DRVeteranRewardsGroupData>();
		if (rewardGroupData == null)
		{
			return;
		}
		// Indices past the last group are ignored, so surplus row objects keep their old content.
		if (realIndex > this.VeteranRewardGroupDictionary.Count - 1)
		{
			return;
		}
		rewardGroupData.SettingRewardData(realIndex, this.VeteranRewardGroupDictionary[realIndex], this.RefSlideFadeUIData);
		this.RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
	}

	private void SettingLoginBonusRewardItemData()
	{
		// The unlocked count is 0 unless the active table has a last reward index.
		this.UnlockedLoginBonusItemNum = 0;
		if (DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.LastRewardIndex != null)
		{
			this.UnlockedLoginBonusItemNum = DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.LastRewardIndex.Value;
		}
		// Reward order follows the dictionary's Values enumeration.
		List<DRDataRewardSet> list = new List<DRDataRewardSet>(DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.RewardSetDict.Values);
		for (int i = 0; i < this.RefLoginBonusRewardItemDataList.Count; i++)
		{
			this.RefLoginBonusRewardItemDataList[i].RefStamp.SetActive(false);
			// Item slots beyond the number of reward sets are hidden.
			if (i > list.Count - 1)
			{
				this.RefLoginBonusRewardItemDataList[i].gameObject.SetActive(false);
			}
			else
			{
				// Stamps the first UnlockedLoginBonusItemNum items and hides their number labels;
				// e.g. 7 sets with an index of 3 stamp items 0 to 2. An unlocked count above the
				// set count stamps every item.
				if (i < this.UnlockedLoginBonusItemNum || this.UnlockedLoginBonusItemNum > list.Count)
				{
					this.RefLoginBonusRewardItemDataList[i].RefNoLabel.gameObject.SetActive(false);
					this.RefLoginBonusRewardItemDataList[i].RefStamp.SetActive(true);
				}
				if (i < list.Count)
				{
					// Each item shows the first reward of its set, with day number i + 1.
					this.RefLoginBonusRewardItemDataList[i].SetUpRewardData(list[i].RewardList[0], i + 1);
				}
				else
				{
					this.RefLoginBonusRewardItemDataList[i].RefNoLabel.gameObject.SetActive(false);
				}
			}
		}
	}

	private void SettingVeteranRewardGroup()
	{
		this.VeteranRewardGroupDictionary.Clear();
		for (int i = 0; i < this.VeteranRewardGroupDataListCount; i++)
		{
			List<DRDataLoginTotalBonus> list = new List<DRDataLoginTotalBonus>();
			// Group i takes entries 5i to 5i + 4 and stops early at the end of the list; with 12
			// entries, group 2 holds only entries 10 and 11.
			int firstRewardIndex = i * 5;
			for (int j = firstRewardIndex; j < firstRewardIndex + 5; j++)
			{
				if (j > this.VeteranRewardDataList.Count - 1)
				{
					break;
				}
				list.Add(this.VeteranRewardDataList[j]);
			}
			this.VeteranRewardGroupDictionary.Add(i, list);
		}
	}

	private void SwitchLoginBonus()
	{
		// Sets the flag so the next setup uses the temp move instead of the full slide-in.
		this.IsListOnlySlideMove = true;
		this.NowPrivilegeType = DRPrivilegeManager.PrivilegeTypeID.LoginBonus;
		this.RefScrollListData.ListScrollBar.gameObject.SetActive(false);
		this.RefBannerObj.SetActive(false);
		this.SettingNowPrivilegeType();
		// With veteran entries on screen, the login-bonus setup is handed by name to the end-move
		// call; with none, it runs at once.
		if (this.VeteranRewardDataList.Count > 0)
		{
			this.RefSlideFadeUIData.EndTempMoveUIDataMove(base.gameObject, "InitializeLoginBonus");
		}
		else
		{
			this.InitializeLoginBonus();
		}
	}

	private void SwitchVeteranRewards()
	{
		this.IsListOnlySlideMove = true;
		this.NowPrivilegeType = DRPrivilegeManager.PrivilegeTypeID.VeteranRewards;
		this.RefBannerObj.SetActive(true);
		// Places the banner at y = -410 before the veteran list is rebuilt.
		this.RefBannerObj.transform.localPosition = new Vector3(0f, -410f, 0f);
		this.SettingNowPrivilegeType();
		this.RefSlideFadeUIData.EndTempMoveUIDataMove(base.gameObject, "InitializeVeteranReward");
	}

	private void SettingNowPrivilegeType()
	{
		DRPrivilegeManager.PrivilegeTypeID nowPrivilegeType = this.NowPrivilegeType;
		// The title names the current mode, while the switch button label names the other one.
		if (nowPrivilegeType != DRPrivilegeManager.PrivilegeTypeID.LoginBonus)
		{
			if (nowPrivilegeType == DRPrivilegeManager.PrivilegeTypeID.VeteranRewards)
			{
				this.RefTitleLabel.text = Localization.Get("Privilege_Title_VeteranRewards");
				this.RefSwitchButtonLabel.text = Localization.Get("Privilege_LoginBonus");
			}
		}
		else
		{
			this.RefTitleLabel.text = Localization.Get("Privilege_Title_LoginBonus");
			this.RefSwitchButtonLabel.text = Localization.Get("Privilege_VeteranRewards");
		}
	}

	public List<DRHomeLoginBonusItem> RefLoginBonusRewardItemDataList = new List<DRHomeLoginBonusItem>();

	public UnityEngine.GameObject RefLoginBonusParentObj;

	public DRUIMoveSceneStart RefSlideFadeUIData;

	public List<DRVeteranRewardsGroupData> RefVeteranRewardDataElementList = new List<DRVeteranRewardsGroupData>();

	public UILabel RefTitleLabel;

	public UILabel RefSwitchButtonLabel;

	public UILabel RefTotalLoginDaysLabel;

	public UnityEngine.GameObject RefBannerObj;

	public TweenPosition RefBannerTweenPosition;

	public DRScrollListData RefScrollListData;

	private int VeteranRewardGroupDataListCount;

	private List<DRDataLoginTotalBonus> VeteranRewardDataList = new List<DRDataLoginTotalBonus>();

	private Dictionary<int, List<DRDataLoginTotalBonus>> VeteranRewardGroupDictionary = new Dictionary<int, List<DRDataLoginTotalBonus>>();

	private bool IsListOnlySlideMove;

	private DRPrivilegeManager.PrivilegeTypeID NowPrivilegeType;

	private int UnlockedLoginBonusItemNum;

	public enum PrivilegeTypeID
	{
		LoginBonus,
		VeteranRewards
	}
}
