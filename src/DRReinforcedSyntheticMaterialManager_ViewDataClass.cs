/*
 * Inspector-serialised groups of UI references used by the manager: the experience and trust
 * gauges, the before and after panels, and the skill chance widgets, plus the enum of demo states.
 * The gauge groups also carry the count-up length in frames and the curve that DirectionExpGauge
 * and DirectionTrustyGauge evaluate.
 */
using System;
using DRData;
using UnityEngine;

public partial class DRReinforcedSyntheticMaterialManager
    : UnityEngine.MonoBehaviour
{
    #region nested

    /// <summary>
    /// DirectionFrame is the count-up length in Update calls; DirectionAnimation maps progress from
    /// 0 to 1 onto the fraction of the gain. The default keys give slope 1 at both ends between
    /// (0,0) and (1,1), which makes a straight line.
    /// </summary>
    [Serializable]
    public class ExpGaugeData
    {
        public UISlider                 ExpGaugeSlider;
        public UISlider                 AfterExpGaugeSlider;
        public float                    DirectionFrame = 100f;
        public AnimationCurve           DirectionAnimation
                                      = new AnimationCurve(new Keyframe(0, 0, 0, 1),
                                                           new Keyframe(1, 1, 1, 0));
    }

    /// <summary>
    /// Same as the experience gauge, plus the bar sprite whose image follows the trust rank being
    /// drawn.
    /// </summary>
    [Serializable]
    public class TrustyGaugeData
    {
        public UISlider ExpGaugeSlider;
        public UISprite ExpGaugeSprite;
        public UISlider AfterExpGaugeSlider;
        public float                    DirectionFrame = 100f;
        public AnimationCurve           DirectionAnimation
                                      = new AnimationCurve(new Keyframe(0, 0, 0, 1),
                                                           new Keyframe(1, 1, 1, 0));
    }

    /// <summary>
    /// Before-synthesis panel, slide-in targets, button transforms repositioned by SettingButtons,
    /// and the limit-break and over-max labels and cautions.
    /// </summary>
    [Serializable]
    public class BeforeSyntheticData
    {
        public UnityEngine.GameObject   BeforeSyntheticDataObj;
        public UnityEngine.GameObject   ReinforcedSyntheticMaterialObj;
        public UnityEngine.GameObject   ButtonsObj;

        public UnityEngine.Transform    ResetButtonTransform;
        public UnityEngine.Transform    SyntheticButtonTransform;
        public UnityEngine.Transform    LimitBreakButtonTransform;
        public UnityEngine.Transform    LimitBreakMaterialButtonTransform;
        public UnityEngine.GameObject   LimitBreakMaterialPopUpObj;
        public UnityEngine.GameObject   LimitBreakCautionObj;
        public UILabel                  LimitBreakCautionLabel;
        public UILabel                  LimitBreakNeedGoldLabel;
        public UnityEngine.Transform    OverMaxLevelButtonTransform;
        public UILabel                  OverMaxLevelNeedGoldLabel;
        public UnityEngine.GameObject   InvalidLimitBreakCautionObj;
    }

    /// <summary>
    /// After-synthesis panel: the demo prefabs, and for each demo the parent the clone goes under
    /// and the collider that receives taps, plus the light effect tweens whose fade-in ends by
    /// swapping the base unit.
    /// </summary>
    [Serializable]
    public class AfterSyntheticData
    {
        public UnityEngine.GameObject   AfterSyntheticDataObj;

        public UnityEngine.GameObject   LevelUpObj;
        public UnityEngine.GameObject   LevelUpGreatObj;
        public UnityEngine.GameObject   LevelUpSuperObj;
        public UnityEngine.GameObject   SkillUpObj;
        public UnityEngine.GameObject   LimitBreakObj;
        public UnityEngine.GameObject   OverMaxLevelObj;
        public UnityEngine.GameObject   TrustyUpObj;
        public UnityEngine.GameObject   ButtonsObj;

        public UnityEngine.GameObject   LevelUpDemoParentObj;
        public UnityEngine.GameObject   LevelUpDemoColliderObj;
        public UnityEngine.GameObject   SkillUpDemoParentObj;
        public UnityEngine.GameObject   SkillUpDemoColliderObj;
        public UnityEngine.GameObject   LimitBreakDemoParentObj;
        public UnityEngine.GameObject   LimitBreakDemoColliderObj;
        public UnityEngine.GameObject   OverMaxLevelDemoParentObj;
        public UnityEngine.GameObject   OverMaxLevelDemoColliderObj;
        public UnityEngine.GameObject   TrustyUpDemoParentObj;
        public UnityEngine.GameObject   TrustyUpDemoColliderObj;
        public TweenAlpha               LimitBreakEffectTweenAlpha;
        public TweenScale               LimitBreakEffectTweenScale;
        public TweenAlpha               OverMaxLevelEffectTweenAlpha;
        public TweenScale               OverMaxLevelEffectTweenScale;
        public TweenAlpha               TrustyUpEffectTweenAlpha;
        public TweenScale               TrustyUpEffectTweenScale;
    }

    /// <summary>
    /// Widgets for the skill chance balloon, the chance message with its background sized to the
    /// label, the skill name it replaces, and the chance popup prefab.
    /// </summary>
    [Serializable]
    public class SkillLevelUpChanceData
    {
        public UnityEngine.GameObject   SkillLevelUpChanceCautionLabelObj;
        public UILabel                  SkillLevelUpChanceCautionLabel;
        public UnityEngine.GameObject   SkillLevelUpChanceObj;
        public UILabel                  SkillLevelUpChanceMessageLabel;
        public UISprite                 SkillLevelUpChanceMessageBackgroundSprite;
        public UnityEngine.GameObject      SkillNameObj;
        public UnityEngine.GameObject      SkillLevelUpChancePopUpObj;
    }

    /// <summary>
    /// None means no demo is running; each other value matches one demo object, one tap handler and
    /// one finish method.
    /// </summary>
    private enum EDirection
    {
        None,
        LevelUp,
        SkillUp,
        LimitBreak,
        OverMaxLevel,
        TrustyUp,
    }

    #endregion


}
