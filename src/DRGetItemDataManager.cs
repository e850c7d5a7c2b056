/*
 * Fills the battle pause panel each time it is enabled: earned exp and money, a gold or point
 * title, continue button layout and cost labels, the retire warning, and one icon per battle drop.
 * The icons come from the SpawnPool named by PoolName, so building them runs in a coroutine that
 * first waits for that pool to exist, returns the previous enable's icons to it, then lays the new
 * ones out five per row. The vertical scroll bar is set to 0 after the icons are placed, again one
 * second after enabling, and whenever OnFinishedSlideMove is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DRData;

public class DRGetItemDataManager:MonoBehaviour
{
	public UILabel              GetExpLabel;
	public UILabel              GetGoldLabel;
	public UILabel              GetGoldTitleLabel;
	public GameObject 			NoneGetUnitLabelObj;

	public GameObject	DropItemIconObj;
	public UIScrollView	ScrollView;
	public Transform			ContinueButtonTransform;
	public Transform			SpecialContinueButtonTransform;
	public Transform			NoContinueButtonTransform;
	public UILabel				ContinueButtonLabel;
	public UILabel				SpecialContinueButtonLabel;
	
	// 座標
	public Vector3 StartPosition  = Vector3.zero;	// 表示開始座標
	public float   IconInterval   = 100;			// アイコンの間隔(横)
	
	// 獲得アイテムプレハブが入っている SpawnPool の名前
	private List<GameObject>	DropItemIconList = new List<GameObject>();				// ロストした宝箱かぎ一覧 [アイコン]
	public string			PoolName;
	
	// SpawnPool
	private SpawnPool SpawnDropItemPool;

	/// <summary>
	/// Half-spacing on x for the two-button layout used when the special continue button is hidden.
	/// </summary>
	private float ContinueWidthPosition	 = 110.0f;
	/// <summary>
	/// Half-spacing on x for the three-button layout used when the special continue button is
	/// shown.
	/// </summary>
	private float SpecialContinueWidthPosition = 180.0f;
	
	[SerializeField]
    private UILabel     _warningLabel;

    // ロストしたアイテムの表示内容を管理するクラス
    [System.Serializable]
    public class DropItemData
    {
		// ロストした宝箱かぎ一覧 [アイコン名]
		public  UISprite            RefItemIconSprite;
    }
	/// <summary>
    /// OnEnable
    /// </summary>
    private void OnEnable()
	{
		GetExpLabel.text  = DRPlayerManager.Inst.RefPlayerExp.ToString();
		GetGoldLabel.text = DRPlayerManager.Inst.RefMoney.ToString();

        if (DRDataManager.Instance.QuestManager.PlayerCurrentQuest != null) {
            // Shows the point title when the quest group has a special point table, otherwise the
            // gold title; without a current quest the label keeps its previous text.
            GetGoldTitleLabel.text = DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Group.SpecialPointTable != null ? Localization.Get("Pause_Item_Point") : Localization.Get("Pause_Item_Gold");
        }
		
		DRBattleDropData battleDrop = DRPlayerManager.Inst.GetBattleDrop;
		// Sorting here means the icons appear in the sorted drop order.
		battleDrop.SortBattleDropList();
		List<DRBattleDropData.GetBattleDropInfo> dropList = battleDrop.GetBattleDropList;
		
		// 「アイテムはありません」オブジェクトの表示/非表示切り替え
		if(NoneGetUnitLabelObj != null)
			NoneGetUnitLabelObj.SetActive( dropList.Count <= 0 );

		// If any of these four references is unassigned, button layout and both cost labels are
		// left untouched.
		if ( ContinueButtonTransform != null && SpecialContinueButtonTransform != null && NoContinueButtonTransform != null  && SpecialContinueButtonLabel != null) {
            if (DRDataManager.Instance.QuestManager.PlayerCurrentQuest != null && DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.IsSpecialContinueImpossible) {
				SpecialContinueButtonTransform.gameObject.SetActive(false);
                // Two-button layout: continue at x = +110 and no-continue at x = -110, with y and
                // z kept.
                ContinueButtonTransform.localPosition = new Vector3(ContinueWidthPosition, ContinueButtonTransform.localPosition.y, ContinueButtonTransform.localPosition.z);
				NoContinueButtonTransform.localPosition = new Vector3(-ContinueWidthPosition,NoContinueButtonTransform.localPosition.y ,NoContinueButtonTransform.localPosition.z);
			}
			else {
				SpecialContinueButtonTransform.gameObject.SetActive(true);
				// Three-button layout: continue centred, special continue at x = +180 and
				// no-continue at x = -180.
				ContinueButtonTransform.localPosition = Vector3.zero;
                SpecialContinueButtonTransform.localPosition = new Vector3(SpecialContinueWidthPosition,SpecialContinueButtonTransform.localPosition.y ,SpecialContinueButtonTransform.localPosition.z);
				NoContinueButtonTransform.localPosition		 = new Vector3(-SpecialContinueWidthPosition,NoContinueButtonTransform.localPosition.y ,NoContinueButtonTransform.localPosition.z);
			}

			// Free continues still left; for example, a maximum of 3 with 2 already used leaves 1.
			int leftContinue = DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueCountMax - DRPlayerManager.Inst.GetContinueCount;
			// A continue is free only if the player's level is at or below the rank cap, at least
			// one free continue remains, and the tutorial is finished; otherwise the label shows a
			// cost of 1.
			bool isFreeContinue = (DRDataManager.Instance.ParameterManager.BattleParameters.FreeContinueRankMax >= DRDataManager.Instance.UserManager.Player.Level && leftContinue > 0 && DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == true) ? true : false;
			ContinueButtonLabel.text = isFreeContinue ? Localization.Get("Common_Free") : Localization.Format("Battle_Continue_Use_Button", "1");
			SpecialContinueButtonLabel.text = Localization.Format("Battle_Continue_Use_Button",DRDataManager.Instance.EconomyManager.CostSpecialContinue.ToString());
		}
        
        var quest = DRDataManager.Instance.QuestManager.PlayerCurrentQuest != null ? DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest : null;
        // Quests with a Trusty value above zero use a different retire warning term.
        string warningTerm = (quest != null && quest.Trusty > 0.0) ? "Pause_Retire_Text025" : "Pause_Retire_Text02";
        string warningRejectText = Localization.Get(warningTerm);
        // For a first quest that used stamina in battle, a formatted line carrying that stamina
        // amount is appended to the warning.
        if (quest != null && quest.IsFirstQuest && quest.StaminaUsedInBattle > 0) {
            warningRejectText += string.Format(Localization.Get("FirstQuest_StaminaRecover_Retire"), quest.StaminaUsedInBattle);
        }

        if (_warningLabel != null) {
            _warningLabel.text = warningRejectText;
        }

		// ドロップアイテムリストの作成
		StartCoroutine(CreateDropItemIconList(dropList));
		// スクロールビューの初期化待ち
		StartCoroutine(WaitScrollViewReset());
    }
    public void OnFinishedSlideMove()
    {
        // Sets the scroll bar back to 0 once the slide movement has finished.
        ScrollView.verticalScrollBar.value = 0.0f;
    }
	/// <summary>
	/// ドロップアイテムアイコンリストを初期化
	/// </summary>
	private void ResetDropIconList()
	{
		// 生成したアイコンを開放
		for( int i = 0; i < DropItemIconList.Count; i++ )
		{
			// Icons from the previous enable are returned to the pool before new ones are spawned,
			// so repeated enables do not stack icons.
			SpawnDropItemPool.Despawn(DropItemIconList[i].transform);
		}
		DropItemIconList.Clear();
	}
	/// <summary>
	/// ドロップアイテムリストを作る
	/// </summary>
	/// <param name='dropList'>
	/// ドロップアイテムリスト
	/// </param>
	private IEnumerator CreateDropItemIconList(List<DRBattleDropData.GetBattleDropInfo> dropList)
	{
		// SpawnPoolが生成されるまで待つ
		while ( PathologicalGames.PoolManager.Pools.ContainsKey(PoolName) == false )
		{
			// Checks once per frame until a pool with this name is registered; until then no icons
			// are built.
			yield return 0;
		}
		// SpawnPool 初期化
		SpawnDropItemPool = PoolManager.Pools[PoolName];
		
		// アイコンリストを初期化
		ResetDropIconList();
		
		// 横の数
		int widthCount = 0;
		
		// 座標の初期化 
		float NowWidth  = StartPosition.x;				// 横座標
		float NowHeight = StartPosition.y;				// 縦座標
		
		// ドロップアイテムアイコンの表示
		for( int i = 0; i < dropList.Count; i++ )
		{
			// 生成
			Transform getInst = SpawnDropItemPool.Spawn(DropItemIconObj.transform);
			
			// 横に5つ出したらリセット
			if(widthCount >= 5)
			{
				// The wrap check runs before each placement: with StartPosition at (0, 0) and an
				// interval of 100, the sixth icon lands at (0, -100) and the eleventh at (0,
				// -200).
				NowWidth  = StartPosition.x;
				NowHeight -= IconInterval;
				widthCount = 0;
			}
			
			// 座標を指定
			getInst.localPosition = new Vector3( NowWidth, NowHeight,-20);
			
			// 元のオブジェクトに合わせて拡大率を戻しておく
			getInst.localScale = Vector3.one;
			
			// The pooled icon prefab is expected to carry a UISprite on its root object.
			UISprite	Icon      = getInst.GetComponent<UISprite>();
			switch ( dropList[i].Type )
			{
				// ユニット魂
				case DRBattleDropData.GetBattleDropInfo.BattleDropType.Unit:// 通常ユニット魂
					DRCommonUIUtility.ChangeUnitSoulIcon( Icon, dropList[i].DropUnit.UnitData ) ;
					break;
				
				// 装備品チェスト
				case DRBattleDropData.GetBattleDropInfo.BattleDropType.Equipment:
					DRCommonUIUtility.ChangeTreasureChestIcon(Icon, dropList[i].DropEquipment);
					break;

				// アイテムボックス
				case DRBattleDropData.GetBattleDropInfo.BattleDropType.Item:
					// Item drops all use one fixed chest icon name instead of per-item data.
					Icon.spriteName = DRCommonUIUtility.GetTreasureChestIconName(3);
					break;
			}
			
			// アイコンリスト保存
			DropItemIconList.Add( getInst.gameObject );
			
			widthCount++;
			NowWidth += IconInterval;
		}
        
		// やむを得ず・・
		ScrollView.verticalScrollBar.value = 0.0f;

	}
	/// <summary>
	/// スクロールビューの初期化が終わるまで待つ
	/// </summary>
	private IEnumerator WaitScrollViewReset()
	{
		// Runs alongside CreateDropItemIconList and sets the bar to 0 one second after enabling,
		// whether or not the icons have been built by then.
		yield return new WaitForSeconds(1.0f);
		ScrollView.verticalScrollBar.value = 0.0f;
	}
}
