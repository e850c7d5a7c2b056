/*
 * Drives a horizontally paged list of the player's parties, with one page dot per party and left
 * and right arrow buttons; subclasses supply the content through the virtual hooks.
 * SettingPartyData reads the ordered party list, respawns the dots from the "UIDataPool" pool and
 * returns the index to show first. RepositionPartyList scrolls the panel and list to that index.
 * RefreshPageUI works back from the list's x position to the focused index and updates dots and
 * arrows. PartyOrderedList, PageDotList and NowFocusPartyListID are shared by all of these.
 * CreateAutoSupportConfirmPopup opens a yes/no popup, and its Button1 runs DoAutoSupportFormation.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Party選択リストの管理クラス
/// </summary>
public class DRSelectPartyListManagerBase : MonoBehaviour
{
	//================================================================
	//! Partyの種類
	public enum PartyListTypeID
	{
		/// <summary>
		/// RefreshPartyData handles only Formation and Quest; the other values leave the party list
		/// data untouched.
		/// </summary>
		Formation = 0,		//!< 編成
		Quest,				//!< クエスト
		PartyUnitSelect,	//!< パーティーユニット選択
		SupportFormation,	//!< サポート編成
	};

	//================================================================
	// public メンバ変数

	// SlideFade用のデータ
	[SerializeField]
	protected DRUIMoveSceneStart SlideFadeUIData;

	//! ScrollList用のデータ
	[SerializeField]
	protected DRScrollListData RefScrollListData;

	// PartyListオブジェクト
	[SerializeField]
	protected GameObject RefPartyListObj;

	// PartyListを中央揃えするためのコンポーネント
	[SerializeField]
	protected UICenterOnChild RefUICenterOfChild;

	// DotIconのプレハブデータ
	[SerializeField]
	protected GameObject RefDotIconObj;

	// PartyListのデータのParentのTransform
	[SerializeField]
	protected Transform RefPartyDataParentTransform;

	// DotIconのプレハブデータのParentのTransform
	[SerializeField]
	protected Transform RefDotIconParentTransform;

	// Arrowボタンのデータ
	// @attention 左ボタン
	[SerializeField]
	protected TweenPosition RefLeftButtonArrowTweenPosition;

	// Arrowボタンのデータ
	// @attention 右ボタン
	[SerializeField]
	protected TweenPosition RefRightButtonArrowTweenPosition;

	// スライド移動Tween
	// @memo 自分のスライド移動
	[SerializeField]
	protected TweenPosition RefParentSlideMoveTweenPosition;

	// スライド移動Tween
	// @memo 自分の子のスライド移動
	[SerializeField]
	protected TweenPosition RefSlideMoveTweenPosition;

	//ループをする可能性があるかどうかフラグ
	[SerializeField]
	protected bool _isLoopEnabled = false;

	//================================================================
	// protected メンバ変数

	// PartyListNode情報
	protected Transform PartyListObjTransform;

	//! PartyListPanel情報
	protected UIPanel PartyListPanel;

	// 親スライド移動を行うオブジェクトの情報
	protected Transform ParentSlideMoveObjTransform = null;

	// スライド移動を行うオブジェクトの情報
	protected Transform SlideMoveObjTransform = null;

	// 並べられたパーティダ情報
	protected List<DRData.DRDataParty> PartyOrderedList = new List<DRData.DRDataParty>();

	// PageDot画像管理リスト
	protected List<UISprite> PageDotList = new List<UISprite>();

	// 現在フォーカスされているListの通し番号
	protected int NowFocusPartyListID = -1;

	// 最後にフォーカスされていたListの通し番号
	protected int LastFocusPartyListID = -1;

	/// <summary>
	/// Width of one party page in list-local units; index and x offset convert through it, so index
	/// 2 sits at an offset of 1280.
	/// </summary>
	protected readonly float PartyListWidth = 640f;

	// PartyListマネージャ
	private DRPartyListManager PartyListManager;

	// PartyDotの横の長さ
	protected int PartyDotIconWidthInterval = 35;

	// 自動補給確認ポップアップ
	private DRCommonPopUpMessageBox.Settings _autoSupportConfirmPopup;

	//================================================================
	// public メンバ関数

	private void OnEnable()
	{
		// Centering and the scroll bar are switched off whenever the object is enabled; only
		// RepositionPartyList turns centering back on, after it has placed the list.
		RefUICenterOfChild.enabled = false;
		RefScrollListData.ListScrollBar.enabled = false;
	}

	/// <summary>
	/// Leaves the same state on disable, so a later enable starts from it as well.
	/// </summary>
	private void OnDisable()
	{
		RefUICenterOfChild.enabled = false;
		RefScrollListData.ListScrollBar.enabled = false;
	}

	/// <summary>
	/// Arrowボタンの動作を一時的に停止する
	/// </summary>
	public void StopArrowButton()
	{
	}

	/// <summary>
	/// Arrowボタンの動作を再開する
	/// </summary>
	public void ReStartArrowButton()
	{
		// If either arrow tween is unassigned, neither one is re-enabled.
		if (RefLeftButtonArrowTweenPosition == null || RefRightButtonArrowTweenPosition == null)
		{
			return;
		}

		RefLeftButtonArrowTweenPosition.enabled = true;
		RefRightButtonArrowTweenPosition.enabled = true;
	}

	/// <summary>
	/// 左ボタン押されたときの処理
	/// </summary>
	public virtual void OnLeftButtonClick()
	{
	}

	/// <summary>
	/// 右ボタン押されたときの処理
	/// </summary>
	public virtual void OnRightButtonClick()
	{
	}

	// UIScrollViewの参照情報を取得する
	public UIScrollView GetScrollView()
	{
		// Returns the scroll view held by RefScrollListData.
		return RefScrollListData.ListScrollView;
	}

	#region 自動補給

	/// <summary>
	/// Only Button1, the yes button of CreateAutoSupportConfirmPopup, runs DoAutoSupportFormation;
	/// the stored popup is closed for any button.
	/// </summary>
	public void OnTapButtonOnAutoSupportConfirm(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			DoAutoSupportFormation();
		}

		DRPopUpUtility.Close(_autoSupportConfirmPopup);
	}

	public void OnCloseAutoSupportConfirm()
	{
	}

	#endregion

	//================================================================
	// protected メンバ関数

	/// <summary>
	/// 表示リストの初期化処理
	/// </summary>
	protected virtual void InitializeListData()
	{
	}

	/// <summary>
	/// 表示されているオブジェクトのデータ設定
	/// </summary>
	/// @param elementObject 表示されるオブジェクト
	/// @param wrapIndex 表示している番号
	/// @param realIndex 表示してる番号の絶対値
	protected virtual void OnPartyElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
	}

	/// <summary>
	/// Partyデータの初期化処理
	/// </summary>
	/// @param partyListType PartyListの種類
	/// @return 現在のパーティインデックス
	protected int SettingPartyData(PartyListTypeID partyListType, DRPartyListManager manager)
	{
		// Stores the manager so that RefreshPartyData can pass it for Formation lists, then
		// delegates with null managers, which the longer overload never reads.
		this.PartyListManager = manager;
		return SettingPartyData(partyListType, null, null, null);
	}

	/// <summary>
	/// Partyデータの初期化処理
	/// </summary>
	/// @param partyListType PartyListの種類
	/// @param unitSelectUIManager ユニット選択UIマネージャ
	/// @param selectPartyListManager パーティリストマネージャ
	/// @param sortButtonManager ユニットソートボタンマネージャ
	/// @return 現在のパーティインデックス
	protected int SettingPartyData(
		PartyListTypeID partyListType, DRUnitSelectUIManager unitSelectUIManager,
		DRSelectPartyListManagerBase selectPartyListManager, DRSortButtonManager sortButtonManager)
	{
		// The transform and panel are cached lazily here, in RepositionPartyList and in
		// RefreshPageUI, so any of them can run first.
		if (this.PartyListObjTransform == null)
		{
			this.PartyListObjTransform = this.RefPartyListObj.transform;
		}

		if (this.PartyListPanel == null)
		{
			this.PartyListPanel = this.RefPartyListObj.GetComponent<UIPanel>();
		}

		// 編成に表示するPartyのリストの取得
		this.PartyOrderedList = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList;
		// Stays 0 if no party matches, so the first party is shown by default.
		int result = 0;

		// Returns the old dots to the pool first, so repeated calls replace the dots instead of
		// adding more.
		this.ResetPartyPoolUI();
		// At 17 or more parties the spacing shrinks so the dots fit in 590 units: for 20 parties,
		// the integer division 590 / 20 gives 29. Below 17 the interval keeps its current value,
		// which is 35 at first or whatever an earlier call set.
		if (this.PartyOrderedList.Count >= 17)
		{
			this.PartyDotIconWidthInterval = Mathf.FloorToInt(590 / this.PartyOrderedList.Count);
		}

		Transform dotTrans;
		// Centres the dot row on 0: three dots at an interval of 35 land at -35, 0 and 35. An
		// empty list gives 0, and the loop does not run.
		float pos = this.PartyOrderedList.Count > 0 ? -(this.PartyDotIconWidthInterval / 2f * (this.PartyOrderedList.Count - 1)) : 0f;
		for (int i = 0; i < this.PartyOrderedList.Count; ++i)
		{
			dotTrans = DRPoolSystemUtility.SpawnObject("UIDataPool", this.RefDotIconObj.transform, this.RefDotIconParentTransform);
			dotTrans.localPosition = new Vector3(pos, 0, -10);
			dotTrans.localScale = Vector3.one;
			// Deactivating and then reactivating makes a reused pooled dot go through OnDisable
			// and OnEnable again.
			dotTrans.gameObject.SetActive(false);
			dotTrans.gameObject.SetActive(true);

			// With no stored FocusPartyData, the player's main party is chosen; otherwise the
			// stored focus party is. A later match overwrites an earlier one.
			if (DRTemporaryGameData.SelectPartyUnitData.FocusPartyData == null)
			{
				if (DRData.DRDataManager.Instance.UnitManager.PlayerMainParty.ID == this.PartyOrderedList[i].ID)
				{
					result = i;
				}
			}
			else if (DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID == this.PartyOrderedList[i].ID)
			{
				result = i;
			}

			// Dot index i matches party index i, and UpdatePageDotIcon relies on this.
			this.PageDotList.Add(dotTrans.gameObject.GetComponent<UISprite>());

			pos += this.PartyDotIconWidthInterval;
		}

		return result;
	}

	/// <summary>
	/// パーティーデータを更新する
	/// </summary>
	/// @param partyListType PartyListの種類
	/// @param partyListData PartyListデータ
	/// @param partyIndex パーティーのIndex
	/// @param selectPartyListManager パーティリストマネージャ
	protected void RefreshPartyData(PartyListTypeID partyListType, DRPartyListData partyListData, int partyIndex, DRSelectPartyListManagerBase selectPartyListManager)
	{
		if (partyListType == PartyListTypeID.Formation)
		{
			// Formation lists get the manager stored by the two-argument SettingPartyData. Quest
			// lists get the passed manager through "as", which yields null if the manager is not a
			// DRQuestPartyListManager.
			partyListData.SettingFormationPartyData(this.PartyOrderedList[partyIndex], 
				SlideFadeUIData, PartyListManager, partyIndex);
		}
		else if (partyListType == PartyListTypeID.Quest)
		{
			partyListData.SettingQuestPartyData(this.PartyOrderedList[partyIndex], 
				SlideFadeUIData, selectPartyListManager as DRQuestPartyListManager, partyIndex);
		}
	}

	/// <summary>
	/// Partyリストの再配置
	/// </summary>
	/// @param partyIndex 何パーティー目か
	protected void RepositionPartyList(int partyIndex)
	{
		if (this.PartyListObjTransform == null)
		{
			this.PartyListObjTransform = this.RefPartyListObj.transform;
		}

		if (this.PartyListPanel == null)
		{
			this.PartyListPanel = this.RefPartyListObj.GetComponent<UIPanel>();
		}

		// The scroll bar is enabled only while its value is set, and is disabled again below.
		this.RefScrollListData.ListScrollBar.enabled = true;

		// percent is index / (count - 1): with 5 parties, index 2 gives 0.5. It is not used at
		// index 0, which also covers a single party, where count - 1 is 0.
		float percent = (1 / (float)(this.PartyOrderedList.Count - 1)) * partyIndex;
		// numberOfSteps is 0 at index 0 and the party count otherwise.
		this.RefScrollListData.ListScrollBar.numberOfSteps = partyIndex > 0 ? this.PartyOrderedList.Count : 0;
		if (partyIndex == 0)
		{
			this.RefScrollListData.ListScrollBar.value = 0;
		}
		else if (partyIndex >= this.PartyOrderedList.Count - 1)
		{
			// Any index at or past the last party clamps to the end of the bar.
			this.RefScrollListData.ListScrollBar.value = 1;
		}
		else
		{
			this.RefScrollListData.ListScrollBar.value = percent;
		}

		this.RefScrollListData.ListScrollBar.enabled = false;
		this.RefUICenterOfChild.enabled = true;

		// PartyList全体を横にずらす
		float moveTotalPosX = this.PartyListWidth * partyIndex;
		// The same offset is applied five times in a row, each time re-running
		// UICenterOnChild.Recenter and WrapContent against the position just set.
		RecenterPartyList(moveTotalPosX);
		RecenterPartyList(moveTotalPosX);
		RecenterPartyList(moveTotalPosX);
		RecenterPartyList(moveTotalPosX);
		RecenterPartyList(moveTotalPosX);
	}

	private void RecenterPartyList(float centerPartyPosX)
	{
		// clipOffset and the list's local x move by the same amount in opposite directions, so the
		// clip window stays put on screen while showing the page at that offset; index 1 gives
		// clipOffset 640 and list x -640.
		this.PartyListPanel.clipOffset = new Vector2(centerPartyPosX, this.PartyListPanel.clipOffset.y);
		this.PartyListObjTransform.localPosition = new Vector3(-centerPartyPosX, this.PartyListObjTransform.localPosition.y, this.PartyListObjTransform.localPosition.z);
		this.RefUICenterOfChild.Recenter();
		this.RefScrollListData.WrapContent.WrapContent();
	}

	// currentFocusListIDからデータの再表示処理
	protected void RefreshPageUI()
	{
		// Only the transform is needed here; the panel is not read.
		if (this.PartyListObjTransform == null)
		{
			this.PartyListObjTransform = this.RefPartyListObj.transform;
		}

		// Panelのオフセット位置
		float panelOffsetPosX = 0f;

		// panelOffsetPosX is the right edge of each page's focus band. Page i owns x in (-640i -
		// 320, -640i + 320], so page 0 owns (-320, 0] and page 1 owns (-960, -320]. A positive x
		// matches no page here.
		for (int i = 0; i < this.PartyOrderedList.Count; ++i)
		{
			float partyWidth = this.PartyListWidth;
			if (i == 0)
			{
				if (this.PartyListObjTransform.localPosition.x <= 0)
				{
					// @memo 1パーティー目の動作は「0〜2分の1」を参照する
					if (this.PartyListObjTransform.localPosition.x > panelOffsetPosX - partyWidth / 2)
					{
						// @memo 画面表示対象になっている
						this.SetNowFocusPartyListID(i);
						break;
					}
				}

				// Page 0 is centred at 0, so only half its width lies on the negative side that
				// the scan walks.
				partyWidth = partyWidth / 2;
			}
			else if (i >= this.PartyOrderedList.Count - 1)
			{
				// The last page also takes any x beyond its band, which covers overscroll.
				if (this.PartyListObjTransform.localPosition.x <= panelOffsetPosX)
				{
					if (_isLoopEnabled)
					{
						// With looping on, x becomes a page count and wraps: with 3 parties, x =
						// -2000 gives round(3.125) = 3, and 3 % 3 = 0.
						int CurNum = Mathf.RoundToInt(Mathf.Abs(this.PartyListObjTransform.localPosition.x / partyWidth));
						int loopNum = CurNum % PartyOrderedList.Count;
						SetNowFocusPartyListID(loopNum);
					}
					else
					{
						SetNowFocusPartyListID(i);
					}
					break;
				}
			}
			else
			{
				// Middle pages match x in (edge - 640, edge].
				if (this.PartyListObjTransform.localPosition.x <= panelOffsetPosX)
				{
					if (this.PartyListObjTransform.localPosition.x > panelOffsetPosX - partyWidth)
					{
						// @memo 画面表示対象になっている
						this.SetNowFocusPartyListID(i);
						break;
					}
				}
			}

			// The edge advances by 320 after page 0 and by 640 after every other page.
			panelOffsetPosX -= partyWidth;
		}

		if (_isLoopEnabled)
		{
			// Scrolled right of the first page with looping on, the pages are counted backwards
			// from the end: with 3 parties, x = 640 gives 1, so index 2; x = 1920 gives 3 % 3 = 0,
			// so backwardIndex 3, which maps to 0.
			if (this.PartyListObjTransform.localPosition.x > 0)
			{
				int fullSetNum = Mathf.RoundToInt(Mathf.Abs(this.PartyListObjTransform.localPosition.x / PartyListWidth));
				int loopNum = fullSetNum % PartyOrderedList.Count;
				int backwardIndex = PartyOrderedList.Count - loopNum;
				int focusIndex = backwardIndex == PartyOrderedList.Count ? 0 : backwardIndex;
				SetNowFocusPartyListID(focusIndex);
			}
		}

		// ページUIデータの設定
		SetPageUIData(this.NowFocusPartyListID);
	}

	/// <summary>
	/// 表示出来るパーティが今表示されているかチェック
	/// </summary>
	protected virtual void CheckDisplayableParty()
	{
		// スライド移動を行うオブジェクトの初期化
		if (this.SlideMoveObjTransform == null)
		{
			// RefSlideMoveTweenPosition is dereferenced without a check, so it must be assigned;
			// the parent tween is optional.
			this.SlideMoveObjTransform = this.RefSlideMoveTweenPosition.gameObject.transform;
		}

		// 親スライド移動を行うオブジェクトの初期化
		if (this.ParentSlideMoveObjTransform == null && this.RefParentSlideMoveTweenPosition != null)
		{
			this.ParentSlideMoveObjTransform = this.RefParentSlideMoveTweenPosition.gameObject.transform;
		}
	}

	/// <summary>
	/// パーティのコストを計算する
	/// </summary>
	/// <param name="partyUnitDataList">パーティ内のユニット</param>
	/// <param name="supportUnitDataList">サポートユニット</param>
	/// <returns>パーティのコスト</returns>
	protected int CalculatePartyCost(
		List<DRData.DRDataPlayerUnitInstance> partyUnitDataList, List<DRData.DRDataPlayerUnitInstance> supportUnitDataList)
	{
		// Adds TotalCost for party units and Cost for support units, skipping null lists and null
		// entries. Units of 10, null and 15 with a support unit of 5 give 30; null or empty input
		// gives 0.
		int result = 0;

		if (partyUnitDataList != null)
		{
			for (int i = 0; i < partyUnitDataList.Count; ++i)
			{
				if (partyUnitDataList[i] == null)
				{
					continue;
				}

				result += partyUnitDataList[i].TotalCost;
			}
		}

		if (supportUnitDataList != null)
		{
			for (int i = 0; i < supportUnitDataList.Count; ++i)
			{
				if (supportUnitDataList[i] == null)
				{
					continue;
				}

				result += supportUnitDataList[i].Cost;
			}
		}

		return result;
	}

	/// <summary>
	/// ページUIの表示を行う
	/// </summary>
	protected void SetPageUIData(int index)
	{
		// PageDotの情報の更新
		UpdatePageDotIcon(index);

		// Arrowボタンの表示情報の更新
		bool isEnableLeftButton = true;
		// Both flags are fixed at true, so this method can show the arrows but never hides them.
		bool isEnableRightButton = true;

		// Arrowボタンの表示状態の更新
		if (RefLeftButtonArrowTweenPosition.gameObject.activeSelf != isEnableLeftButton)
		{
			// SetActive is called only when the state actually changes.
			RefLeftButtonArrowTweenPosition.gameObject.SetActive(isEnableLeftButton);
		}
		if (RefRightButtonArrowTweenPosition.gameObject.activeSelf != isEnableRightButton)
		{
			RefRightButtonArrowTweenPosition.gameObject.SetActive(isEnableRightButton);
		}
	}

	/// <summary>
	/// Page更新用のアイコンを更新する
	/// </summary>
	/// @param index 現在表示しているページの情報
	protected void UpdatePageDotIcon(int index)
	{
		// When index is in range, exactly one dot is "On". An index of -1, the initial focus
		// value, leaves every dot "Off".
		for (int i = 0; i < this.PageDotList.Count; ++i)
		{
			if (i == index)
			{
				this.PageDotList[i].spriteName = "Cmn_PageDot_On";
			}
			else
			{
				this.PageDotList[i].spriteName = "Cmn_PageDot_Off";
			}

			// Resizes each sprite to its new sprite's native size.
			this.PageDotList[i].MakePixelPerfect();
		}
	}

	/// <summary>
	/// 左右のArrowボタンの動きを実行する
	/// </summary>
	protected void SetArrowButtonMove()
	{
		// Does nothing until a focus index has been set; the field starts at -1.
		if (NowFocusPartyListID < 0)
		{
			return;
		}

		// Arrowの両方
		if (RefLeftButtonArrowTweenPosition != null)
		{
			RefLeftButtonArrowTweenPosition.enabled = true;
			// Restarts each arrow tween from its first frame.
			RefLeftButtonArrowTweenPosition.ResetToBeginning();
		}

		if (RefRightButtonArrowTweenPosition != null)
		{
			RefRightButtonArrowTweenPosition.enabled = true;
			RefRightButtonArrowTweenPosition.ResetToBeginning();
		}
	}

	/// <summary>
	/// パーティプールのUIを削除する
	/// </summary>
	protected void ResetPartyPoolUI()
	{
		// Despawns every dot before clearing the list, so none is left out of the pool and the
		// indexes restart for the next party list.
		for (int i = 0; i < this.PageDotList.Count; ++i)
		{
			DRPoolSystemUtility.DespawnObject("UIDataPool", this.PageDotList[i].gameObject);
		}

		this.PageDotList.Clear();
	}

	/// <summary>
	/// 今フォーカスが当たっているパーティーのIndexを設定する
	/// </summary>
	/// <param name="value">パーティーのIndex</param>
	protected void SetNowFocusPartyListID(int value)
	{
		NowFocusPartyListID = value;
	}

	#region 自動補給

	/// <summary>
	/// 自動補給確認ポップアップを作る
	/// </summary>
	protected void CreateAutoSupportConfirmPopup()
	{
		// The settings are kept in a field so OnTapButtonOnAutoSupportConfirm can close this same
		// popup. The back key is mapped to Button2, not the Button1 that starts auto supply.
		_autoSupportConfirmPopup = DRPopUpUtility.CreateYesNoPopup(
			Localization.Get("Formation_Party_AutoSupport_Title"),	// タイトル
			Localization.Get("Formation_Party_AutoSupport_Description"),	// 説明
			new DRCommonPopUpFrameBase.OnClickDelegateType(OnTapButtonOnAutoSupportConfirm),	// 開始処理
			new DRCommonPopUpUIBase.OnCloseDelegateType(OnCloseAutoSupportConfirm),	// 終了処理
			DRCommonPopUpUIBase.EBackKeyButtonType.Button2	// バックキー押下時処理「いいえ」
		);
	}

	/// <summary>
	/// 自動補給フォーメーションを作る
	/// </summary>
	protected virtual void DoAutoSupportFormation()
	{
	}

	#endregion

	/// <summary>ループINDEXを返す</summary>
	/// <param name="partyCount">現在のPT總数</param>
	/// <param name="index">不定のINDEX</param>
	protected int GetLoopedIndex(int index, int partyCount)
	{
		// Wraps any index into 0..partyCount-1. With a count of 5, 7 gives 2, -1 gives 4 and -5
		// gives 0. partyCount must be positive, because % by zero throws.
		int loopIndex = 0;
		if (index < 0)
		{
			int loopNum = Mathf.Abs(index) % partyCount;
			int backwardIndex = partyCount - loopNum;
			loopIndex = backwardIndex == partyCount ? 0 : backwardIndex;
		}
		else
		{
			loopIndex = Mathf.Abs(index) % partyCount;
		}
		// Clamps into 0..partyCount-1; for a positive count the wrapped value is already in that
		// range.
		loopIndex = Mathf.Min(partyCount - 1, System.Math.Max(0, loopIndex));
		return loopIndex;
	}
}
