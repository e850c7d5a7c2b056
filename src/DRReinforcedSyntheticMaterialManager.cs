/*
 * Drives the reinforce-synthesis screen for one base unit, in two modes chosen by ExeSynthetic.
 * Before synthesis, it reads the base unit and chosen materials from
 * DRTemporaryGameData.ReinforcedSyntheticData and predicts the gained experience, trust, skill-up
 * chances and limit-break or over-max-level eligibility. It lays out the matching buttons and,
 * after any confirmation popups, sends one of three network requests. On success,
 * SettingSyntheticAfterData stores the server's unit as the After data, sets ExeSynthetic and
 * pushes a direction scene. When OnStartScene runs again with ExeSynthetic set, Update plays a
 * per-frame sequence: experience count-up with level-up demos, then skill up, limit break, over
 * max level, trust gauge, and finally a reset. The phases are linked only by the Before, Current
 * and After numbers in the shared temporary data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRData;
using UnityEngine;

public partial class DRReinforcedSyntheticMaterialManager
    : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Panel showing the base unit's stats; this class calls it to redraw experience, trust, skill
    /// and level labels whenever predictions or animated values change.
    /// </summary>
    public DRReinforcedSyntheticBaseUnitManager                                BaseUnitManager;
    public DRUIMoveSceneStart                                                   SlideFadeUIData;
    /// <summary>
    /// UI slots for material units, filled by index from ReinforcedSyntheticMaterialUnitDataList.
    /// Slots past the selection count are reset, and only the first empty slot shows the plus icon.
    /// </summary>
    public List<DRSelectSyntheticMaterialUnitData>                              SyntheticMaterialUnitDataList
                                                                              = new List<DRSelectSyntheticMaterialUnitData>();
    public UILabel                                                              RefMoneyLabel;
    public UnityEngine.GameObject                                               RefSyntheticButtonObj;
    /// <summary>
    /// Holds two sliders, the current position within the level and the predicted position after
    /// synthesis, plus the frame count and curve used for the count-up.
    /// </summary>
    public DRReinforcedSyntheticMaterialManager.ExpGaugeData                    RefExpGauge
                                                                              = new DRReinforcedSyntheticMaterialManager.ExpGaugeData();
    /// <summary>
    /// Trust counterpart of RefExpGauge; its sprite also takes the bar image of the rank currently
    /// being drawn.
    /// </summary>
    public DRReinforcedSyntheticMaterialManager.TrustyGaugeData                 RefTrustyGauge
                                                                              = new DRReinforcedSyntheticMaterialManager.TrustyGaugeData();
    public DRReinforcedSyntheticMaterialManager.BeforeSyntheticData             RefBeforeSyntheticData;
    public DRReinforcedSyntheticMaterialManager.AfterSyntheticData              RefAfterSyntheticData;
    public DRReinforcedSyntheticMaterialManager.SkillLevelUpChanceData          RefSkillLevelUpChanceData;
    public UnityEngine.GameObject                                               RefBackButtonObj;
    public UnityEngine.GameObject                                               RefSyntheticEventObj;
    public UILabel                                                              RefSyntheticEventCountDownLabel;
    public UISprite                                                             RefSyntheticEventSprite;
    public DRAllSyntheticEventTweenController                                   RefAllEventTweenController;
    /// <summary>
    /// A tap on a running demo counts only between LevelUpAnimationTime and
    /// LevelUpAnimationTotalTime seconds after it starts, and the demo closes on its own at the
    /// total. With both at 1.0, taps between 1 and 2 seconds fast-forward, and the demo closes at 2
    /// seconds.
    /// </summary>
    public float                                                                LevelUpAnimationTime = 1.0f;
    public float                                                                LevelUpAnimationEndTime = 1.0f;
    public float                                                                LevelUpAnimationTotalTime
                                                                              { get { return LevelUpAnimationTime + LevelUpAnimationEndTime; } }
    /// <summary>リミット解放時の移動帯の座標</summary>
    public float                                                                LevelUpAnimationPosY = -100f;
    /// <summary>
    /// Receives OnEndDirectExpGauge once the whole post-synthesis sequence has ended.
    /// </summary>
    public DRSyntheticSceneTutorial                                             Tutorial;
    public bool                                                                 IsTapUnitDetail
                                                                              { get; set; }
    /// <summary>
    /// Prefab cloned by CreateUnlockedFunctionsPopUp each time the animated trust value crosses
    /// into a higher rank.
    /// </summary>
    public DRBattleResultUnlockedFunctionUnitsPopUp  _unlockedFunctionUnitsPopUp;

    /// <summary>
    /// リミットブレイク素材を配置したCacheデータ
    ///     Key     : 基準素材のID
    ///     Value   : リミットブレイク素材の情報
    /// </summary>
    private Dictionary<long, List<DRData.DRDataUnit>>                           CacheLimitBreakMaterialDictionary
                                                                              = new Dictionary<long, List<DRData.DRDataUnit>>();


    /// <summary>三つボタンの時のボタンの配置</summary>
    private static readonly float                                               THREE_BUTTONS_POSITION_LEFT = -224f;
    private static readonly float                                               THREE_BUTTONS_POSITION_CENTER = 0f;
    private static readonly float                                               THREE_BUTTONS_POSITION_RIGHT = 224f;

    /// <summary>二つボタンの時のボタンの配置</summary>
    private static readonly float                                               TWO_BUTTONS_POSITION_LEFT = -142f;
    private static readonly float                                               TWO_BUTTONS_POSITION_RIGHT = 142f;


    // Value
    private int                                                                 UnitExp;
    /// <summary>
    /// Experience values used by the gauges: UnitExp is the value shown now, the From/To pair
    /// bounds the current level in the exp table, and Before/After are the count-up's start and
    /// target. The gauge fraction is InverseLerp(From, To, UnitExp).
    /// </summary>
    private int                                                                 UnitNextLevelFromExp;
    private int                                                                 UnitNextLevelToExp;
    private int                                                                 UnitBeforeExp;
    private int                                                                 UnitAfterExp;
    /// <summary>
    /// Counts Update calls since the experience count-up began; EndDirectionExpGauge resets it to
    /// zero.
    /// </summary>
    private float                                                               ExpGaugeNowDirectionFrame;

    /// <summary>
    /// Trust counterparts of the experience values. They are floats so the count-up can interpolate
    /// smoothly; they are cast to int when written to the temporary data.
    /// </summary>
    private float                                                               UnitTrusty;
    private float                                                               UnitNextRankFromTrusty;
    private float                                                               UnitNextRankToTrusty;
    private float                                                               UnitBeforeTrusty;
    private float                                                               UnitAfterTrusty;
    private float                                                               TrustyGaugeNowDirectionFrame;

    /// <summary>
    /// Set by SettingSyntheticAfterData when the server accepts a synthesis, and cleared by
    /// EndDirectionExpGauge. It selects the post-synthesis branch of OnStartScene and gates every
    /// frame of DirectionExpGauge.
    /// </summary>
    private bool                                                                ExeSynthetic;               
    /// <summary>
    /// Set by FinishMoveBaseUnitData; the experience count-up waits for it, so nothing animates
    /// while the panels are still sliding in.
    /// </summary>
    private bool                                                                MoveFinishUI;               
    /// <summary>
    /// The demo now running. Only one runs at a time, because every Start...Direction method
    /// returns early unless this is None.
    /// </summary>
    private EDirection                                                          NowDirection;               
    /// <summary>
    /// While true, DirectionExpGauge passes each frame to DirectionTrustyGauge and skips its own
    /// experience logic.
    /// </summary>
    private bool                                                                IsTrustyGaugeDirection;               

    /// <summary>
    /// Filled by CalculateSkillLevelUpProbability. A nonzero SkillLevelUpChanceNum makes the
    /// synthesis button open the skill-up chance popup before any request is sent.
    /// </summary>
    private float                                                               SkillLevelUpProbabilityValue;
    private int                                                                 SkillLevelUpChanceNum;
    /// <summary>
    /// Number of selected limit-break materials, clamped by CheckLimitBreakMaterialUnit so the base
    /// unit's OverRank plus this never exceeds its ArousalAbilities count.
    /// </summary>
    private int                                                                 LimitBreakNum;
    /// <summary>
    /// True when any selected material's unit base ID is in the list built by
    /// CheckInvalidLimitBreakMaterial. It adds a confirmation popup before every kind of request
    /// and shows a caution in the limit-break layout.
    /// </summary>
    private bool                                                                HasInvalidLimitBreakMaterial;

    /// <summary>
    /// Eligibility flags read by SettingButtons. HasLimitBreakUnit comes from ChecHasLimitBreak,
    /// HasOverMaxLevelUnit from CheckHasOverMaxLevel, and IsPossibleLimitBreak from
    /// CheckLimitBreakMaterialUnit.
    /// </summary>
    private bool                                                                HasLimitBreakUnit;
    private bool                                                                HasOverMaxLevelUnit;
    private bool                                                                IsPossibleLimitBreak;

    /// <summary>
    /// Instances of the demo prefabs. Each is destroyed when its tween finishes or when the
    /// sequence is skipped, and DirectionExpGauge treats a null reference as the end of that demo.
    /// </summary>
    private UnityEngine.GameObject                                              LevelUpDemoObj;
    private UnityEngine.GameObject                                              SkillUpDemoObj;
    private UnityEngine.GameObject                                              LimitBreakDemoObj;
    private UnityEngine.GameObject                                              OverMaxLevelDemoObj;
    private UnityEngine.GameObject                                              TrustyUpDemoObj;

    /// <summary>
    /// Reset together by SetNowDirection. A tap sets IsRequestFastFowardDirection, the next frame
    /// turns it into IsFastFowardDirection, and IsFinishingDirection keeps the closing tween from
    /// being restarted on every later frame.
    /// </summary>
    private DateTime                                                            DirectionStartTime;
    private bool                                                                IsRequestFastFowardDirection;
    private bool                                                                IsFastFowardDirection;
    private bool                                                                IsFinishingDirection;

    /// <summary>
    /// Gold cost, read from the base unit's CombineGoldTable at its level. It is compared with the
    /// player's gold when a button is pressed, and every frame to colour the label.
    /// </summary>
    private int                                                                 ReinforcedMoney;

    /// <summary>
    /// Records which button closed the rare-material popup, so OnInsufficientPopUpClose can act
    /// after the popup has closed instead of inside the click handler.
    /// </summary>
    public enum EMSPopUpPushButtonYesNo
    {
        None,
        Yes,
        No
    }
    private EMSPopUpPushButtonYesNo                                             PushButtonYesNo;
    /// <summary>
    /// Kept so that the click handlers close the same popup instance that was opened.
    /// </summary>
    private DRCommonPopUpMessageBox.Settings                                    YesNoPopUpSetting;
    private DRCommonPopUpMessageBox.Settings                                    PopUpSetting;

    /// <summary>
    /// Request type stored by RunSynthetic and read again after any confirmation popup closes. When
    /// both flags are set, over max level takes priority over limit break.
    /// </summary>
    private bool                                                                IsRunLimitBreak;
    private bool                                                                IsOverMaxLevel;
    /// <summary>
    /// Settings of the invalid-material confirmation popup, kept so its button handler can close
    /// it.
    /// </summary>
    private DRCommonPopUpMessageBox.Settings                                    InvalidLimitBreakMaterialPopup;
    /// <summary>
    /// Set by OnSkipButtonClick; DirectionTrustyGauge then stops interpolating and only steps
    /// through the rank-ups left.
    /// </summary>
    private bool                                                                IsSkip;
    /// <summary>
    /// Makes the Great or Super level-up prefab play only for the first level-up demo of a
    /// synthesis; later demos in the same run use the plain prefab.
    /// </summary>
    private bool                                                                _showLevelUpExtraEffect;
    /// <summary>
    /// True when the server keeps the same level but the status is not Good. DirectionExpGauge then
    /// plays one level-up demo with no level change, and FinishLevelUpDirection clears the flag
    /// without raising the level.
    /// </summary>
    private bool                                                                _succeedButNoLevelUp;
    /// <summary>
    /// Set when the over-max demo starts. After that, FinishLevelUpDirection jumps to the
    /// after-synthesis level instead of adding one, and skipping runs the over-max finish.
    /// </summary>
    private bool                                                                _isOverMaxLevel;
    /// <summary>
    /// Predicted by CheckTrustyRankChange; it selects the rank-up wording instead of the plain
    /// trust-up wording in the skill/trust balloon.
    /// </summary>
    private bool                                                                _isTrustyRankUp = false;
    /// <summary>
    /// Rank the trust gauge is drawn in. DirectionTrustyGauge advances it one rank per rank-up
    /// popup as the animated value crosses thresholds.
    /// </summary>
    private ETrustyRank                                                         _previousTrustyRank;
    /// <summary>
    /// Non-null while a rank-up popup is in use; both the trust count-up and the end of the trust
    /// phase wait while it compares non-null.
    /// </summary>
    private DRBattleResultUnlockedFunctionUnitsPopUp    TrustyRankUpPopUp;

    #region mono

    /// <summary>
    /// Runs the post-synthesis sequence and the gold label colour every frame. DirectionExpGauge
    /// returns at once unless a synthesis result is pending.
    /// </summary>
    private void Update()
    {
        DirectionExpGauge();
        UpdateMoneyLabelTween();
    }

    #endregion

    #region public lifecycle

    /// <summary>
    /// Prepares the screen whenever the scene starts. Without a pending result, it cleans the
    /// selection, rebuilds every prediction and lays out the buttons. With a result (ExeSynthetic),
    /// it switches to the after panel, hides the prediction gauges and locks navigation until the
    /// sequence ends. Both paths then draw the current gauges and wait for the slide-in.
    /// </summary>
    private void OnStartScene()
    {
        IsSkip = false;
        _showLevelUpExtraEffect = false;
        DRTemporaryGameData.ReinforcedSyntheticData.ClearSelectedMaterialUnit();
        // Refreshes the event banner after 1 second and then every 10 seconds; OnFinishScene
        // cancels this repeat.
        InvokeRepeating("CheckSyntheticEvent", 1, 10);

        if (!ExeSynthetic)
        {
            _isOverMaxLevel = false;
            // The gauge starts in the rank the base unit has now; the trust count-up advances from
            // here.
            _previousTrustyRank = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.TrustyRank;
            //リミットブレイクを行った時にこちらのシーンに戻ってきたら、選択済みの素材ユニットを除去する
            if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData != null)
            {
                // On return to this scene, materials that no longer fit the base unit under
                // CheckTargetMaterialUnit are dropped from the shared selection.
                DRDataPlayerUnitInstance baseUnit = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData;
                bool IsRemove = false;
                // Walks by index and steps back after RemoveAt, so the element shifted into the
                // freed slot is also checked. For example, removing index 1 of [A,B,C] moves C to
                // index 1, and C is then examined.
                for (int Index = 0; Index < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; Index++)
                {
                    DRDataPlayerUnitInstance materialUnit = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[Index];
                    //ユニットがリミットブレイクの素材じゃない場合は強化素材から外す
                    if (!DRDataManager.Instance.TableManager.CheckTargetMaterialUnit(materialUnit.UnitBase.ID,
                                                                                     baseUnit.UnitBase.ID,
                                                                                     baseUnit.Element,
                                                                                     baseUnit.Class))
                    {
                        IsRemove = true;
                        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.RemoveAt(Index);
                        Index--;
                    }
                }
                // Only one alert is shown, however many materials were removed.
                if (IsRemove)
                {
                    DRPopUpUtility.CreateAlertPopup(string.Empty,
                                                    Localization.Get("Formation_Reinforced_Remove_Target_Material_Unit"),
                                                    Localization.Get("Common_Close"),
                                                    DRCommonPopUpFrameBase.EButtonStyle.Blue,
                                                    DRCommonPopUpUIBase.EPriorityLevel.Communication,
                                                    null);
                }
            }
            //Valueセット
            UnitExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Experience;
            // The base unit's level picks the exp table rows and the gold cost below.
            int Level = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Level;
            // At max level both bounds collapse to the current experience; the gauge setters draw
            // 0 at max level, so the degenerate range is never interpolated.
            if (Level < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax)
            {
                // From and To are the cumulative experience at the start of this level and of the
                // next. For example, if level 5 starts at 400 and level 6 at 600, 500 experience
                // draws the gauge at 0.5.
                UnitNextLevelFromExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ExpsTable.ValueDict.DRGetValue(Level,
                                                                                                                                                 true);
                UnitNextLevelToExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ExpsTable.ValueDict.DRGetValue(Level + 1,
                                                                                                                                               true);
            }
            else
            {
                UnitNextLevelFromExp = this.UnitExp;
                UnitNextLevelToExp = this.UnitExp;
            }
            UnitBeforeExp = UnitExp;
            UnitAfterExp = UnitExp;

            UnitTrusty = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Trusty;
            // Below MAX_POINT, the bounds are the point thresholds of the current and the next
            // trust rank; at the cap both equal the current value.
            if (UnitTrusty < DRDataTrusty.MAX_POINT)
            {
                UnitNextRankFromTrusty = DRDataManager.Instance.TableManager.GetCurrentTrusty(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Trusty).Point;
                UnitNextRankToTrusty = DRDataManager.Instance.TableManager.GetNextTrusty(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Trusty).Point;
            }
            else
            {
                UnitNextRankFromTrusty = UnitTrusty;
                UnitNextRankToTrusty = UnitTrusty;
            }
            UnitBeforeTrusty = UnitTrusty;
            UnitAfterTrusty = UnitTrusty;

            // The cost depends only on the base unit's current level, not on how many materials
            // are chosen.
            ReinforcedMoney = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.CombineGoldTable.ValueDict.DRGetValue(Level,
                                                                                                                                                true);
            //強化素材の中に所持数を確認してお気に入りのユニットは参照しない
            DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.RemoveAll((DRDataPlayerUnitInstance data) => { return data.Favorite == true; });
            //リミットブレイク確認
            ChecHasLimitBreak();
            //オーバーマックスレベルの確認
            CheckHasOverMaxLevel();
            //信頼度のランクアップ確認
            CheckTrustyRankChange();

            //強化するユニットの設定
            bool IsSetPlusIconObj = false;
            // Fills each UI slot from the selection and accumulates the predicted experience and
            // trust into UnitAfterExp and UnitAfterTrusty, which started equal to the current
            // values.
            for (int i = 0; i < SyntheticMaterialUnitDataList.Count; i++)
            {
                // Every slot is reset first, so a slot that had a unit before but is now unused
                // shows empty.
                SyntheticMaterialUnitDataList[i].ResetUnitData(SlideFadeUIData);
                // Slots beyond the selection are emptied, and the first empty slot alone keeps the
                // plus icon, tracked by IsSetPlusIconObj.
                if (i >= DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count)
                {
                    //素材に設定されていないのにアイコンがついている場合は外す
                    SyntheticMaterialUnitDataList[i].RefPlusIconObj.SetActive(false);
                    if (!IsSetPlusIconObj)
                    {
                        SyntheticMaterialUnitDataList[i].RefPlusIconObj.SetActive(true);
                        IsSetPlusIconObj = true;
                    }
                    continue;
                }
                // A null entry leaves its slot in the reset state and adds nothing to the
                // predictions.
                if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i] == null)
                {
                    continue;
                }
                SyntheticMaterialUnitDataList[i].SetUpUnitData(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i]);
                // 強化後の取得経験値を算出
                float gettingExp = (float)DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].CombineExperience;
                // Material experience is CombineExperience, times ReinforceSameElementFactor when
                // the elements match, times a per-base-unit correction when one exists. For
                // example, 100 with a 1.5 factor and a 1.2 correction gives 180.
                if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Element == DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].Element)
                {
                    // 同属性による、取得経験値の計算
                    gettingExp *= DRDataManager.Instance.ParameterManager.CombineParameters.ReinforceSameElementFactor;
                }
                // The correction table is looked up by the material's unit ID and keyed by the
                // base unit; a missing table or key leaves the value unchanged.
                DRDataGrowthUpExpCorrectionUnit correctionUnit = DRDataManager.Instance.UnitManager.GetGrowthUpExpCorrectionUnitDict(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i].PlayerUnitBase.ID);
                DRDataDictionary<DRDataPlayerUnitBase, float> correctionDict = ((correctionUnit != null) ? correctionUnit.UnitCorrectionDict : null);
                //ユニットによる素材経験値補正の計算
                if (correctionDict != null && correctionDict.ContainsKey(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase))
                {
                    gettingExp *= correctionDict[DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase];
                }
                // Each material's float is truncated before summing, so fractions are lost per
                // material rather than once for the total.
                UnitAfterExp += (int)gettingExp;
                // Trust gain per material comes from the shared calculation on the base-unit
                // manager, so both screens predict the same amount.
                UnitAfterTrusty += DRReinforcedSyntheticBaseUnitManager.CalcReinforcedTrusty(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i]);
            }
            // The temporary data keeps trust as ints in three roles: the base value, the value now
            // shown, and the post-synthesis value. The sequence compares base against after to
            // decide whether a trust phase plays.
            DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitTrustyNum = (int)UnitTrusty;
            DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitCurrentTrustyNum = (int)UnitTrusty;
            DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterTrustyNum = (int)UnitAfterTrusty;

            //レベルアップ後の経験値ゲージを表示に
            RefExpGauge.AfterExpGaugeSlider.gameObject.SetActive(true);
            RefTrustyGauge.AfterExpGaugeSlider.gameObject.SetActive(true);

            // Only one of the before and after panels is active at a time.
            RefBeforeSyntheticData.BeforeSyntheticDataObj.SetActive(true);
            RefAfterSyntheticData.AfterSyntheticDataObj.SetActive(false);
            RefAfterSyntheticData.LimitBreakEffectTweenAlpha.gameObject.SetActive(false);

            // 費用Label
            string ReinforcedMoneyStr = string.Empty;
            // When gold covers the cost, the label is reset to opaque white; UpdateMoneyLabelTween
            // recolours it every frame afterwards anyway.
            if (ReinforcedMoney > DRDataManager.Instance.EconomyManager.Gold)
            {
                ReinforcedMoneyStr = ReinforcedMoney.ToString();
            }
            else
            {
                ReinforcedMoneyStr = ReinforcedMoney.ToString();
                RefMoneyLabel.alpha = 1.0f;
                RefMoneyLabel.color = UnityEngine.Color.white;
            }
            RefMoneyLabel.text = ReinforcedMoneyStr;

            // Greys out the synthesis button when no material is selected.
            CheckSyntheticButtonEnable();

            //ベースとなるユニットの設定
            BaseUnitManager.InitializeReinforcedSyntheticBaseUnit(false);
            // Redraws the base unit's experience gain and predicted post-synthesis stats from the
            // values and selection prepared above.
            BaseUnitManager.AddExpData();
            BaseUnitManager.AfterSynthesisUnitData();

            // Snapshots the level, skill level, limit-break rank and over-max count before
            // synthesis. The post-synthesis branch and DirectionExpGauge compare these against the
            // After values from the server to decide which demos play.
            DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel
                = Level;
            DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel
                = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.SkillLevel;
            DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLimitBreakNum
                = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase.OverRank;
            DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitOverMaxLevelNum
                = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.OverMaxLevelCount;

            // 経験値のゲージをセット
            SetAfterExpGaugeValue(UnitNextLevelFromExp, UnitNextLevelToExp, UnitAfterExp);
            // Draws the predicted trust position inside the current rank's range; InverseLerp
            // clamps it to a full bar when the prediction passes the next rank.
            SetAfterTrustyGaugeValue(UnitNextRankFromTrusty, UnitNextRankToTrusty, UnitAfterTrusty);

            // 錬成イベントのチェック
            CheckSyntheticEvent();

            //リミットブレイクの強化素材として選択できるユニットの数と、リミットブレイクが可能かを確認
            CheckLimitBreakMaterialUnit();
            //スキルのレベルUP確立の計算
            CalculateSkillLevelUpProbability();
            // Runs last because it reads every flag and count set by the checks above.
            SettingButtons();
        }
        else
        {
            //レベルが上がる時は経験値ゲージを非表示にする
            SetAfterExpGaugeValue(0.0f, 1.0f, 0.0f);
            // The predicted-experience slider is zeroed and hidden; during the count-up the main
            // gauge alone shows progress.
            RefExpGauge.AfterExpGaugeSlider.gameObject.SetActive(false);
            // Shows the total experience gained beside the gauge; for example, 1200 before and
            // 1500 after shows +300. Nothing is written when there is no gain.
            int AddExp = (UnitAfterExp - UnitExp);
            if (AddExp > 0)
            {
                //経験値ゲージの横にある獲得経験値数も調整する
                BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.GetComponent<UILabel>().text = "+" + AddExp.ToString();
            }

            //信頼度上昇ゲージを非表示に変更
            SetAfterTrustyGaugeValue(0.0f, 1.0f, 0.0f);
            // The trust prediction slider is hidden the same way.
            RefTrustyGauge.AfterExpGaugeSlider.gameObject.SetActive(false);

            // Switches to the after-synthesis panel.
            RefBeforeSyntheticData.BeforeSyntheticDataObj.SetActive(false);
            RefAfterSyntheticData.AfterSyntheticDataObj.SetActive(true);
            //レベルUPしているか、スキルレベルが上がっているか、リミットブレイクしたかの場合に強化ボタンを表示させる
            if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax ||
                DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel ||
                DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLimitBreakNum < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterLimitBreakNum ||
                DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitOverMaxLevelNum < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterOverMaxLevelNum ||
                DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitTrustyNum < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterTrustyNum)
            {
                // The after-synthesis buttons stay visible only while something is left to show: a
                // level below max, or a larger After value for skill, limit break, over max or
                // trust. Skip hides them.
                RefAfterSyntheticData.ButtonsObj.SetActive(true);
            }
            else
            {
                RefAfterSyntheticData.ButtonsObj.SetActive(false);
            }
            // Replays the buttons' slide-in from its start position each time this branch runs.
            TweenPosition ButtonsObjTween = RefAfterSyntheticData.ButtonsObj.GetComponent<TweenPosition>();
            ButtonsObjTween.ResetToBeginning();
            ButtonsObjTween.Play(true);

            // Clears any stale demo state from a previous run before the sequence starts.
            SetNowDirection(EDirection.None);
            // No demo exists yet, so the tap colliders stay off until a Start...Direction method
            // enables one.
            RefAfterSyntheticData.LevelUpDemoColliderObj.SetActive(false);
            RefAfterSyntheticData.SkillUpDemoColliderObj.SetActive(false);
            RefAfterSyntheticData.LimitBreakDemoColliderObj.SetActive(false);
            // Shows the post-synthesis data on the base-unit panel and draws the current trust
            // numbers.
            BaseUnitManager.ExeSynthesisAfterUnitData();
            BaseUnitManager.SettingTrustyLabel(true);

            // Disables shared top and bottom navigation and the back button for the whole
            // sequence; EndDirectionExpGauge enables all three again.
            DRSharedUIUtility.SetIsEnableUpsideTapRange(false);
            DRSharedUIUtility.SetSharedBottomButtonEnable(false);
            RefBackButtonObj.GetComponent<BoxCollider2D>().enabled = false;


            // Hides the skill chance UI and zeroes the counts, so a stale prediction cannot
            // trigger the chance popup or the limit-break caution.
            RefSkillLevelUpChanceData.SkillLevelUpChanceObj.SetActive(false);
            RefSkillLevelUpChanceData.SkillLevelUpChanceCautionLabelObj.SetActive(false);
            SkillLevelUpProbabilityValue = 0;
            SkillLevelUpChanceNum = 0;
            LimitBreakNum = 0;
        }
        //最後にセットしたいので下に更新
        SetExpGaugeValue(UnitNextLevelFromExp, UnitNextLevelToExp, UnitExp);
        // Runs after both branches, so the current gauges reflect whatever values the branch left;
        // the trust bar sprite follows _previousTrustyRank.
        SetTrustyGaugeValue(UnitNextRankFromTrusty, UnitNextRankToTrusty, UnitTrusty, _previousTrustyRank);
        // The count-up waits until FinishMoveBaseUnitData reports that the slide-in has ended.
        MoveFinishUI = false;
    }

    /// <summary>
    /// Stops the repeating banner refresh and the combined-event tween when the scene ends.
    /// </summary>
    private void OnFinishScene()
    {
        //アプリケーションを落とす時にTimerで動いているものを強制的に破壊する
        if (IsInvoking("CheckSyntheticEvent"))
        {
            CancelInvoke("CheckSyntheticEvent");
        }
        RefAllEventTweenController.Stop();
    }

    /// <summary>選択戻すボタンを押したら（リセットボタン）</summary>
    public void OnSelectedUnitResetButtonClick()
    {
        // Clears the selection, then recomputes the limit-break material count and the skill
        // chance, and redraws the base unit without the post-synthesis flag.
        ResetReinforcedMaterialUnitData();
        CheckLimitBreakMaterialUnit();
        CalculateSkillLevelUpProbability();
        //ベースとなるユニットの設定
        BaseUnitManager.InitializeReinforcedSyntheticBaseUnit(false);
    }

    /// <summary>強化を押したら（強化ボタン）</summary>
    public void OnSelectedUnitSyntheticButtonClick()
    {
        //選択されているユニット分の強化素材の費用が足りないときは指示されたPopUpを表示
        if (ReinforcedMoney > DRDataManager.Instance.EconomyManager.Gold)
        {
            // When gold does not cover the cost, a one-button notice is shown and no request is
            // sent.
            string ptMessage = Localization.Get("Formation_Reinforced_InsufficientGoldPopUp_Message");
            string ptButton1Text = Localization.Get("Common_Close");
            CreateMessagePopUp(string.Empty,
                               ptMessage,
                               ptButton1Text,
                               OnMessagePopUpCloseButtonClick,
                               OnMessagePopUpClose);
        }
        else
        {
            //スキルが上がる場合はそれを表示するポップアップの表示
            if (SkillLevelUpChanceNum > 0)
            {
                // When at least one material can raise the skill, the chance popup opens first;
                // its close handler calls RunSynthetic(false) unless the player cancelled.
                CreateSkillLevelUpChancePopUp();
            }
            else
            {
                // Goes straight to the rare-material check and the request.
                RunSynthetic(false);
            }
        }
    }

    /// <summary>リミットブレイクを押したら（リミットブレイクボタン）</summary>
    public void OnSelectedUnitLimitBreakButtonClick()
    {
        //選択されているユニット分の強化素材の費用が足りないときは指示されたPopUpを表示
        if (ReinforcedMoney > DRDataManager.Instance.EconomyManager.Gold)
        {
            // Same gold check as plain synthesis, with limit-break wording; it compares against
            // ReinforcedMoney, not the rank-based limit-break fee.
            string PopUpMessageString = Localization.Get("Formation_Reinforced_LimitBreak_InsufficientGoldPopUp_Message");

            string Button1String = Localization.Get("Common_Close");
            CreateMessagePopUp(string.Empty,
                               PopUpMessageString,
                               Button1String,
                               OnMessagePopUpCloseButtonClick,
                               OnMessagePopUpClose);
        }
        else
        {
            // Limit break also checks that the base unit's raised cost still fits every party or
            // support it belongs to; if any would exceed the cap, an alert is shown and nothing is
            // sent.
            if (CheckLimitBreakUnitPartyCostOver())
            {
                string title = Localization.Get("Formation_Evolution_PartyCostOverPopUp_Title");
                string message = Localization.Get("Formation_Reinforced_PartyCostOverPopUp_Message");
                string button = Localization.Get("Common_Close");
                DRPopUpUtility.CreateAlertPopup(title,
                                                26,
                                                message,
                                                22,
                                                button,
                                                DRCommonPopUpFrameBase.EButtonStyle.Blue,
                                                DRCommonPopUpUIBase.EPriorityLevel.Game,
                                                null);
            }
            else
            {
                // Goes through the rare and invalid-material checks with IsRunLimitBreak set.
                RunSynthetic(true);
            }
        }
    }

    /// <summary>オーバーマックスレベルを押したら（オーバーマックスレベルボタン）</summary>
    public void OnSelectedUnitOverMaxLevelButtonClick()
    {
        // Over max level is charged from the rank-indexed LimitBreakNeedConsumpsionGold table, the
        // same table shown on the limit-break gold label, not from ReinforcedMoney.
        DRDataDictionary<int, int> consumeGold = DRDataManager.Instance.ParameterManager.EconomyParameters.LimitBreakNeedConsumpsionGold;
        int rank = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Rank;
        int need = consumeGold[rank];

        if (need > DRDataManager.Instance.EconomyManager.Gold)
        {
            string errorText = Localization.Get("Formation_Reinforced_OverMaxLevel_InsufficientGoldPopUp_Message");
            string okButton = Localization.Get("Common_Close");
            CreateMessagePopUp(string.Empty,
                errorText,
                okButton,
                OnMessagePopUpCloseButtonClick,
                OnMessagePopUpClose);
        }
        else
        {
            List<DRDataPlayerUnitInstance> units = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList;
            // More than one wildcard material is refused with an alert; zero or one proceeds.
            if (units.Count(x => x.OverMaxLevelWildcard) > 1)
            {
                string title = Localization.Get("Formation_OverMaxLevel_TooManyMaterials_Title");
                string desc = Localization.Get("Formation_OverMaxLevel_TooManyMaterials_Message");
                string okButton = Localization.Get("Common_Close");
                DRPopUpUtility.CreateAlertPopup(title,
                    26,
                    desc,
                    22,
                    okButton,
                    DRCommonPopUpFrameBase.EButtonStyle.Blue,
                    DRCommonPopUpUIBase.EPriorityLevel.Game,
                    null);
            }
            else
            {
                // Goes through the rare and invalid-material checks with IsOverMaxLevel set.
                RunSynthetic(false, true);
            }
        }
    }

    /// <summary>リミットブレイク素材ボタンを押したら</summary>
    public void OnSelectUnitLimitBreakMaterialButtonClick()
    {
        // With no prefab assigned, the button does nothing.
        if (RefBeforeSyntheticData.LimitBreakMaterialPopUpObj == null)
        {
            return;
        }

        // The popup is created under this object.
        GameObject Obj = DRUtility.Instantiate(RefBeforeSyntheticData.LimitBreakMaterialPopUpObj, gameObject.transform);

        DRPopUpOriginalBox.Settings settings  = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        // Placed slightly above centre rather than centred on its panel.
        settings.Panel = Obj.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new Vector2(0.0f, 36.0f);

        DRLimitBreakMaterialPopUp limitpopup = Obj.GetComponent<DRLimitBreakMaterialPopUp>();
        limitpopup.Settings = settings;

        long targetID = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UnitBase.ID;
        // Relies on ChecHasLimitBreak having cached an entry for the current base unit's ID; the
        // popup lists all material units that can limit-break that base.
        limitpopup.SettingMaterialUnit(CacheLimitBreakMaterialDictionary[targetID]);

        DRPopUpUtility.Add(settings);
    }

    /// <summary>強化をスキップしたら（終了ボタン）</summary>
    public void OnSkipButtonClick()
    {
        // Makes DirectionTrustyGauge stop interpolating, so trust jumps straight to its target and
        // only the remaining rank-ups are shown.
        IsSkip = true;

        // The skill-up demo starts only if no other demo is playing, since StartSkillUpDirection
        // returns otherwise.
        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel
            < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel)
        {
            StartSkillUpDirection();
        }
        // A running trust, over-max or level-up demo is destroyed, its parent returns to the rest
        // position, and its finish method runs at once.
        if (TrustyUpDemoObj != null)
        {
            Destroy(TrustyUpDemoObj);
            RefAfterSyntheticData.TrustyUpDemoParentObj.transform.localPosition = new Vector3(0.0f, LevelUpAnimationPosY, 0.0f);
            FinishTrustyUpDirection();
        }
        if (_isOverMaxLevel)
        {
            Destroy(OverMaxLevelDemoObj);
            RefAfterSyntheticData.OverMaxLevelDemoParentObj.transform.localPosition = new Vector3(0.0f, LevelUpAnimationPosY, 0.0f);
            FinishOverMaxLevelDirection();
        }
        if (LevelUpDemoObj != null)
        {
            Destroy(LevelUpDemoObj);
            RefAfterSyntheticData.LevelUpDemoParentObj.transform.localPosition = new Vector3(0.0f, LevelUpAnimationPosY, 0.0f);
            FinishLevelUpDirection();
        }

        // Jumps every value to its target, then recomputes the level and rank bounds from the
        // post-synthesis unit.
        UnitExp = UnitAfterExp;
        UnitTrusty = UnitAfterTrusty;

        // The post-synthesis unit's level replaces the level the count-up had reached, so any
        // level-ups not yet animated are applied together.
        int nextLevel = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticAfterBaseUnitData.Level;
        UnitNextLevelFromExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticAfterBaseUnitData.ExpsTable.ValueDict.DRGetValue(nextLevel, true);
        UnitNextLevelToExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticAfterBaseUnitData.ExpsTable.ValueDict.DRGetValue(nextLevel + 1, true);
        UnitNextRankFromTrusty = DRDataManager.Instance.TableManager.GetCurrentTrusty((int)UnitTrusty).Point;
        UnitNextRankToTrusty = DRDataManager.Instance.TableManager.GetNextTrusty((int)UnitTrusty).Point;

        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel
            = nextLevel;

        SetExpGaugeValue(UnitNextLevelFromExp, UnitNextLevelToExp, UnitExp);
        // The rank used for the bar sprite comes from the final trust value, not from
        // _previousTrustyRank.
        SetTrustyGaugeValue(UnitNextRankFromTrusty, UnitNextRankToTrusty, UnitTrusty, DRDataManager.Instance.TableManager.GetTrustyRank((int)UnitTrusty));
        // Updates the preview to the final level.
        BaseUnitManager.SettingSelectLevelBaseUnitData(nextLevel);

        // Remaining experience to the next level; for example, To 600 minus 550 gives 50. At max
        // level the label reads 0.
        if (nextLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticAfterBaseUnitData.LevelMax)
        {
            int NextExp = UnitNextLevelToExp - UnitExp;
            BaseUnitManager.SetExpNextLevelLabel(NextExp);
        }
        else
        {
            BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = "0";
        }

        // The gain label is hidden because nothing is left to count.
        BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.SetActive(false);

        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitCurrentTrustyNum = (int)UnitTrusty;
        BaseUnitManager.SettingTrustyLabel(true);

        // The buttons are hidden so the sequence cannot be skipped again.
        RefAfterSyntheticData.ButtonsObj.SetActive(false);
    }

    /// <summary>強化ベース選択画面に戻る時に呼ぶTweenに登録する</summary>
    public void MoveInBeforeSyntheticData()
    {
        // 初期化
        DRTemporaryGameData.ReinforcedSyntheticData.ResetReinforcedSyentheticMaterialUnitData();
        // Clears the selection and scroll state in the temporary data and empties every slot
        // before the before panel slides back in.
        DRTemporaryGameData.ReinforcedSyntheticData.ResetMaterialScrollValue();
        for (int Index = 0; Index < SyntheticMaterialUnitDataList.Count; Index++)
        {
            SyntheticMaterialUnitDataList[Index].ResetUnitData(SlideFadeUIData);
        }

        // The material area and the buttons are re-enabled and reset, so their slide-in tweens
        // play from the start position every time.
        TweenPosition ReinforcedSyntheticMaterialObjMove = RefBeforeSyntheticData.ReinforcedSyntheticMaterialObj.GetComponent<TweenPosition>();
        ReinforcedSyntheticMaterialObjMove.enabled = true;
        ReinforcedSyntheticMaterialObjMove.ResetToBeginning();
        ReinforcedSyntheticMaterialObjMove.Play(true);

        TweenPosition ButtonObjMove = RefBeforeSyntheticData.ButtonsObj.GetComponent<TweenPosition>();
        ButtonObjMove.enabled = true;
        ButtonObjMove.ResetToBeginning();
        ButtonObjMove.Play(true);

        RefBeforeSyntheticData.BeforeSyntheticDataObj.SetActive(true);
        RefAfterSyntheticData.AfterSyntheticDataObj.SetActive(false);

        // Refreshes the event banner and the synthesis button, which may have changed while the
        // after panel was shown.
        CheckSyntheticEvent();
        CheckSyntheticButtonEnable();

        // Lays out the buttons again, because the base unit may now allow limit break or over max
        // level.
        SettingButtons();
    }

    /// <summary>強化ベース選択画面に戻った際すぐにレベルアップしないために呼ぶ</summary>
    public void FinishMoveBaseUnitData()
    {
        // Called when the slide-in ends; it lets DirectionExpGauge start counting.
        MoveFinishUI = true;
    }

    #endregion


    #region demo lifecycle

    // レベルアップ演出終了時
    private void FinishLevelUpDirection()
    {
        // No-level-up case: the flag is cleared and the demo closed without touching the level or
        // the gauge.
        if (_succeedButNoLevelUp)
        {
            _succeedButNoLevelUp = false;
            SetNowDirection(EDirection.None);
            RefAfterSyntheticData.LevelUpDemoColliderObj.SetActive(false);
            TweenPosition LevelUpDemoMove = RefAfterSyntheticData.LevelUpDemoParentObj.GetComponent<TweenPosition>();
            LevelUpDemoMove.enabled = false;
            return;
        }
        //オーバーマックスの場合は合成後のレベルに、それ以外は1つ上げる
        if (_isOverMaxLevel)
        {
            // Over max level jumps to the post-synthesis level; otherwise the level rises by one
            // per demo. For example, a count-up from level 10 to 12 calls this twice.
            DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel
                = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticAfterBaseUnitData.Level;
        }
        else
        {
            DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel++;
        }

        // Setting None lets the next frame continue the count-up from the new level.
        SetNowDirection(EDirection.None);

        //Valueもレベルアップしたので更新
        UnitNextLevelFromExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ExpsTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel
            , true);
        // The bounds move to the new level, so the next frame's InverseLerp measures within it;
        // UnitExp has already passed the old To.
        UnitNextLevelToExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ExpsTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel + 1
            , true);
        SetExpGaugeValue(UnitNextLevelFromExp, UnitNextLevelToExp, UnitExp);

        //Demoを非表示に
        RefAfterSyntheticData.LevelUpDemoColliderObj.SetActive(false);
        // The parent tween is disabled so it stays still until the next demo enables it.
        TweenPosition LevelUpDemoParentMove = RefAfterSyntheticData.LevelUpDemoParentObj.GetComponent<TweenPosition>();
        LevelUpDemoParentMove.enabled = false;

        //次に必要な経験値の計算
        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax)
        {
            // The remaining experience is shown only below max level; at max the label keeps the 0
            // set when the threshold was reached.
            int NextExp = UnitNextLevelToExp - UnitExp;
            BaseUnitManager.SetExpNextLevelLabel(NextExp);
        }
    }

    // スキルアップ演出終了時
    private void FinishSkillUpDirection()
    {
        // Catches the current skill level up to the post-synthesis value, so DirectionExpGauge
        // moves on to the next phase.
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel
            = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel;
        SetNowDirection(EDirection.None);
        RefAfterSyntheticData.SkillUpDemoColliderObj.SetActive(false);
        TweenPosition SkillUpDemoParentMove = RefAfterSyntheticData.SkillUpDemoParentObj.GetComponent<TweenPosition>();
        SkillUpDemoParentMove.enabled = false;

        //UIデータの更新
        BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.NextSkillLevelObj.SetActive(false);
        //合成後のレベルがスキルの最大より低い場合はLevelMaxの表記を消す
        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel
            < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.SkillLevelMax)
        {
            // Below the skill cap, the name reads SkillLv and the number is shown; at the cap, the
            // name switches to the max text and the number is blanked.
            BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.SkillLevelNameLabel.text = Localization.Get("Formation_UnitData_SkillLv");
            BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.SkillLevelLabel.text = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel.ToString();
        }
        else
        {
            BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.SkillLevelNameLabel.text = Localization.Get("Formation_UnitData_SkillLvMax");
            BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.SkillLevelLabel.text = string.Empty;
        }
    }

    // リミットブレイク演出終了時
    private void FinishLimitBreakDirection()
    {
        // Catches the limit-break count up to the post-synthesis value, so the next phase can
        // start.
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLimitBreakNum
            = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterLimitBreakNum;
        SetNowDirection(EDirection.None);
        RefAfterSyntheticData.LimitBreakDemoColliderObj.SetActive(false);
        TweenPosition LimitBreakDemoParentMove = RefAfterSyntheticData.LimitBreakDemoParentObj.GetComponent<TweenPosition>();
        LimitBreakDemoParentMove.enabled = false;
    }

    // オーバーマックスレベル演出終了時
    private void FinishOverMaxLevelDirection()
    {
        // Catches the over-max count up to the post-synthesis value, so IsSkipLevelUpEffect and
        // the phase checks read it as done.
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitOverMaxLevelNum
            = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterOverMaxLevelNum;

        SetNowDirection(EDirection.None);
        RefAfterSyntheticData.OverMaxLevelDemoColliderObj.SetActive(false);
        TweenPosition OverMaxDemoParentMove = RefAfterSyntheticData.OverMaxLevelDemoParentObj.GetComponent<TweenPosition>();
        OverMaxDemoParentMove.enabled = false;

        // オーバーマックスは経験値を0にしてレベルを強制更新する
        UnitNextLevelFromExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ExpsTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel
            , true);
        // Bounds come from the level stored in the temporary data, which the over-max path has
        // already moved to the post-synthesis level.
        UnitNextLevelToExp = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ExpsTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel + 1
            , true);
        // Experience is set to the level's starting value, so the gauge starts empty at the new
        // level.
        UnitExp = UnitNextLevelFromExp;
    }

    // 信頼度上昇演出終了時
    private void FinishTrustyUpDirection()
    {
        // Base and current trust are both set to the after value, so the phase chain sees no trust
        // gain left and proceeds to the end.
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitCurrentTrustyNum
            = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterTrustyNum;
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitTrustyNum
            = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterTrustyNum;
        BaseUnitManager.SettingTrustyLabel(true);
        SetNowDirection(EDirection.None);
        RefAfterSyntheticData.TrustyUpDemoColliderObj.SetActive(false);
        TweenPosition TrustyUpDemoParentMove = RefAfterSyntheticData.TrustyUpDemoParentObj.GetComponent<TweenPosition>();
        TrustyUpDemoParentMove.enabled = false;
        // The float value also jumps to the target, and the rank bounds are recomputed from it.
        UnitTrusty = UnitAfterTrusty;

        UnitNextRankFromTrusty = DRDataManager.Instance.TableManager.GetCurrentTrusty((int)UnitTrusty).Point;
        UnitNextRankToTrusty = DRDataManager.Instance.TableManager.GetNextTrusty((int)UnitTrusty).Point;
    }

    #endregion


    #region public callback

    /// <summary>レア素材確認ポップアップのボタンが押された時に呼ばれる</summary>
    public void OnInsufficientPopUpButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // Only records the choice and closes the popup; the action waits for
        // OnInsufficientPopUpClose.
        switch (buttonType)
        {
            case DRCommonPopUpUIBase.EButtonType.Button1:
                PushButtonYesNo = EMSPopUpPushButtonYesNo.Yes;
                DRPopUpUtility.Close(YesNoPopUpSetting);
                break;
            case DRCommonPopUpUIBase.EButtonType.Button2:
                PushButtonYesNo = EMSPopUpPushButtonYesNo.No;
                DRPopUpUtility.Close(YesNoPopUpSetting);
                break;
        }
    }

    /// <summary>レア素材確認ポップアップが閉じた時に呼ばれる</summary>
    public void OnInsufficientPopUpClose()
    {
        // Yes continues to the invalid-material confirmation if needed, otherwise it starts the
        // request, with over max level first, then limit break, then plain synthesis. No, or no
        // choice, sends nothing.
        switch (PushButtonYesNo)
        {
            case EMSPopUpPushButtonYesNo.Yes:
                if (HasInvalidLimitBreakMaterial)
                {
                    CreateInvalidLimitBreakMaterialConfirmPopUp();
                    return;
                }
                if (IsOverMaxLevel)
                {
                    StartOverMaxLevel();
                }
                else if (IsRunLimitBreak)
                {
                    StartLimitBreak();
                }
                else
                {
                    StartReinforcedSynthetic();
                }
                break;
            case EMSPopUpPushButtonYesNo.No:
                break;
        }
    }

    /// <summary>レベルアップ演出がタップされた時に呼ばれる</summary>
    public void OnLevelUpDemoClick()
    {
        // A tap counts only for the matching demo, only once per demo, and only inside the window
        // from LevelUpAnimationTime to LevelUpAnimationTotalTime. With the defaults, a tap 1.5
        // seconds after the start fast-forwards, and one at 0.5 seconds is ignored.
        if (NowDirection != EDirection.LevelUp || IsRequestFastFowardDirection)
        {
            return;
        }
        TimeSpan Span = DRServerTime.Time - DirectionStartTime;
        if (Span.TotalSeconds >= LevelUpAnimationTime && Span.TotalSeconds < LevelUpAnimationTotalTime)
        {
            IsRequestFastFowardDirection = true;
        }
    }

    /// <summary>スキルアップ演出がタップされた時に呼ばれる</summary>
    public void OnSkillUpDemoClick()
    {
        // Same tap window and one-tap rule as the level-up demo, applied to the skill-up demo.
        if (NowDirection != EDirection.SkillUp || IsRequestFastFowardDirection)
        {
            return;
        }
        TimeSpan Span = DRServerTime.Time - DirectionStartTime;
        if (Span.TotalSeconds >= LevelUpAnimationTime && Span.TotalSeconds < LevelUpAnimationTotalTime)
        {
            IsRequestFastFowardDirection = true;
        }
    }

    /// <summary>リミットブレイク演出がタップされた時に呼ばれる</summary>
    public void OnLimitBreakDemoClick()
    {
        // Same tap window and one-tap rule, applied to the limit-break demo.
        if (NowDirection != EDirection.LimitBreak || IsRequestFastFowardDirection)
        {
            return;
        }
        TimeSpan Span = DRServerTime.Time - DirectionStartTime;
        if (Span.TotalSeconds >= LevelUpAnimationTime && Span.TotalSeconds < LevelUpAnimationTotalTime)
        {
            IsRequestFastFowardDirection = true;
        }
    }

    /// <summary>オーバーマックスレベル演出がタップされた時に呼ばれる</summary>
    public void OnOverMaxLevelDemoClick()
    {
        // Same tap window and one-tap rule, applied to the over-max-level demo.
        if (NowDirection != EDirection.OverMaxLevel || IsRequestFastFowardDirection)
        {
            return;
        }
        TimeSpan Span = DRServerTime.Time - DirectionStartTime;
        if (Span.TotalSeconds >= LevelUpAnimationTime && Span.TotalSeconds < LevelUpAnimationTotalTime)
        {
            IsRequestFastFowardDirection = true;
        }
    }

    /// <summary>信頼度上昇演出がタップされた時に呼ばれる</summary>
    public void OnTrustyUpDemoClick()
    {
        // Same tap window and one-tap rule, applied to the trust-up demo.
        if (NowDirection != EDirection.TrustyUp || IsRequestFastFowardDirection)
        {
            return;
        }
        TimeSpan Span = DRServerTime.Time - DirectionStartTime;
        if (Span.TotalSeconds >= LevelUpAnimationTime && Span.TotalSeconds < LevelUpAnimationTotalTime)
        {
            IsRequestFastFowardDirection = true;
        }
    }

    /// <summary>TweenPositionで呼ばれる</summary>
    public void FinishLevelUpDemoMove()
    {
        // Tween callback: destroying the demo object is what DirectionExpGauge watches for, and
        // the parent returns to LevelUpAnimationPosY for the next demo.
        Destroy(LevelUpDemoObj);
        RefAfterSyntheticData.LevelUpDemoParentObj.transform.localPosition = new Vector3(0.0f, LevelUpAnimationPosY, 0.0f);
    }

    /// <summary>TweenPositionで呼ばれる</summary>
    public void FinishSkillUpDemoMove()
    {
        // Same cleanup for the skill-up demo.
        Destroy(SkillUpDemoObj);
        RefAfterSyntheticData.SkillUpDemoParentObj.transform.localPosition = new Vector3(0.0f, LevelUpAnimationPosY, 0.0f);
    }

    /// <summary>TweenPositionで呼ばれる</summary>
    public void FinishLimitBreakDemoMove()
    {
        // Same cleanup for the limit-break demo.
        Destroy(LimitBreakDemoObj);
        RefAfterSyntheticData.LimitBreakDemoParentObj.transform.localPosition = new Vector3(0.0f, LevelUpAnimationPosY, 0.0f);
    }

    /// <summary>TweenPositionで呼ばれる</summary>
    public void FinishOverMaxLevelDemoMove()
    {
        // Same cleanup for the over-max-level demo.
        Destroy(OverMaxLevelDemoObj);
        RefAfterSyntheticData.OverMaxLevelDemoParentObj.transform.localPosition = new Vector3(0.0f, LevelUpAnimationPosY, 0.0f);
    }

    /// <summary>TweenPositionで呼ばれる</summary>
    public void FinishTrustyUpDemoMove()
    {
        // Same cleanup for the trust-up demo.
        Destroy(TrustyUpDemoObj);
        RefAfterSyntheticData.TrustyUpDemoParentObj.transform.localPosition = new Vector3(0.0f, LevelUpAnimationPosY, 0.0f);
    }

    /// <summary>
    /// Clones the rank-up popup for the step from currentRank to the next rank, shows it, plays the
    /// reward sound, and returns it so DirectionTrustyGauge can wait until it is gone.
    /// </summary>
    private DRBattleResultUnlockedFunctionUnitsPopUp CreateUnlockedFunctionsPopUp(ETrustyRank currentRank)
    {
        GameObject UnlockedFunctionUnitsPopUpObj = DRUtility.Instantiate(_unlockedFunctionUnitsPopUp.gameObject, gameObject.transform);

        DRPopUpOriginalBox.Settings settings = CreatePopUpSettingsData(UnlockedFunctionUnitsPopUpObj);
        settings.Location = new Vector2(0.0f, -23.0f);

        DRBattleResultUnlockedFunctionUnitsPopUp unlockedFunctionUnitsPopUp = UnlockedFunctionUnitsPopUpObj.GetComponent<DRBattleResultUnlockedFunctionUnitsPopUp>();
        unlockedFunctionUnitsPopUp.Settings = settings;

        DRDataPlayerUnitInstance baseUnitData = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData;

        // The popup is given both ranks so it can list what the next rank unlocks.
        ETrustyRank nextRank = ETrustyRankExt.nextRank(currentRank);
        unlockedFunctionUnitsPopUp.Initialize(baseUnitData, nextRank, currentRank);

        DRPopUpUtility.Add(settings);

        SysGame.Sound.PlaySE("SE_UI_GetReward");

        return unlockedFunctionUnitsPopUp;
    }

    /// <summary>
    /// Builds default popup settings bound to the clone's panel without centring; callers may
    /// overwrite Location afterwards.
    /// </summary>
    private DRPopUpOriginalBox.Settings CreatePopUpSettingsData(GameObject popUpObj)
    {
        DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        settings.Panel = popUpObj.GetComponent<UIPanel>();
        settings.CenterPanel = false;
        settings.Location = new UnityEngine.Vector2(0.0f, 5.0f);
        settings.OnCloseDelegate = null;

        return settings;
    }

    /// <summary>ポップアップのボタンが押された時に呼ばれる</summary>
    public void OnMessagePopUpCloseButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // Closes the one-button message popup whose settings CreateMessagePopUp stored.
        DRPopUpUtility.Close(PopUpSetting);
    }

    /// <summary>ポップアップが閉じた時に呼ばれる</summary>
    public void OnMessagePopUpClose()
    {
    }

    #endregion

    #region other private functions

    /// <summary>
    /// Every demo change goes through here, so the start time and all three fast-forward flags
    /// always reset together.
    /// </summary>
    private void SetNowDirection(EDirection direction)
    {
        this.NowDirection = direction;
        this.DirectionStartTime = DRServerTime.Time;
        this.IsRequestFastFowardDirection = false;
        this.IsFastFowardDirection = false;
        this.IsFinishingDirection = false;
    }

    //リミットブレイクの素材にオーバーマックスを含んでいるかチェックする
    private bool ContainOverMaxMaterial()
    {
        // True when any selected material is an over-max-level wildcard.
        var resultList = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.FindAll(x => x.OverMaxLevelWildcard);
        return resultList.Count > 0;
    }

    /// <summary>
    /// Hides every limit-break and over-max control and clears their gold labels, then greys out
    /// synthesis when nothing is selected; SettingButtons re-enables what applies.
    /// </summary>
    private void ResetButtonUIs()
    {
        //リミットブレイク関連のボタンやラベルを無効にする
        RefBeforeSyntheticData.LimitBreakButtonTransform.gameObject.SetActive(false);
        RefBeforeSyntheticData.LimitBreakMaterialButtonTransform.gameObject.SetActive(false);
        RefBeforeSyntheticData.LimitBreakNeedGoldLabel.text = string.Empty;
        RefBeforeSyntheticData.LimitBreakCautionObj.SetActive(false);
        RefBeforeSyntheticData.InvalidLimitBreakCautionObj.SetActive(false);
        RefBeforeSyntheticData.OverMaxLevelButtonTransform.gameObject.SetActive(false);
        RefBeforeSyntheticData.OverMaxLevelNeedGoldLabel.text = string.Empty;
        int materialUnitCount = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count;
        bool isExecutableSynthetic = (materialUnitCount > 0);
        DRCommonUIUtility.ChangeButtonGrayOut(!isExecutableSynthetic, isExecutableSynthetic, RefBeforeSyntheticData.SyntheticButtonTransform.gameObject);
    }

    /// <summary>
    /// Picks one layout: limit break with three buttons, over max level with three buttons and
    /// synthesis greyed out, or synthesis only with two buttons.
    /// </summary>
    private void SettingButtons()
    {
        ResetButtonUIs();

        if (HasLimitBreakUnit)
        {
            // The over-max layout replaces the limit-break one only when the unit can over-max, no
            // selected material enables limit break, and a wildcard material is chosen.
            if (HasOverMaxLevelUnit && !IsPossibleLimitBreak && ContainOverMaxMaterial())
            {
                SetOverMaxLevelUIs();
            }
            else
            {
                //リミットブレイクに必要な表記を出す
                RefBeforeSyntheticData.LimitBreakButtonTransform.gameObject.SetActive(true);
                // Also shows the button that opens the list of usable limit-break materials.
                RefBeforeSyntheticData.LimitBreakMaterialButtonTransform.gameObject.SetActive(true);
                // Shows the limit-break fee, taken from the table by the base unit's rank.
                RefBeforeSyntheticData.LimitBreakNeedGoldLabel.text = Localization.Format("Common_Reward_Gold_Value", DRDataManager.Instance.ParameterManager.EconomyParameters.LimitBreakNeedConsumpsionGold[DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Rank]);
                // The count caution appears only when at least one selected material raises the
                // limit-break rank.
                RefBeforeSyntheticData.LimitBreakCautionObj.SetActive((LimitBreakNum > 0));
                //注意書きが二文あるのでその表示処理
                RefBeforeSyntheticData.LimitBreakCautionLabel.text = Localization.Get("FormationReinforcec_Balloon_Title") + Localization.Format("Formation_Reinforced_LimitBreak_Caution_Count", LimitBreakNum.ToString());
                //ボタンの位置を変更
                RefBeforeSyntheticData.ResetButtonTransform.localPosition = new Vector3(THREE_BUTTONS_POSITION_LEFT, 0.0f, 0.0f);
                // Three-button layout: reset on the left, synthesis in the centre, limit break on
                // the right.
                RefBeforeSyntheticData.SyntheticButtonTransform.localPosition = new Vector3(THREE_BUTTONS_POSITION_CENTER, 0.0f, 0.0f);
                RefBeforeSyntheticData.LimitBreakButtonTransform.localPosition = new Vector3(THREE_BUTTONS_POSITION_RIGHT, 0.0f, 0.0f);
                // The limit-break button is greyed out until a valid limit-break material is
                // selected.
                DRCommonUIUtility.ChangeButtonGrayOut(!IsPossibleLimitBreak, IsPossibleLimitBreak, RefBeforeSyntheticData.LimitBreakButtonTransform.gameObject);
                // Warns when a selected material is in the invalid list.
                RefBeforeSyntheticData.InvalidLimitBreakCautionObj.SetActive(HasInvalidLimitBreakMaterial);
            }
        }
        else if (HasOverMaxLevelUnit && ContainOverMaxMaterial())
        {
            // The over-max layout is used when the unit has no limit-break path but can over-max
            // with a wildcard material.
            SetOverMaxLevelUIs();
        }
        else
        {
            //全てのボタンを非表示に
            RefBeforeSyntheticData.LimitBreakButtonTransform.gameObject.SetActive(false);
            // Also hides the limit-break material button and the caution texts.
            RefBeforeSyntheticData.LimitBreakMaterialButtonTransform.gameObject.SetActive(false);
            RefBeforeSyntheticData.LimitBreakCautionObj.SetActive(false);
            RefBeforeSyntheticData.InvalidLimitBreakCautionObj.SetActive(false);
            //強化のみになるのでボタンの位置も変更
            RefBeforeSyntheticData.ResetButtonTransform.localPosition = new Vector3(TWO_BUTTONS_POSITION_LEFT, 0.0f, 0.0f);
            // Two-button layout: reset on the left, synthesis on the right.
            RefBeforeSyntheticData.SyntheticButtonTransform.localPosition = new Vector3(TWO_BUTTONS_POSITION_RIGHT, 0.0f, 0.0f);
        }
    }

    /// <summary>
    /// Over max level does not raise trust, so the trust prediction resets to the current value.
    /// The skill chance balloon text is rebuilt, and the chance widgets are hidden with the count
    /// zeroed so the chance popup cannot open. Synthesis is greyed out, leaving over max level as
    /// the only action.
    /// </summary>
    private void SetOverMaxLevelUIs()
    {
        RefBeforeSyntheticData.OverMaxLevelButtonTransform.gameObject.SetActive(true);
        // Shows the over-max fee, read from the same rank-indexed table that
        // OnSelectedUnitOverMaxLevelButtonClick charges.
        RefBeforeSyntheticData.OverMaxLevelNeedGoldLabel.text = Localization.Format("Common_Reward_Gold_Value", DRDataManager.Instance.ParameterManager.EconomyParameters.LimitBreakNeedConsumpsionGold[DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.Rank]);


        RefBeforeSyntheticData.ResetButtonTransform.localPosition = new Vector3(THREE_BUTTONS_POSITION_LEFT, 0.0f, 0.0f);
        RefBeforeSyntheticData.SyntheticButtonTransform.localPosition = new Vector3(THREE_BUTTONS_POSITION_CENTER, 0.0f, 0.0f);
        RefBeforeSyntheticData.OverMaxLevelButtonTransform.localPosition = new Vector3(THREE_BUTTONS_POSITION_RIGHT, 0.0f, 0.0f);
        // Greys out synthesis even when materials are selected.
        DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefBeforeSyntheticData.SyntheticButtonTransform.gameObject);

        //信頼度は上がらないのでそれを表示する
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterTrustyNum
         = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitTrustyNum;
        // The prediction matches the current value, so the predicted bar and the label show no
        // trust gain.
        UnitAfterTrusty = UnitTrusty;
        SetAfterTrustyGaugeValue(UnitNextRankFromTrusty, UnitNextRankToTrusty, UnitAfterTrusty);
        BaseUnitManager.SettingTrustyLabel(false);

        // スキル説明文を更新する
        CalculateSkillLevelUpProbability();
        // Runs after CalculateSkillLevelUpProbability, so the chance widgets it may show are
        // hidden again and the count it set is cleared.
        RefSkillLevelUpChanceData.SkillLevelUpChanceObj.SetActive(false);
        RefSkillLevelUpChanceData.SkillLevelUpChanceCautionLabelObj.SetActive(false);
        RefSkillLevelUpChanceData.SkillNameObj.SetActive(true);
        SkillLevelUpChanceNum = 0;
    }

    /// <summary>
    /// Counts the materials that can raise the base unit's active skill, computes the level-up
    /// probability, and builds the balloon from two parts: skill chance and trust change. When
    /// neither applies, the balloon and the chance widgets stay hidden.
    /// </summary>
    private void CalculateSkillLevelUpProbability()
    {
        //スキルの注意Objを非表示にする
        RefSkillLevelUpChanceData.SkillLevelUpChanceObj.SetActive(false);
        RefSkillLevelUpChanceData.SkillLevelUpChanceCautionLabelObj.SetActive(false);
        RefSkillLevelUpChanceData.SkillNameObj.SetActive(true);
        // スキルレベルに関するチャンス数セット
        SkillLevelUpChanceNum = 0;
        //スキルLvとチャンス数
        bool IsSkillLevelUpChanceNum = false;
        //信頼度が上昇するか
        bool IsRarityLowUnit = false;
        // Skill materials are counted only while the base skill is below its max.
        if (BaseUnitManager.GetSelectUnitData().SkillLevel < BaseUnitManager.GetSelectUnitData().SkillLevelMax && 0 <= DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count)
        {
            DRDataPlayerUnitInstance userUnit = BaseUnitManager.GetSelectUnitData();
            // A base unit without an active skill gets no skill chance.
            if (userUnit.ActiveSkill != null)
            {
                long baseID = userUnit.ActiveSkill.ID;
                List<DRDataPlayerUnitInstance> grow = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList;
                for (int Index = 0; Index < grow.Count; Index++)
                {
                    // Wildcard materials always count. Otherwise a material needs an active skill:
                    // if either side lacks a group ID, the skill IDs must match, and if both have
                    // group IDs, the groups must match. For example, base group 7 and material
                    // group 7 count even with different skill IDs.
                    if (!(grow[Index].PlayerUnitBase.SkillCompositionIsWildcard))
                    {
                        if (grow[Index].ActiveSkill == null)
                        {
                            continue;
                        }
                        //素材にできないスキル条件に読み取れる場合の処理
                        if (!userUnit.ActiveSkill.UnitSkillGroupID.HasValue
                            || !grow[Index].ActiveSkill.UnitSkillGroupID.HasValue)
                        {
                            if (baseID != grow[Index].ActiveSkill.ID)
                            {
                                continue;
                            }
                        }
                        if (userUnit.ActiveSkill.UnitSkillGroupID.HasValue)
                        {
                            if (grow[Index].ActiveSkill.UnitSkillGroupID.HasValue)
                            {
                                if (userUnit.ActiveSkill.UnitSkillGroupID.Value != grow[Index].ActiveSkill.UnitSkillGroupID.Value)
                                {
                                    continue;
                                }
                            }
                        }
                    }
                    SkillLevelUpChanceNum++;
                    IsSkillLevelUpChanceNum = true;
                }
                if (IsSkillLevelUpChanceNum)
                {
                    // The probability is recomputed only when at least one material counts;
                    // otherwise the field keeps its last value, which is shown only alongside a
                    // positive count.
                    SkillLevelUpProbabilityValue = DRCommonUIUtility.CalculateSkillLevelUpProbability(userUnit, grow, userUnit.SkillLevel);
                }
            }
        }

        // Trust counts as changing only when it is below the cap and the prediction differs from
        // the current value.
        if (UnitTrusty < DRDataTrusty.MAX_POINT)
        {
            IsRarityLowUnit = (UnitTrusty != UnitAfterTrusty);
        }

        //スキルレベルチャンス
        //信頼度上昇
        bool IsTrustyChangeFlag = (IsSkillLevelUpChanceNum || IsRarityLowUnit);
        //スキルも信頼度も上昇してない場合は表示させない。
        if (!IsTrustyChangeFlag)
        {
            return;
        }
        // The balloon is the title followed by the skill part and/or the trust part; the trust
        // part uses rank-up wording when CheckTrustyRankChange predicted a new rank.
        string message = Localization.Get("FormationReinforcec_Balloon_Title");

        message += (IsSkillLevelUpChanceNum) ? Localization.Get("FormationReinforcec_Balloon_SkillLevel") : string.Empty;
        message += (IsRarityLowUnit) ? Localization.Get(_isTrustyRankUp ? "FormationReinforcec_Balloon_TrustyRankUp" : "FormationReinforcec_Balloon_TrustyUp") : string.Empty;
        // The balloon sits at the centre when a limit-break unit exists, otherwise above the
        // synthesis button at TWO_BUTTONS_POSITION_RIGHT.
        float UpdatePosX = HasLimitBreakUnit ? 0f : TWO_BUTTONS_POSITION_RIGHT;
        RefSkillLevelUpChanceData.SkillLevelUpChanceCautionLabelObj.transform.localPosition = new Vector3(UpdatePosX, -100f, 0.0f);
        RefSkillLevelUpChanceData.SkillLevelUpChanceCautionLabelObj.SetActive(true);
        RefSkillLevelUpChanceData.SkillLevelUpChanceCautionLabelObj.transform.localPosition = new Vector3(UpdatePosX, -100f, 0.0f);
        RefSkillLevelUpChanceData.SkillLevelUpChanceCautionLabel.text = message;
        // With a skill chance, the chance message replaces the skill name.
        if (IsSkillLevelUpChanceNum)
        {
            RefSkillLevelUpChanceData.SkillNameObj.SetActive(false);
            RefSkillLevelUpChanceData.SkillLevelUpChanceObj.SetActive(true);
            RefSkillLevelUpChanceData.SkillLevelUpChanceMessageLabel.gameObject.SetActive(true);
            RefSkillLevelUpChanceData.SkillLevelUpChanceMessageLabel.text = string.Format(Localization.Get("Formation_Reinforced_SkillLvUpChance_Message"),
                                                                                          SkillLevelUpChanceNum.ToString());
            // The background is the label width plus 38, by 28; a label 200 wide gets a 238 by 28
            // background.
            int Width = RefSkillLevelUpChanceData.SkillLevelUpChanceMessageLabel.width;

            RefSkillLevelUpChanceData.SkillLevelUpChanceMessageBackgroundSprite.SetDimensions(Width + 38, 28);
        }
    }

    //リミットブレイク数を選択しているユニットから確認する
    private void CheckLimitBreakMaterialUnit()
    {
        // Counts the selected materials whose unit base ID is among the limit-break material IDs
        // for the base unit's ID, element and arousal level.
        IsPossibleLimitBreak = false;
        LimitBreakNum = 0;
        //配置情報の取得処理
        List<DRDataPlayerUnitInstance> Units = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList;
        // Returns the IDs matched against each selected material's unit base ID.
        var unitIDs = DRDataManager.Instance.TableManager.GetLimitBreakElementIDs(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UnitBase.ID,
                                                                        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UnitBase.Element,
                                                                        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UnitBase.ArousalLevel);
        for (int index = 0; index < Units.Count; index++)
        {
            //選択されたユニットにリミットブレイク可能なユニットがいるかいないか
            if (!unitIDs.Contains(Units[index].UnitBase.ID))
            {
                // A selected material that is not a limit-break material leaves both results
                // unchanged.
                continue;
            }
            IsPossibleLimitBreak = true;
            LimitBreakNum++;
        }

        // 素材ユニットにより最大限解放可能なリミットブレイク数に偏りが出るため補正する
        int longestPossibleLimitBreakNum = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase.OverRank + LimitBreakNum;
        // Clamps so that OverRank plus LimitBreakNum never exceeds ArousalAbilities.Count. For
        // example, OverRank 2, three materials and four abilities give 5, which is over 4, so
        // LimitBreakNum becomes 2.
        if (longestPossibleLimitBreakNum > DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase.ArousalAbilities.Count)
        {
            LimitBreakNum -= (longestPossibleLimitBreakNum - DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase.ArousalAbilities.Count);
        }

        // 無効なリミットブレイク素材のチェック
        CheckInvalidLimitBreakMaterial();
    }

    /// <summary>
    /// Builds a list of unit IDs that give no limit break. GenericArousalMaterial maps
    /// arousal-level keys to element keys to unit IDs. At the base's arousal level, entries with an
    /// element key above 0 that differ from the base's element are invalid; at every other level,
    /// all entries are invalid. ExcludeArousalMaterials is added, then the flag is set if any
    /// selected unit base ID is in the list.
    /// </summary>
    private void CheckInvalidLimitBreakMaterial()
    {
        List<long> allGenericMaterialIDList = new List<long>();
        DRDataUnitBase baseUnit = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UnitBase;
        var arousalMaterial = DRDataManager.Instance.ParameterManager.CombineParameters.GenericArousalMaterial as Dictionary<string, object>;

        foreach (var kvp in arousalMaterial)
        {
            // Keys are numeric strings, compared after parsing with the base unit's arousal level.
            bool isSameArousalLevel = ((int)baseUnit.ArousalLevel == int.Parse(kvp.Key));
            var elementKeyValueDic = kvp.Value as Dictionary<string, object>;
            foreach (var elementKvp in elementKeyValueDic)
            {
                long unitID = (long)elementKvp.Value;
                if (isSameArousalLevel) // 覚醒段階と同じ条件では属性外は無効素材
                {
                    int elementInt = int.Parse(elementKvp.Key);
                    // At the matching arousal level, element key 0 and the base's own element stay
                    // valid.
                    if (elementInt > 0 && elementInt != (int)baseUnit.Element)
                    {
                        allGenericMaterialIDList.Add(unitID);
                    }
                }
                else // 覚醒段階外には交換無効素材はすべて無効
                {
                    allGenericMaterialIDList.Add(unitID);
                }
            }
        }
        var exclusionMaterialIDList = DRDataManager.Instance.ParameterManager.CombineParameters.ExcludeArousalMaterials;
        // Explicitly excluded materials count as invalid at every level.
        allGenericMaterialIDList.AddRange(exclusionMaterialIDList);

        var selectedMaterialIDList = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Select(x => x.PlayerUnitBase.UnitBase.ID).ToList();
        // One shared ID is enough to set the flag.
        HasInvalidLimitBreakMaterial = (allGenericMaterialIDList.Intersect(selectedMaterialIDList).Count() > 0);
    }

    //リミットブレイク以外のユニットを選択する時に戻す
    private void ResetReinforcedMaterialUnitData()
    {
        // Clears the selection in the temporary data and every slot, keeping the plus icon on the
        // first slot only. It then resets the predictions to the current values, redraws both
        // gauges and trust numbers, reruns the button checks, and recomputes the cost.
        DRTemporaryGameData.ReinforcedSyntheticData.ResetReinforcedSyentheticMaterialUnitData();
        DRTemporaryGameData.ReinforcedSyntheticData.ResetMaterialScrollValue();
        for (int Index = 0; Index < SyntheticMaterialUnitDataList.Count; Index++)
        {
            SyntheticMaterialUnitDataList[Index].ResetUnitData(SlideFadeUIData);
            //先頭の枠のみ追加アイコンを表示する
            bool IsShowPlusAddIconFlag = (Index == 0);
            SyntheticMaterialUnitDataList[Index].RefPlusIconObj.SetActive(IsShowPlusAddIconFlag);
        }
        // With no materials, the predicted experience equals the current experience.
        UnitAfterExp = UnitExp;
        SetExpGaugeValue(UnitNextLevelFromExp, UnitNextLevelToExp, UnitExp);
        SetAfterExpGaugeValue(UnitNextLevelFromExp, UnitNextLevelToExp, UnitAfterExp);

        UnitAfterTrusty = UnitTrusty;
        // All three trust roles become the current value, so no trust phase looks pending.
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitTrustyNum = (int)UnitTrusty;
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitCurrentTrustyNum = (int)UnitTrusty;
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterTrustyNum = (int)UnitAfterTrusty;
        SetTrustyGaugeValue(UnitNextRankFromTrusty, UnitNextRankToTrusty, UnitTrusty, _previousTrustyRank);
        SetAfterTrustyGaugeValue(UnitNextRankFromTrusty, UnitNextRankToTrusty, UnitAfterTrusty);

        // CheckLimitBreakMaterialUnit must run before SettingButtons, which reads its results.
        CheckSyntheticButtonEnable();
        CheckLimitBreakMaterialUnit();
        SettingButtons();

        // After a sequence, the cost comes from the level stored in the temporary data, which by
        // then holds the post-synthesis level.
        ReinforcedMoney = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.CombineGoldTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel, true);
        string ReinforcedMoneyStr = string.Empty;
        //お金が足りない場合は色を赤くする
        if (ReinforcedMoney > DRDataManager.Instance.EconomyManager.Gold)
        {
            ReinforcedMoneyStr = "[c][FF0000]" + ReinforcedMoney.ToString() + "[-][/c]";
        }
        else
        {
            // Gold is enough, so the plain number is shown at full opacity.
            ReinforcedMoneyStr = ReinforcedMoney.ToString();
            RefMoneyLabel.alpha = 1.0f;
        }
        RefMoneyLabel.text = ReinforcedMoneyStr;

        // Redraws the base unit's gain and predicted stats for the now-empty selection.
        BaseUnitManager.AddExpData();
        BaseUnitManager.AfterSynthesisUnitData();
    }

    //強化したユニットがリミットブレイク成功となるか確認する
    private void ChecHasLimitBreak()
    {
        // Caches the limit-break material list per base unit ID, so later checks for the same base
        // skip the table query. HasLimitBreakUnit is true when that list is not empty and OverRank
        // is below ArousalAbilities.Count.
        long baseID = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UnitBase.ID;
        int arousalLevel = (int)DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UnitBase.ArousalLevel;
        EElement element = (EElement)DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.UnitBase.Element;

        if (!CacheLimitBreakMaterialDictionary.ContainsKey(baseID))
        {
            // The cached list also feeds the limit-break material popup.
            CacheLimitBreakMaterialDictionary.Add(baseID, DRDataManager.Instance.TableManager.GetLimitBreakElementUnits(baseID,
                                                                                                                        element,
                                                                                                                        arousalLevel));
        }
        HasLimitBreakUnit = (CacheLimitBreakMaterialDictionary[baseID].Count > 0 && //選択したユニットに強化可能なユニットが存在するか
                             DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase.OverRank < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase.ArousalAbilities.Count); //解放できる限界突破段階が上がるか
    }

    private void CheckHasOverMaxLevel()
    {
        // Requires max level, a trust rank that allows over max level, and fewer than 3 previous
        // over-max runs.
        DRDataPlayerUnitInstance baseUnitData = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData;

        // 現在レベルがレベルMaxであることとオーバーマックス回数チェック
        HasOverMaxLevelUnit = (baseUnitData.Level == baseUnitData.LevelMax &&
                               DRDataTrusty.IsOverMaxLevelAvailable(baseUnitData.TrustyRank) && // ランクを要求
                               baseUnitData.OverMaxLevelCount < 3); // 合成可能回数を要求
    }

    /// <summary>
    /// Sends a plain synthesis request. The trust animation will start from the rank held now, and
    /// the unit detail scroll position is reset. Base and material instance IDs are sent in
    /// selection order, and only a success handler is registered.
    /// </summary>
    private void StartReinforcedSynthetic()
    {
        _previousTrustyRank = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.TrustyRank;
        DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
        // The communication object is created by type and cast to the grow request's controller.
        DRPutUnitsGrownNetworkCtrl NetworkCtrl
                  = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUnitsGrown)
                                          as DRPutUnitsGrownNetworkCtrl;
        // The unit instance ID is sent, not the unit base ID used by the eligibility checks.
        long BaseUnitID = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ID;
        List<long> MaterialUnitID = new List<long>();
        for (int Index = 0; Index < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; Index++)
        {
            MaterialUnitID.Add(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[Index].ID);
        }

        DRNetworkEvent<DRPutUnitsGrownNetworkCtrl.Result> NetworkEvent = new DRNetworkEvent<DRPutUnitsGrownNetworkCtrl.Result>();
        NetworkEvent.OnSuccess = OnUnitsGrownSuccess;
        NetworkCtrl.Init(BaseUnitID,
                         MaterialUnitID,
                         NetworkEvent);
    }

    /// <summary>
    /// Same request shape as plain synthesis for limit break, which also clears the party selection
    /// data first.
    /// </summary>
    private void StartLimitBreak()
    {
        DRTemporaryGameData.SelectPartyUnitData.AllClear();
        DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
        // The limit-break request uses its own communication type and result type but the same
        // success path.
        DRPutUnitsLimitBreakNetworkCtrl NetworkCtrl
                  = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUnitsLimitBreak)
                                          as DRPutUnitsLimitBreakNetworkCtrl;

        long BaseUnitID = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ID;
        List<long> MaterialUnitID = new List<long>();
        for (int Index = 0; Index < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; Index++)
        {
            MaterialUnitID.Add(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[Index].ID);
        }

        DRNetworkEvent<DRPutUnitsLimitBreakNetworkCtrl.Result> NetworkEvent = new DRNetworkEvent<DRPutUnitsLimitBreakNetworkCtrl.Result>();
        NetworkEvent.OnSuccess = OnLimitBreakSuccess;
        NetworkCtrl.Init(BaseUnitID,
                         MaterialUnitID,
                         NetworkEvent);
    }

    /// <summary>
    /// Same request shape for over max level, also clearing the party selection data first.
    /// </summary>
    private void StartOverMaxLevel()
    {
        DRTemporaryGameData.SelectPartyUnitData.AllClear();
        DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
        DRPutUnitsOverMaxLevelNetworkCtrl NetworkCtrl
                  = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUnitsOvermaxLevel)
                                            as DRPutUnitsOverMaxLevelNetworkCtrl;

        long BaseUnitID = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ID;
        List<long> MaterialUnitID = new List<long>();
        for (int Index = 0; Index < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; Index++)
        {
            MaterialUnitID.Add(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[Index].ID);
        }
        DRNetworkEvent<DRPutUnitsOverMaxLevelNetworkCtrl.Result> NetworkEvent = new DRNetworkEvent<DRPutUnitsOverMaxLevelNetworkCtrl.Result>();
        NetworkEvent.OnSuccess = OnOverMaxLevelSuccess;
        NetworkCtrl.Init(BaseUnitID,
                         MaterialUnitID,
                         NetworkEvent);
    }

    /// <summary>
    /// InverseLerp clamps to the range 0 to 1; for example, From 400, To 600 and a value of 650
    /// give 1. At max level, read from the temporary data that the count-up advances, the gauge is
    /// drawn empty.
    /// </summary>
    private void SetExpGaugeValue(float fromExp, float toExp, float valueExp)
    {
        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel
            < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax)
        {
            float percent = Mathf.InverseLerp(fromExp, toExp, valueExp);
            RefExpGauge.ExpGaugeSlider.value = percent;
        }
        else
        {
            RefExpGauge.ExpGaugeSlider.value = 0.0f;
        }
    }

    /// <summary>
    /// Same rule for the predicted-position slider.
    /// </summary>
    private void SetAfterExpGaugeValue(float fromExp, float toExp, float valueExp)
    {
        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel
            < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax)
        {
            float percent = Mathf.InverseLerp(fromExp, toExp, valueExp);
            RefExpGauge.AfterExpGaugeSlider.value = percent;
        }
        else
        {
            RefExpGauge.AfterExpGaugeSlider.value = 0.0f;
        }
    }

    /// <summary>
    /// The cap test reads the base trust number from the temporary data; the rank sprite is changed
    /// only below the cap.
    /// </summary>
    private void SetTrustyGaugeValue(float fromTrusty, float toTrusty, float valueTrusty, ETrustyRank rank)
    {
        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitTrustyNum
         < DRDataTrusty.MAX_POINT)
        {
            float percent = Mathf.InverseLerp(fromTrusty, toTrusty, valueTrusty);
            RefTrustyGauge.ExpGaugeSlider.value = percent;
            RefTrustyGauge.ExpGaugeSprite.spriteName = ETrustyRankExt.barImageName(rank);
        }
        else
        {
            RefTrustyGauge.ExpGaugeSlider.value = 0.0f;
        }
    }
    /// <summary>
    /// Same cap rule for the predicted trust slider.
    /// </summary>
    private void SetAfterTrustyGaugeValue(float fromTrusty, float toTrusty, float valueTrusty)
    {
        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitTrustyNum
         < DRDataTrusty.MAX_POINT)
        {
            float percent = Mathf.InverseLerp(fromTrusty, toTrusty, valueTrusty);
            RefTrustyGauge.AfterExpGaugeSlider.value = percent;
        }
        else
        {
            RefTrustyGauge.AfterExpGaugeSlider.value = 0.0f;
        }
    }
    /// <summary>
    /// True when an over-max increase is pending and the level has not changed yet, so the
    /// experience count-up is skipped and the phase chain goes straight on.
    /// </summary>
    private bool IsSkipLevelUpEffect()
    {
        bool Result = false;
        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitOverMaxLevelNum
            < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterOverMaxLevelNum)
        {
            int Before = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel;
            int After = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticAfterBaseUnitData.Level;

            Result = Before == After;
        }

        return Result;
    }

    /// <summary>
    /// True whenever any demo is running.
    /// </summary>
    private bool IsPlayingDemo()
    {
        return (NowDirection != EDirection.None);
    }

    /// <summary>
    /// Per-frame state machine. With no demo playing, it either counts experience toward
    /// UnitAfterExp and starts a level-up demo at each threshold, or starts the next pending phase
    /// in fixed order: skill up, limit break, over max level, trust gauge, end. With a demo
    /// playing, it handles fast-forward and the closing tween, and runs the matching finish method
    /// once the demo object is gone.
    /// </summary>
    private void DirectionExpGauge()
    {
        if (!ExeSynthetic)
        {
            return;
        }
        // During the trust phase, the experience logic is skipped entirely.
        if (IsTrustyGaugeDirection)
        {
            DirectionTrustyGauge();
            return;
        }
        if (!IsPlayingDemo())
        {
            // Nothing counts until the slide-in has finished.
            if (!MoveFinishUI)
            {
                return;
            }

            // The single no-level-up demo plays before anything else, using the plain prefab.
            if (_succeedButNoLevelUp && !_showLevelUpExtraEffect)
            {
                StartLevelUpDirection(false);
                return;
            }

            //オーバーマックスレベルが発動している場合はレベルが変わらないので、それを変えないままにする
            if (!IsSkipLevelUpEffect())
            {
                // Experience counts only while it is below the target and the level is below max.
                if (UnitExp < UnitAfterExp
                    && DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel
                       < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.LevelMax)
                {
                    // One step per Update call, so speed follows the frame rate: with
                    // DirectionFrame 100 at 60 fps, the count takes about 1.7 seconds. The curve
                    // maps progress to a fraction of the gain; for example, 1000 before, 1500
                    // after and a curve value of 0.4 give 1200.
                    ExpGaugeNowDirectionFrame += 1;
                    float value = RefExpGauge.DirectionAnimation.Evaluate(Mathf.InverseLerp(0,
                                                                                            RefExpGauge.DirectionFrame,
                                                                                            ExpGaugeNowDirectionFrame));
                    UnitExp = UnitBeforeExp + (int)((UnitAfterExp - UnitBeforeExp) * value);
                    SysGame.Sound.PlaySE("SE_UI_Count");
                    // 必要経験値に達した
                    if (UnitExp >= UnitNextLevelToExp)
                    {
                        // The gauge is drawn full and a level-up demo starts. Counting pauses
                        // because the next frames take the demo branch, and resumes within the
                        // next level after FinishLevelUpDirection.
                        SetExpGaugeValue(0.0f, 1.0f, 1.0f);
                        StartLevelUpDirection(true);
                        //追加経験値の表記に達したらレベルアップするのでゼロに戻して加算表記も消す
                        BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.NextExpLabel.text = "0";
                        // Gain left beyond this level; for example, a target of 1500 and a
                        // threshold of 1200 show +300. The label is hidden when nothing is left.
                        int AddExp = UnitAfterExp - UnitNextLevelToExp;
                        if (AddExp > 0)
                        {
                            BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.GetComponent<UILabel>().text = "+" + AddExp.ToString();
                        }
                        else
                        {
                            BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.SetActive(false);
                        }
                    }
                    else
                    {
                        // Inside a level, the gauge, the remaining-experience label and the
                        // remaining-gain label follow the animated value.
                        SetExpGaugeValue(UnitNextLevelFromExp, UnitNextLevelToExp, UnitExp);
                        int NextExp = UnitNextLevelToExp - UnitExp;
                        BaseUnitManager.SetExpNextLevelLabel(NextExp);
                        int AddExp = UnitAfterExp - UnitExp;
                        if (AddExp > 0)
                        {
                            BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.GetComponent<UILabel>().text = "+" + AddExp.ToString();
                        }
                        else
                        {
                            BaseUnitManager.ReinforcedSyntheticBaseUnitExpData.AddExpLabelObj.SetActive(false);
                        }
                    }
                    // The count ends when the value reaches the target or the frames run out. The
                    // NowDirection check avoids chaining another phase on the frame a level-up
                    // demo has just started.
                    if (UnitExp >= UnitAfterExp || ExpGaugeNowDirectionFrame >= RefExpGauge.DirectionFrame)
                    {
                        if (NowDirection != EDirection.LevelUp)
                        {
                            if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel
                                < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel)
                            {
                                StartSkillUpDirection();
                            }
                            else if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLimitBreakNum
                                < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterLimitBreakNum)
                            {
                                StartLimitBreakDirection();
                            }
                            else if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitOverMaxLevelNum
                                < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterOverMaxLevelNum)
                            {
                                StartOverMaxLevelDirection();
                            }
                            else if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitTrustyNum
                                < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterTrustyNum)
                            {
                                IsTrustyGaugeDirection = true;
                            }
                            else
                            {
                                //経験値演出終了時
                                EndDirectionExpGauge();
                            }
                        }
                    }
                }
                else
                {
                    // With the count already done or not needed, the next pending phase starts in
                    // the same fixed order.
                    if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel
                        < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel)
                    {
                        StartSkillUpDirection();
                    }
                    else if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLimitBreakNum
                        < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterLimitBreakNum)
                    {
                        StartLimitBreakDirection();
                    }
                    else if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitOverMaxLevelNum
                        < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterOverMaxLevelNum)
                    {
                        StartOverMaxLevelDirection();
                    }
                    else if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitTrustyNum
                        < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterTrustyNum)
                    {
                        IsTrustyGaugeDirection = true;
                    }
                    else
                    {
                        //経験値演出終了時
                        EndDirectionExpGauge();
                    }
                }
            }
            else
            {
                // Over-max path: the level stays as it is, and the pending phases run in the same
                // order.
                if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel
                    < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel)
                {
                    StartSkillUpDirection();
                }
                else if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLimitBreakNum
                    < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterLimitBreakNum)
                {
                    StartLimitBreakDirection();
                }
                else if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitOverMaxLevelNum
                    < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterOverMaxLevelNum)
                {
                    StartOverMaxLevelDirection();
                }
                else if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitTrustyNum
                    < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterTrustyNum)
                {
                    IsTrustyGaugeDirection = true;
                }
                else
                {
                    // 経験値演出終了時
                    EndDirectionExpGauge();
                }
            }
        }
        else if (NowDirection == EDirection.LevelUp)
        {
            // A pending tap snaps the parent to the rest height once. On fast-forward, or when the
            // total time has passed, the parent's tween is replayed once with its finish callback
            // removed. The finish method runs on the first frame the demo object reads null.
            if (IsRequestFastFowardDirection && !IsFastFowardDirection)
            {
                RefAfterSyntheticData.LevelUpDemoParentObj.transform.localPosition = new Vector3(0.0f, -100f, 0.0f);
                IsFastFowardDirection = true;
            }
            if (!IsFinishingDirection)
            {
                if (IsFastFowardDirection || (DRServerTime.Time - DirectionStartTime).TotalSeconds >= LevelUpAnimationTotalTime)
                {
                    TweenPosition LevelUpDemoParentMove = RefAfterSyntheticData.LevelUpDemoParentObj.GetComponent<TweenPosition>();
                    //移動完了でなく強制終了
                    LevelUpDemoParentMove.eventReceiver = null;
                    LevelUpDemoParentMove.callWhenFinished = string.Empty;
                    LevelUpDemoParentMove.ResetToBeginning();
                    LevelUpDemoParentMove.Play(true);
                    IsFinishingDirection = true;
                }
            }
            if (LevelUpDemoObj == null)
            {
                FinishLevelUpDirection();
            }
        }
        else if (NowDirection == EDirection.SkillUp)
        {
            // Same fast-forward, closing and finish handling for the skill-up demo.
            if (IsRequestFastFowardDirection && !IsFastFowardDirection)
            {
                RefAfterSyntheticData.SkillUpDemoParentObj.transform.localPosition = new Vector3(0.0f, -100f, 0.0f);
                IsFastFowardDirection = true;
            }
            if (!IsFinishingDirection)
            {
                if (IsFastFowardDirection || (DRServerTime.Time - DirectionStartTime).TotalSeconds >= LevelUpAnimationTotalTime)
                {
                    TweenPosition SkillUpDemoParentMove = RefAfterSyntheticData.SkillUpDemoParentObj.GetComponent<TweenPosition>();
                    //移動完了でなく強制終了
                    SkillUpDemoParentMove.eventReceiver = null;
                    SkillUpDemoParentMove.callWhenFinished = string.Empty;
                    SkillUpDemoParentMove.ResetToBeginning();
                    SkillUpDemoParentMove.Play(true);
                    IsFinishingDirection = true;
                }
            }
            if (SkillUpDemoObj == null)
            {
                FinishSkillUpDirection();
            }
        }
        else if (NowDirection == EDirection.LimitBreak)
        {
            // Same fast-forward, closing and finish handling for the limit-break demo.
            if (IsRequestFastFowardDirection && !IsFastFowardDirection)
            {
                RefAfterSyntheticData.LimitBreakDemoParentObj.transform.localPosition = new Vector3(0.0f, -100f, 0.0f);
                IsFastFowardDirection = true;
            }
            if (!IsFinishingDirection)
            {
                if (IsFastFowardDirection || (DRServerTime.Time - DirectionStartTime).TotalSeconds >= LevelUpAnimationTotalTime)
                {
                    TweenPosition LimitBreakDemoParentMove = RefAfterSyntheticData.LimitBreakDemoParentObj.GetComponent<TweenPosition>();
                    //移動完了でなく強制終了
                    LimitBreakDemoParentMove.eventReceiver = null;
                    LimitBreakDemoParentMove.callWhenFinished = string.Empty;
                    LimitBreakDemoParentMove.ResetToBeginning();
                    LimitBreakDemoParentMove.Play(true);
                    IsFinishingDirection = true;
                }
            }
            if (LimitBreakDemoObj == null)
            {
                FinishLimitBreakDirection();
            }
        }
        else if (NowDirection == EDirection.OverMaxLevel)
        {
            // Same fast-forward, closing and finish handling for the over-max-level demo.
            if (IsRequestFastFowardDirection && !IsFastFowardDirection)
            {
                RefAfterSyntheticData.OverMaxLevelDemoParentObj.transform.localPosition = new Vector3(0.0f, -100f, 0.0f);
                IsFastFowardDirection = true;
            }
            if (!IsFinishingDirection)
            {
                if (IsFastFowardDirection || (DRServerTime.Time - DirectionStartTime).TotalSeconds >= LevelUpAnimationTotalTime)
                {
                    TweenPosition OverMaxDemoParentMove = RefAfterSyntheticData.OverMaxLevelDemoParentObj.GetComponent<TweenPosition>();
                    //移動完了でなく強制終了
                    OverMaxDemoParentMove.eventReceiver = null;
                    OverMaxDemoParentMove.callWhenFinished = string.Empty;
                    OverMaxDemoParentMove.ResetToBeginning();
                    OverMaxDemoParentMove.Play(true);
                    IsFinishingDirection = true;
                }
            }
            if (OverMaxLevelDemoObj == null)
            {
                FinishOverMaxLevelDirection();
            }
        }
        else if (NowDirection == EDirection.TrustyUp)
        {
            // Same fast-forward, closing and finish handling for the trust-up demo.
            if (IsRequestFastFowardDirection && !IsFastFowardDirection)
            {
                RefAfterSyntheticData.TrustyUpDemoParentObj.transform.localPosition = new Vector3(0.0f, -100f, 0.0f);
                IsFastFowardDirection = true;
            }
            if (!IsFinishingDirection)
            {
                if (IsFastFowardDirection || (DRServerTime.Time - DirectionStartTime).TotalSeconds >= LevelUpAnimationTotalTime)
                {
                    TweenPosition TrustyUpDemoParentMove = RefAfterSyntheticData.TrustyUpDemoParentObj.GetComponent<TweenPosition>();
                    //移動完了でなく強制終了
                    TrustyUpDemoParentMove.eventReceiver = null;
                    TrustyUpDemoParentMove.callWhenFinished = string.Empty;
                    TrustyUpDemoParentMove.ResetToBeginning();
                    TrustyUpDemoParentMove.Play(true);
                    IsFinishingDirection = true;
                }
            }
            if (TrustyUpDemoObj == null)
            {
                FinishTrustyUpDirection();
            }
        }
    }

    /// <summary>
    /// Ends the sequence: it clears the flags and the frame counter, unlocks navigation, notifies
    /// the tutorial, slides the before panel back in, and resets the selection and predictions for
    /// another synthesis.
    /// </summary>
    private void EndDirectionExpGauge()
    {
        // Experience lands exactly on the target, whatever the count-up reached.
        UnitExp = UnitAfterExp;
        ExeSynthetic = false;
        MoveFinishUI = false;
        ExpGaugeNowDirectionFrame = 0.0f;
        RefSkillLevelUpChanceData.SkillNameObj.SetActive(true);

        DRSharedUIUtility.SetIsEnableUpsideTapRange(true);
        DRSharedUIUtility.SetSharedBottomButtonEnable(true);
        RefBackButtonObj.GetComponent<BoxCollider2D>().enabled = true;

        Tutorial.OnEndDirectExpGauge();

        // 強化時の合成後の経験値ゲージや強化素材の情報の更新は退場演出とくっつける

        //強化ベース選択画面に戻る時に呼ぶTweenに登録する
        MoveInBeforeSyntheticData();
        //クラス内の情報をリセット
        ResetReinforcedMaterialUnitData();
        CheckLimitBreakMaterialUnit();
    }

    /// <summary>
    /// Animates trust from UnitBeforeTrusty to UnitAfterTrusty over DirectionFrame frames, pausing
    /// while a rank-up popup is open. Each time the value's rank passes _previousTrustyRank, a
    /// popup appears and the bounds advance one rank. So a gain across two ranks shows two popups,
    /// one after the other.
    /// </summary>
    private void DirectionTrustyGauge()
    {
        if (!IsTrustyGaugeDirection)
        {
            return;
        }

        // ランクアップ演出中はなにもしない
        if (TrustyRankUpPopUp != null)
        {
            return;
        }

        if (!IsSkip)
        {
            TrustyGaugeNowDirectionFrame += 1;
            float value = RefTrustyGauge.DirectionAnimation.Evaluate(Mathf.InverseLerp(0,
                                                                                       RefTrustyGauge.DirectionFrame,
                                                                                       TrustyGaugeNowDirectionFrame));
            // For example, 100 before, 300 after and a curve value of 0.5 give 200.
            UnitTrusty = UnitBeforeTrusty + (UnitAfterTrusty - UnitBeforeTrusty) * value;
            SysGame.Sound.PlaySE("SE_UI_Count");
        }

        // Compares ranks by enum order; one rank is advanced per frame at most, so multiple
        // crossings are handled over successive frames.
        if (_previousTrustyRank < DRDataManager.Instance.TableManager.GetTrustyRank((int)UnitTrusty))
        {
            // ゲージ表示
            if (!IsSkip)
            {
                // The gauge is drawn full in the old rank before the popup appears.
                SetTrustyGaugeValue(0.0f, 1.0f, 1.0f, _previousTrustyRank);
            }

            // ランクアップ演出
            TrustyRankUpPopUp = CreateUnlockedFunctionsPopUp(_previousTrustyRank);

            // 次ランクの更新
            ETrustyRank nextRank = ETrustyRankExt.nextRank(_previousTrustyRank);
            // The bounds move to the new rank's range, so the gauge continues from there.
            UnitNextRankFromTrusty = DRDataManager.Instance.TableManager.GetTrusty(nextRank).Point;
            UnitNextRankToTrusty = DRDataManager.Instance.TableManager.GetTrusty(ETrustyRankExt.nextRank(nextRank)).Point;
            _previousTrustyRank = nextRank;
        }
        else if (!IsSkip)
        {
            // ゲージの表示を更新する
            SetTrustyGaugeValue(UnitNextRankFromTrusty, UnitNextRankToTrusty, UnitTrusty, _previousTrustyRank);
        }

        // The shown trust number follows the animated value, truncated to int.
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitCurrentTrustyNum = (int)UnitTrusty;
        BaseUnitManager.SettingTrustyLabel(true);

        // 信頼度の演出が終わる
        if (UnitAfterTrusty <= UnitTrusty && TrustyRankUpPopUp == null)
        {
            // The phase ends once the target is reached and no popup is open. The trust demo then
            // starts, and its finish leaves nothing pending, so the chain ends.
            StartTrustyUpDirection();
            IsTrustyGaugeDirection = false;
            TrustyGaugeNowDirectionFrame = 0;
            return;
        }
    }

    /// <summary>
    /// Ignored while any demo plays. The first demo of a synthesis uses the Great or Super prefab
    /// according to the server status, and later ones use the plain prefab. With updateBaseUnitData
    /// false, the level preview is left unchanged.
    /// </summary>
    private void StartLevelUpDirection(bool updateBaseUnitData = true)
    {
        if (IsPlayingDemo())
        {
            // アニメーション中の場合は無効
            return;
        }

        // The plain prefab is used unless the status check below swaps it.
        GameObject levelUpObj = RefAfterSyntheticData.LevelUpObj;

        if (!_showLevelUpExtraEffect)
        {
            switch (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticStatus)
            {
                case DRConstant.EGrownStatus.Great:
                    levelUpObj = RefAfterSyntheticData.LevelUpGreatObj;
                    break;
                case DRConstant.EGrownStatus.Super:
                    levelUpObj = RefAfterSyntheticData.LevelUpSuperObj;
                    break;
            }
            _showLevelUpExtraEffect = true;
        }

        // The demo is created under its parent; DirectionExpGauge treats its destruction as the
        // end of the demo.
        LevelUpDemoObj = DRUtility.Instantiate(levelUpObj,
                                               RefAfterSyntheticData.LevelUpDemoParentObj.transform);
        // The collider receives taps for OnLevelUpDemoClick.
        RefAfterSyntheticData.LevelUpDemoColliderObj.SetActive(true);
        SetNowDirection(EDirection.LevelUp);

        // Updates the preview to one level above the stored level before FinishLevelUpDirection
        // raises it.
        if (updateBaseUnitData)
        {
            // 右上プレビューを先行更新しておく
            BaseUnitManager.SettingSelectLevelBaseUnitData(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel + 1);
        }

        SysGame.Sound.PlaySE("SE_UI_Unit_LevelUp");
    }

    /// <summary>
    /// Ignored while any demo plays. It starts the skill-up demo and updates the skill row to show
    /// the next skill level.
    /// </summary>
    private void StartSkillUpDirection()
    {
        if (IsPlayingDemo())
        {
            // アニメーション中の場合は無効
            return;
        }

        SkillUpDemoObj = DRUtility.Instantiate(RefAfterSyntheticData.SkillUpObj,
                                               RefAfterSyntheticData.SkillUpDemoParentObj.transform);
        RefAfterSyntheticData.SkillUpDemoColliderObj.SetActive(true);
        SetNowDirection(EDirection.SkillUp);
        SysGame.Sound.PlaySE("SE_UI_Unit_SkillUp");
        // When the current skill is below its max, the next-level row shows the post-synthesis
        // number, or the max text if that number is the max. When the current skill is already at
        // max, the row is hidden.
        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitSkillLevel
            < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.SkillLevelMax)
        {
            BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.NextSkillLevelObj.SetActive(true);
            BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.SkillLevelNameLabel.text = Localization.Get("Formation_UnitData_SkillLv");
            //レベルが上がるのはNowの方なのでスキルのレベルが上がる時はAfterの方も上げる
            if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel
                < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.SkillLevelMax)
            {
                BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.NextSkillLevelLabel.text = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel.ToString();
            }
            else
            {
                BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.NextSkillLevelLabel.text = Localization.Get("Formation_UnitData_NextSkillLvMax");
            }
        }
        else
        {
            BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.NextSkillLevelObj.SetActive(false);
            BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.SkillLevelNameLabel.text = Localization.Get("Formation_UnitData_SkillLvMax");
            BaseUnitManager.ReinforcedSyntheticBaseUnitSkillData.NextSkillLevelLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Ignored while any demo plays. It plays the limit-break demo and fades in the light effect;
    /// the effect's finish calls OnFinishedScaleEffectTweenAlpha, which swaps in the post-synthesis
    /// base unit.
    /// </summary>
    public void StartLimitBreakDirection()
    {
        if (IsPlayingDemo())
        {
            // アニメーション中の場合は無効
            return;
        }

        LimitBreakDemoObj = DRUtility.Instantiate(RefAfterSyntheticData.LimitBreakObj,
                                                                    RefAfterSyntheticData.LimitBreakDemoParentObj.transform);
        RefAfterSyntheticData.LimitBreakDemoColliderObj.SetActive(true);
        SetNowDirection(EDirection.LimitBreak);
        SysGame.Sound.PlaySE("SE_UI_Unit_SkillUp");

        RefAfterSyntheticData.LimitBreakEffectTweenAlpha.gameObject.SetActive(true);
        RefAfterSyntheticData.LimitBreakEffectTweenAlpha.transform.localScale = Vector3.one;
        this.StartLimitBreakEffect();
    }

    /// <summary>
    /// Ignored while any demo plays. It also marks the run as over max level, which changes how
    /// FinishLevelUpDirection and skipping behave.
    /// </summary>
    public void StartOverMaxLevelDirection()
    {
        if (IsPlayingDemo())
        {
            // アニメーション中の場合は無効
            return;
        }
        _isOverMaxLevel = true;

        OverMaxLevelDemoObj = DRUtility.Instantiate(RefAfterSyntheticData.OverMaxLevelObj,
                                                                    RefAfterSyntheticData.OverMaxLevelDemoParentObj.transform);
        RefAfterSyntheticData.OverMaxLevelDemoColliderObj.SetActive(true);
        SetNowDirection(EDirection.OverMaxLevel);
        SysGame.Sound.PlaySE("SE_UI_Unit_SkillUp");

        RefAfterSyntheticData.OverMaxLevelEffectTweenAlpha.gameObject.SetActive(true);
        RefAfterSyntheticData.OverMaxLevelEffectTweenAlpha.transform.localScale = Vector3.one;
        this.StartOverMaxLevelEffect();
    }

    /// <summary>
    /// Ignored while any demo plays. It plays the trust-up demo and fades in its light effect.
    /// </summary>
    public void StartTrustyUpDirection()
    {
        if (IsPlayingDemo())
        {
            return;
        }

        TrustyUpDemoObj = DRUtility.Instantiate(RefAfterSyntheticData.TrustyUpObj,
                                                RefAfterSyntheticData.TrustyUpDemoParentObj.transform);
        RefAfterSyntheticData.TrustyUpDemoColliderObj.SetActive(true);
        SetNowDirection(EDirection.TrustyUp);
        SysGame.Sound.PlaySE("SE_UI_Unit_SkillUp");

        RefAfterSyntheticData.TrustyUpEffectTweenAlpha.gameObject.SetActive(true);
        RefAfterSyntheticData.TrustyUpEffectTweenAlpha.transform.localScale = Vector3.one;
        this.StartTrustyUpEffect();
    }

    /// <summary>
    /// Two-button popup, green and blue; its settings are stored in YesNoPopUpSetting so the click
    /// handler can close it.
    /// </summary>
    private void CreateContainRarePopUp(string Title, string Message, string Button1Text, string Button2text,
                                        DRCommonPopUpUIBase.EBackKeyButtonType backButtonType,
                                        DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg,
                                        DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg)
    {
        DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        settings.Title = Title;
        settings.Message = Message;
        settings.Button1Text = Button1Text;
        settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        settings.Button2Text = Button2text;
        settings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        settings.BackButtonType = backButtonType;
        settings.OnClickDelegate = ClickDelg;
        settings.OnCloseDelegate = CloseDelg;
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        this.YesNoPopUpSetting = settings;
        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// One-button popup; its settings are stored in PopUpSetting so OnMessagePopUpCloseButtonClick
    /// can close it.
    /// </summary>
    private void CreateMessagePopUp(string Title, string Message, string Button1Text,
                                    DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg,
                                    DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg)
    {
        DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        settings.Title = Title;
        settings.Message = Message;
        settings.Button1Text = Button1Text;
        settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        settings.OnClickDelegate = ClickDelg;
        settings.OnCloseDelegate = CloseDelg;
        settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        this.PopUpSetting = settings;
        DRPopUpUtility.Add(settings);
    }

    /// <summary>
    /// An empty selection greys out the synthesis button; any selected material enables it.
    /// </summary>
    private void CheckSyntheticButtonEnable()
    {
        bool isWhite = false; 

        if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count <= 0)
        {
            // 何も素材ユニットが選択されていないなら強化はできない
            isWhite = true;  
        }

        DRCommonUIUtility.ChangeButtonGrayOut(isWhite, !isWhite, RefSyntheticButtonObj);
    }

    /// <summary>
    /// Every frame, the cost label takes the shared tween colour when gold is short, so it pulses
    /// in step with other such labels, and otherwise shows white.
    /// </summary>
    private void UpdateMoneyLabelTween()
    {
        if (DRGlobalCalculateManager.Inst == null)
        {
            // プリセットで生成されているので道中で消えることはあるはずないが、念のため。
            return;
        }

        if (ReinforcedMoney > DRDataManager.Instance.EconomyManager.Gold)
        {
            RefMoneyLabel.color = DRGlobalCalculateManager.Inst.RefInsufficientMoneySyncTweenColor.value;
        }
        else
        {
            RefMoneyLabel.color = UnityEngine.Color.white;
        }
    }

    /// <summary>
    /// No event, or type None, hides the banner and stops the combined tween. SkillLevel and
    /// Experience show the single banner with their own sprite, colour and countdown. All hides the
    /// single banner, plays the combined tween, and writes the countdown to its label.
    /// </summary>
    private void CheckSyntheticEvent()
    {
        if (DRDataManager.Instance.MiscManager.ActiveCompositionEvent == null)
        {
            this.SetSyntheticEventObjActive(false);
            this.RefAllEventTweenController.Stop();
            return;
        }
        switch (DRDataManager.Instance.MiscManager.ActiveCompositionEvent.EventType)
        {
            case ECompositionEventType.None:
                this.SetSyntheticEventObjActive(false);
                this.RefAllEventTweenController.Stop();
                return;
            case ECompositionEventType.SkillLevel:
                this.RefSyntheticEventSprite.spriteName = "Card_Txt_SkillUp";
                this.RefSyntheticEventSprite.MakePixelPerfect();
                this.RefSyntheticEventCountDownLabel.color = new UnityEngine.Color(0f, 0.15686275f, 0.6784314f, 1f);
                this.SetSyntheticEventObjActive(true);
                this.UpdateCountDownLabel(this.RefSyntheticEventCountDownLabel);
                this.RefAllEventTweenController.Stop();
                return;
            case ECompositionEventType.Experience:
                this.RefSyntheticEventSprite.spriteName = "Card_Txt_SuccessRate";
                this.RefSyntheticEventSprite.MakePixelPerfect();
                this.RefSyntheticEventCountDownLabel.color = new UnityEngine.Color(1f, 0.25882354f, 0f, 1f);
                this.SetSyntheticEventObjActive(true);
                this.UpdateCountDownLabel(this.RefSyntheticEventCountDownLabel);
                this.RefAllEventTweenController.Stop();
                return;
            case ECompositionEventType.All:
                this.RefAllEventTweenController.Play();
                this.SetSyntheticEventObjActive(false);
                this.UpdateCountDownLabel(this.RefAllEventTweenController.GetCountDownLabel());
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Skips SetActive when the object is already in the wanted state.
    /// </summary>
    private void SetSyntheticEventObjActive(bool isActive)
    {
        if (this.RefSyntheticEventObj.activeSelf == isActive)
        {
            return;
        }
        this.RefSyntheticEventObj.SetActive(isActive);
    }
    /// <summary>
    /// Shows the largest unit with a positive count. For example, 2 days 5 hours shows 2 days, 0
    /// days 3 hours shows 3 hours, and anything under an hour shows minutes.
    /// </summary>
    private void UpdateCountDownLabel(UILabel label)
    {
        TimeSpan span = DRDataManager.Instance.MiscManager.ActiveCompositionEvent.DateRange.EndDate - DRServerTime.Time;
        if (span.Days > 0)
        {
            label.text = string.Format(Localization.Get("Formation_Event_RemainingTimeDay"), span.Days.ToString());
        }
        else if (span.Hours > 0)
        {
            label.text = string.Format(Localization.Get("Formation_Event_RemainingTimeHour"), span.Hours.ToString());
        }
        else
        {
            label.text = string.Format(Localization.Get("Formation_Event_RemainingTimeMinute"), span.Minutes.ToString());
        }
    }

    /// <summary>
    /// スキルレベルアップチャンスのポップアップを作成する
    /// </summary>
    private void CreateSkillLevelUpChancePopUp()
    {
        // The chance popup is created under this object, with a dark fade and game priority.
        GameObject SkillLevelUpChancePopUpObj = DRUtility.Instantiate(RefSkillLevelUpChanceData.SkillLevelUpChancePopUpObj, gameObject.transform);

        DRSkillLevelUpChancePopUp PopUpData = SkillLevelUpChancePopUpObj.GetComponent<DRSkillLevelUpChancePopUp>();

        DRPopUpOriginalBox.Settings Settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        Settings.Panel = SkillLevelUpChancePopUpObj.GetComponent<UIPanel>();
        Settings.CenterPanel = false;
        Settings.UseDarkFade = true;
        Settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
        // Closing without cancelling always runs a plain synthesis; the limit-break and over-max
        // paths never pass through this popup.
        var OnCloseDelegate = new DRCommonPopUpUIBase.OnCloseDelegateType(() => { if (!PopUpData.IsCancelSynthetic) this.RunSynthetic(false); });
        Settings.OnCloseDelegate = OnCloseDelegate;

        PopUpData.Settings = Settings;

        // Gets the chance count, probability, base unit and selection prepared by
        // CalculateSkillLevelUpProbability.
        PopUpData.Initialize(SkillLevelUpChanceNum,
                             this.SkillLevelUpProbabilityValue,
                             BaseUnitManager.GetSelectUnitData(),
                             DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList);

        DRPopUpUtility.Add(Settings);
    }
    /// <summary>
    /// 合成処理を行う
    /// </summary>
    /// <param name="isLimitBreak">リミットブレイクかどうか</param>
    private void RunSynthetic(bool isLimitBreak, bool isOverMaxLevel = false)
    {
        // Stores the request type for later handlers. Any material of Rank 3 or higher opens the
        // rare-material confirmation; otherwise invalid limit-break materials open their
        // confirmation; otherwise the request starts at once.
        this.IsRunLimitBreak = isLimitBreak;
        this.IsOverMaxLevel = isOverMaxLevel;
        bool isContainRareFlag = false;
        for (int Index = 0; Index < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; Index++)
        {
            // Stops at the first material with Rank 3 or higher.
            if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[Index].Rank < 3)
            {
                continue;
            }
            isContainRareFlag = true;
            break;
        }
        //レアチェック
        if (isContainRareFlag)
        {
            string tempMessage = "Formation_Reinforced_ContainRare_PopUpMessage";
            // The message key depends on whether limit break uses over-max materials, is any limit
            // break or over-max run, or is plain synthesis.
            if (HasOverMaxLevelUnit && ContainOverMaxMaterial() && IsPossibleLimitBreak)
            {
                // オーバーマックス素材でリミットブレイクする場合
                tempMessage = "Formation_Reinforced_ContainRare_ContainOverMax_PopUpMessage";
            }
            else if (isLimitBreak || isOverMaxLevel)
            {
                // 通常リミットブレイク
                tempMessage = "Formation_Reinforced_ContainRare_LimitBreak_PopUpMessage";
            }
            // Only a limit-break run gets the limit-break title; over max level uses the normal
            // title.
            string title = IsRunLimitBreak ? Localization.Get("Formation_Reinforced_ContainRare_PopUpTitle_LimitBreak") : Localization.Get("Formation_Reinforced_ContainRare_PopUpTitle");
            string message = Localization.Get(tempMessage);
            string yesButton = Localization.Get("Formation_Reinforced_ContainRare_PopUpBtn_Yes");
            string noButton = Localization.Get("Formation_Reinforced_ContainRare_PopUpBtn_No");

            // Back acts as the No button, and the result is handled in OnInsufficientPopUpClose.
            CreateContainRarePopUp(title,
                                   message,
                                   yesButton,
                                   noButton,
                                   DRCommonPopUpUIBase.EBackKeyButtonType.Button2,
                                   this.OnInsufficientPopUpButtonClick,
                                   this.OnInsufficientPopUpClose);
        }
        else
        {
            if (HasInvalidLimitBreakMaterial)
            {
                CreateInvalidLimitBreakMaterialConfirmPopUp();
            }
            else
            {
                if (IsOverMaxLevel)
                {
                    StartOverMaxLevel();
                }
                else if (IsRunLimitBreak)
                {
                    StartLimitBreak();
                }
                else
                {
                    StartReinforcedSynthetic();
                }
            }
        }
    }

    /// <summary>
    /// Fades the limit-break light in over 0.2 seconds; when it finishes,
    /// OnFinishedScaleEffectTweenAlpha swaps in the post-synthesis unit.
    /// </summary>
    public void StartLimitBreakEffect()
    {
        this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.duration = 0.2f;
        this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.from = 0.0f;
        this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.to = 1.0f;
        this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.eventReceiver = this.gameObject;
        this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.callWhenFinished = "OnFinishedScaleEffectTweenAlpha";
        this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.ResetToBeginning();
        this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha.Play(true);
    }

    /// <summary>
    /// Same fade-in and swap callback for the over-max-level light.
    /// </summary>
    public void StartOverMaxLevelEffect()
    {
        this.RefAfterSyntheticData.OverMaxLevelEffectTweenAlpha.duration = 0.2f;
        this.RefAfterSyntheticData.OverMaxLevelEffectTweenAlpha.from = 0.0f;
        this.RefAfterSyntheticData.OverMaxLevelEffectTweenAlpha.to = 1.0f;
        this.RefAfterSyntheticData.OverMaxLevelEffectTweenAlpha.eventReceiver = this.gameObject;
        this.RefAfterSyntheticData.OverMaxLevelEffectTweenAlpha.callWhenFinished = "OnFinishedScaleEffectTweenAlpha";
        this.RefAfterSyntheticData.OverMaxLevelEffectTweenAlpha.ResetToBeginning();
        this.RefAfterSyntheticData.OverMaxLevelEffectTweenAlpha.Play(true);
    }

    /// <summary>
    /// Same fade-in and swap callback for the trust-up light.
    /// </summary>
    public void StartTrustyUpEffect()
    {
        this.RefAfterSyntheticData.TrustyUpEffectTweenAlpha.duration = 0.2f;
        this.RefAfterSyntheticData.TrustyUpEffectTweenAlpha.from = 0.0f;
        this.RefAfterSyntheticData.TrustyUpEffectTweenAlpha.to = 1.0f;
        this.RefAfterSyntheticData.TrustyUpEffectTweenAlpha.eventReceiver = this.gameObject;
        this.RefAfterSyntheticData.TrustyUpEffectTweenAlpha.callWhenFinished = "OnFinishedScaleEffectTweenAlpha";
        this.RefAfterSyntheticData.TrustyUpEffectTweenAlpha.ResetToBeginning();
        this.RefAfterSyntheticData.TrustyUpEffectTweenAlpha.Play(true);
    }

    /// <summary>
    /// 基準ユニットを合成後のデータに書き換える
    /// </summary>
    public void OnFinishedScaleEffectTweenAlpha()
    {
        // The base unit is replaced by the server's result, so the checks that follow see the new
        // OverRank, level, trust rank and over-max count.
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData
            = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticAfterBaseUnitData;
        //ベースユニットが変わっているので、リミットブレイク成功と素材に成れるか確認する
        ChecHasLimitBreak();
        //オーバーマックスレベルのチェック
        CheckHasOverMaxLevel();
        CheckLimitBreakMaterialUnit();
        SettingButtons();

        // Redraws the base-unit panel from the new data with the post-synthesis flag.
        BaseUnitManager.InitializeReinforcedSyntheticBaseUnit(true);
        // All three lights fade out whichever effect triggered the swap.
        this.FadeOutUnitLightEffect(this.RefAfterSyntheticData.LimitBreakEffectTweenScale, this.RefAfterSyntheticData.LimitBreakEffectTweenAlpha);
        this.FadeOutUnitLightEffect(this.RefAfterSyntheticData.OverMaxLevelEffectTweenScale, this.RefAfterSyntheticData.OverMaxLevelEffectTweenAlpha);
        this.FadeOutUnitLightEffect(this.RefAfterSyntheticData.TrustyUpEffectTweenScale, this.RefAfterSyntheticData.TrustyUpEffectTweenAlpha);
    }

    /// <summary>
    /// Fades out over 0.3 seconds with the callback cleared, so the fade-out does not trigger the
    /// swap again, and replays the scale tween.
    /// </summary>
    private void FadeOutUnitLightEffect(TweenScale tweenScale, TweenAlpha tweenAlpha)
    {
        tweenAlpha.duration = 0.3f;
        tweenAlpha.from = 1.0f;
        tweenAlpha.to = 0.0f;
        tweenAlpha.eventReceiver = this.gameObject;
        tweenAlpha.callWhenFinished = string.Empty;
        tweenAlpha.ResetToBeginning();
        tweenAlpha.Play(true);
        tweenScale.ResetToBeginning();
        tweenScale.Play(true);
    }

    /// <summary>
    /// All three success handlers pass the server's unit and status to the same method.
    /// </summary>
    private void OnUnitsGrownSuccess(DRPutUnitsGrownNetworkCtrl.Result result)
    {
        SettingSyntheticAfterData(result.Unit, result.Status);
    }
    private void OnLimitBreakSuccess(DRPutUnitsLimitBreakNetworkCtrl.Result result)
    {
        SettingSyntheticAfterData(result.Unit, result.Status);
    }

    private void OnOverMaxLevelSuccess(DRPutUnitsOverMaxLevelNetworkCtrl.Result result)
    {
        SettingSyntheticAfterData(result.Unit, result.Status);
    }

    /// <summary>
    /// Stores the server's unit as the After data, with each After number and the targets. It saves
    /// the history, sets ExeSynthetic, and pushes the direction scene, whose return runs the
    /// post-synthesis branch of OnStartScene.
    /// </summary>
    private void SettingSyntheticAfterData(DRDataPlayerUnitInstance unit, DRConstant.EGrownStatus status)
    {
        // Compared with the level snapshotted before synthesis; status Good never counts as
        // success without a level-up.
        _succeedButNoLevelUp = unit.Level == DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel && status != DRConstant.EGrownStatus.Good;
        var materials = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList;
        // Records the used materials against the base unit's instance ID.
        DRSyntheticHistoryPlayerPrefs.SaveHistory(unit.ID, materials);

        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticAfterBaseUnitData = unit;
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterSkillLevel
            = unit.SkillLevel;
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterLimitBreakNum
            = unit.PlayerUnitBase.OverRank;
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterOverMaxLevelNum
            = unit.OverMaxLevelCount;
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitAfterTrustyNum
            = unit.Trusty;
        DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticStatus
            = status;

        UnitAfterExp = unit.Experience;
        UnitAfterTrusty = unit.Trusty;

        // MoveFinishUI is cleared, so the count-up waits for the next slide-in.
        ExeSynthetic = true;
        MoveFinishUI = false;

        // During the tutorial, the base unit is swapped at once and the checks rerun, so buttons
        // reflect the new unit before the sequence.
        if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData = unit;
            ChecHasLimitBreak();
            CheckHasOverMaxLevel();
            CheckLimitBreakMaterialUnit();
            SettingButtons();
        }
        //合成演出の実行
        DRFadeUtility.SetSlideFadeTargetData(this.SlideFadeUIData);
        // Loads the material units' assets for the reinforce direction before the scene is pushed.
        DRSyntheticDirectionMaterialData.LoadUnitMaterials(DRSyntheticDirectionMaterialData.LoadType.Reinforce);
        // The direction scene is pushed on top, with the long dark fade.
        DRSceneTransCtrl.Inst.PushScene("ReinforcedSyntheticDirectionScene", DRFadeManager.FadeType.DarkFadeLong, true, false);
    }

    /// <summary>
    /// 基準ユニットがパーティまたはサポートにいる場合、リミットブレイク後にパーティコスト上限を上回るかどうかを検査する
    /// </summary>
    /// <returns>上回る場合：true、下回る場合：false</returns>
    private bool CheckLimitBreakUnitPartyCostOver()
    {
        bool result = false;
        // Checks every party in order and stops at the first one that would exceed the cap; a
        // party is costed only if it holds the base unit as a member or as support.
        var partyList = DRDataManager.Instance.UnitManager.PlayerPartyOrderedList;
        for (int i = 0; i < partyList.Count; i++)
        {
            bool isUnitInParty = false;
            bool isUnitInSupportParty = false;
            List<DRDataPlayerUnitInstance> supportSlots = new List<DRDataPlayerUnitInstance>();
            // 対象ユニットがパーティにいるか？
            for (int j = 0; j < partyList[i].PlayerUnitList.Count; j++)
            {
                if (partyList[i].PlayerUnitList[j] == null)
                {
                    continue;
                }
                // Matches by instance ID, so another copy of the same unit does not count.
                if (partyList[i].PlayerUnitList[j].ID == DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ID)
                {
                    isUnitInParty = true;
                    break;
                }
            }

            // 対象ユニットがサポートパーティにいるか？さらにサポートとして登録されているユニットの情報を保管しておく
            for (int k = 0; k < partyList[i].SupportSlots.Count; k++)
            {
                for (int j = 0; j < partyList[i].SupportSlots[k].Count; j++)
                {
                    // Locked support slots and empty ones are skipped.
                    if (!partyList[i].SupportSlots[k][j].IsReleased)
                    {
                        continue;
                    }
                    if (partyList[i].SupportSlots[k][j].DBData.PlayerUnit == null)
                    {
                        continue;
                    }
                    if (partyList[i].SupportSlots[k][j].DBData.PlayerUnit.ID == DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.ID)
                    {
                        isUnitInSupportParty = true;
                    }
                    // Every released support unit is collected, not only the base unit, because
                    // the party's total cost includes them all.
                    supportSlots.Add(partyList[i].SupportSlots[k][j].DBData.PlayerUnit);
                }
            }

            if (isUnitInParty || isUnitInSupportParty)
            {
                result = CheckPartyCostOver(partyList[i].PlayerUnitList, supportSlots);
            }

            if (result)
            {
                break;
            }
        }

        return result;
    }

    private bool CheckPartyCostOver(List<DRDataPlayerUnitInstance> partyUnitList, List<DRDataPlayerUnitInstance> supportUnitList)
    {
        // Sums party TotalCost and support Cost, removes the base unit's present cost (Cost if it
        // is in support, else TotalCost), and adds the aroused unit's Cost at OverRank plus
        // LimitBreakNum. Equipment cost is added back when the unit is not in support. For
        // example, 80 with a TotalCost of 20, a new Cost of 18 and equipment 5 gives 83.
        int currentCost = 0;
        bool isSupportCostIncluded = false;
        var target = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData;

        for (var i = 0; i < partyUnitList.Count; i++)
        {
            if (partyUnitList[i] == null)
            {
                continue;
            }
            currentCost += partyUnitList[i].TotalCost;
        }
        if (supportUnitList != null)
        {
            for (var i = 0; i < supportUnitList.Count; i++)
            {
                if (supportUnitList[i] == null)
                {
                    continue;
                }
                currentCost += supportUnitList[i].Cost;
                if (supportUnitList[i].ID == target.ID)
                {
                    isSupportCostIncluded = true;
                }
            }
        }

        // Only the base unit's cost is removed here; the support entry, if any, was summed with
        // Cost, so removing Cost keeps the totals consistent.
        currentCost -= isSupportCostIncluded ? target.Cost : target.TotalCost;

        // リミットブレイク後の、パーティならびにサポートに使うコストを計算する
        currentCost += DRDataManager.Instance.UnitManager.GetArousalUnit(target.UnitBase.ID, target.PlayerUnitBase.OverRank + this.LimitBreakNum).Cost;
        // Without equipment, only the unit's own new cost is added.
        if (target.UserEquipment != null)
        {
            if (!isSupportCostIncluded)
            {
                // 装備ユニットがサポートに含まれていない場合はマスター装備分のコストを計算
                currentCost += target.UserEquipment.MasterEquipMent.Cost;
            }
        }

        // A result exactly at PartyCostMax is allowed; only a strictly greater total is refused.
        return (currentCost > DRDataManager.Instance.UserManager.Player.PartyCostMax);
    }

    /// <summary>
    /// Two-button Yes/No confirmation shown when invalid limit-break materials are selected; back
    /// acts as No, and the settings are kept so the handler can close it.
    /// </summary>
    private void CreateInvalidLimitBreakMaterialConfirmPopUp()
    {
        this.InvalidLimitBreakMaterialPopup = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        this.InvalidLimitBreakMaterialPopup.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        this.InvalidLimitBreakMaterialPopup.Title = Localization.Get("Formation_Reinforced_ContainRare_PopUpTitle");
        this.InvalidLimitBreakMaterialPopup.Message = Localization.Get("Formation_Reinforced_InvalidLimitBreak_Warning_Popup");
        this.InvalidLimitBreakMaterialPopup.MessageSize = 26;
        this.InvalidLimitBreakMaterialPopup.Button1Text = Localization.Get("Common_Yes");
        this.InvalidLimitBreakMaterialPopup.Button2Text = Localization.Get("Common_No");
        this.InvalidLimitBreakMaterialPopup.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
        this.InvalidLimitBreakMaterialPopup.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
        this.InvalidLimitBreakMaterialPopup.OnClickDelegate = OnClickInvalidLimitBreakMaterialConfirmPopUpButton;
        DRPopUpUtility.Add(this.InvalidLimitBreakMaterialPopup);
    }

    private void OnClickInvalidLimitBreakMaterialConfirmPopUpButton(DRCommonPopUpFrameBase popupFrame,
                                                                    DRCommonPopUpUIBase.EButtonType buttonType)
    {
        // Closes first; Button1 starts the stored request type, and any other button sends
        // nothing.
        DRPopUpUtility.Close(this.InvalidLimitBreakMaterialPopup);

        switch (buttonType)
        {
            case DRCommonPopUpUIBase.EButtonType.Button1:
                if (this.IsOverMaxLevel)
                {
                    StartOverMaxLevel();
                }
                else if (this.IsRunLimitBreak)
                {
                    StartLimitBreak();
                }
                else
                {
                    StartReinforcedSynthetic();
                }
                break;
        }
    }

    /// <summary>
    /// Sums the materials' base trust values, adds the base unit's trust, and caps at MAX_POINT;
    /// for example, 180 plus 50 with a cap of 200 gives 200. The flag is set when that total falls
    /// in a different rank.
    /// </summary>
    private void CheckTrustyRankChange()
    {
        DRDataPlayerUnitInstance baseUnit = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData;
        List<DRDataPlayerUnitInstance> materialList = DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList;

        int trustyUpPoint = materialList.Select(x => x.PlayerUnitBase.Trusty).Sum();
        int finalPoint = Math.Min(baseUnit.Trusty + trustyUpPoint, DRDataTrusty.MAX_POINT);
        ETrustyRank nextRank = DRDataManager.Instance.TableManager.GetTrustyRank(finalPoint);
        _isTrustyRankUp = baseUnit.TrustyRank != nextRank;
    }
    #endregion
}
