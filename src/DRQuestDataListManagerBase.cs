/*
 * Builds a vertically stacked, pool-backed list of quest, quest-group or category rows and
 * registers their slide moves with the shared slide controller. Scene start runs
 * InitializeQuestList. That method clears the previous rows, picks a builder by RefQuestListType
 * and fills it from the subclass's data getter. Each builder spawns rows at x -800 and registers a
 * move between there and the x that the row's CalculateSpecialMovePosition returns. QuestDataList
 * holds the spawned rows and is the shared state read by despawning, the exit move and index
 * lookup. The panel clip and scroll are set before building and reset afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DRData;

public abstract class DRQuestDataListManagerBase
	: MonoBehaviour
{
	/// <summary>
	/// クエストの一覧を表示する形式
	/// </summary>
	public enum QuestDataListType
	{
		QuestCategory,			//カテゴリー一覧
		QuestGroup,				//クエストグループ一覧
		Quest,					//クエスト一覧
	}
	public QuestDataListType RefQuestListType;

	public UIScrollBar RefScrollData;
	public DRUIMoveSceneStart RefSlideFadeUIData;
	public UILabel RefTitleNameLabel;
	public GameObject RefQuestDataObj;
	public GameObject RefChallengeQuestDataObj;
	public UIPanel RefQuestPanel;
	public UIScrollView RefScrollView;

	public DRQuestGroupSwitchManager RefQuestGroupSwitchManager;
	
	/// <summary>
	/// With the defaults, row k (0-based from the top) rests at y = 255 - 122 * k: 255, 133, 11,
	/// -111.
	/// </summary>
	public float ListStartHeight = 255;
	public float ListStartXPos = 35.0f;
	public float ListStartYPos = -27.5f;
	public float ListHeight = 122;

	protected Transform QuestPanelTransform;
	public Vector4 ListClippingRange = new Vector4( 0, -7.5f, 1200f, 665.0f );

	public string PoolName;

	/// <summary>
	/// Spawned rows in display order, top row first; they come from the pool named PoolName and go
	/// back to it on reset.
	/// </summary>
	protected  List<GameObject> QuestDataList = new List<GameObject>();
	
	public GameObject RefAchievementMissionPopUpObj;

	protected abstract System.Collections.Generic.List<DRDataQuestGroup> GetDataQuestGroupList();
	protected abstract System.Collections.Generic.List<DRDataQuest> GetDataQuestList();
	protected abstract System.Collections.Generic.List<DRDataQuestCategory> GetDataQuestCategoryList();

	protected virtual void Start()
	{
		if( QuestPanelTransform == null )
		{
			QuestPanelTransform = RefQuestPanel.gameObject.transform;
		}
	}

	/// <summary>
	/// スタートシーン
	/// </summary>
	protected virtual void OnStartScene()
	{
		InitializeQuestList();
		RefSlideFadeUIData.StartMoveUI();
	}
	/// <summary>
	/// リストのタイプを切り替え
	/// </summary>
	protected virtual void OnSwitchQuestList()
	{
		if( RefQuestGroupSwitchManager == null ) { return; }

		SetQuestDataOutMove();

		RefQuestGroupSwitchManager.OnSwitchTargetScene();
	}

	/// <summary>
	/// クエストリスト退場
	/// </summary>
	public virtual void SetQuestDataOutMove()
	{
		// Clears queued moves first, then queues each row with x -800 and its current position as
		// the two ends of its move.
		RefSlideFadeUIData.InitializeMoveUI();

		Vector3 currentPos;
		for( int i = 0; i < QuestDataList.Count; i++ )
		{
			currentPos = QuestDataList[i].gameObject.transform.localPosition;
			RefSlideFadeUIData.AddMoveUI( QuestDataList[i], false, new Vector3( -800, currentPos.y, currentPos.z ), currentPos, QuestDataList[i].gameObject.transform );
			QuestDataList[i].gameObject.GetComponent<DRQuestDataWindowBase>( ).AutoCalculateSpecialMove( false );
		}
	}

	public GameObject GetQuestData( int Index )
	{
		// Returns null for any index at or past the end.
		if( QuestDataList.Count <= Index ) { return null; }

		return QuestDataList[Index];
	}

	protected void InitializeQuestList()
	{
		SettingTitleName();
		
		//クエストリストの描画設定
		RefQuestPanel.baseClipRegion = new Vector4( 0, ListClippingRange.y, ListClippingRange.z, ListClippingRange.w );
		// While rows are built, the clip region uses ListClippingRange.y and the panel sits at the
		// start offset; both go back to zero once building ends.
		RefQuestPanel.gameObject.transform.localPosition = new Vector3( ListStartXPos, ListStartYPos, RefQuestPanel.gameObject.transform.localPosition.z );

		RefSlideFadeUIData.IsListPage = true;

		// Despawns the old rows before new ones are spawned into the same pool.
		ResetQuestList();

		RefSlideFadeUIData.InitializeMoveUI();
		// Zeroed before building because CreateQuestDataList may set its own value to bring the
		// current quest into view.
		RefScrollData.value = 0;

		switch( RefQuestListType )
		{
		default: break;
		case QuestDataListType.QuestCategory:	//カテゴリー一覧
			CreateQuestCategoryDataList( GetDataQuestCategoryList() );
			break;

		case QuestDataListType.QuestGroup:		//クエストグループ一覧
			CreateQuestGroupDataList( GetDataQuestGroupList() );
			break;

		case QuestDataListType.Quest:			//クエスト一覧
			CreateQuestDataList( GetDataQuestList() );
			break;
		}

		RefQuestPanel.baseClipRegion = new Vector4( 0, 0, ListClippingRange.z, ListClippingRange.w );
		RefQuestPanel.clipOffset = Vector2.zero;
		RefQuestPanel.gameObject.transform.localPosition = Vector3.zero;
		
		//データ数が3件以下の場合は、スクロールを押せないようにして、スクロールさせない
		RefScrollView.disableDragIfFits = ( QuestDataList.Count <= 3 );
		// Three or fewer rows fit without dragging, so the scroll is forced to the top. With that
		// few rows the builder never sets a focus value, since that needs a current index above
		// four and the largest possible is 3 + 1 = 4.
		if( RefScrollView.disableDragIfFits == true )
		{
			RefScrollData.value = 0f;
		}
		RefScrollView.UpdatePosition();
	}

	private void SettingTitleName()
	{
		if( RefTitleNameLabel == null ) { return; }

		// Cleared first so the category list, or a missing selection, shows no title.
		RefTitleNameLabel.text = string.Empty;

		switch( RefQuestListType )
		{
		case QuestDataListType.QuestCategory:
			break;

		case QuestDataListType.QuestGroup:
			if( DRTemporaryGameData.DRQuestSelectData.SelectQuestCategoryData != null )
			{
				RefTitleNameLabel.text = DRTemporaryGameData.DRQuestSelectData.SelectQuestCategoryData.Name;
			}

			break;

		case QuestDataListType.Quest:
			if( DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData != null )
			{
				RefTitleNameLabel.text = DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.Name;
			}

			break;
		}
	}

	private void ResetQuestList()
	{
		// Must run before Clear, because the despawn walks QuestDataList.
		DespawnAllListPool( PoolName );
		QuestDataList.Clear();
	}

	protected void SettingPreviousScrollValue( DRTemporaryGameData.PreviousScrollData.ScrollType type )
	{
		if( DRTemporaryGameData.PreviousScrollData.GetScrollValueChange( type ) == true )
		{
			RefScrollView.verticalScrollBar.value = DRTemporaryGameData.PreviousScrollData.GetPreviousScrollValue( type );
			// Clearing the flag makes the restore happen once, so later frames leave the user's
			// scrolling alone.
			DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange( false, type );
		}
	}

	private void DespawnAllListPool( string poolName )
	{
		PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools[poolName];
		
		for( int i = 0; i < QuestDataList.Count; i++ )
		{
			pool.Despawn( QuestDataList[i].transform );
		}
	}

	private void CreateQuestGroupDataList( List<DRDataQuestGroup> questGroupList )
	{
		Transform rowTransform;
		PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools[PoolName];
		int index = 0;
		float calcGridHeight = ListStartHeight;
		GameObject questObj = RefQuestDataObj;
		// Only the first group's type decides the prefab; if it is Challenge, every row uses the
		// challenge prefab.
		if ( questGroupList.Count > 0 && questGroupList [0].Type == DRData.EQuestType.Challenge )
		{
			questObj = RefChallengeQuestDataObj;
		}
		// Iterates from the last element, so the last group is drawn at the top and index counts
		// rows from the top.
		for( int i = questGroupList.Count -1; i >= 0; i-- )
		{
			Vector3 position = new Vector3( -800.0f, calcGridHeight - ListHeight * index, 0 );
			//メッセージウィンドウを複製
			rowTransform = pool.Spawn( questObj.transform );
			rowTransform.localPosition = position;
			//メッセージウィンドウにクエストグループデータを適用
			DRQuestGroupDataWindow groupDataWindow = rowTransform.gameObject.GetComponent<DRQuestGroupDataWindow>();
			groupDataWindow.SetQuestListParam( this );
			groupDataWindow.SetQuestGroupData( questGroupList[i] );
			//リストに追加
			QuestDataList.Add( rowTransform.gameObject );
			float calcPos = groupDataWindow.CalculateSpecialMovePosition();
			RefSlideFadeUIData.AddMoveUI( rowTransform.gameObject, false, rowTransform.localPosition, new Vector3( calcPos, calcGridHeight - ListHeight * index, 0 ), rowTransform );
			index++;
		}
	}
	
	/// <summary>
	/// Quests that are not Unavailable are shown. Unavailable ones are shown only in Special or
	/// Triathlon groups with ShowAll set, or in Challenge groups that are unit-limit quests.
	/// </summary>
	private bool CheckQuestVisible( DRDataQuest quest )
	{
		if( quest.Status != EQuestStatus.Unavailable )
		{
			return( true );
		}
		
		if( quest.QuestGroup.Type == EQuestType.Special ||
		   quest.QuestGroup.Type == EQuestType.Triathlon )
		{
			if( quest.QuestGroup.ShowAll == true )
			{
				return( true );
			}
		}
		
		if( quest.QuestGroup.Type == EQuestType.Challenge &&
		    quest.QuestGroup.IsUnitLimitQuest == true )
		{
			return( true );
		}
		
		return( false );
	}
	
	private void CreateQuestDataList( List<DRDataQuest> questList )
	{
		Transform rowTransform;
		PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools[PoolName];
		int index = 0;
		float calcGridHeight = ListStartHeight;
		
		// One spacing for the whole list: if any quest, hidden or not, has time attack or a time
		// limit, every row is 17 taller, so 139 instead of 122 with the default height.
		float listHeight = questList.Any( x => x.TimeAttack == true || x.TimeLimit != null ) ?
			ListHeight + 17 : ListHeight;
		
		// Stays -1 until the topmost current row is found, then holds that row's 1-based position
		// plus one.
		int currentQuestIndex = -1;
		
		for( int i = questList.Count -1; i >= 0; i-- )
		{
			if( !CheckQuestVisible( questList[i] ) ){ continue; }
			
			Vector3 position = new Vector3( -800.0f, calcGridHeight - listHeight * index, 0 );
			//メッセージウィンドウを複製
			rowTransform = pool.Spawn( RefQuestDataObj.transform );
			rowTransform.localPosition = position;
			//メッセージウィンドウにクエストデータを適用
			DRQuestDataWindow questDataWindow = rowTransform.gameObject.GetComponent<DRQuestDataWindow>();
			questDataWindow.SetQuestListParam( this );
			questDataWindow.SetQuestData( questList[i] );
			//リストに追加
			QuestDataList.Add( rowTransform.gameObject );
			float calcPos = questDataWindow.CalculateSpecialMovePosition();
			RefSlideFadeUIData.AddMoveUI( rowTransform.gameObject, false, rowTransform.localPosition, new Vector3( calcPos, calcGridHeight - listHeight * index, 0 ), rowTransform );
			index++;
			
			// In unit-limit groups a row counts as current when the used-units record reports its
			// previous quest cleared; in other groups any quest that is not Unavailable counts.
			if( questList[i].QuestGroup.IsUnitLimitQuest )
			{
				if( DRTemporaryGameData.User.UsedUnits.IsPreviousQuestCleard( questList[i] ) )
				{
					if( currentQuestIndex < 0 ) 
					{
						currentQuestIndex = index + 1;
					}
				}
			}
			else
			{
				if( questList[i].Status != EQuestStatus.Unavailable ) 
				{
					if( currentQuestIndex < 0 ) 
					{
						currentQuestIndex = index + 1;
					}
				}
			}
		}
		{
			// 次のクエストが後ろの方にあった時スクロールを位置合わせしてあげる
			int maxQuestBelongList = 4;
			if( maxQuestBelongList < currentQuestIndex )
			{
				// Scrolls toward the current quest when it lies past the first four rows. Example:
				// with 10 rows and the match on the sixth row, currentQuestIndex is 7 and the
				// value is (7 - 4) / (10 - 4) = 0.5.
				RefScrollData.value = 1.0f * ( currentQuestIndex - maxQuestBelongList ) / ( index - maxQuestBelongList );
			}
		}
	}
	
	/// <summary>
	/// クエストカテゴリーリスト１を作成
	/// </summary>
	/// <param name="questList"></param>
	private void CreateQuestCategoryDataList( List<DRDataQuestCategory> questList )
	{
		// A null list leaves the list empty; this builder always uses RefQuestDataObj.
		if( questList == null ) { return; }

		Transform rowTransform;
		PathologicalGames.SpawnPool pool = PathologicalGames.PoolManager.Pools[PoolName];
		int index = 0;
		float calcGridHeight = ListStartHeight;
		for( int i = questList.Count - 1; i >= 0; i-- )
		{
			Vector3 position = new Vector3( -800.0f, calcGridHeight - ListHeight * index, 0 );
			//メッセージウィンドウを複製
			rowTransform = pool.Spawn( RefQuestDataObj.transform );
			rowTransform.localPosition = position;
			//メッセージウィンドウにクエストカテゴリーデータを適用
			DRQuestCategoryDataWindow categoryDataWindow = rowTransform.gameObject.GetComponent<DRQuestCategoryDataWindow>();
			categoryDataWindow.SetQuestListParam( this );
			categoryDataWindow.SetQuestCategoryData( questList[i] );
			//リストに追加
			QuestDataList.Add( rowTransform.gameObject );
			float calcPos = categoryDataWindow.CalculateSpecialMovePosition();
			RefSlideFadeUIData.AddMoveUI( rowTransform.gameObject, false, rowTransform.localPosition, new Vector3( calcPos, calcGridHeight - ListHeight * index, 0 ), rowTransform );
			index++;
		}
	}
	
	/// <summary>
	/// クエストごとのTipsPopUp作成
	/// </summary>
	/// <param name="popUpObj"></param>
	/// <param name="closeDelegate"></param>
	/// <returns></returns>
	protected bool CreateQuestTipsPopUp( GameObject popUpObj, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate )
	{
		if( popUpObj == null )
		{
			return false;
		}

		// Each successful call dequeues one URL, so every popup consumes one queued tip.
		if( DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Count <= 0 )
		{
			return false;
		}

		DRWebViewSceneController.CreateWebViewPopUp( DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Dequeue(), string.Empty, popUpObj, gameObject.transform, true, closeDelegate, DRCommonPopUpUIBase.EPriorityLevel.Game );

		return true;
	}
	/// <summary>
	/// 称号獲得ポップアップ作成
	/// </summary>
	/// <returns>生成成功最後</returns>
	protected bool CreateAchievementMissionPopUp( DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate )
	{
		// Returns false without a popup prefab or when no achieved mission IDs are pending; true
		// means the popup was created.
		if( RefAchievementMissionPopUpObj == null || DRTemporaryGameData.Network.AchievedMissionIDs.Count <= 0 )
		{
			return false;
		}

		DRCommonUIUtility.CreateAchievementMissionPopUp( RefAchievementMissionPopUpObj, gameObject.transform, closeDelegate, false );
		return true;
	}
}
