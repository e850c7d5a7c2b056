/*
 * Pulses a TweenScale with a sound while the charge effect runs. Each frame advances two timers.
 * Whenever the interval read from the playTime curve has passed, the tween restarts with a
 * duration from the duration curve and the charge sound plays.
 */
using UnityEngine;

public class DRFriendPointChargeEffectTweenScalePlay : DRObserverSyncComponentBase<TweenScale>
{
    [SerializeField]
    private DRAnimationCurve playTime;
    [SerializeField]
    private DRAnimationCurve duration;

    //最大秒数
    [SerializeField]
    private float maxTime;


    private bool isUpdate;
    private float currentTimer;
    private float playTimer;
    private void Update()
    {
        if( isUpdate == false) return;
        // alpha is not clamped, so it passes 1 once maxTime seconds have elapsed.
        float alpha =  currentTimer / maxTime;
        if( playTimer >= playTime.Evalute(alpha))
        {           
            playTimer = 0;
            refContent.duration = duration.Evalute(alpha);
            refContent.ResetToBeginning();
            refContent.Play(true);
            // At alpha 0 the pitch is 0.7 and the volume 1.0; at alpha 1 they are 1.4 and 1.25.
            float pitch = (1 + alpha) * 0.7f;
            float volum = 1.0f + alpha * 0.25f;
            SysGame.Sound.Play("SE_UI_ChargeFP",  null,  volum, pitch);
        }
        currentTimer += Time.deltaTime;
        playTimer += Time.deltaTime;
    }

    

    private void OnStartFriendPointChargeEffect(DRFriendPointChargeObserver.Data data)
    {
        isUpdate = true;
        currentTimer = 0;
        // Starts at playTime.Min rather than 0, so the first interval is measured from that value.
        playTimer = playTime.Min;
    }

    private void OnEndFriendPointChargeEffect()
    {
        isUpdate = false;
    }
}
