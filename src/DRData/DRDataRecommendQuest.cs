/*
 * Holds one row of the recommend_quests table and turns it into what the recommended-quest display
 * needs. LoadFromDB reads every row, builds an instance through the constructor and adds it to the
 * caller's dictionary keyed by ID. Linked data is fetched lazily. QuestGroup asks QuestManager on
 * every read, while TimeConditionGroupSet is filled by LinkDataReferences on its first read. The
 * two image paths are built once and then cached. IsAvailable checks the time condition set
 * against a given time to decide whether the recommendation is shown.
 */
using System;
using System.Text;
using Mono.Data.Sqlite;

namespace DRData
{
/// <summary>
/// お勧めクエストのデータクラス
/// </summary>
public class DRDataRecommendQuest : ADRDatabaseInitializedData
{
    // データベースの定義と一致
    private long _questGroupId;
    /// <summary>
    /// Null means the row has no balloon, and both HasBalloonImage and ImageBalloonPath branch on
    /// this.
    /// </summary>
    private int? _balloonId;
    // 条件を満たしているという条件
    private long? _timeConditionSetId;
    /// <summary>
    /// Cache filled by LinkDataReferences; it stays null whenever _timeConditionSetId is null.
    /// </summary>
    private DRDataTimeConditionGroupSet _timeConditionGroupSet;
    // 画像のパス
    private StringBuilder _textureFullPath = null;
    private StringBuilder _balloonPath = null;

    #region Accessors
    /// <summary>
    /// 始点元のQuestGroup
    /// </summary>
    public DRDataQuestGroup QuestGroup
    {
        // Not cached: every read goes through DRDataManager and QuestManager again.
        get { return DRDataManager.Instance.QuestManager.GetQuestGroup(_questGroupId); }
        private set { }
    }

    /// <summary>
    /// プライオリティレベル
    /// </summary>
    public int Priority { get; private set; }

    /// <summary>
    /// 付加情報（条件を満たしているかにまつわる設定を調べられる）
    /// </summary>
    public DRDataTimeConditionGroupSet TimeConditionGroupSet
    {
        get
        {
            // リンク先を格納したら
            if (_timeConditionGroupSet == null && _timeConditionSetId != null)
            {
                // If the lookup returns null, the condition still holds on the next read, so the
                // link is retried each time.
                LinkDataReferences();
            }
            return _timeConditionGroupSet;
        }
    }

    /// <summary>
    /// 表示される画像
    /// </summary>
    public StringBuilder ImageIconPath
    {
        get
        {
            if (_textureFullPath == null)
            {
                _textureFullPath = new StringBuilder();
                // Example: quest group 12 gives
                // "texture/recommendquest_icon/tex_recommendquest_icon_0012.bin".
                _textureFullPath.Append("texture/recommendquest_icon/tex_recommendquest_icon_");

                // 基本ない
                if(_questGroupId <= 0){
                    // A zero or negative id falls back to icon 0001 instead of formatting a
                    // non-positive number.
                    _textureFullPath.Append("0001");
                }else{
                    // D4 only pads to a minimum width, so 12345 gives five digits, not four.
                    _textureFullPath.Append(_questGroupId.ToString("D4"));
                }

                _textureFullPath.Append(".bin");
            }
            return _textureFullPath;
        }
    }

    /// <summary>
    /// お勧めのメッセージ吹き出し
    /// </summary>
    public StringBuilder ImageBalloonPath
    {
        get
        {
            if (_balloonPath == null)
            {
                if (_balloonId == null)
                {
                    _balloonPath = new StringBuilder();
                    // With no balloon the cached builder is empty, so later reads return an empty
                    // path rather than null.
                    _balloonPath.Append(string.Empty);
                }
                else
                {
                    _balloonPath = new StringBuilder();
                    _balloonPath.Append("texture/recommendquest_balloon/tex_recommendquest_balloon_");
                    // Example: balloon id 3 gives "..._balloon_0003.bin".
                    _balloonPath.Append(((int)_balloonId).ToString("D4"));
                    _balloonPath.Append(".bin");
                }
            }
            return _balloonPath;
        }
    }

    public bool HasBalloonImage
    {
        // Checks only that an id was stored, not whether the texture file exists.
        get { return _balloonId != null; }
        private set { }
    }

    #endregion

    /// <summary>
    /// constructor
    /// </summary>
    public DRDataRecommendQuest(long id, int quest_group_id, int priority,
        long? timeConditionSetId, string message, int? balloonId)
        : base(id)
    {
        _questGroupId = quest_group_id;
        Priority = priority;
        _timeConditionSetId = timeConditionSetId;
        if (message != string.Empty)
        {
            // Turns the two-character sequence backslash plus n from the database into a real line
            // break, so "A\\nB" becomes two lines.
            message = message.Replace("\\n", "\n");
        }
        Message = message;
        _balloonId = balloonId;
    }

    /// <summary>
    /// お勧めメッセージ
    /// </summary>
    public string Message{
        get;
        private set;
    }

    #region Initializers
    /// <summary>
    /// No-op, because every field is supplied through the constructor by LoadFromDB.
    /// </summary>
    public override void InitializeFromDB() { }
    #endregion

    /// <summary>
    /// 他に利用する値を充てていくプロパティの初期化処理
    /// </summary>
    public override void LinkDataReferences()
    {
        if (_timeConditionSetId == null)
        {
            // Clears any earlier link so a missing id never leaves a stale group set behind.
            _timeConditionGroupSet = null;
        }
        else
        {
            _timeConditionGroupSet = DRDataManager.Instance.MiscManager.
                GetTimeConditionGroupSet(((long)_timeConditionSetId));
        }
    }

    /// <summary>
    /// お勧めのクエスト
    /// </summary>
    /// <param name="dict"></param>
    public static void LoadFromDB(ref DRDataDictionary<long, DRDataRecommendQuest> dict)
    {
        DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
        try
        {
            // Column order here fixes the indexes read below through SkipCount, so both must
            // change together.
            using (SqliteDataReader reader = databaseManager.ExecuteQuery("SELECT id , quest_group_id , priority" + 
                                                                          " , time_condition_set_id , message" + 
                                                                          " , balloon_id" +
                                 " FROM recommend_quests"))
            {
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        int SkipCount = 0;
                        // Read as 32-bit and widened to long by the constructor.
                        var id = reader.GetInt32(SkipCount++);
                        var questGroupId = reader.GetInt32(SkipCount++);
                        var priority = reader.GetInt32(SkipCount++);
                        // IsDBNull and the read must test the same column, so the index is
                        // advanced on the next line rather than inside the expression.
                        var timeConditionSetId = reader.IsDBNull(SkipCount) ? new long?() : (long?)reader.GetInt64(SkipCount);
                        SkipCount++;
                        // A NULL message becomes an empty string, which the constructor leaves
                        // unchanged.
                        var message = reader.IsDBNull(SkipCount) ? string.Empty : reader.GetString(SkipCount);
                        SkipCount++;
                        var balloonId = reader.IsDBNull(SkipCount) ? new int?() : (int?)reader.GetInt32(SkipCount);
                        SkipCount++;
                        var tutorial = new DRDataRecommendQuest(
                            id, questGroupId, priority, timeConditionSetId, message, balloonId);
                        // A duplicate ID makes Add throw. The outer catch then ends the load,
                        // keeping the rows added so far.
                        dict.Add(tutorial.ID, tutorial);
                    }
                }
                else{
                // 該当レコードなしの場合
            }
            }
        } catch (Exception e) {}
    }

    /// <summary>
    /// 時間条件の取得
    /// </summary>
    /// <param name="checkTime"></param>
    /// <returns></returns>
    public bool IsAvailable(DateTime checkTime)
    {
        // With no time condition set, the quest is always available.
        var groupSet = TimeConditionGroupSet;
        // Returns true only when no time condition id was set at all.
        if (groupSet == null && _timeConditionSetId == null)
        {
            return true;
        }
        // Otherwise the linked set's IsConditionMet decides for the given time.
        return groupSet.IsConditionMet(checkTime);
    }
}
}
