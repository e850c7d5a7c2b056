/*
 * A notice list popup. Shortly after Start, it reads every message id newest first and keeps those
 * whose date range contains the server time and which target all platforms or this device's
 * platform. It spawns an entry for each from a pool and stacks them downward from StartHeight.
 * Entries are tracked so that closing returns them to the pool before the window closes.
 */
using System.Collections.Generic;
using DRData;

/// <summary>
/// お知らせポップアップ
/// </summary>
public class DRNoticePopUpWindow : DRPopUpWindowBase
{
	public UnityEngine.Transform NoticeData;
	public UIPanel NoticeLabelListPanel;
	public UnityEngine.Transform NoticeLabelListTransform;
	public float StartHeight = 260f;

	private List<DRNoticeData> NoticeDataPoolList = new List<DRNoticeData>();

	void Start()
	{
		// Invoke finds the method by name and runs it after 0.17 seconds, so renaming
		// CreateNoticeData breaks this call.
		Invoke("CreateNoticeData" , 0.17f);
	}

	void Update()
	{
		// The list's x position is forced to 0 every frame, so only its vertical position can
		// change.
		NoticeLabelListTransform.localPosition = new UnityEngine.Vector3(0, NoticeLabelListTransform.localPosition.y, NoticeLabelListTransform.localPosition.z);

		if (IsPushingAndroidBackButton())
		{
			OnCloseButtonClick();
		}
	}

	/// <summary>
	/// 閉じるボタンの処理.
	/// </summary>
	public void OnCloseButtonClick()
	{
		DeleteNoticeData();
		ClosePopUpWindow();
	}

	//お知らせ作成：掲載期間内でこの端末向けのお知らせを、新しいものから上から順に並べる
	private void CreateNoticeData()
	{
		var spawnPool = PathologicalGames.PoolManager.Pools[ "NoticeDataPool" ];
		// Any platform other than Android is treated as iOS.
		var platform = UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android ? EPlatformType.Android : EPlatformType.iOS;
		var idList = new List<long>();
		using( var reader = DRDatabaseManager.Instance.ExecuteQuery( "SELECT id FROM messages ORDER BY start_at DESC" ) ){
			while( reader.Read() ){
				idList.Add( reader.GetInt64( 0 ) );
			}
		}

		float height = StartHeight;
		for( var i = 0; i < idList.Count; ++i ){
			var message = new DRDataMessage( idList[i] );
			if( !message.DateRange.IsConditionMet( DRServerTime.Time ) || ( message.PlatformType != EPlatformType.All && message.PlatformType != platform ) ){
				continue;
			}
			var noticeTransform = spawnPool.Spawn( NoticeData );
			var notice = noticeTransform.GetComponent<DRNoticeData>();
			notice.SettingNoticeData( message );
			// 次のお知らせはこのお知らせの高さ分だけ下に置く
			noticeTransform.localPosition = new UnityEngine.Vector3( 0, height, 0 );
			// Entry heights are negative, so each entry moves the next one down. With StartHeight
			// 260 and a first entry of -180, the second sits at 80.
			height += notice.GetNoticeDataHeight();
			NoticeDataPoolList.Add( notice );
		}
	}

	//お知らせ削除
	private void DeleteNoticeData()
	{
		var spawnPool = PathologicalGames.PoolManager.Pools[ "NoticeDataPool" ];
		for( var i = 0; i < NoticeDataPoolList.Count; ++i ){
			spawnPool.Despawn( NoticeDataPoolList[i].gameObject.transform );
		}
	}
}
