/*
 * Records which talk has played for each quest in DRPlayerPrefs, under keys
 * TalkHistory[questId_order] with orders 1 to MaxCheckCnt, so one quest can hold several played
 * talk IDs. Save writes to the first free order. HasKey answers from the HasTalkDict cache before
 * scanning the orders, while HasKeyValue compares stored values with a talk ID. For quests whose
 * current group is in ResetTargetGroupIDList, Save first clears the quest's history when a
 * different talk is recorded for the group's last uncleared quest.
 */
using System;
using System.Collections.Generic;
using DRData;

public static class DRTalkSystemPlayerPrefs
{
    /// <summary>
    /// 最大チェック回数
    /// クエストにひもづいて、会話を複数持つことが可能だが、
    /// その会話をいくつ再生済みと見なせば良いのかという値
    /// 例えば、1クエストーには1つの会話が設定されているが、
    /// 会話では複数回再生する場合には、クエストに紐づく会話IDに差分を持たせようとした場合には、
    /// ここを調整するといいかもしれない
    /// </summary>
    private static int MaxCheckCnt = 2;
    /// <summary>
    /// キー名
    /// 再生済み会話の保存フォーマット
    /// </summary>
    private static string TemplateKey = "TalkHistory[{0}]";
    /// <summary>
    /// チェックを都度行うと重くなりそうなので、辞書で持つ
    /// クエストID:再生済みかどうか
    /// </summary>
    private static Dictionary<long, bool> HasTalkDict = new Dictionary<long, bool>();

    /// <summary>
    /// 適切な会話IDが存在しないので、ここでハードコードしちゃう
    /// 再生済み判定がクエストIDではなくてトークIDで判定するクエストグループをここで管理する
    /// </summary>
    private static List<long> ResetTargetGroupIDList = new List<long>()
    {
        4019,
    };

    /// <summary>
    /// 保存処理
    /// </summary>
    /// <param name="questId">クエストID</param>
    /// <param name="talkManagedId">会話のID</param>
    public static void Save(long questId, long talkManagedId)
    {
        // This runs before the key is chosen; if it deletes the quest's slots, GetKeyName picks
        // order 1 again.
        ResetIfQuestGroupHasUpdates(questId, talkManagedId);

        // Example: for quest 10 with only TalkHistory[10_1] present, the key is TalkHistory[10_2].
        var key = GetKeyName(questId);

        DRPlayerPrefs.SetString(key, talkManagedId.ToString());
        DRPlayerPrefs.Save();

        // The cache is set directly, so a later HasKey for this quest returns true without
        // scanning.
        HasTalkDict[questId] = true;
    }

    /// <summary>
    /// キーが存在するかどうか
    /// キーが存在もクエストIDに紐づいて複数の会話を再生する可能性があるため、MaxCheckCnt回調べる
    /// </summary>
    /// <param name="questId"></param>
    /// <returns></returns>
    public static bool HasKey(long questId)
    {
        var ret = false;

        // キャッシュにあれば、終了
        if (HasTalkDict.TryGetValue(questId, out ret)) {
            // A cached false is returned too, so a key written by anything other than Save after
            // the first miss stays unseen until Delete clears the entry.
            return ret;
        }

        // Stops at the first order found; either slot counts as played, whichever talk it holds.
        for (int i = 1; i <= MaxCheckCnt; i++) {

            var orderedId = GetOrderedID(questId, i);
            var key = string.Format(TemplateKey, orderedId);

            if (DRPlayerPrefs.HasKey(key)) {
                ret = true;
                break;
            }
        }

        // キャッシュに保存
        HasTalkDict[questId] = ret;
        return ret;
    }

    /// <summary>
    /// 指定したトークがセーブされているか？
    /// </summary>
    public static bool HasKeyValue(long questId, long talkManagedId)
    {
        var ret = false;

        for (int i = 1; i <= MaxCheckCnt; i++) {

            var orderedId = GetOrderedID(questId, i);
            var key = string.Format(TemplateKey, orderedId);

            // This is a string comparison, so the stored text must equal the decimal form of the
            // ID, as Save writes it; the cache is not consulted.
            if (DRPlayerPrefs.HasKey(key) && DRPlayerPrefs.GetString(key) == talkManagedId.ToString()) {
                ret = true;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// キーを削除する
    /// </summary>
    /// <param name="questId">クエストID</param>
    public static void Delete(long questId)
    {
        var isSaveData = false;

        for (int i = 1; i <= MaxCheckCnt; i++) {

            var orderedId = GetOrderedID(questId, i);
            var key = string.Format(TemplateKey, orderedId);

            if (DRPlayerPrefs.HasKey(key)) {
                UnityEngine.Debug.LogWarning("DRTalkSystemPlayerPrefs Delete key=" + key + ", value=" + DRPlayerPrefs.GetString(key));
                DRPlayerPrefs.DeleteKey(key);
                isSaveData = true;
            }
        }

        // Removing the cache entry makes the next HasKey rescan the stored keys.
        if (HasTalkDict.ContainsKey(questId)) {
            HasTalkDict.Remove(questId);
        }

        if(isSaveData) {
            DRPlayerPrefs.Save();
        }
    }

    /// <summary>
    /// クエストから紐づく会話IDのリストを取得
    /// </summary>
    /// <param name="questId">クエストID</param>
    public static List<long> GetTalkManagedIDList(long questId)
    {
        var result = new List<long>();

        for( int i=1 ; i <= MaxCheckCnt ; i++ )
        {
            var orderedId = GetOrderedID( questId, i );
            var key = string.Format( TemplateKey, orderedId );

            if( DRPlayerPrefs.HasKey( key ) )
            {
                // long.Parse throws if a stored value is not a plain integer.
                var managedID = long.Parse( DRPlayerPrefs.GetString( key ) );
                result.Add( managedID );
            }
        }

        return result;
    }

    /// <summary>
    /// DebugTest用、デバッグ用、ヘルパーメソッド
    /// すべてのセーブデータを削除する
    /// 保存したキューを作成しているため、インスタンスを変更したりするのはなるべく抑制する
    /// </summary>
    public static void DebugAllSaveDataDelete()
    {
        // Keys are copied first because Delete removes entries from HasTalkDict, which would break
        // enumeration of the live key collection. Only quests present in the cache are deleted, so
        // histories neither queried nor saved in this run remain.
        var keyList = new List<long>();

        foreach (var key in HasTalkDict.Keys) {
            keyList.Add(key);
        }

        foreach (var key in keyList) {
            Delete(key);
        }
    }

    /// <summary>
    /// クエスト名、キー名
    /// デバッグの際にOKのPrefsを作る場合には、このキーのルールを満たしていただければ問題ないと思います
    /// </summary>
    private static string GetKeyName(long questId)
    {
        var order = GetTalkOrder(questId);
        var orderedId = GetOrderedID(questId, order);
        return string.Format(TemplateKey, orderedId);
    }

    /// <summary>
    /// 再生済みの会話を保存する文字列の連結アクセサメソッド
    /// </summary>
    private static string GetOrderedID(long questId, int order)
    {
        return questId.ToString() + "_" + order.ToString();
    }

    /// <summary>
    /// クエストIDから、保存するキーを取得する展開用メソッド
    /// </summary>
    /// <param name="questId"></param>
    /// <returns></returns>
    private static int GetTalkOrder(long questId)
    {
        // Counts consecutive filled orders from 1 and returns the first empty one; with orders 1
        // and 2 both stored, it returns 3.
        int order = 1;

        for( int i=1 ; i <= MaxCheckCnt ; i++ )
        {
            var orderedId = GetOrderedID( questId, i );
            var key = string.Format( TemplateKey, orderedId );

            if (DRPlayerPrefs.HasKey(key)) {
                // わかりづらくて申し訳ない
                // orderedIDが埋まっていれば、orderを加算する
                order++;
            } else {
                // 保存が埋まっていなければ、書き込む
                break;
            }
        }

        return order;
    }

    /// <summary>
    /// 一番最後のクエストの未攻略が、未再生ならば、保存データを削除する
    /// 
    /// クエストから再生する会話は、一見クエストID + クエストIDだが、
    /// 一部そうはならないクエストが点在している。
    /// おそらく、イベントミッション系だと思料される。
    /// まずは、単体判定し、ケース分けし、、、などを行うよりは、
    /// これはタスク的にも実際の保存にしても無駄になる可能性が高いので、
    /// 再生済み判定だけ部分的にクリア処理を行うことで、
    /// 既存の実装に手を加えない方策をとる
    /// </summary>
    private static void ResetIfQuestGroupHasUpdates(long questId, long talkManagedId)
    {
        // Group membership is judged by the player's current quest, not by the quest passed in.
        var qm = DRDataManager.Instance.QuestManager;

        // 対象外の場合は、ReturnしてResetを行わない (T_T)
        if (ResetTargetGroupIDList.Contains(qm.PlayerCurrentQuest.Group.ID) == false) {
            return;
        }


        var _quest = qm.GetQuest(questId);
        var lastQuest = qm.PlayerCurrentQuest.Group.QuestList[qm.PlayerCurrentQuest.Group.QuestList.Count - 1];

        // Reference comparison: true only when GetQuest returns the same object as the last entry
        // of the current group's QuestList.
        var isCompareLastQuest = ((object)_quest == (object)lastQuest);  // テンプレートクエストが最後のクエストIDと同じか (true)

        // Example: the last quest is uncleared, TalkHistory[q_1] holds talk 5 and talk 7 is being
        // saved, so every slot is deleted and talk 7 lands in order 1.
        if (isCompareLastQuest
            && _quest.Status == EQuestStatus.NotCleared      // 未攻略か (true)
            && HasKey(questId)                               // 再生済みか (true)
            && !HasKeyValue(questId, talkManagedId)) {       // 再生済みだけど、対象のトークではない (true)
            Delete(questId);
        }
    }
}
