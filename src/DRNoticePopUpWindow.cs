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
		// Building the list is delayed 0.17 seconds by a call by name, so the method name must
		// match.
		Invoke("CreateNoticeData" , 0.17f);
	}

	void Update()
	{
		// Keeps the list at x 0 so it only scrolls vertically.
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

	//お知らせ削除
	private void DeleteNoticeData()
	{
		// Entries go back to the named pool rather than being destroyed, so the pool must exist
		// when closing.
		var spawnPool = PathologicalGames.PoolManager.Pools[ "NoticeDataPool" ];
		for( var i = 0; i < NoticeDataPoolList.Count; ++i ){
			spawnPool.Despawn( NoticeDataPoolList[i].gameObject.transform );
		}
	}
}
