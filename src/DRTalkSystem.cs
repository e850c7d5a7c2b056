/*
 * Decides whether a talk should play. It fetches the talk for a purpose and the current quest's
 * route, then rejects empty timelines and talks already recorded for the quest. The timeline and
 * talk ID stay in the properties for the caller.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRTalkSystem {
    private long _talkManagedId; // 会話ID
    private List<DRData.DRDataTalkTimeline> _talkTimelineList; // 会話データ

    public long TalkManagedId {
        get {
            return this._talkManagedId;
        }
    }

    public List<DRData.DRDataTalkTimeline> TalkTimelineList {
        get {
            return this._talkTimelineList;
        }
    }

    /// <summary>
    /// 会話を再生すべきか？
    /// </summary>
    public bool ShouldPlayTalk(DRData.ETalkPurposeType talkType) {
        var questManager = DRData.DRDataManager.Instance.QuestManager;
        var questChainData = questManager.PlayerCurrentQuest;
        var talkData = DRData.DRDataManager.Instance.TalkManager.GetTalk(talkType, questChainData.Route.ID);

        if (talkData == null) {
            return false;
        }

        // These are cached before the remaining checks, so they are also replaced when false
        // follows for an empty or already played talk; a null talk keeps the previous values.
        this._talkTimelineList = talkData.TalkTimelineList;
        this._talkManagedId = talkData.TalkManagedID;

        // タイムラインが無い場合は再生しない。どう頑張っても空データの再生は不可
        if (this._talkTimelineList == null || this._talkTimelineList.Count == 0) {
            return false;
        }

        if (DRTalkSystemPlayerPrefs.HasKeyValue(questChainData.Quest.ID, this._talkManagedId)) {
            // 再生済み
            return false;
        }
        return true;
    }
}
