/*
 * Fades one object by configuring and starting the TweenAlpha component on it. InitFade stores the
 * object in FadeObj and writes the delay, duration and start and end alpha. SetFadeEvent and
 * FadeStart both read FadeObj, so InitFade must run before either of them. Awake publishes the
 * instance as the static Inst.
 */
using UnityEngine;

/// <summary>
/// フェードの管理クラス。
/// </summary>
public class DRBattleFadeCtrl : MonoBehaviour
{
    /// <summary>インスタンス</summary>
    public static global::DRBattleFadeCtrl Inst { get; protected set; }
    /// <summary>フェード用オブジェクト</summary>
    public GameObject FadeObj { get; protected set; }

    /// <summary>
    /// 指定オブジェクトをフェードにする
    /// </summary>
    /// <param name="fadeObj">フェードさせる対象オブジェクト</param>
    /// <param name="delay">フェード開始までの遅延時間</param>
    /// <param name="duration">フェードを行なう時間</param>
    /// <param name="fromValue">開始値(透明度:１がフル、０が透明)</param>
    /// <param name="toValue">終了値(透明度:１がフル、０が透明)</param>
    public void InitFade(GameObject fadeObj, float delay, float duration, float fromValue, float toValue)
    {
        // FadeObj is kept so that SetFadeEvent and FadeStart, which take no object, act on the
        // object configured here.
        FadeObj = fadeObj;
        // The target object must carry a TweenAlpha component, because its fields are written
        // without a check.
        TweenAlpha NowTween = FadeObj.GetComponent<TweenAlpha>();
        NowTween.delay = delay;
        NowTween.duration = duration;
        NowTween.from = fromValue;
        NowTween.to = toValue;
    }

    /// <summary>
    /// フェード処理が完了した時に送られるメッセージの設定
    /// </summary>
    /// <param name="eventReciever">フェード処理終了メッセージを受信するオブジェクト</param>
    /// <param name="callWhenFinished">メッセージ名</param>
    public void SetFadeEvent(GameObject eventReciever, string callWhenFinished)
    {
        // This reads the object stored by the last InitFade, so it changes the finish message of
        // that tween only.
        TweenAlpha NowTween = FadeObj.GetComponent<TweenAlpha>();
        NowTween.eventReceiver = eventReciever;
        NowTween.callWhenFinished = callWhenFinished;
    }

    /// <summary>
    /// フェード演出開始
    /// </summary>
    public void FadeStart(bool enabled)
    {
        TweenAlpha NowTween = FadeObj.GetComponent<TweenAlpha>();
    // The enabled flag is set before the tween is rewound and played, so passing false leaves the
    // tween reset but switched off.
    NowTween.enabled=enabled;
        // Rewinding first makes every start begin from the from value, even if an earlier fade had
        // already finished.
        NowTween.ResetToBeginning();
        NowTween.Play(true);
    }

    void Awake()
    {
        // Each Awake overwrites Inst, so the instance that woke last is the one other code
        // reaches.
        Inst = this;
    }
}
