/*
 * Scene-level front for the battle stopwatch. At scene start it registers itself as Inst,
 * initializes the controller and places it according to the video-capture mode. Its other members
 * forward the limit, reset and painted-time queries to the controller. The reset and painted-time
 * pair lets pause handling read the shown time, measure the pause itself, and write back a
 * corrected time.
 */
using UnityEngine;

/// <summary>
/// 戦闘時の経過時間管理クラス
/// </summary>
public class DRBattleStopwatchManager : MonoBehaviour
{
    [SerializeField] private DRBattleStopwatchCtrl  RefBattleStopwatchCtrl;	// ストップウォッチコントローラー

    public static DRBattleStopwatchManager Inst {get; protected set;}

    /// <summary>
    /// Local y positions of the stopwatch: 450 normally and 425 while capturing; the -40 offset is
    /// applied only through RefleshStopwatchPosition.
    /// </summary>
    private const float StopwatchDefaultHeight = 450.0f;							// ストップウォッチの通常時の高さ
    private const float StopwatchCapturingHeight = 425.0f;							// ストップウォッチのビデオキャプチャー中の高さ
    private const float DevelopCapturedModeTextOffset = -40.0f;						// 動画キャプチャモードテキスト時のオフセット

    /// <summary>
    /// 制限時間が切れているかどうか
    /// </summary>
    public bool IsTimeLimit { get { return RefBattleStopwatchCtrl.IsTimeLimit; } }

    /// <summary>
    /// 制限時間が切れた時の扱い
    /// </summary>
    public DRData.ETimeLimitType TimeLimitType { get { return RefBattleStopwatchCtrl.TimeLimitType; } }

    /// <summary>
    /// 開始処理
    /// </summary>
    private void Start()
    {
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
    }

    /// <summary>
    /// 戦闘開始時に呼ばれる
    /// </summary>
    private void OnStartScene()
    {
		// Inst is set only here, so it stays null until the first OnStartScene.
		Inst = this;
        RefBattleStopwatchCtrl.Initialize();
        SetupStopwatchPosition();
     }

    /// <summary>
    /// 戦闘終了時に呼ばれる
    /// </summary>
    private void OnFinishScene()
    {
    }

	/// <summary>
	/// OS一時停止/再開時
	/// </summary>
	private void OnApplicationPause(bool isPause)
    {
        // Only going into pause acts; resuming does nothing. On pause, the stopwatch returns to
        // the default height without the offset, even when a capture height was in use.
        if (isPause == false)
        {
            return;
        }

        RefleshStopwatchPosition(false);
    }

    /// <summary>
    /// 経過時間を指定した値にリセットする
    /// ※ポーズ時間計測時に、ポーズ開始～終了時までの経過時間はGameObjectのSetActiveを切ったので時間が止まっている。
    ///  　手動でポーズ開始～終了までの時間を計測して指定する。
    /// </summary>
    /// <param name="elapsedTicks">指定する経過時間tick値 stopwatch開始からの時間</param>
	public void ResetElapsedTicks( long elapsedTicks )
	{
        RefBattleStopwatchCtrl.ResetElapsedTicks( elapsedTicks );
	}

    /// <summary>
    /// 現在の描かれている時間を返す（100ナノ秒単位 0.1ミリ秒未満の時間は切り捨てられている）
    /// ※ポーズ時間計測時に、描画されている時間を取得する。
    /// </summary>
    /// <returns></returns>
	public long GetPaintedTicks()
    {
        return RefBattleStopwatchCtrl.GetPaintedTicks();
    }

    /// <summary>
    /// ストップウォッチ位置の更新
    /// </summary>
    /// <param name="isDevelopCapturedModeTextEnable">動画キャプチャモードテキストを表示しているか</param>
    public void RefleshStopwatchPosition(bool isDevelopCapturedModeTextEnable)
    {
        float AddOffset = 0;
        if (isDevelopCapturedModeTextEnable)
        {
            AddOffset = DevelopCapturedModeTextOffset;
        }
        // With the text shown, y is 450 − 40 = 410; otherwise it is 450.
        RefBattleStopwatchCtrl.transform.localPosition = new Vector3(0.0f, StopwatchDefaultHeight + AddOffset, 0.0f);
    }

    /// <summary>
    /// ストップウォッチ位置の設定
    /// </summary>
    private void SetupStopwatchPosition()
    {
        // Any capture type other than NoCapturing uses the lower height.
        if (DRTemporaryGameData.BattleStatusData.VideoCapturingType != DRTemporaryGameData.BattleStatusData.CapturingType.NoCapturing)
        {
            RefBattleStopwatchCtrl.transform.localPosition = new Vector3(0.0f, StopwatchCapturingHeight, 0.0f);
        }
        else
        {
            RefBattleStopwatchCtrl.transform.localPosition = new Vector3(0.0f, StopwatchDefaultHeight, 0.0f);
        }
    }
}
