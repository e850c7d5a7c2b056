/*
 * Tracks how far the player has got in the tutorial, using the progress column of user_tutorials
 * and a local DRPlayerPrefs copy under "TutorialProgress". An instance comes either from
 * LoadFromDB, which reads the first row, or from the id constructor, which queries that id. Either
 * way, InitializeFromNonThreadSafe must run before TutorialProgress holds a reconciled value. It
 * merges the database and local values and stores the result back. From the resulting state,
 * CurrentTutorialQuestId and CurrentTutorialQuestRootId derive quest ids by string concatenation.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
/// <summary>
/// 本クラスは、DRDataManagerが管理すべきデータクラスです。
/// </summary>
public class DRDataTutorial : ADRDatabaseInitializedData
{
    /// <summary>
    /// Raw database value. After reconciliation it is kept equal to the integer value of
    /// TutorialProgress.
    /// </summary>
    private int _tutorialProgress;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public DRDataTutorial(long id, int progress) : base(id)
    {
        _tutorialProgress = progress;
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public DRDataTutorial(long id)
        : base(id)
    {
        // Runs a query during construction, so this constructor touches the database.
        InitializeFromDB();
    }

    /// <summary>
    /// チュートリアルが終了したか
    /// </summary>
    public bool IsFinishedTutorial
    {
        // Any value at or past Finished counts as finished, not only Finished itself.
        get { return (int)TutorialProgress >= (int)ETutorialProgress.Finished; }
    }

    /// <summary>
    /// チュートリアルの状態
    /// </summary>
    public ETutorialProgress TutorialProgress { get; private set; }

    /// <summary>
    /// データベースから情報を初期化する
    /// </summary>
    public override void InitializeFromDB()
    {
        DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

        // Reset first so a missing row or failed query leaves progress at 0.
        _tutorialProgress = 0;

        try
        {
            // serialize SQL文作成
            CommandStatementBuilder.Length = 0;
            CommandStatementBuilder.Append("SELECT progress FROM user_tutorials WHERE id = ");
            CommandStatementBuilder.Append(ID);

            using (SqliteDataReader reader = databaseManager.ExecuteQuery(
                CommandStatementBuilder.ToString()))
            {
                if (reader.HasRows)
                {
                    // Only the first matching row is used.
                    reader.Read();
                    _tutorialProgress = reader.GetInt32(0);
                }
                else
                {
                    // 該当レコードなしの場合
                }
            }
        }
        catch (Exception e)
        {
        }
    }

    /// <summary>
    /// ネイティブスレッド以外で行う初期化
    /// </summary>
    public override void InitializeFromNonThreadSafe()
    {
        if (_tutorialProgress == 0)
        {
            // A database value of 0 overwrites any local progress with 0.
            DRPlayerPrefs.SetInt("TutorialProgress", _tutorialProgress);
            TutorialProgress = ETutorialProgress.Progress00;
        }
        else if (_tutorialProgress < (int)ETutorialProgress.Finished)
        {
            int currentStage = 0;
            // With no local copy yet, the database value is saved and used as the local stage.
            if (!DRPlayerPrefs.HasKey("TutorialProgress"))
            {
                DRPlayerPrefs.SetInt("TutorialProgress", _tutorialProgress);
                currentStage = _tutorialProgress;
            }
            else
            {
                currentStage = DRPlayerPrefs.GetInt("TutorialProgress");
            }

            // The further of the two stages wins. Example: database 2 and local 3 give 3, which is
            // then written to both the prefs and the field.
            TutorialProgress = (ETutorialProgress)((_tutorialProgress < currentStage) ? currentStage : _tutorialProgress);
            DRPlayerPrefs.SetInt("TutorialProgress", (int)TutorialProgress);
            _tutorialProgress = (int)TutorialProgress;
        }
        else
        {
            if (DRPlayerPrefs.HasKey("TutorialProgress"))
            {
                // Once finished, the local key is removed, so a later HasKey check fails.
                DRPlayerPrefs.DeleteKey("TutorialProgress");
            }
            TutorialProgress = ETutorialProgress.Finished;
        }
    }

    /// <summary>
    /// クライアントの保存情報を更新する
    /// </summary>
    /// <param name="progress"></param>
    public void WritePlayerPrefsTutorialProgress(ETutorialProgress progress)
    {
        // Updates only the property and the local copy; _tutorialProgress keeps its old value.
        TutorialProgress = progress;
        DRPlayerPrefs.SetInt("TutorialProgress", (int)TutorialProgress);
    }

    /// <summary>
    /// クライアントの保存情報を更新する
    /// </summary>
    public void SetFinishedTutorialProgress()
    {
        // Same cleanup as the finished branch of InitializeFromNonThreadSafe, and it also syncs
        // the field.
        if (DRPlayerPrefs.HasKey("TutorialProgress"))
        {
            DRPlayerPrefs.DeleteKey("TutorialProgress");
        }
        TutorialProgress = ETutorialProgress.Finished;
        _tutorialProgress = (int)TutorialProgress;
    }

    /// <summary>
    /// 現在のチュートリアルのクエストID
    /// </summary>
    public long CurrentTutorialQuestId
    {
        get
        {
            string questID;

            if (TutorialProgress == ETutorialProgress.Progress00)
            {
                // The first stage uses a fixed id rather than the general pattern below.
                questID = "900101";
            }
            else if (TutorialProgress == ETutorialProgress.Progress04)
            {
                string additionalSquestID = "10010";
                int secretType = DRDataManager.Instance.UserManager.Player.SecretType;
                // Example: SecretType 2 gives "10010" + "2" = 100102.
                questID = additionalSquestID + secretType.ToString();
            }
            else
            {
                string tutorialSquestIdPrefix = "900";
                string tutorialSquestIdPostfix = "01";
                // Example: an enum value of 3 gives "900" + "3" + "01" = 900301.
                questID = tutorialSquestIdPrefix + ((int)TutorialProgress).ToString() + tutorialSquestIdPostfix;
            }
            return long.Parse(questID);
        }
    }

    /// <summary>
    /// 現在のチュートリアルの親クエストID
    /// </summary>
    public long CurrentTutorialQuestRootId
    {
        get
        {
            string questIdPostfix;
            if (TutorialProgress == ETutorialProgress.Progress04)
            {
                questIdPostfix = "06";
            }
            else
            {
                questIdPostfix = "01";
            }
            // The numeric id is turned into text before the suffix is added. Example: 900301 gives
            // 90030101, and Progress04 with 100102 gives 10010206.
            string questID = CurrentTutorialQuestId + questIdPostfix;
            return long.Parse(questID);
        }
    }

    /// <summary>
    /// ロード（フェイズ遷移時に行う）
    /// </summary>
    /// <returns>取得成功時,Dataクラスのインスタンス / 取得失敗時,null</returns>
    public static DRDataTutorial LoadFromDB()
    {
        DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
        // Stays null when the table is empty or the query throws, which is what callers test for.
        DRDataTutorial loadData = null;

        try
        {
            using (SqliteDataReader reader = databaseManager.ExecuteQuery("SELECT id , progress FROM user_tutorials"))
            {
                if (reader.HasRows)
                {
                    // Only the first row is read, whatever the table holds.
                    reader.Read();
                    var id = reader.GetInt64(0);
                    var progress = reader.GetInt32(1);
                    loadData = new DRDataTutorial(id, progress);
                }
                else
                {
                    // 該当レコードなしの場合
                }
            }

        }
        catch (Exception e)
        {
        }

        return loadData;
    }
}
}
