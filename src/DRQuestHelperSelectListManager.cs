/*
 * Runs the support-helper selection screen, which shows either a list of assist users or a list of
 * their leader units in rows of five, switched by two tabs. A full scene start builds the user
 * list once (every friend, plus a random pick of non-friends and of dummy users). It then derives
 * the unit list and its five-unit groups from that list, applies the saved sort and tab, and
 * slides the list in. Later tab switches or sort requests re-sort the stored lists and refill the
 * recycled row elements through the scroll list's visibility callbacks. NowListType and
 * NowScrollListData decide which tab the shared methods act on, and IsInitialize lets only the
 * first list start after a full scene start do the initial slide-in; later starts queue a rebuild
 * behind the current move.
 */
using System.Collections.Generic;
using DRData;
using UnityEngine;

/// <summary>
/// 依頼サポート選択リスト管理クラス
/// </summary>
public class DRQuestHelperSelectListManager : MonoBehaviour
{
	/// <summary>
	/// Which tab is showing; it is stored as an int under the tab save key and cast back on load,
	/// so the member order fixes the saved values (HelperUser 0, HelperUnit 1).
	/// </summary>
	public enum ListType
	{
		HelperUser,
		HelperUnit
	}
	
	/// <summary>
	/// Inspector-set sort settings: one sort button manager shared by both tabs, plus each tab's
	/// list type ID and the sort buttons it enables, all pushed into the manager by SettingSortData
	/// whenever a tab is set up.
	/// </summary>
	[System.Serializable]
	public class SortData
	{
		/// <summary>
		/// Shared by both tabs; its NowSortType and NowSortOrderType drive every sort call in this
		/// class, and while its window is open the back button does nothing.
		/// </summary>
		public DRSortButtonManager SortButtonManager;
		public DRSortUtility.ListTypeID QuestHelperUserListType = DRSortUtility.ListTypeID.QuestHelperList;
		public List<DRSortUtility.SortTypeID> QuestHelperUserSortTypeList = new List<DRSortUtility.SortTypeID>();
		
		public DRSortUtility.ListTypeID QuestHelperUnitListType = DRSortUtility.ListTypeID.QuestHelperUnitList;
		public List<DRSortUtility.SortTypeID> QuestHelperUnitSortTypeList = new List<DRSortUtility.SortTypeID>();
	}

	/// <summary>
	/// Sprites of one tab button: the background swaps between the normal and selected sprite
	/// names, and the arrow is shown only on the active tab.
	/// </summary>
	[System.Serializable]
	public class TabData
	{
		public UISprite BackgroundSprite;
		public UISprite ArrowSprite;
	}
	
	/// <summary>
	/// Questユーザーデータオブジェクト
	/// </summary>
	public GameObject RefQuestUserDataObj;

	/// <summary>
	/// スライドフェードUIデータ
	/// </summary>
	public DRUIMoveSceneStart RefSlideFadeUIData;

	/// <summary>
	/// シーンチェンジデータ
	/// </summary>
	public DRSceneChange RefSceneChange;
	
	/// <summary>
	/// Container moved as one piece when the unit list slides in, from x 800 to x -10 at y -70.
	/// </summary>
	public GameObject RefQuestHelperUnitListTweenObj;
	
	/// <summary>
	/// Tab buttons for the user and unit lists; StartQuestHelperUserList and
	/// StartQuestHelperUnitList swap their sprites and arrows in opposite ways.
	/// </summary>
	public TabData RefHelperUserTabData;
	
	public TabData RefHelperUnitTabData;
	
	public SortData RefSortData;

	/// <summary>
	/// Scroll list for the user tab; it becomes NowScrollListData when that tab starts.
	/// </summary>
	public DRScrollListData RefQuestHelperUserScrollListData;

	/// <summary>
	/// Scroll list for the unit tab; each of its rows is one five-unit group, and its wrap content
	/// is re-laid every 0.1 s while that tab is shown.
	/// </summary>
	public DRScrollListData RefQuestHelperUnitScrollListData;
	
	/// <summary>
	/// Shown only while the user tab is active; the unit-side object below is shown only while the
	/// unit tab is active.
	/// </summary>
	public GameObject RefQuestHelperUserListColliderObj;
	
	public GameObject RefQuestHelperUnitListColliderObj;
	
	/// <summary>
	/// 依頼サポート選択リスト要素管理クラスリスト(ユーザー)
	/// </summary>
	public List<DRQuestHelperUserDataWindow> RefHelperUserDataElementList = new List<DRQuestHelperUserDataWindow>();
	
	/// <summary>
	/// 依頼サポート選択リスト要素管理クラスリスト(ユニット)
	/// </summary>
	public List<DRUnitIconGroupData> RefHelperUnitDataElementList = new List<DRUnitIconGroupData>();

	/// <summary>
	/// 依頼サポート選択リスト表示件数(ユーザー)
	/// </summary>
	private int QuestHelperUserListCount = 0;
	
	/// <summary>
	/// 依頼サポート選択リスト表示件数(ユニット)
	/// </summary>
	private int QuestHelperUnitGroupListCount = 0;

	/// <summary>
	/// 依頼サポート選択リストユーザーデータリスト
	/// </summary>
	private List<DRAssistUser> QuestHelperUserDataList = new List<DRAssistUser> ();
	
	/// <summary>
	/// 依頼サポート選択リストユニットデータリスト
	/// </summary>
	private List<DRDataPlayerUnitInstance> QuestHelperUnitDataList = new List<DRDataPlayerUnitInstance>();
	
	/// <summary>
	/// インスタンスユニットグループ辞書
	/// </summary>
	private Dictionary<int, List<DRDataPlayerUnitInstance>> InstanceUnitGroupDictionary = new Dictionary<int, List<DRDataPlayerUnitInstance> >();
	
	/// <summary>
	/// サポートユーザー情報キャッシュ辞書
	/// </summary>
	private Dictionary<long, DRAssistUser> CacheAssistUserDictionary = new Dictionary<long, DRAssistUser> ();
	
	/// <summary>
	/// ユニットアイコンテクスチャキャッシュ辞書
	/// </summary>
	private Dictionary<long, Texture> CacheUnitIconTexture = new Dictionary<long, Texture>();
	
	/// <summary>
	/// 依頼サポート選択リストユーザーフィルター辞書
	/// </summary>
	private Dictionary<long, bool> QuestHelperUserFilterDataDictionary = new Dictionary<long, bool>();
	
	/// <summary>
	/// 依頼サポート選択リストユニットフィルター辞書
	/// </summary>
	private Dictionary<long, bool> QuestHelperUnitFilterDataDictionary = new Dictionary<long, bool>();
	
	/// <summary>
	/// 現在指定されているスクロールリストデータ
	/// </summary>
	private DRScrollListData NowScrollListData = null;

	/// <summary>
	/// 現在指定されているリストタイプ
	/// </summary>
	private ListType NowListType = ListType.HelperUser;

	/// <summary>
	/// 初期化終了フラグ
	/// </summary>
	private bool IsInitialize = false;

	/// <summary>
	/// インスタンスの更新をした時
	/// </summary>
	private void Update()
	{
		// Until a tab has started there is no scroll bar to read; after that, the current list's
		// scroll value is saved every frame under the UnitDetail scroll type, whichever tab is
		// showing.
		if(NowScrollListData == null)
		{
			return;
		}
		
		//保存用のスクロール値を更新
		DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(NowScrollListData.ListScrollBar.value, DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
	}

	/// <summary>
	/// 有効化したときのイベントハンドラ
	/// </summary>
	private void OnEnable()
	{
		//ソート開始時の通知を登録
		DRSortUtility.AddStartSortingListDelegate(ReplaceQuestHelperList);
		
		//スクロールリスト開始時の通知を登録
		RefQuestHelperUserScrollListData.AddDragNotification();
		// Both scroll lists are registered, whichever tab is shown; these and the sort delegate
		// are removed in OnDisable, so a disabled object gets no sort or drag callbacks and enable
		// and disable must stay paired.
		RefQuestHelperUnitScrollListData.AddDragNotification();
	}

	/// <summary>
	/// 無効化した時のイベントハンドラ
	/// </summary>
	private void OnDisable()
	{
		//ソート開始時の通知を解除
		DRSortUtility.RemoveStartSortingListDelegate(ReplaceQuestHelperList);
		
		//スクロールリスト開始時の通知を解除
		RefQuestHelperUserScrollListData.RemoveDragNotification();
		RefQuestHelperUnitScrollListData.RemoveDragNotification();
	}

	/// <summary>
	/// 依頼サポート選択シーン開始時の通知
	/// </summary>
	private void OnStartScene()
	{
		//代役ユーザーのデータを更新
		foreach(DRData.DRAssistUser AttachmentUser in DRDataManager.Instance.UserManager.AssistUserDict.Values)
		{
			// Only the dummy user whose player ID equals the mirror hero ID is refreshed; real
			// users and any other dummies are left unchanged.
			if(!AttachmentUser.IsDummyUser || AttachmentUser.Player.ID != DRDataManager.Instance.ParameterManager.UserParameters.MirrorHeroID)
			{
				continue;
			}
			
			//プレイヤーのレベルを現在のプレイヤーレベルにする
			AttachmentUser.Player.SetCloneDummyUserData(DRDataManager.Instance.UserManager.Player.Level);
			
			//リーダーを自分のパーティの編成に合わせる
			DRDataPlayerUnitInstance NormalViewingCompanion = DRDataManager.Instance.UserManager.Player.LeaderUnit;
			// When a focused party is set, its first unit takes precedence over the player's own
			// leader unit.
			if(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData != null)
			{
				NormalViewingCompanion = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList[0];
			}
			
			if(NormalViewingCompanion != null)
			{
				// The dummy's first leader slot gets a clone made from the chosen unit's ID under
				// the dummy's player ID; when neither source gives a unit, the slot keeps its old
				// value.
				AttachmentUser.Player.LeaderUnits[0] = DRDataPlayerUnitInstance.ClonePlayerUnitInstance(NormalViewingCompanion.ID, AttachmentUser.Player.ID);
			}
		}

		//ひとつ前のシーンがユニット詳細、クエスト編成確認シーンだった場合は全情報の再作成を行わない
		if(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "UnitDetailScene" || DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "QuestSortieConfirmationScene")
		{
			// Returning from unit detail or sortie confirmation keeps the existing lists,
			// IsInitialize and the texture cache; it only re-sorts and refreshes the shown rows,
			// then replays the slide-in with updated heights so the restored scroll position lines
			// up.
			ReplaceQuestHelperList();
			
			//スクロールの復元時のために追加リストの高さを更新
			RefSlideFadeUIData.SortingAdditionalUIDataHeight();

			RefSlideFadeUIData.StartMoveUI();
			
			return;
		}

		//初期化を行っていない状態に
		IsInitialize = false;

		//ユニットアイコンテクスチャキャッシュ辞書を初期化
		CacheUnitIconTexture.Clear();

		//座標を移動する
		Vector2 MapPosition = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.MapPosition;
		// Worked example: a map position of (600, 300) becomes (88, -212) after the subtractions
		// and (-88, -212) once x is negated; it is passed as both start and end of the background
		// move, and OnFinishedMoveMap is sent to this object when the move is done.
		MapPosition.x -= 512f;
		MapPosition.y -= 512f;
		MapPosition.x *= -1;
		DRBackgroundUIUtility.EnableMapFocusArrow(true);
		DRBackgroundUIUtility.MoveBackGroundUI(MapPosition, MapPosition, gameObject, "OnFinishedMoveMap");
		
		//現在のリストタイプを更新
		NowListType = DRPlayerPrefs.HasKey(DRCommonUIUtility.QuestHelperListTabTypeSaveKey) ? (ListType)DRPlayerPrefs.GetInt(DRCommonUIUtility.QuestHelperListTabTypeSaveKey) : ListType.HelperUser;
		
		//次回のシーンを開始したときに、同じ値にリセットされるように再保存
		DRPlayerPrefs.SetInt(DRCommonUIUtility.QuestHelperListTabTypeSaveKey, (int)NowListType);

		// Runs after NowListType is restored, because Initialize uses it to choose the sort
		// settings and the tab to start.
		Initialize();
		
		//スクロールバーの位置を復元する場合はそのようにデータを更新する
		DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(true, DRTemporaryGameData.PreviousScrollData.ScrollType.QuestSelect);
		DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(true, DRTemporaryGameData.PreviousScrollData.ScrollType.Mission);
	}

	/// <summary>
	/// サーバーとの通信に失敗したとき
	/// </summary>
	private void OnFailedCommunication()
	{
		//ユニットアイコンテクスチャキャッシュ辞書を初期化
		CacheUnitIconTexture.Clear();

		// A failed request discards the cached icons and leaves the screen as the back button
		// does, including that button's early return while the sort window is open.
		OnPushBuckButton();
	}

	/// <summary>
	/// 戻るボタンが押された時
	/// </summary>
	public void OnPushBuckButton()
	{
		// While the sort window is open the back action is ignored entirely, with no scene change
		// or map move.
		if(RefSortData.SortButtonManager.IsOpenSortWindow() == true)
		{
			return;
		}
		
		//次のシーンのパスを入力
		if(string.IsNullOrEmpty(DRTemporaryGameData.DRHelperSelectData.PrevSceneName) == false)
		{
			// With no recorded previous scene, NextSceneName keeps the value it already has.
			RefSceneChange.NextSceneName = DRTemporaryGameData.DRHelperSelectData.PrevSceneName;
		}
		
		//座標を移動する設定を登録
		if(DRTemporaryGameData.DRHelperSelectData.bNeedMoveMap == true)
		{
			// Only when the screen was reached with a map move is the background sent from its
			// current position back to the origin, with no completion callback.
			DRBackgroundUIUtility.EnableMapFocusArrow(false);
			DRBackgroundUIUtility.MoveBackGroundUI(DRBackgroundUIUtility.GetBackgroundPos(), Vector3.zero, null, string.Empty);
		}
		
		//プレハブをシーン遷移に使わない場合はこっち(トランジション付き)
		RefSceneChange.OnSceneChange();
	}
	
	/// <summary>
	/// 依頼サポートリストユーザーフィルター辞書を取得
	/// </summary>
	/// <returns></returns>
	public Dictionary<long, bool> GetQuestHelperUserFilterDataDictionary()
	{
		// Returns the dictionary the field holds now; each sort reassigns the field through its
		// out parameter, so a dictionary fetched earlier may not be the one held after a later
		// sort.
		return QuestHelperUserFilterDataDictionary;
	}
	
	/// <summary>
	/// 依頼サポートリストユニットフィルター辞書を取得
	/// </summary>
	/// <returns></returns>
	public Dictionary<long, bool> GetQuestHelperUnitFilterDataDictionary()
	{
		return QuestHelperUnitFilterDataDictionary;
	}
	
	/// <summary>
	/// 指定のインデックスのヘルパーゲームオブジェクトを取得
	/// </summary>
	/// <returns>ヘルパーゲームオブジェクト</returns>
	/// <param name="index">インデックス</param>
	public GameObject GetHelperData(int index)
	{
		// Row elements are recycled by the scroll list, so the match is on the data index each
		// element currently shows, not on its position in RefHelperUserDataElementList.
		DRQuestHelperUserDataWindow RefHelperData = RefHelperUserDataElementList.Find(delegate (DRQuestHelperUserDataWindow data)
		{
			return data.GetNowIndex() == index;
		});
		
		// No element currently shows that index, for example because it is scrolled out of view.
		if(RefHelperData == null)
		{
			return null;
		}
		
		return RefHelperData.gameObject;
	}

	/// <summary>
	/// クエストのヘルパーリストを再作成
	/// </summary>
	public void ReplaceQuestHelperList()
	{
		// Rebuilds the unit list and the unit-to-user cache from the current user list before
		// either branch sorts.
		SettingQuestHelperUnitDataList();

		switch (NowListType)
		{
			case ListType.HelperUser:
				// Re-sorts with the sort button manager's current settings, then refreshes each
				// row in place at the data index it already shows, so the scroll position is not
				// moved.
				QuestHelperUserDataList = DRSortUtility.SortQuestHelperListData(RefSortData.SortButtonManager.NowSortType, RefSortData.SortButtonManager.NowSortOrderType, QuestHelperUserDataList, out QuestHelperUserFilterDataDictionary);
				for (int Index = 0; Index < RefHelperUserDataElementList.Count; ++Index)
				{
					int ElementIndex = RefHelperUserDataElementList[Index].GetNowIndex();
					RefHelperUserDataElementList[Index].SetUpHelperData(this, QuestHelperUserDataList[ElementIndex], ElementIndex);
				}
				break;
			
			case ListType.HelperUnit:
				QuestHelperUnitDataList = DRSortUtility.SortQuestHelperUnitListData(RefSortData.SortButtonManager.NowSortType, RefSortData.SortButtonManager.NowSortOrderType, QuestHelperUnitDataList, out QuestHelperUnitFilterDataDictionary);
				// Regrouping uses QuestHelperUnitGroupListCount as set in Initialize, which is not
				// recomputed here.
				SettingInstanceUnitGroup();
				
				for (int Index = 0; Index < RefHelperUnitDataElementList.Count; ++Index)
				{
					int GroupIndex = RefHelperUnitDataElementList[Index].GetGroupIndex();
					// Elements whose group index is past the last group are left as they are.
					if(GroupIndex > InstanceUnitGroupDictionary.Count - 1)
					{
						continue;
					}

					RefHelperUnitDataElementList[Index].SettingUnitIconData(GroupIndex, this, InstanceUnitGroupDictionary[GroupIndex], RefSlideFadeUIData, RefSortData);
				}
				break;
		}
	}

	/// <summary>
	/// ユーザーリストを再作成
	/// </summary>
	public void ReCreateQuestHelperUserList()
	{
		//UIの移動バッファをクリア
		RefSlideFadeUIData.InitializeMoveUI();

		//リストの更新を行う
		InitializeQuestHelperUserListData();
		
		//UIの移動データを更新し移動させる
		RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
	}

	/// <summary>
	/// ユニットリストを再作成
	/// </summary>
	public void ReCreateQuestHelperUnitList()
	{
		//UIの移動バッファをクリア
		RefSlideFadeUIData.InitializeMoveUI();

		//リストの更新を行う
		InitializeQuestHelperUnitListData();
		
		//UIの移動データを更新し移動させる
		RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
	}

	/// <summary>
	/// 依頼引受不可画面を表示
	/// </summary>
	public void ShowCantRequestPopUp()
	{
		// Builds a single-button, system-priority popup with the localized cannot-request message
		// and a blue close button, then queues it through DRPopUpUtility.Add.
		DRCommonPopUpMessageBox.Settings Settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		Settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		Settings.Message = Localization.Get("Mission_QuestRequestList_CantRequestAlert");
		Settings.Button1Text = Localization.Get("Common_Close");
		Settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		
		Settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		DRPopUpUtility.Add(Settings);
	}

	/// <summary>
	/// サポートユーザータブか押されたとき
	/// </summary>
	public void OnHelperUserListButtonClick()
	{
		//リストが同じであれば処理しない
		if(NowListType == ListType.HelperUser)
		{
			// Clicking the tab already shown does nothing, so the list is not re-sorted or slid in
			// again.
			return;
		}
		
		//ソートの設定
		SettingSortData(RefSortData.QuestHelperUserListType, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.QuestHelperList), DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.QuestHelperList), RefSortData.QuestHelperUserSortTypeList);
		
		//並び替えを行う
		QuestHelperUserDataList = DRSortUtility.SortQuestHelperListData(RefSortData.SortButtonManager.NowSortType, RefSortData.SortButtonManager.NowSortOrderType, QuestHelperUserDataList, out QuestHelperUserFilterDataDictionary);
		
		//開始処理
		StartQuestHelperUserList();
	}
	
	/// <summary>
	/// サポートユニットタブが押されたとき
	/// </summary>
	public void OnHelperUnitListButtonClick()
	{
		//リストが同じであれば処理しない
		if(NowListType == ListType.HelperUnit)
		{
			return;
		}
		
		//ソートの設定
		SettingSortData(RefSortData.QuestHelperUnitListType, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.QuestHelperUnitList), DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.QuestHelperUnitList), RefSortData.QuestHelperUnitSortTypeList);
		
		//並び替えを行う
		QuestHelperUnitDataList = DRSortUtility.SortQuestHelperUnitListData(RefSortData.SortButtonManager.NowSortType, RefSortData.SortButtonManager.NowSortOrderType, QuestHelperUnitDataList, out QuestHelperUnitFilterDataDictionary);
		// Sorting reorders QuestHelperUnitDataList, so the five-unit groups are rebuilt before the
		// list starts.
		SettingInstanceUnitGroup();
		
		//開始処理
		StartQuestHelperUnitList();
	}
	
	/// <summary>
	/// テクスチャのキャッシュを行う
	/// </summary>
	/// <param name="unitID">テクスチャを使用しているユニットのID</param>
	/// <param name="texture">保管するテクスチャ</param>
	public void CacheLoadedUnitIconTexture(long unitID, Texture texture)
	{
		Texture CacheTexture = null;
		
		// Adds a new entry or overwrites the existing one, so the last texture stored for a unit
		// ID wins; the cache is cleared on a full scene start and on failed communication.
		if(CacheUnitIconTexture.TryGetValue(unitID, out CacheTexture) == false)
		{
			//キャッシュに登録
			CacheUnitIconTexture.Add(unitID, texture);
		}
		else
		{
			//データの更新
			CacheUnitIconTexture[unitID] = texture;
		}
	}
	
	/// <summary>
	/// キャッシュしたテクスチャを取得
	/// </summary>
	/// <param name="unitID">取得するテクスチャを使用しているユニットID</param>
	/// <returns>キャッシュしているテクスチャ</returns>
	public Texture GetCacheUnitIconTexture(long unitID)
	{
		Texture CacheTexture = null;
		// An unknown unit ID gives null rather than an exception.
		if(CacheUnitIconTexture.TryGetValue(unitID, out CacheTexture) == false)
		{
			return null;
		}
		
		return CacheTexture;
	}
	
	/// <summary>
	/// キャッシュしているサポートユーザー情報を取得
	/// </summary>
	/// <param name="unitID">ユニットID</param>
	/// <returns>サポートユーザー情報</returns>
	public DRAssistUser GetCacheAssistUser(long unitID)
	{
		// Keyed by a leader unit's ID, not a user's; the dictionary is replaced whenever
		// SettingQuestHelperUnitDataList rebuilds the unit list, so lookups reflect the last
		// rebuild.
		if(CacheAssistUserDictionary.ContainsKey(unitID) == false)
		{
			return null;
		}
		
		return CacheAssistUserDictionary[unitID];
	}
	
	/// <summary>
	/// 初期化を行う
	/// </summary>
	private void Initialize()
	{
		//スライドフェードを行えるかを初期化
		RefSlideFadeUIData.IsListPage = true;
		
		//クエストヘルパーユーザーの表示リストを作成
		System.Random Generator = new System.Random(DRServerTime.Time.Millisecond);
		// The user list is drawn afresh only when the UnitDetail scroll-restore flag is off; when
		// it is on, QuestHelperUserDataList is not rebuilt and is only sorted and shown below.
		if(DRTemporaryGameData.PreviousScrollData.GetScrollValueChange(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail) == false)
		{
			List<DRAssistUser> FriendList = new List<DRAssistUser>();
			List<DRAssistUser> NotFriendList = new List<DRAssistUser>();
			List<DRAssistUser> DummyUserList = new List<DRAssistUser>();		//代役ユーザーリスト
			foreach (DRData.DRAssistUser AssistUser in DRData.DRDataManager.Instance.UserManager.AssistUserDict.Values)
			{
				// Each assist user goes into exactly one bucket, with the dummy check first, so a
				// dummy that is also a friend counts as a dummy.
				if(AssistUser.IsDummyUser)
				{
					DummyUserList.Add(AssistUser);
				}
				else if(AssistUser.IsFriend)
				{
					FriendList.Add(AssistUser);
				}
				else
				{
					NotFriendList.Add(AssistUser);
				}
			}

			//依頼サポートプレイヤー数を取得
			int AssistCount = DRDataManager.Instance.ParameterManager.UserParameters.AdventureHelperCount;
			// The friend list itself becomes the result list, so every friend is kept and the
			// chosen non-friends and dummies are appended to it.
			QuestHelperUserDataList = FriendList;
			// When there are more non-friends than AssistCount, a random subset is drawn;
			// otherwise all of them are added.
			if(NotFriendList.Count > AssistCount)
			{
				List<int> NotFriendRandomIndex = new List<int>();
				while(NotFriendRandomIndex.Count < AssistCount)
				{
					// Draws random indices, rejecting repeats, until AssistCount distinct ones are
					// collected; the generator is seeded with the server time's millisecond, so
					// there are at most 1000 distinct seeds.
					int Index = Generator.Next(NotFriendList.Count - 1);
					if(NotFriendRandomIndex.Contains(Index))
					{
						continue;
					}
					
					NotFriendRandomIndex.Add(Index);
				}
				
				int SelectCount = 0;
				foreach(int LuckUnitID in NotFriendRandomIndex)
				{
					if(SelectCount >= AssistCount)
					{
						break;
					}
					
					// Chosen non-friends are appended in the order their indices were drawn.
					QuestHelperUserDataList.Add(NotFriendList[LuckUnitID]);
					SelectCount++;
				}
			}
			else
			{
				QuestHelperUserDataList.AddRange(NotFriendList);
			}

			
			//代役ユーザーをリストに追加
			int NotFriendCount = DummyUserList.Count;
			int DummyCount = DRDataManager.Instance.ParameterManager.UserParameters.DummyHelperCount;
			int SelectDummyCount = 0;
			for(int Index = 0; Index < NotFriendCount; ++Index)
			{
				// Selection sampling: Chance is uniform from 1 to the number of dummies left, and
				// a dummy is taken when Chance is within the number still needed, which yields
				// exactly min(DummyCount, dummy total) picks in list order. Example with three
				// dummies and DummyCount 1: the first is taken if Chance (1–3) is 1; failing that,
				// the second if Chance (1–2) is 1; failing both, the third's Chance can only be 1,
				// so it is taken. DummyCount 0 adds none.
				int Chance = Generator.Next(1, NotFriendCount - Index + 1);
				if(Chance <= DummyCount - SelectDummyCount)
				{
					QuestHelperUserDataList.Add(DummyUserList[Index]);
					SelectDummyCount++;
				}
			}
		}
		
		//ソートの設定
		switch (NowListType)
		{
			// Loads the sort type and order saved for whichever tab is being restored into the
			// sort button manager.
			case ListType.HelperUser:
				SettingSortData(RefSortData.QuestHelperUserListType, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.QuestHelperList), DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.QuestHelperList), RefSortData.QuestHelperUserSortTypeList);
				break;
			case ListType.HelperUnit:
				SettingSortData(RefSortData.QuestHelperUnitListType, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.QuestHelperUnitList), DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.QuestHelperUnitList), RefSortData.QuestHelperUnitSortTypeList);
				break;
		}
		
		// The user row count is fixed here and is not changed by later re-sorts.
		QuestHelperUserListCount = QuestHelperUserDataList.Count;

		SettingQuestHelperUnitDataList();

		// Five units per row, rounded up: 12 units give Mathf.CeilToInt(2.4) = 3 rows holding
		// units 0–4, 5–9 and 10–11; no units gives 0 rows.
		QuestHelperUnitGroupListCount = Mathf.CeilToInt(QuestHelperUnitDataList.Count / 5f);
		// This first grouping uses the unsorted order; the unit branch below sorts and groups
		// again.
		SettingInstanceUnitGroup();
		
		switch (NowListType)
		{
			case ListType.HelperUser:
				// The other tab's row elements are hidden before the shown tab starts.
				for(int Index = 0; Index < RefHelperUnitDataElementList.Count; ++Index)
				{
					RefHelperUnitDataElementList[Index].gameObject.SetActive(false);
				}

				QuestHelperUserDataList = DRSortUtility.SortQuestHelperListData(RefSortData.SortButtonManager.NowSortType, RefSortData.SortButtonManager.NowSortOrderType, QuestHelperUserDataList, out QuestHelperUserFilterDataDictionary);
				StartQuestHelperUserList();
				break;

			case ListType.HelperUnit:
				for(int Index = 0; Index < RefHelperUserDataElementList.Count; ++Index)
				{
					RefHelperUserDataElementList[Index].gameObject.SetActive(false);
				}
				
				QuestHelperUnitDataList = DRSortUtility.SortQuestHelperUnitListData(RefSortData.SortButtonManager.NowSortType, RefSortData.SortButtonManager.NowSortOrderType, QuestHelperUnitDataList, out QuestHelperUnitFilterDataDictionary);
				SettingInstanceUnitGroup();

				StartQuestHelperUnitList();
				break;
		}
	}

	/// <summary>
	/// 依頼サポート選択リストの初期化を行う
	/// </summary>
	/// <returns>true:初期化を行った false:初期化はされていない</returns>
	private bool InitializeQuestHelperUserList()
	{
		//初期化開始フラグが有効であれば処理を行わない
		if(IsInitialize == true)
		{
			// After the first list start that follows a full scene start, later starts return
			// false and their caller queues a rebuild instead.
			return false;
		}
		
		//初期化完了フラグを有効化
		IsInitialize = true;
		
		//UIの移動バッファをクリア
		RefSlideFadeUIData.InitializeMoveUI();

		//リストの初期化処理を行う
		InitializeQuestHelperUserListData();
		
		//UIの移動データを更新し移動させる
		RefSlideFadeUIData.StartMoveUI();
		
		return true;
	}

	/// <summary>
	/// 依頼サポート選択ユニットリストの初期化を行う
	/// </summary>
	/// <returns>true:初期化を行った false:初期化はされていない</returns>
	private bool InitializeQuestHelperUnitList()
	{
		//初期化開始フラグが有効であれば処理を行わない
		if(IsInitialize == true)
		{
			return false;
		}
		
		//初期化完了フラグを有効化
		IsInitialize = true;
		
		//UIの移動バッファをクリア
		RefSlideFadeUIData.InitializeMoveUI();
		
		//リストの初期化処理を行う
		InitializeQuestHelperUnitListData();
		
		//UIの移動データを更新し移動させる
		RefSlideFadeUIData.StartMoveUI();
		
		return true;
	}

	/// <summary>
	/// 依頼サポートユーザーリストのデータを初期化
	/// </summary>
	private void InitializeQuestHelperUserListData()
	{
		float HeightCount = 0;
		for(int Index = 0; Index < RefHelperUserDataElementList.Count; ++Index)
		{
			// Rows 0 to count − 1 are shown and the rest are hidden; with a count of 0 every row
			// is hidden.
			bool IsShow = Index <= QuestHelperUserListCount - 1;
			RefHelperUserDataElementList[Index].gameObject.SetActive(IsShow);
			if(IsShow == true)
			{
				Transform TweenParentTransform = RefHelperUserDataElementList[Index].GetTweenParentTransform();
				// Each shown row's tween parent slides in from x 800 to x 0 at its current height,
				// and the row receives OnFinishSlideInMove when it arrives.
				Vector3 NormalStartPosition = new Vector3(800, TweenParentTransform.localPosition.y, 0);
				Vector3 NormalEndPosition = new Vector3(0, TweenParentTransform.localPosition.y, 0);
				RefSlideFadeUIData.AddMoveUI(RefHelperUserDataElementList[Index].GetTweenParentTransform().gameObject,
				                             false,
				                             NormalStartPosition,
				                             NormalEndPosition,
				                             RefHelperUserDataElementList[Index].gameObject, "OnFinishSlideInMove",
				                             RefHelperUserDataElementList[Index].transform);
				HeightCount -= NowScrollListData.WrapContent.itemSize;
			}
		}
		
		//リストの表示をしない場合はバーを非表示
		NowScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(QuestHelperUserListCount > 0);
		
		//ダミー座標の設定
		NowScrollListData.DammyElementWidget.height = 1;
		
		//リストが1件以上ある場合、リストを更新
		if(QuestHelperUserListCount > 0)
		{
			// RefreshList is skipped for an empty list; in that case the scroll bar has just been
			// hidden.
			NowScrollListData.RefreshList(DRScrollListData.ListType.Vertical, QuestHelperUserListCount, OnQuestHelperElementVisible, true);
		}
		
		//クエストサポートのリストを移動する用に更新
		RefSlideFadeUIData.SortingAdditionalUIDataHeight();
		
		//リストスクロールをリセットしておく
		OnResetHelperUserListScroll();
	}
	
	/// <summary>
	/// 依頼サポートユニットリストのデータを初期化
	/// </summary>
	private void InitializeQuestHelperUnitListData()
	{
		//表示する要素をセットアップ
		float HeightCount = 0;
		for(int Index = 0; Index < RefHelperUnitDataElementList.Count; ++Index)
		{
			bool IsShow = Index <= QuestHelperUnitGroupListCount - 1;
			// Rows are stacked downward one itemSize apart: with an item size of 100 they sit at y
			// 0, -100, -200 and so on; hidden rows are placed too.
			RefHelperUnitDataElementList[Index].gameObject.transform.localPosition = new Vector3(0, HeightCount, 0);
			RefHelperUnitDataElementList[Index].gameObject.SetActive(IsShow);
			HeightCount -= NowScrollListData.WrapContent.itemSize;
		}
		
		Vector3 NormalStartPosition = new Vector3(800, -70, 0);
		Vector3 NormalEndPosition = new Vector3(-10, -70, 0);
		// Unlike the user tab, the whole unit list container slides in as one piece, with no
		// completion message.
		RefSlideFadeUIData.AddMoveUI(RefQuestHelperUnitListTweenObj,
		                             false,
		                             NormalStartPosition,
		                             NormalEndPosition,
		                             gameObject, string.Empty,
		                             null);

		//リストの表示をしない場合はバーを非表示
		NowScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(QuestHelperUnitGroupListCount > 0);
		
		//ダミー座標の設定
		NowScrollListData.DammyElementWidget.height = 1;
		
		//リストが1件以上ある場合、リストを更新
		if(QuestHelperUnitGroupListCount > 0)
		{
			NowScrollListData.RefreshList(DRScrollListData.ListType.Vertical, QuestHelperUnitGroupListCount, OnQuestHelperUnitGroupElementVisible, true);
		}
		
		//クエストサポートのリストを移動する用に更新
		RefSlideFadeUIData.SortingAdditionalUIDataHeight();
		
		//リストスクロールをリセットしておく
		OnResetHelperUnitListScroll();
		// After the scroll bar is zeroed, the scroll view itself is also reset to its start
		// position.
		NowScrollListData.ListScrollView.ResetPosition();
	}
	
	/// <summary>
	/// 依頼サポートリストの表示リストが表示された時
	/// </summary>
	private void OnQuestHelperElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		// Wrap content may pass a negative real index; its absolute value is the data row, so -3
		// shows row 3.
		realIndex = Mathf.Abs(realIndex);
		DRQuestHelperUserDataWindow ElementListManager = elementObject.GetComponent<DRQuestHelperUserDataWindow>();
		if(ElementListManager == null)
		{
			return;
		}
		
		// A row past the end of the data keeps whatever it showed before.
		if(realIndex >= QuestHelperUserDataList.Count)
		{
			return;
		}
		
		ElementListManager.SetUpHelperData(this, QuestHelperUserDataList[realIndex], realIndex);
		
		//表示時に追加UIデータ位置を更新
		RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
	}

	/// <summary>
	/// 依頼サポートユニットグループ要素が表示された時
	/// </summary>
	private void OnQuestHelperUnitGroupElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		realIndex = Mathf.Abs(realIndex);
		DRUnitIconGroupData UnitDataListManager = elementObject.GetComponent<DRUnitIconGroupData>();
		if(UnitDataListManager == null)
		{
			return;
		}
		
		// An index past the last five-unit group is ignored.
		if(realIndex >= InstanceUnitGroupDictionary.Count)
		{
			return;
		}

		UnitDataListManager.SettingUnitIconData(realIndex, this, InstanceUnitGroupDictionary[realIndex], RefSlideFadeUIData, RefSortData);
	}

	/// <summary>
	/// 依頼サポートリストの開始処理
	/// </summary>
	private void StartQuestHelperUserList()
	{
		//現在のリストを更新
		NowListType = ListType.HelperUser;

		//リストタイプ情報を保存しておく
		DRPlayerPrefs.SetInt(DRCommonUIUtility.QuestHelperListTabTypeSaveKey, (int)NowListType);
		
		//リストを更新
		NowScrollListData = RefQuestHelperUserScrollListData;
		// Stops the periodic wrap-content refresh, which only the unit tab starts.
		if(IsInvoking("RefreshWrapContent") == true)
		{
			CancelInvoke("RefreshWrapContent");
		}
		
		//固定リストのスクロールバーの表示
		RefQuestHelperUserScrollListData.ListScrollBar.gameObject.SetActive(true);
		// The inactive tab's scroll bar is hidden and parked at x 800, while the active one sits
		// at x 312.
		RefQuestHelperUnitScrollListData.ListScrollBar.gameObject.SetActive(false);

		//スクロールバーの座標を移動	
		RefQuestHelperUserScrollListData.ListScrollBar.gameObject.transform.localPosition = new Vector3(312, 264, 0);
		RefQuestHelperUnitScrollListData.ListScrollBar.gameObject.transform.localPosition = new Vector3(800, 272, 0);
		
		RefQuestHelperUserScrollListData.ListScrollBar.ForceUpdate();
		
		//ユーザーリストの表示オブジェクトの表示・非表示
		RefQuestHelperUserListColliderObj.SetActive(true);
		RefQuestHelperUnitListColliderObj.SetActive(false);
		
		//リストセレクトボタンの表示・非表示
		RefHelperUserTabData.ArrowSprite.gameObject.SetActive(true);
		RefHelperUnitTabData.ArrowSprite.gameObject.SetActive(false);
		
		//タブの設定を行う
		RefHelperUserTabData.BackgroundSprite.spriteName = "Shop_LimitButton_Select";
		RefHelperUnitTabData.BackgroundSprite.spriteName = "Shop_LimitButton";
		
		//リストを初期化表示する
		if(InitializeQuestHelperUserList() == true)
		{
			// On the first start after a full scene start the list has just been built and slid
			// in; otherwise the rebuild runs as a callback when the current temporary move ends.
			return;
		}
		
		//ユーザーリストの再作成を行わせる
		RefSlideFadeUIData.EndTempMoveUIDataMove(gameObject, "ReCreateQuestHelperUserList");
	}
	
	/// <summary>
	/// 依頼サポートリストの開始処理
	/// </summary>
	private void StartQuestHelperUnitList()
	{
		//現在のリストを更新
		NowListType = ListType.HelperUnit;

		//リストタイプ情報を保存しておく
		DRPlayerPrefs.SetInt(DRCommonUIUtility.QuestHelperListTabTypeSaveKey, (int)NowListType);
		
		//リストを更新
		NowScrollListData = RefQuestHelperUnitScrollListData;
		// Repeats every 0.1 s after a first wait of 0.1 s, until starting the user tab cancels it.
		InvokeRepeating("RefreshWrapContent", 0.1f, 0.1f);
		
		//固定リストのスクロールバーの表示
		RefQuestHelperUserScrollListData.ListScrollBar.gameObject.SetActive(false);
		RefQuestHelperUnitScrollListData.ListScrollBar.gameObject.SetActive(true);
		
		//スクロールバーの座標を移動	
		RefQuestHelperUserScrollListData.ListScrollBar.gameObject.transform.localPosition = new Vector3(800, 264, 0);
		RefQuestHelperUnitScrollListData.ListScrollBar.gameObject.transform.localPosition = new Vector3(312, 272, 0);
		
		RefQuestHelperUnitScrollListData.ListScrollBar.ForceUpdate();

		//ユーザーリストの表示オブジェクトの表示・非表示
		RefQuestHelperUserListColliderObj.SetActive(false);
		RefQuestHelperUnitListColliderObj.SetActive(true);
		
		//リストセレクトボタンの表示・非表示
		RefHelperUserTabData.ArrowSprite.gameObject.SetActive(false);
		RefHelperUnitTabData.ArrowSprite.gameObject.SetActive(true);
		
		//タブの設定を行う
		RefHelperUserTabData.BackgroundSprite.spriteName = "Shop_LimitButton";
		RefHelperUnitTabData.BackgroundSprite.spriteName = "Shop_LimitButton_Select";
		
		//リストを初期化表示する
		if(InitializeQuestHelperUnitList() == true)
		{
			return;
		}
		
		//ユニットリストの再作成を行わせる
		RefSlideFadeUIData.EndTempMoveUIDataMove(gameObject, "ReCreateQuestHelperUnitList");
	}

	/// <summary>
	/// ヘルパーユーザーリストスクロールバーのリセット
	/// </summary>
	private void OnResetHelperUserListScroll()
	{
		// Scroll bar values run from 0 to 1, and 0 is the start of the list.
		RefQuestHelperUserScrollListData.ListScrollBar.value = 0;
	}
	
	/// <summary>
	/// ヘルパーユニットリストスクロールバーのリセット
	/// </summary>
	private void OnResetHelperUnitListScroll()
	{
		RefQuestHelperUnitScrollListData.ListScrollBar.value = 0;
	}
	
	/// <summary>
	/// ソートデータの設定
	/// </summary>
	private void SettingSortData(DRSortUtility.ListTypeID defaultListType, DRSortUtility.SortTypeID nowSortType, DRSortUtility.ListOrderTypeID orderType, List<DRSortUtility.SortTypeID> sortTypeList)
	{
		//ソートデフォルトリストIDを設定
		RefSortData.SortButtonManager.ListType = defaultListType;
		//現在のソートを設定
		RefSortData.SortButtonManager.NowSortType = nowSortType;
		//現在のソート順を設定
		RefSortData.SortButtonManager.NowSortOrderType = orderType;
		//ソートリストを設定
		RefSortData.SortButtonManager.SortActiveButtonList = sortTypeList;
		//ボタンの更新
		RefSortData.SortButtonManager.RefreshButton();
	}
	
	/// <summary>
	/// インスタンスユニットグループの作成
	/// </summary>
	private void SettingInstanceUnitGroup()
	{
		// Rebuilds all groups from scratch: group Index holds units Index*5 to Index*5+4, and only
		// the last group may be shorter.
		InstanceUnitGroupDictionary.Clear();
		List<DRDataPlayerUnitInstance> UnitDataList = new List<DRDataPlayerUnitInstance>();
		int DataNumber = 0;
		for(int Index = 0; Index < QuestHelperUnitGroupListCount; ++Index)
		{
			// Each group gets its own new list, so no two dictionary values share a list.
			UnitDataList = new List<DRDataPlayerUnitInstance>();
			DataNumber = Index * 5;
			for (int DataIndex = DataNumber; DataIndex < DataNumber + 5; ++DataIndex)
			{
				// Stops at the end of the unit list, so with 7 units group 1 holds only units 5
				// and 6.
				if(DataIndex > QuestHelperUnitDataList.Count - 1)
				{
					break;
				}
				UnitDataList.Add(QuestHelperUnitDataList[DataIndex]);
			}
			
			InstanceUnitGroupDictionary.Add(Index, UnitDataList);
		}
	}
	
	/// <summary>
	/// クエストのヘルパーリストを設定
	/// </summary>
	private void SettingQuestHelperUnitDataList()
	{
		// The unit list and the unit-to-user cache are replaced with new objects on each call and
		// filled in user-list order.
		QuestHelperUnitDataList = new List<DRDataPlayerUnitInstance>();
		CacheAssistUserDictionary = new Dictionary<long, DRAssistUser>();
		for (int Index = 0; Index < QuestHelperUserDataList.Count; ++Index)
		{
			for(int UnitIndex = 0; UnitIndex < QuestHelperUserDataList[Index].Player.LeaderUnits.Count; ++UnitIndex)
			{
				// Non-friends contribute only their first leader unit; friends contribute every
				// leader unit that is not null.
				if(UnitIndex > 0 && QuestHelperUserDataList[Index].IsFriend == false)
				{
					continue;
				}
				
				if(QuestHelperUserDataList[Index].Player.LeaderUnits[UnitIndex] == null)
				{
					continue;
				}
				
				QuestHelperUnitDataList.Add(QuestHelperUserDataList[Index].Player.LeaderUnits[UnitIndex]);
				// Dictionary.Add throws if the same unit ID appears twice among the listed users'
				// leader units.
				CacheAssistUserDictionary.Add(QuestHelperUserDataList[Index].Player.LeaderUnits[UnitIndex].ID, QuestHelperUserDataList[Index]);
			}
		}
	}
	
	/// <summary>
	/// ラップコンテントの再描画をコールバック
	/// </summary>
	private void RefreshWrapContent()
	{
		// Skipped during a drag so rows are not re-laid mid-drag.
		if(RefQuestHelperUnitScrollListData.IsDraggingScroll() == true)
		{
			return;
		}
		
		RefQuestHelperUnitScrollListData.WrapContent.WrapContent();
		// Moves the value by 0.001 and back, so it ends where it started; at 1 or above it steps
		// down first, otherwise up first, so the value between the two steps stays inside 0 to 1.
		if(RefQuestHelperUnitScrollListData.ListScrollBar.value >= 1)
		{
			RefQuestHelperUnitScrollListData.ListScrollBar.value -= 0.001f;
			RefQuestHelperUnitScrollListData.ListScrollBar.value += 0.001f;
		}
		else
		{
			RefQuestHelperUnitScrollListData.ListScrollBar.value += 0.001f;
			RefQuestHelperUnitScrollListData.ListScrollBar.value -= 0.001f;
		}
	}
}
