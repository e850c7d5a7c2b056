/*
 * Shows a short-lived element icon over an enemy: Setting picks the sprite for the element and
 * sets the lifetime to the longer of the scale and alpha tweens. Update counts that down with
 * enemy-unit time during the Active phase and destroys the object at zero.
 */
using UnityEngine;

/// <summary>
/// 使用点滅スプライトUIコンポーネント
/// </summary>
public class DREnemySkillElementIcon : MonoBehaviour
{
    // スプライト
    [SerializeField]
    private UISprite RefSpriteObj;

    // スケール
    [SerializeField]
    private TweenScale RefTweenScale;

    // アルファ
    [SerializeField]
    private TweenAlpha RefTweenAlpha;

    private float tweenTime = 0;

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // The countdown holds while any static skill runs or active time is paused.
        if (DRManagerBase<DREnemyManager>.Inst.IsUseStaticSkill) { return; }
        if (DRPlayerManager.Inst.PauseActiveTime) { return; }

        if (!DRPlayerManager.Inst.PauseActiveTime && DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active)
        {
            tweenTime -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
        }

        // If Setting found no tweens, tweenTime stays 0 and the icon is destroyed on the first
        // Update that passes the checks above.
        if (tweenTime <= 0)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 削除時の処理
    /// </summary>
    void OnDestroy()
    {
    }

    /// <summary>
    /// 設定
    /// </summary>
    public void Setting(DRCharacterCtrlBase user, DRData.EElement element)
    {
        // The sprite name is looked up at element minus 1, so element 1 uses the first entry.
        if (RefSpriteObj != null)
        {
            //以下、アイコンの種類を変えるとき
            RefSpriteObj.spriteName = DRConstant.EnemyElementIconSpriteName[(int)element - 1];

            NGUITools.SetActive(RefSpriteObj.gameObject, true);
        }

        if (RefTweenScale != null && RefTweenAlpha != null)
        {
            float tweenScaleTime = RefTweenScale.delay + RefTweenScale.duration;
            float tweenAlphaTime = RefTweenAlpha.delay + RefTweenAlpha.duration;
            // Example: scale 0.2 + 0.5 = 0.7 s and alpha 0.3 + 0.6 = 0.9 s, so the icon lives 0.9
            // s.
            tweenTime = tweenScaleTime > tweenAlphaTime ? tweenScaleTime : tweenAlphaTime;
        }
    }
}
