/*
 * Binds one party's unit slots to their UI and handles taps that select a slot, place a unit
 * picked from the unit list, or swap two slots within the party. The swap can also move support
 * units, after a yes/no popup. The selection state lives in
 * DRTemporaryGameData.SelectPartyUnitData, which holds the selected slot object and the selected
 * unit-list unit; both are reset after every completed change. SettingPartyData must run first,
 * because it stores the managers and the party index that every other method reads. Update polls
 * the sortie countdown each frame. While enabled, the object is registered for sort-start
 * notifications that refresh each slot's sub data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRData;

public class DRSelectPartyListData : MonoBehaviour
{
	/// <summary>
	/// One per party slot: the button and label that show how many support slots are filled out of
	/// how many are unlocked.
	/// </summary>
	[Serializable]
	public class SupportUnitNumData
	{
		public GameObject SupportUnitNumButtonObj;
		public UILabel    SupportUnitNumLabel;
	}

	/// <summary>
	/// Countdown UI, shown only while the party is on sortie.
	/// </summary>
	[Serializable]
	public class SortieData
	{
		public GameObject SortieDataObj;
		public UILabel CountDownLabel;
	}

	/// <summary>
	/// Holds a slot index and a copy of that slot's support list, taken before the swap so that
	/// overwriting one slot does not lose the values the other slot needs.
	/// </summary>
	public class ExchangeSupportUnitData
	{
		public int                               PartyUnitIndex;
		public List<DRDataPlayerUnitInstance> SupportUnitDataList = new List<DRDataPlayerUnitInstance>();        
	}

	/// <summary>
	/// Slot objects, each carrying a DRSelectPartyUnitData. Entry i shows PlayerUnitDataList[i], so
	/// the unit list must have at least as many entries as this list.
	/// </summary>
	public List<GameObject> RefPartyUnitDataList = new List<GameObject>();
	[SerializeField] private UISprite RefPartyLeaderIconSprite;

	public SortieData RefSortieData;
	/// <summary>
	/// Indexed by slot up to the count of SupportUnitDataList[PartyIndex], so it needs at least
	/// that many entries.
	/// </summary>
	public List<SupportUnitNumData> RefSupportUnitNumDataList = new List<SupportUnitNumData>();

	public UISprite RefPartyOrderSprite;
	public UILabel  RefPartyOrderLabel;
	private DRUIMoveSceneStart                           SlideFadeUIData;
	private DRData.DRDataParty                           SoloPartyData;
	private List<DRData.DRDataPlayerUnitInstance>        PlayerUnitDataList = new List<DRDataPlayerUnitInstance>();
	private DRSelectPartyListManager                     SelectSoloPartyListManager;
	private DRSortButtonManager                          SortButtonManager;
	private DRUnitSelectUIManager                        UnitSelectUIManager;
	/// <summary>
	/// Index of the slot tapped most recently. It is one side of an in-party swap and also picks
	/// the target slot for a unit chosen in the unit list.
	/// </summary>
	private int                                          SelectPartyUnitIndex;
	/// <summary>
	/// Value SelectPartyUnitIndex had before the latest tap; it marks the earlier-selected slot,
	/// which is the other side of a swap.
	/// </summary>
	private int                                          LastSelectPartyUnitIndex;
	private int                                          PartyIndex;
	/// <summary>
	/// Keeps the tapped slot while the support exchange popup is open, so the popup callback knows
	/// which slot to swap with.
	/// </summary>
	private DRSelectPartyUnitData                        TempSelectUnitData;
	private DRCommonPopUpMessageBox.Settings             PartySetUnitCheckPopUpSetting;
	private DRCommonPopUpMessageBox.Settings             ExchangeCheckPopUpSetting;
	/// <summary>
	/// True whenever SortieStatus is non-null; it is passed to every slot setup call.
	/// </summary>
	private bool                                         IsNowSortie;
	/// <summary>
	/// Latches true once the countdown reaches its limit; after that CheckCountDown stops updating
	/// the label.
	/// </summary>
	private bool                                         IsAlreadyReturn;

	/// <summary>
	/// Mostly early returns unless the party is on sortie with a scheduled time and the countdown
	/// UI exists.
	/// </summary>
	void Update()
	{
		CheckCountDown();
	}
	
	void OnEnable()
	{
		DRSortUtility.AddStartSortingListDelegate(ReplaceUnitSubData);
	}

	void OnDisable()
	{
		DRSortUtility.RemoveStartSortingListDelegate(ReplaceUnitSubData);
	}

	/// <summary>
	/// Entry point that has to run before any other call, since every later method uses the
	/// managers and PartyIndex stored here.
	/// </summary>
	public void SettingPartyData(DRData.DRDataParty partyData, DRUIMoveSceneStart slideFadeUIData, 
	                             DRUnitSelectUIManager unitSelectUIManager, DRSelectPartyListManager selectPartyListManager, DRSortButtonManager sortButtonManager, int partyIndex)
	{
		IsAlreadyReturn = false;
		SoloPartyData = partyData;
		SlideFadeUIData = slideFadeUIData;
		UnitSelectUIManager = unitSelectUIManager;
		SelectSoloPartyListManager = selectPartyListManager;
		SortButtonManager = sortButtonManager;
		PartyIndex = partyIndex;
		PlayerUnitDataList = DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[PartyIndex];
		// For example, Order 3 gives "PT3".
		RefPartyOrderLabel.text = "PT" + SoloPartyData.Order.ToString();
		
		Vector3 iconPosition = RefPartyLeaderIconSprite.transform.localPosition;
		// Orders of 10 or more sit 9 units further right than single-digit orders (-206 instead of
		// -215).
		iconPosition.x = GetLeaderIconPositionX(partyData.Order);
		RefPartyLeaderIconSprite.transform.localPosition = iconPosition;
		
		IsNowSortie = null != SoloPartyData.SortieStatus ? true : false;
		
		for(int iCount=0; iCount<RefPartyUnitDataList.Count; iCount++)
		{
			DRSelectPartyUnitData unit = RefPartyUnitDataList[iCount].GetComponent<DRSelectPartyUnitData>();
			// Slot i is set up with unit i from the party list; a null entry is passed through
			// unchanged.
			unit.SetUpUnitData(PlayerUnitDataList[iCount], slideFadeUIData, PartyIndex, iCount, IsNowSortie);
			unit.SettingSortManager(SortButtonManager);
		}		
		
		// Runs the first countdown check immediately so the label is correct before the first
		// Update.
		if(null != RefSortieData.SortieDataObj)
		{
            RefSortieData.SortieDataObj.SetActive( IsNowSortie );
		}

		// カウントダウン
		CheckCountDown();
		
		// 有効なスロット数
		RefreshSetSupportUnitNumData();
	}

	public DRData.DRDataParty GetSoloPartyData()
	{
		return SoloPartyData;
	}

	public List<DRData.DRDataPlayerUnitInstance> GetSoloPartyUnitDataList()
	{
		return PlayerUnitDataList;
	}
	
	/// <summary>
	/// Tapping the slot that is already selected cancels the selection; any other tap records the
	/// slot index and hands off to CheckUnitSelect.
	/// </summary>
	public void SelectPartyListUnit(GameObject selectUnit)
	{
		DRSelectPartyUnitData unit = selectUnit.GetComponent<DRSelectPartyUnitData>();
		if(selectUnit.gameObject == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList)
		{
			DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInPartyList();
			unit.SwitchUnitSelectFrame(false);
			
			// ユニット一覧側の参照を更新
			UnitSelectUIManager.RefreshListUnit();
			
			// サウンド
			SysGame.Sound.PlaySE("SE_Cmn_Unselect_Unit");
		}
		else
		{
			// For example, if slot 2 was selected and slot 4 is tapped, Last becomes 2 and Select
			// becomes 4.
			LastSelectPartyUnitIndex = SelectPartyUnitIndex;
			// 選択部分のユニットを保持しておく
			for(int i=0; i<RefPartyUnitDataList.Count; i++)
			{
				if(selectUnit != RefPartyUnitDataList[i])
				{
					continue;
				}
				SelectPartyUnitIndex = i;
				break;
			}
			
			// 選択状態
			CheckUnitSelect(unit);
		}
		
	}

	/// <summary>
	/// Puts the unit selected in the unit list into the slot at SelectPartyUnitIndex. The slot is
	/// rewritten only when it is empty or its unit's ID matches unitData, but the cost, count,
	/// selection resets and sound that follow run either way.
	/// </summary>
	public void ChangePartyUnit(DRDataPlayerUnitInstance unitData)
	{
		for(int iCount=0; iCount<PlayerUnitDataList.Count; iCount++)
		{
			if(iCount != SelectPartyUnitIndex)
			{
				continue;
			}
			
			// With unitData taken from the tapped slot itself, this matches any occupied slot as
			// well as an empty one.
			if(null == PlayerUnitDataList[iCount] || PlayerUnitDataList[iCount].ID == unitData.ID)
			{			
				// 入れ替え処理
				PlayerUnitDataList[iCount] = DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList;
				DRSelectPartyUnitData unit = RefPartyUnitDataList[iCount].GetComponent<DRSelectPartyUnitData>();
				unit.SetUpUnitData(PlayerUnitDataList[iCount], SlideFadeUIData, PartyIndex, iCount, IsNowSortie);
				unit.SettingSortManager(SortButtonManager);
				
				// ユニット一覧側の参照を更新
				UnitSelectUIManager.RefreshListUnit();
				break;
			}
		}

		// コスト
		RefreshCostData();
		
		// 有効なスロット数
		RefreshSetSupportUnitNumData();

		// ユニット一覧側の参照を更新
		UnitSelectUIManager.RefreshUnitDataIsSelectFrame();

		// 一時データの初期化
		DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInPartyList();
		// Both selections are cleared so that the next tap starts again from the first case of
		// CheckUnitSelect.
		DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInUnitList();
		
		// サウンド
		SysGame.Sound.PlaySE("SE_Cmn_Exchange_Unit");
		
		// パーティ一覧側の参照を更新
		SelectSoloPartyListManager.RefreshPartyListData();
		SelectSoloPartyListManager.ChangeFormationButtonState();
		
		// マイヒーローが編成された場合、設定をリセットする
		if(SelectPartyUnitIndex == 0)
		{
			// Slot 0 holds the hero, so changing it may reset the hero settings.
			this.ResetMyHeroSettings();
		}
	}

	
	//ユニット一覧に更新かける
	public void RefreshPartyUnitListOptionData()
	{
		for(int iCount=0; iCount<RefPartyUnitDataList.Count; iCount++)
		{
			// パーティユニットのオプション
			RefPartyUnitDataList[iCount].GetComponent<DRSelectPartyUnitData>().RefreshPartyUnitOptionData();
		}
	}
	
	/// <summary>
	/// Called when sorting starts, while the object is enabled; it refreshes each slot's sub value.
	/// </summary>
	public void ReplaceUnitSubData()
	{
		for(int i=0; i<RefPartyUnitDataList.Count; i++)
		{
			RefPartyUnitDataList[i].GetComponent<DRSelectPartyUnitData>().RefreshSubDataValue();
		}
	}
	
	public bool IsReturnedParty()
	{
		return IsAlreadyReturn;
	}

	public int GetPartyIndex()
	{
		return PartyIndex;
	}

	/// <summary>
	/// Sets the selectable state on every slot at once.
	/// </summary>
	public void SetUnitsSelectable(bool enabled)
	{
		for (int i = 0; i < this.RefPartyUnitDataList.Count; i++)
		{
			this.RefPartyUnitDataList[i].GetComponent<DRSelectPartyUnitData>().SetSelectable(enabled);
		}
	}


	#region - Private Methods -
	/// <summary>
	/// Picks one action from which shared selections are set. With neither set, the tapped slot
	/// becomes selected. With only a unit-list unit set, that unit goes into the tapped slot. With
	/// only a party slot set, the two slots are swapped. When both are set, nothing happens.
	/// </summary>
	private void CheckUnitSelect(DRSelectPartyUnitData selectUnit)
	{
		// Cleared so the popup callback never acts on a slot left over from an earlier tap.
		TempSelectUnitData = null;
		
		if(null == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList 
		&& null == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList)
		{
			// パーティ一覧からの選択・ユニット一覧にユニットが選択されていない
			DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList = selectUnit.gameObject;
			
			// 選択状態のフレーム
			selectUnit.SwitchUnitSelectFrame(true);
			
			// ユニット一覧側の参照を更新
			UnitSelectUIManager.RefreshListUnit();
			
			// サウンド
			SysGame.Sound.PlaySE("SE_Cmn_Select_Unit");
		}
		else if(null == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList 
		   &&   null != DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList)
		{
			// パーティ一覧からの選択・ユニット一覧に選択されている
			ChangePartyUnit(selectUnit.GetPlayerData());
		}
		
		else if(null != DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList 
		   && null == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList)
		{
			// 交換する方と交換される方サポートユニットがどちらか片方でも存在すれば、交換のポップアップを表示
			bool       useSupport = false;
			// Unit held by the slot that was selected before this tap.
			DRDataPlayerUnitInstance checkPartyUnitData = DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>().GetPlayerData();
			// Checks both the tapped slot and the earlier slot for any non-null support unit;
			// either one is enough to ask before swapping.
			for(int count=0; count<PlayerUnitDataList.Count; count++)
			{
				if(PlayerUnitDataList[count] == selectUnit.GetPlayerData()
				   && count == SelectPartyUnitIndex)
				{
					// 編成 -> 編成交換
					useSupport = null != DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][count].SupportUnitList.Find(unit=>null != unit);
					if(useSupport)
					{
						break;
					}
				}
				else if(PlayerUnitDataList[count] == checkPartyUnitData
				        &&  count == LastSelectPartyUnitIndex)
				{
					// 編成 <- 編成
					useSupport = null != DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][count].SupportUnitList.Find(unit=>null != unit);
					if(useSupport)
					{
						break;
					}
				}
			}
			
			if(useSupport)
			{
				TempSelectUnitData = selectUnit;
				// The back key maps to Button2, so backing out of the popup acts the same as No,
				// which still swaps the units.
				ExchangeCheckPopUpSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup(string.Empty, Localization.Get("Formation_Support_Exchange_Check"), 
				                                                                           Localization.Get("Common_Yes"), Localization.Get("Common_No"), DRCommonPopUpUIBase.EBackKeyButtonType.Button2, 
				                                                                           DRCommonPopUpUIBase.EPriorityLevel.Game, OnExchangeInPartySupportUnitCheckButtonClick, null);
				DRPopUpUtility.Add(ExchangeCheckPopUpSetting);
			}
			else
			{
				// OKボタン
				ExchangeInPartyUnit(selectUnit, false);
			}
		}
	}

	/// <summary>
	/// ポップアップ処理：編成でのサポートユニット交換
	/// </summary>
	/// <param name="popupBox">Popup box.</param>
	/// <param name="buttonType">Button type.</param>
	private void OnExchangeInPartySupportUnitCheckButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Without a stored slot the popup is only closed and nothing is swapped.
		if(null == TempSelectUnitData)
		{
			DRPopUpUtility.Close(ExchangeCheckPopUpSetting);
			return;
		}
		
		switch(buttonType)
		{
		// Yes swaps both the units and their support units; No swaps only the units. The popup is
		// closed in both cases.
		case DRCommonPopUpUIBase.EButtonType.Button1:
			// OKボタン
			ExchangeInPartyUnit(TempSelectUnitData, true);
			break;
			
		case DRCommonPopUpUIBase.EButtonType.Button2:
			// Cancelボタン
			ExchangeInPartyUnit(TempSelectUnitData, false);
			break;
		}
		
		DRPopUpUtility.Close(ExchangeCheckPopUpSetting);
	}

	/// <summary>
	/// Collects the non-null support units from every slot of this party and sends them, together
	/// with the main units, to the manager to recompute cost.
	/// </summary>
	private void RefreshCostData()
	{
		List<DRDataPlayerUnitInstance> supportUnitList = new List<DRDataPlayerUnitInstance>();
		for(int iCount=0; iCount<DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex].Count; iCount++)
		{
			supportUnitList.AddRange( DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][iCount].SupportUnitList.FindAll(unit=>null != unit) );
		}
		
		// コスト計算
		SelectSoloPartyListManager.RefreshPartyCost(PlayerUnitDataList, supportUnitList);
	}

	/// <summary>
	/// Swaps the units in slots SelectPartyUnitIndex and LastSelectPartyUnitIndex, optionally swaps
	/// their supports, and then redraws every slot and resets the selection.
	/// </summary>
	private void ExchangeInPartyUnit(DRSelectPartyUnitData selectUnit, bool isExchangeSupportUnit)
	{
		// The earlier slot's frame is switched off while the shared selection still points to it;
		// it is reset further down.
		DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>().SwitchUnitSelectFrame(false);
		
		// Read before the loop, because the loop overwrites the tapped slot's entry.
		DRDataPlayerUnitInstance destUnit = selectUnit.GetPlayerData();
		
		// 交換元のサポートユニット
		ExchangeSupportUnitData   exchangeDataA = new ExchangeSupportUnitData();
		
		// 交換先のサポートユニット
		ExchangeSupportUnitData   exchangeDataB = new ExchangeSupportUnitData();
		
		// Example: slot 1 (Last) holds X and slot 3 (Select) holds Y. At i=1 the first branch
		// fails (X is not Y) and the second sets slot 1 to Y; at i=3 the first branch sets slot 3
		// to X.
		for(int i = 0; i < this.PlayerUnitDataList.Count; i++)
		{
			if(this.PlayerUnitDataList[i] == selectUnit.GetPlayerData()
			   && i == SelectPartyUnitIndex)
			{
				// 編成 -> 編成交換
				PlayerUnitDataList[i] = DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>().GetPlayerData();
				
				// サポートユニットで利用する情報
				exchangeDataA.PartyUnitIndex      = i;
				// A new list is built here, so the support snapshot survives when
				// ExchangeInPartySupportUnit overwrites this slot.
				exchangeDataA.SupportUnitDataList = new List<DRData.DRDataPlayerUnitInstance>(DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][i].SupportUnitList);
			}
			else if(this.PlayerUnitDataList[i] == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList.GetComponent<DRSelectPartyUnitData>().GetPlayerData()
			        && i == LastSelectPartyUnitIndex)
			{
				// 編成 <- 編成
				PlayerUnitDataList[i] = destUnit;
				
				// サポートユニットで利用する情報
				exchangeDataB.PartyUnitIndex      = i;
				exchangeDataB.SupportUnitDataList = new List<DRDataPlayerUnitInstance>(DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][i].SupportUnitList);
			}
		}
		
		if(isExchangeSupportUnit)
		{
			// 交換元・交換先のサポートユニットを交換
			ExchangeInPartySupportUnit(exchangeDataA, exchangeDataB);
		}
		
		// コスト
		RefreshCostData();
		
		// 有効なオプションスロット数
		RefreshSetSupportUnitNumData();
		
		// UIの切り替え
		for(int count=0; count<RefPartyUnitDataList.Count; count++)
		{
			// Every slot is set up again, since two slots changed and their positions matter to
			// each slot's setup.
			DRSelectPartyUnitData unit = RefPartyUnitDataList[count].GetComponent<DRSelectPartyUnitData>();
			unit.SetUpUnitData(PlayerUnitDataList[count], SlideFadeUIData, PartyIndex, count, IsNowSortie);
			unit.SettingSortManager(SortButtonManager);
		}
		
		// 一時データの初期化
		DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInPartyList();
		DRTemporaryGameData.SelectPartyUnitData.ResetSelectedUnitInUnitList();
		
		// ユニット一覧側の参照を初期化
		UnitSelectUIManager.RefreshListUnit();
		
		// パーティ一覧側の参照を更新
		SelectSoloPartyListManager.RefreshPartyListData();
		
		// サウンド
		SysGame.Sound.PlaySE("SE_Cmn_Exchange_Unit");

		// マイヒーローが編成された場合、設定をリセットする
		if(exchangeDataA.PartyUnitIndex == 0 || exchangeDataB.PartyUnitIndex == 0)
		{
			// Runs when either side of the swap is slot 0.
			this.ResetMyHeroSettings();
		}
	}

	/// <summary>
	/// マイヒーローに関する設定をリセットする
	/// </summary>
	private void ResetMyHeroSettings()
	{
		// Settings are cleared only when the hero is not registered.
		if (!DRMyHero.Instance.IsRegistered())
		{
			DRMyHero.Instance.ClearAllSettings();
		}
	}

	/// <summary>
	/// Each side receives the other side's snapshot position by position, but locked slots
	/// (IsReleaseSlotList false) are set to null. For example, A with unlock flags [true, true,
	/// false] and B's snapshot [u1, null, u3] ends up as [u1, null, null], so u3 is dropped. Each
	/// snapshot must be at least as long as the receiving slot's flag list.
	/// </summary>
	private void ExchangeInPartySupportUnit(ExchangeSupportUnitData exchangeDataA, ExchangeSupportUnitData exchangeDataB)
	{
		// 交換元から交換先
		for(int count=0; count<DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataA.PartyUnitIndex].IsReleaseSlotList.Count; count++)
		{
			if(!(DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataA.PartyUnitIndex].IsReleaseSlotList[count]))
			{
				DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataA.PartyUnitIndex].SupportUnitList[count] = null;
			}
			else
			{
				DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataA.PartyUnitIndex].SupportUnitList[count] = exchangeDataB.SupportUnitDataList[count];
			}
		}
		
		// 交換先から交換元
		for(int count=0; count<DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataB.PartyUnitIndex].IsReleaseSlotList.Count; count++)
		{
			if(!(DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataB.PartyUnitIndex].IsReleaseSlotList[count]))
			{
				DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataB.PartyUnitIndex].SupportUnitList[count] = null;
			}
			else
			{
				DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][exchangeDataB.PartyUnitIndex].SupportUnitList[count] = exchangeDataA.SupportUnitDataList[count];
			}
		}
	}
	
	/// <summary>
	/// For each slot, counts unlocked support slots and filled ones and then styles the button.
	/// </summary>
	public void RefreshSetSupportUnitNumData()
	{
		for(int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex].Count; i++)
		{
			int validSlotNum = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][i].IsReleaseSlotList.FindAll(unlock =>  unlock == true).Count;
			int setupSlotNum = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][i].SupportUnitList.FindAll(unit =>  null != unit).Count;
			
			// Shows "filled/unlocked", for example 1/2.
			this.RefSupportUnitNumDataList[i].SupportUnitNumLabel.text = string.Format(Localization.Get("Common_Count_Fraction"), setupSlotNum.ToString(), validSlotNum.ToString());

			// The && is evaluated before the ||, so the button is greyed when both counts are zero
			// or when the slot has no unit.
			if(0 == validSlotNum && 0 == setupSlotNum || DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[PartyIndex][i] == null)
			{
				DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
			}
			else if(validSlotNum == setupSlotNum)
			{
				// Full: 2 unlocked and 2 filled gives a yellow label.
				DRCommonUIUtility.ChangeButtonGrayOut(false, true, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
				RefSupportUnitNumDataList[i].SupportUnitNumLabel.color = new Color(1.0f, 1.0f, 0.0f, 1.0f);
			}
			else
			{
				DRCommonUIUtility.ChangeButtonGrayOut(false, true, RefSupportUnitNumDataList[i].SupportUnitNumButtonObj);
				RefSupportUnitNumDataList[i].SupportUnitNumLabel.color = Color.white;
			}
		}
	}
	
	/// <summary>
	/// Keeps the countdown label current while the party is on sortie.
	/// </summary>
	private void CheckCountDown()
	{
		// シーンを抜けた先でカウントダウン終了したら、最後に通信しているパーティで初期化
		if(IsAlreadyReturn)
		{
			return;
		}
		
		// 出撃さていなければカウントダウンチェックは行わない
		if(null == SoloPartyData)
		{
			return;
		}
		
		if(null == SoloPartyData.SortieStatus || null == SoloPartyData.FeedbackScheduledTime)
		{
			return;
		}
		
		// 空コンポーネント
		if(null == RefSortieData.SortieDataObj || null == RefSortieData.CountDownLabel)
		{
            return;
		}
		
		// Once the limit is reported as reached, the flag stays true and later calls return at the
		// top.
		IsAlreadyReturn = DRCommonUIUtility.CheckLimitTime(DRServerTime.Time, SoloPartyData.FeedbackScheduledTime.Value);
		
		TimeSpan remainTime = ((DateTime)SoloPartyData.FeedbackScheduledTime - DRServerTime.Time);
		// Days are folded into hours, so 1 day 3 h 5 min 9 s shows as 27, 05, 09. After the limit
		// the span turns negative, which is why the label is overwritten with zeros below.
		RefSortieData.CountDownLabel.text = Localization.Format("Common_CountDown_Time", (remainTime.Days*24 + remainTime.Hours).ToString("D2"), remainTime.Minutes.ToString("D2"), remainTime.Seconds.ToString("D2"));
		if(IsAlreadyReturn)
		{
			RefSortieData.CountDownLabel.text = Localization.Format("Common_CountDown_Time", "00", "00", "00");
		}
	}

	private float GetLeaderIconPositionX(int partyOrder)
	{
		return 10 <= partyOrder ? -206.0f : -215.0f;
	}
	#endregion - Private Methods -
}
