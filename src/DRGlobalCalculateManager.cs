/*
 * Runs shared UI timing for icons and labels from one scene object, reached through the static
 * Inst that Awake sets. Each Start method fires a matching static delegate and then restarts a
 * shared tween, so screens can subscribe and restart their own effects in step. Two tweens loop
 * without end: the unit data tween alternates between level and sub-data callbacks, and the quest
 * type icon tween restarts itself; Update re-enables both if they are switched off. The class also
 * schedules repeated GC.Collect calls and a coroutine that precomputes unit filter results a few
 * items per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DRData;

/// <summary>
/// 共通処理
/// </summary>

/// <summary>
/// アイコンキラキラエフェクトの計算クラス
/// </summary>
public class DRGlobalCalculateManager : MonoBehaviour
{
	/// <summary>
	/// Static delegates outlive this component; subscribers stay attached until
	/// ResetRegistrationDelegate clears them.
	/// </summary>
	public delegate void OnSwitchUnitDataTween();
	public static OnSwitchUnitDataTween OnUnitLevelTweenStart;
	public static OnSwitchUnitDataTween OnUnitSubDataTweenStart;

	public delegate void OnUnitSetIconTween();
	public static OnUnitSetIconTween OnUnitSetIconTweenStart;

	public delegate void OnNewIconHighSpeedTween();
	public static OnNewIconHighSpeedTween OnNewIconHighSpeedTweenStart;
	
	public delegate void OnNewIconLowSpeedTween();
	public static OnNewIconLowSpeedTween OnNewIconLowSpeedTweenStart;
	
	public delegate void OnQuestTypeIconTween();
	public static OnQuestTypeIconTween OnQuestTypeIconTweenStart;
	
	public delegate void OnInsufficientMoneyTween();
	public static OnInsufficientMoneyTween OnInsufficientMoneyTweenStart;
	
	public delegate void OnMissionQuestTreasureEffectIconTween();
	public static OnMissionQuestTreasureEffectIconTween OnMissionQuestTreasureEffectIconTweenStart;

	[SerializeField] public TweenAlpha	RefBadgeSyncTweenAlpha;
	[SerializeField] public TweenAlpha	RefUnitDataSyncTweenAlpha;
	[SerializeField] public TweenAlpha	RefUnitSetIconSyncTweenAlpha;
	[SerializeField] public TweenAlpha	RefNewIconHighSpeedSyncTweenAlpha;
	[SerializeField] public TweenAlpha	RefNewIconLowSpeedSyncTweenAlpha;
	[SerializeField] public TweenAlpha	RefQuestTypeIconTweenAlpha;
	[SerializeField] public TweenColor	RefInsufficientMoneySyncTweenColor;
	[SerializeField] public TweenAlpha	RefMissionQuestTreasureEffectIconSyncTweenAlpha;
    [SerializeField] public TweenAlpha  RefFriendPointSyncTweenAlpha;
    [SerializeField] public TweenScale RefBattleCounterIconScale;

	private static DRGlobalCalculateManager Instance = null;

	/// <summary>
	/// Checked by CallGarbageCollection each time it fires; pausing keeps the repeating schedule in
	/// place.
	/// </summary>
	bool IsStopGarbageCollection = false;

	public static DRGlobalCalculateManager Inst
	{
		get { return Instance; }
	}

	void Awake()
	{
		// The most recently awoken instance replaces any earlier one, and Inst is null before any
		// Awake.
		Instance = this;
	}

	void Start()
	{
		//TweenAlpha開始
		StartUnitDataLabelSyncTweenAlpha();
		StartQuestTypeIconTween();
        // The battle counter tween starts disabled and runs only when
        // StartBattleCounterIconTweenScale plays it.
        RefBattleCounterIconScale.enabled = false;
	}
	
	void Update ()
	{
		// Re-enabling every frame keeps the two looping tweens running if something disables them.
		if (!RefUnitDataSyncTweenAlpha.enabled)
        {
            RefUnitDataSyncTweenAlpha.enabled = true;
        }
        
        if (!RefQuestTypeIconTweenAlpha.enabled)
        {
            RefQuestTypeIconTweenAlpha.enabled = true;
        }
    }

	void FixedUpdate()
	{
		//若干の差にすれば、0から1に低速で回転する
		DRCommonUIUtility.BadgeIconEffectRotateTimer = Time.time * 500.0f;
	}

	/// <summary>
	/// ユニット情報テキストのTweenAlpha
	/// </summary>
	public void StartUnitDataLabelSyncTweenAlpha()
	{
		StartUnitLevelLabel();
	}
	
	/// <summary>
	/// ユニットセットアイコンのTweenAlpha
	/// 自身で呼ばないでStartUnitSetIconTweenAlpha()を呼ぶ
	/// </summary>
	public void StartUnitSetIconTweenAlpha()
	{
		if (OnUnitSetIconTweenStart != null) OnUnitSetIconTweenStart();
		// Each Start method follows the same order: notify subscribers, set the start value,
		// rewind, then play forward.
		RefUnitSetIconSyncTweenAlpha.value = 1.0f;
		RefUnitSetIconSyncTweenAlpha.ResetToBeginning();
		RefUnitSetIconSyncTweenAlpha.Play( true );
	}
	
	/// <summary>
	/// 新着Icon 高速のTweenAlpha
	/// 自身で呼ばないでStartNewIconTweenAlpha()を呼ぶ
	/// </summary>
	public void StartNewIconHighSpeedTweenAlpha()
	{
		if (OnNewIconHighSpeedTweenStart != null) OnNewIconHighSpeedTweenStart();
		RefNewIconHighSpeedSyncTweenAlpha.value = 1.0f;
		RefNewIconHighSpeedSyncTweenAlpha.ResetToBeginning();
		RefNewIconHighSpeedSyncTweenAlpha.Play( true );
	}
	
	/// <summary>
	/// 新着Icon 低速のTweenAlpha
	/// 自身で呼ばないでStartNewIconTweenAlpha()を呼ぶ
	/// </summary>
	public void StartNewIconLowSpeedTweenAlpha()
	{
		if (OnNewIconLowSpeedTweenStart != null) OnNewIconLowSpeedTweenStart();
		RefNewIconLowSpeedSyncTweenAlpha.value = 1.0f;
		RefNewIconLowSpeedSyncTweenAlpha.ResetToBeginning();
		RefNewIconLowSpeedSyncTweenAlpha.Play( true );
	}
	
	/// <summary>
	/// ショップ不足マネー表示 TweenColor
	/// 自身で呼ばないでStartInsufficientMoneyTweenColor()を呼ぶ
	/// </summary>
	public void StartInsufficientMoneyTweenColor()
	{
		if (OnInsufficientMoneyTweenStart != null) OnInsufficientMoneyTweenStart();
		RefInsufficientMoneySyncTweenColor.value = Color.white;
		RefInsufficientMoneySyncTweenColor.ResetToBeginning();
		RefInsufficientMoneySyncTweenColor.Play( true );
	}
	
	/// <summary>
	/// ミッション完了宝箱Iconエフェクト Tween
	/// ノーマルミッション/スペシャルミッション など
	/// </summary>
	public void StartMissionQuestTreasureEffectIconTweenAlpha()
	{
		if (OnMissionQuestTreasureEffectIconTweenStart != null) OnMissionQuestTreasureEffectIconTweenStart();
		RefMissionQuestTreasureEffectIconSyncTweenAlpha.value = 1.0f;
		RefMissionQuestTreasureEffectIconSyncTweenAlpha.ResetToBeginning();
		RefMissionQuestTreasureEffectIconSyncTweenAlpha.Play( true );
	}

    /// <summary>
    /// バトルカウンター Tween
    /// </summary>
    public void StartBattleCounterIconTweenScale()
    {
        // Returns while the tween is running, so repeated calls do not restart the pulse midway.
        if (RefBattleCounterIconScale.enabled) return;
        RefBattleCounterIconScale.value = Vector3.one;
        RefBattleCounterIconScale.ResetToBeginning();
        RefBattleCounterIconScale.Play(true);
    }

	/// <summary>
	/// ガベージの起動
	/// </summary>
	public void StartGarbageCollection(bool isCallGC, float rate)
	{
        // Cancels any earlier schedule first so repeated calls never stack; with isCallGC false
        // this only stops collection.
        CancelInvoke("CallGarbageCollection");
        if (!isCallGC) return;

		// The first call comes after rate seconds and then every rate seconds; the target is found
		// by name, so renaming CallGarbageCollection breaks it.
		InvokeRepeating ( "CallGarbageCollection", rate, rate );
	}
	
	/// <summary>
	/// ガベージの一時停止
	/// </summary>
	public void PauseGarbageCollection(bool isStop)
	{
		IsStopGarbageCollection = isStop;
	}
	
	/// <summary>
	/// 登録したデリゲートをリセットする
	/// </summary>
	public void ResetRegistrationDelegate()
	{
		OnUnitLevelTweenStart = null;
		OnUnitSubDataTweenStart = null;
		OnUnitSetIconTweenStart = null;
		OnNewIconHighSpeedTweenStart = null;
		OnNewIconLowSpeedTweenStart = null;
		OnQuestTypeIconTweenStart = null;
		OnInsufficientMoneyTweenStart = null;
		OnMissionQuestTreasureEffectIconTweenStart = null;
	}

	/// <summary>
	/// 図鑑と召喚獣図鑑の配布ユニットの開放を先に計算する
	/// ※ページ移動が遅くなる問題が発生したので、先に計算しておきます。
	/// </summary>
	public void StartPreCheckFileterUnits()
	{
		// Started by name so StopPreCheckFileterUnits can stop it with StopCoroutine and the same
		// string.
		StartCoroutine( "PreCheckFilterUnits" );
	}
	
	/// <summary>
	/// 図鑑と召喚獣図鑑の配布ユニットの開放を先に計算を止める
	/// </summary>
	public void StopPreCheckFileterUnits()
	{
		StopCoroutine( "PreCheckFilterUnits" );
	}

	//-----------------------------------------

	//ユニットの名前とレベルの表示TweenAlpha開始
	private void StartUnitLevelLabel()
	{
		if (OnUnitLevelTweenStart != null) OnUnitLevelTweenStart();
		// StartUnitLevelLabel and StartUnitSubData name each other as the finish callback, so the
		// unit data labels alternate between name/level and HP/SP every cycle. Both are called by
		// name string, so renaming either breaks the loop.
		SwitchUnitDataLabelTween( "StartUnitSubData" );
	}
	
	//ユニットのHPとSPの表示TweenAlpha開始
	private void StartUnitSubData()
	{
		if (OnUnitSubDataTweenStart != null) OnUnitSubDataTweenStart();
		SwitchUnitDataLabelTween( "StartUnitLevelLabel" );
	}

	//ユニットのHP/SP、名前/レベルの表示TweenAlpha開始
	private void SwitchUnitDataLabelTween( string callWhenFinished )
	{
		// eventReceiver and callWhenFinished are set before Play so the finish callback reaches
		// this object.
		RefUnitDataSyncTweenAlpha.eventReceiver = gameObject;
		RefUnitDataSyncTweenAlpha.callWhenFinished = callWhenFinished;
		RefUnitDataSyncTweenAlpha.ResetToBeginning();
		RefUnitDataSyncTweenAlpha.enabled = true;
		RefUnitDataSyncTweenAlpha.Play( true );
	}

	//クエストタイプアイコンの発光TweenAlpha開始
	private void StartQuestTypeIconTween()
	{
		if (OnQuestTypeIconTweenStart != null) OnQuestTypeIconTweenStart();
		RefQuestTypeIconTweenAlpha.eventReceiver = gameObject;
		// Names itself as the finish callback, so the glow restarts without end.
		RefQuestTypeIconTweenAlpha.callWhenFinished = "StartQuestTypeIconTween";
		RefQuestTypeIconTweenAlpha.ResetToBeginning();
		RefQuestTypeIconTweenAlpha.enabled = true;
		RefQuestTypeIconTweenAlpha.Play( true );
	}

	//---ガベージ---
	//停止していた場合は何もしない
	void CallGarbageCollection()
	{
		//一時停止
		if(IsStopGarbageCollection) return;
		
		System.GC.Collect();
	}

	//得リストのフィルタ結果を計算
	IEnumerator PreCheckFilterUnits()
	{
		// 召喚獣
		List<DRDataPlayerUnitInstance> InstanceUnitDataList = new List<DRDataPlayerUnitInstance>( DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values );
		// The dictionary values are copied into a list first, so the loop can yield across frames
		// without walking the live dictionary. Each list type's filter settings are initialized
		// before its units are checked.
		DRSortUtility.InitializeFilterSetting( DRSortUtility.ListTypeID.UnitDataList );
		for( int i = 0; i < InstanceUnitDataList.Count; ++i )
		{
			DRSortUtility.PreCheckFilterUnits( InstanceUnitDataList[ i ].PlayerUnitBase );
			// Yields at i = 0, 10, 20, and so on, so after the first unit each frame handles ten;
			// 25 units take three yields.
			if(i%10==0)yield return new WaitForEndOfFrame();
		}
		
		// 図鑑
		List<DRDataEncyclopediaEntry> PictorialUnitDataList = new List<DRDataEncyclopediaEntry>( DRDataManager.Instance.UnitManager.EncyclopediaEntryDict.Values );
		DRSortUtility.InitializeFilterSetting( DRSortUtility.ListTypeID.PictorialBookList );
		for( int i = 0; i < PictorialUnitDataList.Count; ++i )
		{
			DRSortUtility.PreCheckFilterUnits( PictorialUnitDataList[ i ].PlayerUnit );
			// Encyclopedia entries are processed fifteen per frame.
			if(i%15==0)yield return new WaitForEndOfFrame();
		}
	}
}
