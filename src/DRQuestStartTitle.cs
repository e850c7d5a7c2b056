using UnityEngine;

/// <summary>
/// Style 3 のクエスト次元説明のタイトル文字列
/// </summary>
public class DRQuestStartTitle : MonoBehaviour
{
	
	// 名前
	private	string	QuestName;

	// 開始
	void Start()
	{
		// 名称を取ってくる
		SetQuestTitleName();
		// The name is set only if a UILabel is on the same object; otherwise the fetched name goes
		// unused.
		UILabel label	=	GetComponent<UILabel>();
		if ( label )
		{
			label.text	=	QuestName;
		}
	}

	/// <summary>
	/// クエスト名を設定する
	/// </summary>
	private void SetQuestTitleName()
	{
		// QuestName comes from the current phase's quest data, read once when Start runs.
		DRPhaseManager	phase	=	DRPhaseManager.Inst;
		DRDebug.Assert( phase != null );
		QuestName = phase.QuestData.Name;
	}
}
