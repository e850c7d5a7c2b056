/*
 * Tutorial conversation data held in the scene. Awake takes a deep copy of ConversationDataList,
 * and GetBackupConversationData replaces the list with a fresh copy of that backup. Edits made to
 * the list while a tutorial runs can therefore be undone any number of times without touching the
 * backup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアルの会話データ(シーンに置くひな形)
/// 起動時の内容を控えておき、GetBackupConversationData で元に戻せる
/// </summary>
public class DRTutorialData : MonoBehaviour
{
	/// <summary>ナビキャラのアイコン(アイコン画像の番号 - 1)</summary>
	public enum IconTypeID
	{
		NONE = 0,
	}

	/// <summary>イベントを呼ぶタイミング</summary>
	public enum EventType
	{
		/// <summary>会話の表示時</summary>
		Start,
		/// <summary>フォーカスしたボタンが押された時</summary>
		PushButton,
		/// <summary>会話の終了時</summary>
		End,
	}

	/// <summary>
	/// 会話の途中で呼ぶ関数(EventListener に SendMessage する)
	/// </summary>
	[System.Serializable]
	public class TutorialEventFunction
	{
		public GameObject EventListener;
		public string FunctionName;
		/// <summary>
		/// The listener receives FunctionName by SendMessage at the chosen Timing. The default End
		/// fires when the conversation is left.
		/// </summary>
		public EventType Timing = EventType.End;

		public TutorialEventFunction Clone()
		{
			// A shallow copy is enough here: the listener is a shared reference, and the other
			// fields are a string and an enum.
			return (TutorialEventFunction)MemberwiseClone();
		}
	}

	/// <summary>
	/// 会話1つ分
	/// </summary>
	[System.Serializable]
	public class TutorialConversationData
	{
		/// <summary>メッセージ(ローカライズのキー)</summary>
		public string MessageKey;
		/// <summary>ナビキャラのアイコン</summary>
		public IconTypeID IconType = IconTypeID.NONE;
		/// <summary>押させるボタン(null なら次へボタンで進む)</summary>
		public GameObject FocusButtonObj;
		/// <summary>FocusButtonObj を映しているカメラ</summary>
		public Camera CalcCamera;
		/// <summary>プログラムから進めるまで次へ進めない</summary>
		public bool IsWaitProgram;
		/// <summary>呼ぶ関数</summary>
		public List<TutorialEventFunction> CallEvents = new List<TutorialEventFunction>();

		public TutorialConversationData Clone()
		{
			// MemberwiseClone would share the CallEvents list, so the list is rebuilt with cloned
			// entries; without this, the copy and the backup would edit the same events.
			// FocusButtonObj and CalcCamera stay shared references.
			TutorialConversationData data = (TutorialConversationData)MemberwiseClone();
			data.CallEvents = new List<TutorialEventFunction>();
			foreach (TutorialEventFunction ev in CallEvents)
			{
				data.CallEvents.Add(ev.Clone());
			}
			return data;
		}
	}

	/// <summary>会話の一覧</summary>
	public List<TutorialConversationData> ConversationDataList = new List<TutorialConversationData>();

	/// <summary>起動時の会話の一覧</summary>
	public List<TutorialConversationData> BackupConversationDataList { get; private set; }

	void Awake()
	{
		// Captured in Awake, so the backup holds the list as it was loaded with the scene.
		BackupConversationDataList = CloneList(ConversationDataList);
	}

	/// <summary>
	/// 会話の一覧を起動時の内容に戻して返す
	/// </summary>
	public List<TutorialConversationData> GetBackupConversationData()
	{
		// The list is replaced, not edited, so code still holding the old list keeps the old
		// content; callers should use the returned list.
		ConversationDataList = CloneList(BackupConversationDataList);
		return ConversationDataList;
	}

	private static List<TutorialConversationData> CloneList(List<TutorialConversationData> src)
	{
		List<TutorialConversationData> list = new List<TutorialConversationData>();
		foreach (TutorialConversationData data in src)
		{
			list.Add(data.Clone());
		}
		return list;
	}
}
