/*
 * Fills one group of unit icon slots from a data list and records which slots are shown. Each
 * SettingUnitIconData overload walks RefUnitIconList by index and hides slots past the end of the
 * data. The rest are shown, filled through SetUpUnitData with the sort-dependent sub value, given
 * a selection frame and number, and appended to ActiveUnitDataList. The owned-unit overload for
 * DRUnitSelectUIManager can mark icons found in the reinforce-material or sale lists of
 * DRTemporaryGameData, numbered by their position there. The encyclopedia and quest-helper
 * overloads always clear selection state.
 */
using System.Collections.Generic;
using DRData;
using UnityEngine;

/// <summary>
/// グループ内のユニット処理
/// </summary>
public class DRUnitIconGroupData : MonoBehaviour {

    /// <summary>
    /// アイコングループに何番目のグループか
    /// </summary>
    private int GroupIndex;
  
    /// <summary>
    /// ユニット選択メニュー
    /// </summary>
    private DRUnitSelectUIManager UnitSelectUIManager;

    /// <summary>
    /// クエスト画面のフレンド / ギルド員選択画面
    /// </summary>
    private DRQuestHelperSelectListManager QuestHelperSelectListManager;

    /// <summary>
    /// グループ内のユニットリスト
    /// </summary>
    public List<DRSelectUnitData> RefUnitIconList = new List<DRSelectUnitData>();
    
    /// <summary>
    /// 表示しているモデルのリスト
    /// </summary>
    private List<DRSelectUnitData> ActiveUnitDataList = new List<DRSelectUnitData>();

    /// <summary>
    /// アイコンのグループ データの設定
    /// </summary>
    /// <param name="groupIndex">グループ更新前のインデックス</param>
    /// <param name="unitDataList">アイコンのユニットデータ</param>
    public void SettingUnitIconData( int groupIndex, DRUnitSelectUIManager manager, List<DRDataPlayerUnitInstance> unitDataList, DRUIMoveSceneStart slideFadeUIData, DRUnitSelectUIManager.SortData sortData )
    {
		GroupIndex = groupIndex;
		UnitSelectUIManager  = manager;
		// The active list is rebuilt on every call, so it holds only the slots shown for this data
		// set.
		ActiveUnitDataList.Clear();
		
		DRDataPlayerUnitInstance ListUnitData = null;
		
		bool IsSelectUnit = false;
		int SingleNumber = 0;
		//自身の設定
		for( int UnitIndex = 0, UnitNum = RefUnitIconList.Count; UnitIndex < UnitNum; UnitIndex++ )
		{
			//ユニット アイコンの設定
    	    if(UnitIndex > unitDataList.Count - 1){
    	        //アイコン数がリストサイズ以上の時は非表示
				if(RefUnitIconList[ UnitIndex ].gameObject.activeSelf == true)
				{
	    	        // A slot is hidden when its index reaches the data count: with 10 slots and 7
	    	        // units, slots 7 to 9 go inactive and stay out of ActiveUnitDataList.
	    	        RefUnitIconList[ UnitIndex ].gameObject.SetActive( false );
				}
    	    }else{
				//リストから情報取得
				ListUnitData = unitDataList[ UnitIndex ];
				
				//対象アイコン数以下の場合は表示
				if( RefUnitIconList[ UnitIndex ].gameObject.activeSelf == false){
				    // SetActive is called only when the state differs, so slots already in the
				    // right state are left alone.
				    RefUnitIconList[ UnitIndex ].gameObject.SetActive( true );
				}
				
				//選択タイプにより各パラメータ等切り替え
	    	    RefUnitIconList[ UnitIndex ].SetUpUnitData( ListUnitData, slideFadeUIData, manager, DRCommonUIUtility.GetSubDataValue(ListUnitData, sortData.SortButtonManager.NowSortType) );
				
				//天共リストタイプかつセットされたユニット情報と選択中ユニット情報が同一の場合はフレームが選択中に切り替わるのでここでチェック
				IsSelectUnit = (DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.SoloParty) && DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList != null && ListUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList.ID;
				// The frame shows as selected only on the solo-party screen, and only for the icon
				// whose unit ID matches SelectedUnitInUnitList; every other icon gets a cleared
				// frame.
				RefUnitIconList[ UnitIndex ].SwitchUnitSelectFrame( IsSelectUnit, false );
				
				//素材選択中の場合はそれ用に初期化
				if ((DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count > 0 || 
					DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count > 0) &&
					(DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial ||
					DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.Sale)) 
				{
	    	    	// Both checks run for either selection type, but each returns early unless
	    	    	// SelectType matches its own list, so at most one acts on the icon.
	    	    	CheckSelectedReinforcedSyntheticMaterial(RefUnitIconList[ UnitIndex ]);
	    	    	CheckSelectedSaleUnit(RefUnitIconList[ UnitIndex ]);
				}
				else
				{
					//素材ではないメニューの場合は非表示
					SingleNumber = 1;
					// This branch is also taken on the material or sale screen while both
					// selection lists are empty, so no number or mark shows there.
					RefUnitIconList[ UnitIndex ].RefreshSelectedNumber( false, SingleNumber );
					RefUnitIconList[ UnitIndex ].SetUpUnitSelect( false );
				}
				//アクティブリスト設定
				ActiveUnitDataList.Add( RefUnitIconList[ UnitIndex ] );
    	    }
		}
	}
	
	/// <summary>
	/// アイコンのグループ データの設定(ずかん用)
	/// </summary>
	/// <param name="groupIndex">グループ更新前のインデックス</param>
	/// <param name="encyclopediaList">アイコンのユニットデータ</param>
	public void SettingUnitIconData( int groupIndex, DRUnitSelectUIManager manager, List<DRDataEncyclopediaEntry> encyclopediaList, DRUIMoveSceneStart slideFadeUIData, DRUnitSelectUIManager.SortData sortData )
	{
		DRSelectUnitData	unitIcon       = null;
		
		GroupIndex = groupIndex;
		UnitSelectUIManager  = manager;
		ActiveUnitDataList.Clear();
		
		DRDataPlayerUnitBase ListUnitData = null;
		
		int SingleNumber = 0;
		//自身の設定
		for( int UnitIndex = 0, UnitNum = RefUnitIconList.Count; UnitIndex < UnitNum; UnitIndex++ )
		{
			// The encyclopedia overload fills icons from each entry's base unit and passes the
			// entry's CollectionStatus to SetUpUnitData.
			unitIcon = RefUnitIconList[UnitIndex];
			
			//ユニット アイコンの設定
    	    if(UnitIndex > encyclopediaList.Count - 1){
    	        //アイコン数がリストサイズ以上の時は非表示
				if( unitIcon.gameObject.activeSelf == true){
	    	        unitIcon.gameObject.SetActive(false);
				}
    	    }else{
				//リストから情報取得
				ListUnitData = encyclopediaList[ UnitIndex ].PlayerUnit;
				
				//対象アイコン数以下の場合は表示
				if( unitIcon.gameObject.activeSelf == false){
				    unitIcon.gameObject.SetActive( true );
				}
				
				//選択タイプにより各パラメータ等切り替え
	    	    unitIcon.SetUpUnitData( ListUnitData, slideFadeUIData, manager, DRCommonUIUtility.GetSubDataValue(ListUnitData, sortData.SortButtonManager.NowSortType) , encyclopediaList[UnitIndex].CollectionStatus );
				
				// Encyclopedia icons never show a selected frame, select mark or number, whatever
				// SelectType is.
				unitIcon.SwitchUnitSelectFrame( false, false );
				
				//素材ではないメニューの場合は非表示
				unitIcon.SetUpUnitSelect( false );
				
				SingleNumber = 1;
				unitIcon.RefreshSelectedNumber( false, SingleNumber );
				
				//アクティブリスト設定
				ActiveUnitDataList.Add( unitIcon );
    	    }
		}
	}
	
	/// <summary>
	/// アイコンのグループ データの設定
	/// </summary>
	/// <param name="groupIndex">グループ更新前のインデックス</param>
	/// <param name="unitDataList">アイコンのユニットデータ</param>
	public void SettingUnitIconData( int groupIndex, DRQuestHelperSelectListManager manager, List<DRDataPlayerUnitInstance> unitDataList, DRUIMoveSceneStart slideFadeUIData, DRQuestHelperSelectListManager.SortData sortData )
	{
		GroupIndex = groupIndex;
		// UnitSelectUIManager is left unchanged here; SwitchSelectedUnitNumber uses it and is
		// reached only from the DRUnitSelectUIManager overload.
		QuestHelperSelectListManager  = manager;
		ActiveUnitDataList.Clear();
		
		DRDataPlayerUnitInstance ListUnitData = null;
		DRAssistUser             AssistUser   = null; // フレンド / ギルド員の時に使用
		
		int SingleNumber = 0;
		
		//自身の設定
		for( int UnitIndex = 0; UnitIndex < RefUnitIconList.Count; UnitIndex++ )
		{
			//ユニット アイコンの設定
			if(UnitIndex > unitDataList.Count - 1){
			    //アイコン数がリストサイズ以上の時は非表示
			    if(RefUnitIconList[ UnitIndex ].gameObject.activeSelf == true)
			    {
			        RefUnitIconList[ UnitIndex ].gameObject.SetActive( false );
			    }
			}else{
			    //リストから情報取得
			    ListUnitData = unitDataList[ UnitIndex ];
			    
			    //対象アイコン数以下の場合は表示
			    if(RefUnitIconList[ UnitIndex ].gameObject.activeSelf == false){
			        // Each shown slot then looks up the cached assist user by unit ID, and that
			        // user's Player and IsFriend values go into SetUpUnitData.
			        RefUnitIconList[ UnitIndex ].gameObject.SetActive( true );
			    }
			
			    //フレンド / ギルド員情報を取得
			    AssistUser = QuestHelperSelectListManager.GetCacheAssistUser(ListUnitData.ID);
			    
			    //選択タイプにより各パラメータ等切り替え
				RefUnitIconList[ UnitIndex ].SetUpUnitData( ListUnitData, slideFadeUIData, manager, DRCommonUIUtility.GetSubDataValue(ListUnitData, sortData.SortButtonManager.NowSortType), AssistUser.Player, AssistUser.IsFriend );
			
				//他と同じなのでここでフレームが選択中になってるかチェック
				RefUnitIconList[ UnitIndex ].SwitchUnitSelectFrame( false, false );
			
				//クエスト画面のフレンド / ギルド員選択メニューの場合は非表示
				RefUnitIconList[ UnitIndex ].SetUpUnitSelect( false );
				
				//強化合成の素材ではないメニューの場合は非表示
				SingleNumber = 1;
				// Quest-helper icons always end with no selected frame, mark or number.
				RefUnitIconList[ UnitIndex ].RefreshSelectedNumber( false, SingleNumber );
				
				//アクティブリスト設定
				ActiveUnitDataList.Add( RefUnitIconList[ UnitIndex ] );
			}
		}
	}
	
	/// <summary>
	/// ユニット アイコンが所属するグループインデックスを更新
	/// </summary>
	/// <param name="index">更新後のインデックス</param>
	public void RefreshGroupIndex( int index ) {
	
		GroupIndex = index;
	}

	/// <summary>
	/// ユニット アイコンの所属する、グループインデックスを返す
	/// </summary>
	/// <returns>所属するグループインデックス</returns>
	public int GetGroupIndex(){
	
		return GroupIndex;
	}
	
	/// <summary>
	/// 表示中モデルリストを返す
	/// </summary>
	/// <returns>グループ内で表示中のアイコン リスト</returns>
	public List<DRSelectUnitData> GetActiveUnitDataList(){
	
		// The live list is returned, so a caller holding it sees the contents replaced by the next
		// SettingUnitIconData call.
		return ActiveUnitDataList;
	}
	
	/// <summary>
	/// グループ内の表示ユニットのうちで、選択ユニットが存在するか判定
	/// </summary>
	/// <returns>グループ内に選択ユニットが存在すれば「true」を返す</returns>
	public bool HasSelectedUnit(){
	    
		bool HasSelected = false;
		
		//自身の設定
		for( int UnitIndex = 0, UnitNum = RefUnitIconList.Count; UnitIndex < UnitNum; UnitIndex++ )
		{
			// Every slot in RefUnitIconList is scanned, hidden ones included, and the scan stops
			// at the first selected icon.
			if( RefUnitIconList[UnitIndex].IsSelected() == true ){
				HasSelected = true;
				break;
			}
	    }
	
		return HasSelected;
	}
	
	/// <summary>
	/// 選択中の強化合成素材ユニット更新＆アイコン側数字更新
	/// </summary>
	private void CheckSelectedReinforcedSyntheticMaterial(DRSelectUnitData SelectUnitData)
	{
		//強化合成の素材選択中ではない場合は何もしない
		if (DRFormationDataListUIUtility.SelectType != DRFormationDataListUIUtility.SelectTypeID.ReinforcedSyntheticMaterial)
		{
			return;
		}
		
		//素材ユニットが一つもない場合は終わり
		if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count <= 0)
		{
			// When the sale list has entries but this list is empty, the caller's count test still
			// passes; here the icon then gets no number or mark update.
			return;
		}
		
		SwitchSelectedUnitNumber(SelectUnitData, DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList);
	}

	/// <summary>
	/// 選択中の売却素材ユニット更新
	/// </summary>
	private void CheckSelectedSaleUnit(DRSelectUnitData SelectUnitData)
	{
		//売却素材選択中ではない場合は何もしない
		if (DRFormationDataListUIUtility.SelectType != DRFormationDataListUIUtility.SelectTypeID.Sale)
		{
			return;
		}

		//素材ユニットが一つもない場合は終わり
		if (DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count <= 0)
		{
			// Mirrors the material check: only the sale screen with at least one sale unit reaches
			// the numbering step.
			return;
		}

		SwitchSelectedUnitNumber(SelectUnitData, DRTemporaryGameData.SaleUnitData.SaleUnitDataList);
	}
	
	/// <summary>
	/// 選択ユニット数（ユニット画面の右上の数字）を換える
	/// </summary>
	/// <param name="selectUnitData">対象のユニット</param>
	/// <param name="unitList">UnitSelectUIManagerにあるユニットのリスト</param>
	private void SwitchSelectedUnitNumber(DRSelectUnitData selectUnitData, List<DRDataPlayerUnitInstance> unitList)
	{
		DRDataPlayerUnitInstance TempUnitData = selectUnitData.GetUnitData();
		
		bool IsSelectUnit = false;
		int SingleNumber = 0;
		
		//登録数リストに含まれているかチェック
		int IndexInList = unitList.FindIndex(unit => unit.ID == TempUnitData.ID);
		if( IndexInList >= 0 )
		{
			if (TempUnitData.Favorite)
			{
				// A favorite unit found in the list is taken out of the manager's selection and
				// keeps IsSelectUnit false, so it shows neither a number nor a mark.
				UnitSelectUIManager.RemoveSelectedUnit(selectUnitData);
			}
			else
			{
				IsSelectUnit = true;
				SingleNumber = IndexInList + 1;
				// A listed non-favorite unit's ID goes to AddSelectedUnitID on every refresh of
				// its icon.
				UnitSelectUIManager.AddSelectedUnitID(TempUnitData.ID);
			}
		}else{
			IsSelectUnit = false;
		}
		
		// One flag drives both the number and the select mark, so an unlisted unit has both
		// cleared with number 0.
		selectUnitData.RefreshSelectedNumber( IsSelectUnit, SingleNumber );
		
		//ユニット選択マーク設定
		selectUnitData.SetUpUnitSelect( IsSelectUnit );
	}
}
