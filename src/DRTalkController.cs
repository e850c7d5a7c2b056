/*
 * Starts talk sequences on the shared DRTalkSystemController, either from DRTalkSystem's decision
 * for the serialized TalkType or from a talk record loaded by ID. It also reports whether a talk
 * can start or has ended.
 */
using UnityEngine;
using DRData;

public class DRTalkController : MonoBehaviour {

	//	トークタイプ
	[SerializeField]
	private ETalkPurposeType TalkType;

	long talkManagedId;

	/// <summary>
	/// トーク作成(リクエストでとったものから)
	/// </summary>
	public void CreateTalkSystem()
	{
		this.Initialize();
	}

	/// <summary>
	/// トーク作成(IDを指定して)
	/// </summary>
	public void CreateTalkSystemByID(long talkManagedId)
	{
		this.Initialize(talkManagedId);
	}


	/// <summary>
	/// トーク強制終了
	/// </summary>
	public void End()
	{
		DRTalkSystemController.Instance.EndTalk();
	}

	/// <summary>
	/// トーク終了しているか取得
	/// </summary>
	public bool IsEndTalk
	{
		get
		{
			// A missing controller is reported as an ended talk.
			if (DRTalkSystemController.Instance == null)
			{
				return true;
			}
			else
			{
				return DRTalkSystemController.Instance.IsEnd;
			}
		}
	}

	/// <summary>
	/// トークが開始出来る状態か
	/// </summary>
	public bool CanStart
	{
		get
		{
			if (DRTalkSystemController.Instance == null)
			{
				return false;
			}
			else
			{
				return this._CanStart(DRTalkSystemController.Instance.TalkTimeLineList);
			}
		}
	}

	private bool _CanStart(System.Collections.Generic.List<DRData.DRDataTalkTimeline> list)
	{
		// A null or empty timeline list cannot start a talk.
		return (list != null) && (list.Count != 0);
	}

	void Initialize()
	{
		DRTalkSystem talkSystem = new DRTalkSystem();
		
		// A talk that plays is also saved under the current quest ID, which is where the talk
		// history lists read from.
		if (talkSystem.ShouldPlayTalk(this.TalkType))
		{
			DRTalkSystemController.Instance.Initialize(talkSystem.TalkTimelineList);

			DRTalkSystemPlayerPrefs.Save(DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.ID, talkSystem.TalkManagedId);
		}
	}

	void Initialize(long talkManagedId)
	{
		// A missing record or an empty timeline returns without touching the controller, and
		// nothing is saved to history on this path.
		DRDataTalk talkData = DRDataTalk.LoadFromDB(talkManagedId);
		if (talkData == null)
		{
			return;
		}
			
		System.Collections.Generic.List<DRData.DRDataTalkTimeline> list = talkData.TalkTimelineList;
			
		this.talkManagedId = talkData.TalkManagedID;
		
		if (!this._CanStart(list))
		{
			return;
		}
		
		DRTalkSystemController.Instance.Initialize(list);
	}
}
