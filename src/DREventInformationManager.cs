/*
 * Builds a vertical list of event banners for the home popup from the currently active events and
 * keeps the list in step with them. Start schedules a first build after 0.2 seconds and then a
 * check once per second. CheckEventData compares the active events with the list built last time
 * and, when they differ, calls CreateEventBannerData to recycle every pooled banner and spawn a
 * fresh set. Each banner is handed this manager, and ClosePopUp records the chosen URL and action
 * before closing the popup with Settings.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ホーム上のイベントバナーをタップすると、出現するポップアップ
/// </summary>
public class DREventInformationManager: MonoBehaviour
{
	public GameObject RefEventBannerDataObj;

	private int HeightCount = 0;
	public float StartHeight = 295.0f;
	public float ListHeight = 153.0f;
	private float NowHeight = 295.0f;

	private List<Transform> EventBannerList = new List<Transform>();
	private List<DRData.DRDataEvent> EventInfoDataList = new List<DRData.DRDataEvent>();

	/// <summary>
	/// 表示用設定クラス。
	/// </summary>
	public DRCommonPopUpUIBase.Settings Settings { get; set; }

	/// <summary>
	/// 起動させるURLのパス
	/// </summary>
	public string WebPageURL { get; protected set; }
	/// <summary>
	/// バナーをタップした場合に行われるアクションタイプ
	/// </summary>
	public DRData.EHomeEventActionType EventActionType { get; protected set; }

	private void Start()
	{
		this.WebPageURL = string.Empty;
		this.EventActionType = DRData.EHomeEventActionType.OpenURL;
		Invoke("CreateEventBannerData", 0.2f);
		InvokeRepeating("CheckEventData", 1.0f, 1.0f);
	}
	
	private void OnDestroy()
	{
		if(IsInvoking("CheckEventData"))
			CancelInvoke("CheckEventData");
	}
	
	/// <summary>
	/// イベントバナー生成
	/// </summary>
	public void CreateEventBannerData()
	{
		PathologicalGames.SpawnPool spawnPool = PathologicalGames.PoolManager.Pools["EventBannerDataPool"];

		// 一旦全部のBannerを回収
		for(int i = 0; i < EventBannerList.Count; i ++)
		{
			spawnPool.Despawn(EventBannerList[i]);
		}
		// 状態を初期化
		EventBannerList.Clear();
		// Cleared together with EventBannerList so that both lists stay index-aligned with the
		// last event list, which CheckEventData relies on.
		EventInfoDataList.Clear();
		NowHeight = StartHeight;
		HeightCount = 0;
		
		// 開催中のイベント情報を取得
		List<DRData.DRDataEvent> eventList = DRData.DRDataManager.Instance.MiscManager.GetActiveEvents();
		Transform eventBannerDataTransform;
		for(int i = 0; i < eventList.Count; i ++)
		{
			eventBannerDataTransform = spawnPool.Spawn( RefEventBannerDataObj.transform );
			DREventInfoData eventInfo = eventBannerDataTransform.gameObject.GetComponent<DREventInfoData>();
			eventInfo.SettingEventInfoData(eventList[i], this);
			// Rows run downward from StartHeight in steps of ListHeight; with the defaults,
			// banners sit at y 295, 142 and -11.
			eventBannerDataTransform.localPosition = new Vector3(0.0f, NowHeight - (ListHeight * HeightCount), 0.0f);	
			EventBannerList.Add(eventBannerDataTransform);
			EventInfoDataList.Add(eventList[i]);
			HeightCount ++;
		}
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	/// <param name="webPageURL">遷移先URL</param>
	/// <param name="actionType">アクションタイプ</param>
	public void ClosePopUp( string webPageURL, DRData.EHomeEventActionType actionType)
	{
		// Stored before closing so that code reading WebPageURL and EventActionType after the
		// popup closes sees the tapped banner's choice.
		this.WebPageURL = webPageURL;
		this.EventActionType  = actionType;
		DRPopUpUtility.Close(this.Settings);
	}

	/// <summary>
	/// イベント情報のデータをチェックし、更新されていた場合はイベント情報のデータを再生成する。
	/// </summary>
	private void CheckEventData()
	{
		bool refresh = false;
		// 開催中のイベント情報を取得
		List<DRData.DRDataEvent> eventList = DRData.DRDataManager.Instance.MiscManager.GetActiveEvents();
		
		// A rebuild happens when the count changes or when any ID differs at the same position, so
		// a reordering alone also triggers a rebuild.
		if(EventInfoDataList.Count == eventList.Count)
		{
			for(int i = 0; i < EventInfoDataList.Count; i ++)
			{
				if(EventInfoDataList[i].ID != eventList[i].ID)
				{
					refresh = true;
					break;
				}
			}
		}
		else
		{
			refresh = true;
		}
		
		if(refresh)
		{
			CreateEventBannerData();
		}
	}
}
