/*
 * Slides UI parts in and out with staggered TweenPosition animations. Fixed parts in
 * MoveUIDataList are placed at FromPos on enable and tweened in by OnStartScene. Pages with
 * IsListPage set instead drive the slide through InitializeMoveUI, AddMoveUI, StartMoveUI and the
 * Temp move methods. AdditionalMoveUIDataList is the working list of fixed plus added parts that
 * slide-outs walk, while TempMoveUIDataList holds only the parts added since the last
 * initialization. Delays come from NowDelay, which starts at StartDelay and grows by IntervalDelay
 * per part, plus DefaultDelay on slide-in; MoveFinishedUICount tallies finished slide-outs.
 */
using UnityEngine;
using System.Collections.Generic;

using DRData;

/**
 * @brief UIワイプ開始クラス
 */
public class DRUIMoveSceneStart : MonoBehaviour {
	
	/// <summary>
	/// Serializable so each part's object, end positions, stagger opt-out and slide-in callback can
	/// be set in the inspector.
	/// </summary>
	[System.Serializable]
	public class MoveUIData
	{
		public GameObject MoveUIObj;
		/// <summary>
		/// A part with IgnoreDelay uses its own IgnoreDelayTime as its delay and does not advance
		/// the shared stagger.
		/// </summary>
		public bool IgnoreDelay;
		public float IgnoreDelayTime = 0.1f;
		public Vector3 FromPos = Vector3.zero;
		public Vector3 ToPos = Vector3.zero;
		/// <summary>
		/// Applies only when sliding in. Slide-outs use the receiver and message passed by the
		/// caller instead.
		/// </summary>
		public GameObject SlideInEventReceiver;
		public string SlideInCallWhenFinished = string.Empty;
		/// <summary>
		/// Read only as the sort key in SortingAdditionalUIDataHeight; parts without it sort as
		/// height 0.
		/// </summary>
		public Transform TweenTargetTransform;
	};
	
	public List<MoveUIData> MoveUIDataList = new List<MoveUIData>();
		
		
	/**
	 * リストかどうか
	 */
	public bool IsListPage = false;
	
	/**
	 * 動き終わったUIの数
	 */
	public int MoveFinishedUICount { get; protected set; }
	
	/**
	 * StartDelay
	 */
	private float StartDelayData = 0.015f;
	/// <summary>
	/// Staggered slide-in delays for three parts are 0.3 + 0.015 = 0.315, then 0.325, then 0.335.
	/// Slide-outs that keep the stagger use 0.015, 0.025 and 0.035.
	/// </summary>
	public float StartDelay { get{ return StartDelayData; } }
	
	/**
	 * IntervalDelay
	 */
	private float IntervalDelayData = 0.01f;
	public float IntervalDelay { get{ return IntervalDelayData; } }
	
	/**
	 * Duration
	 */
	private float DurationData = 0.1f;
	public float Duration { get{ return DurationData; } }
	
	/**
	 * 追加されたUIの情報
	 */
	private List<MoveUIData> AdditionalMoveUIDataList = new List<MoveUIData>();
	/// <summary>
	/// Holds only the parts added through AddMoveUI since the last InitializeMoveUI; the Temp move
	/// methods animate only this list.
	/// </summary>
	private List<MoveUIData> TempMoveUIDataList = new List<MoveUIData>();

	/**
	 * 次のタイミング
	 */
	private float NowDelay;
	
	/**
	 * 1つ目のタイミング
	 */
	private readonly float DefaultDelay = 0.3f;
	
	/**
	 * 自動でタイマーをリセット
	 */
	[SerializeField]
	private bool autoStartSceneInitialize = false; 
	
	
	private void OnEnable ()
	{
		// Placing each part at FromPos on enable keeps it in its start position until the slide-in
		// tween begins.
		MoveFinishedUICount = 0;

		// 最初は、パーツを開始座標に置く
		for( int i = 0; i < MoveUIDataList.Count; i++ )
		{
			if( MoveUIDataList[i].MoveUIObj == null )
			{
				continue;
			}
			
			// UIを動かす
			MoveUIDataList[i].MoveUIObj.transform.localPosition = 
				this.MoveUIDataList[i].FromPos;
		}
	}
	
	public void OnStartScene()
	{
		
		// The automatic list-page start runs before the IsListPage check, so list pages can also
		// begin on scene start.
		AutoStartMove();
		
		if( IsListPage == true )
		{
			// List pages stop here and wait for InitializeMoveUI and StartMoveUI, since their
			// parts are added at run time.
			return;
		}
		
		MoveFinishedUICount = 0;
		
		// 追加されたUIを元に戻す
		AdditionalMoveUIDataList.Clear();
		// Rebuilds the working list from the fixed parts only, discarding any parts added earlier.
		AdditionalMoveUIDataList.AddRange( this.MoveUIDataList );
		
		this.BeginMoveUI();
	}
	
	/**
	 * 移動してくるUIを初期化
	 */
	public void InitializeMoveUI()
	{
		if( IsListPage == false )
		{
			return;
		}
		
		MoveFinishedUICount = 0;
		
		// 追加されたUIを元に戻す
		AdditionalMoveUIDataList.Clear();
		AdditionalMoveUIDataList.AddRange( this.MoveUIDataList );
		
		// After this, the working list holds only the fixed parts and the Temp list is empty,
		// ready for fresh AddMoveUI calls.
		TempMoveUIDataList.Clear();
	}
	
	/**
	 * UIを移動開始(InitilaizeしてStart)
	 */
	public void StartMoveUI()
	{
		if( IsListPage == false )
		{
			return;
		}
		
		this.BeginMoveUI();
	}
	
	/**
	 * UIを移動終了
	 */
	public void ReverseMoveUI( GameObject recieveObject, string callWhenFinished )
	{
		NowDelay = StartDelay;
		MoveFinishedUICount = 0;
		// Every active tween here gets the same receiver and message, so with N animated parts the
		// message arrives N times, once per finished tween.
		this.MovingUIDataList( false, true, recieveObject, callWhenFinished );
	}
	
	/**
	 * スライドするUIを追加
	 */
	public void AddMoveUI(
		GameObject uiObject,
		bool ignore,
		Vector3 fromPos,
		Vector3 toPos,
		Transform tweenTargetTransform
	)
	{
		// Adds the part with no slide-in callback.
		this.AddMoveUI( uiObject, ignore, fromPos, toPos, null, string.Empty, tweenTargetTransform );
	}
	
	/**
	 * スライドするUIを追加
	 */
	public void AddMoveUI(
		GameObject uiObject,
		bool ignore,
		Vector3 fromPos,
		Vector3 toPos,
		GameObject eventReceiver,
		string callWhenFinished,
		Transform tweenTargetTransform
	)
	{
		MoveUIData newMoveUIData = new MoveUIData();
		
		newMoveUIData.MoveUIObj = uiObject;
		newMoveUIData.IgnoreDelay = ignore;
		newMoveUIData.FromPos = fromPos;
		newMoveUIData.ToPos = toPos;
		newMoveUIData.SlideInEventReceiver = eventReceiver;
		newMoveUIData.SlideInCallWhenFinished = callWhenFinished;
		newMoveUIData.TweenTargetTransform = tweenTargetTransform;
		
		// The part goes into both lists: the working list includes it in full-page slide-outs, and
		// the Temp list includes it in the Temp moves.
		this.AdditionalMoveUIDataList.Add( newMoveUIData );
		this.TempMoveUIDataList.Add( newMoveUIData );
	}
	
	/**
	 * Slidenの対象になっているか確認する
	 */
	public bool IsAddedUI( GameObject uiObject )
	{
		bool isAdded = false;
		
		// Only the Temp list is searched, so a part removed by RemoveTempMoveUI or cleared by
		// InitializeMoveUI reports false even while it is still in the working list.
		for( int i = 0; i < TempMoveUIDataList.Count; i++ )
		{
			if( TempMoveUIDataList[i] != null &&
				uiObject != TempMoveUIDataList[i].MoveUIObj )
			{
				continue;
			}
			
			isAdded = true;
			break;
		}
		
		return isAdded;
	}
	
	/**
	 * Slideの対象になっているのものを消す
	 */
	public void RemoveTempMoveUI( GameObject uiObject )
	{
		// Removes the part from the Temp list only; it stays in the working list and still slides
		// out with the page.
		TempMoveUIDataList.RemoveAll( data => data != null && data.MoveUIObj == uiObject );
	}
	
	/**
	 * ムーブヴしているもののナンバーを取得
	 */
	public int GetMoveUIListNum()
	{
		// Counts fixed and added parts together, matching the list that the slide-out paths walk.
		return AdditionalMoveUIDataList.Count;
	}
	
	/**
	 * TempMoveUIDataListをスライドさせる
	 */
	public void StartTempMoveUIDataMove( string callWhenFinished = "" )
	{
		if( IsListPage == false )
		{
			return;
		}
		
		NowDelay = StartDelay;
		// Slides the Temp parts in with the stagger. Only the last tween carries the callback, so
		// the receiver is notified once.
		this.MovingAdditionalMoveUIDataList( true, false, this.gameObject, callWhenFinished );
	}
	
	/**
	 * TempMoveUIDataListをスライドさせる（受け取りを別にできるバージョン）
	 */
	public void StartTempMoveUIDataMove( GameObject receiveObject, string callWhenFinished = "" )
	{
		if( IsListPage == false )
		{
			return;
		}
		
		NowDelay = StartDelay;
		this.MovingAdditionalMoveUIDataList( true, false, receiveObject, callWhenFinished );
	}
	
	/**
	 * AdditionalAvailableObjListを再生
	 */
	public void EndTempMoveUIDataMove( GameObject receiveObject, string callWhenFinished = "" )
	{
		if( IsListPage == false )
		{
			return;
		}
		
		NowDelay = StartDelay;
		MoveFinishedUICount = 0;
		// With ignoreAllDelay set, every Temp part slides out at once with delay 0.
		this.MovingAdditionalMoveUIDataList( false, true, receiveObject, callWhenFinished );
	}
	
	/// 追加されたUIの座標を現在の高さで更新する
	public void RefreshAdditionalUIDataPosition( GameObject targetObj )
	{
		var targetData = this.TempMoveUIDataList.Find( x => x.MoveUIObj == targetObj );
		if( targetData == null )
		{
			return;
		}
		
		// Both ends take the part's current height and keep their x and z, so the next slide runs
		// horizontally at where the part now sits.
		targetData.FromPos = new Vector3(
			targetData.FromPos.x,
			targetData.MoveUIObj.transform.localPosition.y,
			targetData.FromPos.z
		);
		
		targetData.ToPos = new Vector3(
			targetData.ToPos.x,
			targetData.MoveUIObj.transform.localPosition.y, 
			targetData.ToPos.z
		);
	}
	
	/// AdditionalMoveUIDataListを高さでソートする 
	public void SortingAdditionalUIDataHeight()
	{
		TempMoveUIDataList.Sort( (dataA, dataB) => 
			{
				float aY = ( dataA.TweenTargetTransform != null ) ? dataA.TweenTargetTransform.localPosition.y : 0f;
				float bY = ( dataB.TweenTargetTransform != null ) ? dataB.TweenTargetTransform.localPosition.y : 0f;
				// Sorts by descending height, so higher parts come first. The int casts truncate,
				// so 10.2 and 10.9 compare as equal.
				return (int)bY - (int)aY;
			}
		);
		
		// The working list is rebuilt as the fixed parts followed by the sorted added parts.
		this.AdditionalMoveUIDataList.Clear();
		this.AdditionalMoveUIDataList.AddRange( MoveUIDataList );
		this.AdditionalMoveUIDataList.AddRange( TempMoveUIDataList );
	}
	
	/** 
	 * @brief 終了の合図を出す外部用関数
	 */
	public void FinishScene()
	{
		// Each slide-out tween reports CountUpFinishedMoveUI to this object, and skipped parts are
		// counted at once. The count therefore reaches GetMoveUIListNum when every part is done.
		this.EndMoveUI( "CountUpFinishedMoveUI" );
	}	
	
	
	
	/**
	 * パーツを移動開始
	 */
	private void BeginMoveUI()
	{
		NowDelay = StartDelay;
		// The slide-in runs with the stagger and with each part's own slide-in callback.
		this.MovingUIDataList( true, false );
	}
	
	/**
	 * パーツを移動終了
	 */
	private void EndMoveUI( string callWhenFinished = "" )
	{
		NowDelay = StartDelay;
		MoveFinishedUICount = 0;
		// The counter is zeroed before the loop because skipped parts are counted inside it.
		this.MovingUIDataList( false, true, callWhenFinished );
	}
	
	/**
	 * パーツを移動設定
	 */
	private void MovingUIDataList( bool isStart, bool ignoreAllDelay = false, string callWhenFinished = "" )
	{
		this.MovingUIDataList( isStart, ignoreAllDelay, this.gameObject, callWhenFinished );
	}
	
	/**
	 * パーツを移動設定
	 */
	private void MovingUIDataList( bool isStart, bool ignoreAllDelay, GameObject recieveObject, string callWhenFinished )
	{
		for( int i = 0; i < AdditionalMoveUIDataList.Count; i++ )
		{
			// Parts that are missing, inactive or have no TweenPosition are skipped. On a
			// slide-out they are counted as finished immediately, so the total still reaches the
			// list size.
			if( AdditionalMoveUIDataList[i].MoveUIObj == null )
			{
				if( isStart == false )
				{
					this.CountUpFinishedMoveUI();
				}
				
				continue;
			}
			
			// アクティブじゃないなら飛ばす
			if( AdditionalMoveUIDataList[i].MoveUIObj.activeSelf == false ||
				AdditionalMoveUIDataList[i].MoveUIObj.activeInHierarchy == false )
			{
				if( isStart == false )
				{
					this.CountUpFinishedMoveUI();
				}
				
				continue;
			}
			
			TweenPosition tweenPosition = AdditionalMoveUIDataList[i].MoveUIObj.GetComponent<TweenPosition>();
			
			if( tweenPosition == null )
			{
				if( isStart == false )
				{
					this.CountUpFinishedMoveUI();
				}
				
				continue;
			}
			
			// 遅延の時間を計算する
			// DefaultDelayは開始のときだけ足す
			if( ignoreAllDelay )
			{
				// With ignoreAllDelay set, every part shares a single delay: DefaultDelay when
				// sliding in and 0 when sliding out.
				tweenPosition.delay = isStart ? DefaultDelay : 0;
			}
			else
			{
				if( AdditionalMoveUIDataList[i].IgnoreDelay )
				{
					tweenPosition.delay = isStart ?
						DefaultDelay + AdditionalMoveUIDataList[i].IgnoreDelayTime :
						AdditionalMoveUIDataList[i].IgnoreDelayTime;
				}
				else
				{
					tweenPosition.delay = isStart ?
						DefaultDelay + NowDelay :
						NowDelay;
				}
			}
			
			tweenPosition.duration = Duration;
			
			// 始まりのときだけから来たパターンで動作開始
			if( isStart )
			{
				tweenPosition.from = AdditionalMoveUIDataList[i].FromPos;
				tweenPosition.to = AdditionalMoveUIDataList[i].ToPos;
				tweenPosition.eventReceiver = AdditionalMoveUIDataList[i].SlideInEventReceiver;
				tweenPosition.callWhenFinished = AdditionalMoveUIDataList[i].SlideInCallWhenFinished;
			}
			else
			{
				tweenPosition.from = AdditionalMoveUIDataList[i].ToPos;
				tweenPosition.to = AdditionalMoveUIDataList[i].FromPos;
				tweenPosition.eventReceiver = recieveObject;
				tweenPosition.callWhenFinished = callWhenFinished;
			}
			
			// The tween is enabled and reset so it restarts from its new from position before
			// playing forward.
			tweenPosition.enabled = true;
			tweenPosition.ResetToBeginning();
			tweenPosition.Play( true );
			
			// NowDelay is advanced only after this part's delay is set, so the next staggered part
			// starts IntervalDelay later.
			if( AdditionalMoveUIDataList[i].IgnoreDelay == false )
			{
				// 次のUIを動かす前に待つ時間を累積
				NowDelay += IntervalDelay;
			}
		}
	}
	
	/**
	 * UIが移動しおわった数を数える
	 */
	private void CountUpFinishedMoveUI()
	{
		MoveFinishedUICount++;
	}
	
	/**
	 * パーツを移動設定
	 */
	private void MovingAdditionalMoveUIDataList(
		bool isStart,
		bool ignoreAllDelay,
		GameObject recieveObject,
		string callWhenFinished = ""
	)
	{
		for( int i = 0; i < TempMoveUIDataList.Count; i++ )
		{
			// Unlike MovingUIDataList, this loop does no checks, so every Temp entry needs a live
			// MoveUIObj carrying a TweenPosition.
			TweenPosition tweenPosition = 
				TempMoveUIDataList[i].MoveUIObj.GetComponent<TweenPosition>();
			
			// 遅延の時間を計算する
			if( ignoreAllDelay )
			{
				tweenPosition.delay = isStart ? DefaultDelay : 0;
			}
			else
			{
				if( TempMoveUIDataList[i].IgnoreDelay == true )
				{
					tweenPosition.delay = isStart ?
						DefaultDelay + TempMoveUIDataList[i].IgnoreDelayTime :
						TempMoveUIDataList[i].IgnoreDelayTime;
				}
				else
				{
					tweenPosition.delay = isStart ? DefaultDelay + NowDelay : NowDelay;
				}
			}
			
			tweenPosition.duration = Duration;
			
			// 次のUIを動かす前に待つ時間を累積
			if( TempMoveUIDataList[i].IgnoreDelay == false )
			{
				NowDelay += IntervalDelay;
			}
			
			// 始まりのときだけから来たパターンで動作開始
			if( isStart )
			{
				tweenPosition.from = TempMoveUIDataList[i].FromPos;
				tweenPosition.to = TempMoveUIDataList[i].ToPos;
			}
			else
			{
				tweenPosition.from = TempMoveUIDataList[i].ToPos;
				tweenPosition.to = TempMoveUIDataList[i].FromPos;
			}
			
			// 最後の場合だけ設定する
			if( i >= TempMoveUIDataList.Count - 1 )
			{
				// Only the last tween in list order carries the callback; the earlier tweens have
				// their receiver and message cleared so stale callbacks do not fire.
				tweenPosition.eventReceiver = recieveObject;
				tweenPosition.callWhenFinished = callWhenFinished;
			}
			else
			{
				tweenPosition.eventReceiver = null;
				tweenPosition.callWhenFinished = string.Empty;
			}
			
			tweenPosition.enabled = true;
			tweenPosition.ResetToBeginning();
			tweenPosition.Play( true );
		}
	}
	
	/**
	 * オートスタート
	 */
	private void AutoStartMove()
	{
		if( autoStartSceneInitialize == false )
		{
			return;
		}
		
		// Both calls return early unless IsListPage is set, so the automatic start only affects
		// list pages.
		InitializeMoveUI();
		StartMoveUI();
	}
}
