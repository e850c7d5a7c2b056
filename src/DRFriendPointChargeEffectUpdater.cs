/*
 * Animates the charged amount during the effect. On the start message it scales the effect length
 * by the share of the maximum friend points that is charged. Each frame it then feeds a curve
 * value into the data and republishes the data to the observer until that length has passed.
 * Finally it broadcasts OnEndFriendPointChargeEffect.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// フレンドポイントチャージ演出中の表示更新を行うクラス
/// </summary>
public class DRFriendPointChargeEffectUpdater : DRUIMonoBehaviour 
{
    [SerializeField]
    private DRFriendPointChargeObserver refObserver;

    /// <summary>
    /// 演出の経過時間に対するチャージ量の変化カーブ
    /// </summary>
    [SerializeField]
    private AnimationCurve curve;

    /// <summary>
    /// 最大チャージ時の演出時間
    /// </summary>
    [SerializeField]
    private float endTime;
    /// <summary>
    /// チャージ演出処理中に使用するデータ
    /// </summary>
    DRFriendPointChargeObserver.Data data;
    /// <summary>
    /// チャージ演出の画面更新用カウンタ
    /// </summary>
    private float timer;
    /// <summary>
    /// チャージ演出の最終更新時間
    /// </summary>
    private float currentEndTime;

    /// <summary>
    /// $チャージ演出の開始通知
    /// </summary>
    /// <param name="data">$チャージ演出データ</param>
    private void OnStartFriendPointChargeEffect(DRFriendPointChargeObserver.Data data)
    {
        if (endTime <= 0f)
        {
            Debug.LogException(new System.DivideByZeroException(), this.gameObject);
        }

        timer = 0.0f;
        // With endTime 2, 50 charged and a maximum of 200, the effect lasts 0.5 seconds. With 0
        // charged the length is 0, so the loop body never runs and the end message follows the
        // first end-of-frame wait.
        currentEndTime = endTime * ((float)data.ChargedPoint / (float)DRData.DRDataManager.Instance.ParameterManager.EconomyParameters.MaxFriendPoints); 
        this.data = data;
        this.data.StartEffect();
        StartCoroutine(UpdateEffect());
    }

    /// <summary>
    /// $演出の更新処理
    /// </summary>
    /// <returns>WaitForEndOfFrame</returns>
    private IEnumerator UpdateEffect()
    {
        yield return new WaitForEndOfFrame();
        while (timer < currentEndTime)
        {
            // The curve is sampled at timer/currentEndTime before timer advances, so the first
            // frame uses the curve value at 0.
            data.UpdateEffect(Mathf.FloorToInt(curve.Evaluate(timer / currentEndTime) * data.CurrentMaxChargedPoint));
            timer += Time.deltaTime;
            // EndEffect runs in the iteration that reaches the length, before the data is
            // republished, so the last publish carries the ended state.
            if (timer >= currentEndTime) data.EndEffect();

            refObserver.Content = data;

            yield return new WaitForEndOfFrame();
        }
        BroadcastMessage(gameObject, "OnEndFriendPointChargeEffect", SendMessageOptions.DontRequireReceiver);
    }
}
