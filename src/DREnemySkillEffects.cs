/*
 * Holds three battle components: a timed enemy skill that shortens the player's shot-change time,
 * a skill-description label, and an enemy element-change skill. The shot-change skill follows the
 * Initialize, wait, Take, wait, Finish cycle and hands its numbers to the player manager. The
 * label sizes its background to its line count and removes itself once its alpha tween's time has
 * elapsed. The element-change skill waits out the user's current animation, then plays a support
 * animation, switches the element and freezes most time groups behind a gray filter. When that
 * animation ends, it restores time, layers and manager flags and destroys itself.
 */
using UnityEngine;

/// <summary>
/// ショット切替時間短縮スキル
/// </summary>
public class DREnemySkillDecreaseShotChangeTime : DREnemySkillBase
{
    /// <summary>
    /// Set in Setting; supplies the motion, type, EffectTime and ShotTime.
    /// </summary>
    public DRData.DRDataActiveSkillActionEnemyDecreaseShotChangeTime SkillData { get; protected set; }

    private enum WaitType
    {
        InSkillEffect,
        InDamageEffect,
        SkillEnd,
    }

    void Update()
    {
        // Do nothing while another static skill runs, and finish at once when CheckSkillEnd
        // reports the end.
        if (IsOtherStaticSkill) { return; }

        // 条件チェック
        if (CheckSkillEnd() == true)
        {
            Finish();
            return;
        }

        // カメラシェイク実行
        UpdateCamaraShake();

        // time
        ActTime += DeltaTime;

        // Take applies the effect 0.8 s after Initialize; then 0.8 s, or 0 s for a static skill,
        // pass before Finish.
        switch (State)
        {
            // スキル中
            case 0:
                if (ActTime >= WaitTime) { Take(); }
                break;

            // スキル終了
            case SkillEndState:
                if (ActTime >= WaitTime)
                {
                    Finish();
                }
                break;
        }
    }

    private void PlayAnimation()
    {
        DRConstant.AnimType anim = DRConstant.AnimType.Natual;

        // Every motion maps to the attack animation.
        switch (SkillData.Motion)
        {
            case DRData.ESkillMotion.Attack:
            default: anim = DRConstant.AnimType.SkillActionAttack; break;
        }
        PlaySkillUserAnim(anim, true);

        // The skill voice is skipped only when voice reduction is on, the skill is a special
        // attack and the enemy owns super-skill voices.
        bool isPlaySkillVoice = true;
        // 「音声リダクションオプションが有効」 且つ 「特大スキルを使った時」
        if (DRBattleUtility.Inst.IsPlayVoiceFromReductionOption == true && SkillData.Type == DRData.EEnemySkillType.SpecialAttack
            && this.SkillUser.EnemyUnitData.GetVoiceList(DRData.EVoiceType.EnemySuperSkill).Count > 0)
        {
            isPlaySkillVoice = false;
        }
        if (isPlaySkillVoice == true)
        {
            SysGame.Sound.PlayVoiceEnemy(DRData.EVoiceType.EnemySkill, "VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);
        }
        SkillUser.FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Angry, DRFacialAnimationCtrl.MostPriorityRank.Middle, SkillUser.AnimCtrl.RefAnim[SkillUser.AnimCtrl.NowAnimName].length);

        // 同時に攻撃中のコーポメンバーにアニメーションを再生する.
        if (SkillUser.IsCoopParent)
        {
            PlayAllCoopMemberAnim(DRConstant.AnimType.SkillStartEnemyCoop);
        }
    }

    protected override void Take()
    {
        DRPlayerManager pm = DRPlayerManager.Inst;
        // The effect needs both a living user and an active player controller; if either is
        // missing nothing is applied, WaitTime stays 0.8 s and the skill still moves to its end
        // state.
        if (!SkillUser.IsDying && pm.ActivePlayerCtrl != null)
        {
            DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;
            // The large LL camera-shake clip plays on all 3D cameras.
            var cameraShakeAnim = recycleManager.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.LL);
            DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, cameraShakeAnim);

            ItemDropCancel();
            // The skill's EffectTime and ShotTime go to the player manager, which applies the
            // shortened shot change.
            pm.StartDecreaseShotChangeTime(SkillData.EffectTime, SkillData.ShotTime);

            SetWaitTime(WaitType.SkillEnd);
        }

        // The reset runs even when no effect was applied.
        ActTime = 0.0f;
        State = SkillEndState;
    }

    private void SetWaitTime(WaitType type)
    {
        switch (type)
        {
            case WaitType.InSkillEffect: WaitTime = 0.8f; break;
            case WaitType.InDamageEffect: WaitTime = 0.5f; break;
            case WaitType.SkillEnd: WaitTime = (IsStaticSkill) ? 0.0f : 0.8f; break;
        }
    }

    public override void Setting(DRData.DRDataActiveSkillActionEnemy skill, DRCharacterCtrlBase user, bool isStatic)
    {
        base.Setting(skill, user, isStatic);

        // Null for any other action type.
        SkillData = skill as DRData.DRDataActiveSkillActionEnemyDecreaseShotChangeTime;
    }

    public override void Initialize(bool isResume = false)
    {
        // No target selection: the effect goes through the player manager, not per target.
        PlayAnimation();

        SetWaitTime(WaitType.InSkillEffect);
    }
}

/// <summary>
/// スキル説明ラベル
/// </summary>
public class DREnemySkillDescriptionLabelComponent : MonoBehaviour
{
    public Transform RefSkillDescriptionDataTransform;
    public UILabel RefSkillDescriptionLabel;
    public TweenScale RefSkillDescriptionBGScale;

    /// <summary>
    /// Remaining lifetime in seconds, counted down by Update.
    /// </summary>
    private float _tweenTime = 0.0f;
    private UITweener[] _tweens;
    private ParticleSystem[] _particles;
    private TweenAlphaCC2 _tweenAlpha;

    /// <summary>
    /// 生成処理
    /// </summary>
    void Start()
    {
        // Collected once; Update enables or disables all of them together.
        _tweens = GetComponentsInChildren<UITweener>();
        _tweenTime = 0;
        _tweenAlpha = GetComponent<TweenAlphaCC2>();
        // Lifetime is the alpha tween's delay plus duration, e.g. 0.5 + 1.5 gives 2 s; a
        // TweenAlphaCC2 must be on this object.
        _tweenTime = _tweenAlpha.delay + _tweenAlpha.duration;

        // The data transform goes back to its parent's origin before the tweens run.
        RefSkillDescriptionDataTransform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

        int charnum = 1;

        string[] line = RefSkillDescriptionLabel.text.Split("\n".ToCharArray());

        // Split never returns null, so charnum becomes the piece count: "A\nB" gives 2, and "A\n"
        // also gives 2 because of the empty last piece.
        if ((line != null))
        {
            charnum = line.Length;
        }

        // With 2 lines the background tweens to a Y scale of 2.
        RefSkillDescriptionBGScale.to = new Vector3(1, charnum, 1);
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        float deltaTime = Time.deltaTime;

        // A zero delta, such as with Time.timeScale at 0, disables every tween so the label
        // freezes and its lifetime stops counting down.
        if (deltaTime == 0)
        {
            foreach (UITweener tween in _tweens)
            {
                tween.enabled = false;
            }
            _tweenAlpha.enabled = false;
        }
        else
        {
            foreach (UITweener tween in _tweens)
            {
                tween.enabled = (true);
            }
            _tweenAlpha.enabled = (true);

            _tweenTime -= deltaTime;

            // Destroyed once the alpha tween's full time has elapsed.
            if (_tweenTime < 0)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Destroys the label when called with a finished tween; whichever comes first, this or the
    /// countdown, removes it.
    /// </summary>
    void OnFinishedEvent(UITweener Tween)
    {
        Destroy(gameObject);
    }
}

/// <summary>
/// 属性変化スキル
/// </summary>
public class DREnemySkillElementChange : DREnemySkillBase
{
    // スキル名ラベルPrefab
    [SerializeField]
    private GameObject RefLabelPf = null;

    // シーングレーフィルター用グレーパネルPrefab
    [SerializeField]
    private GameObject RefGrayFilterPf = null;

    /// <summary>
    /// Raises the element icon this many screen units above the enemy's projected position.
    /// </summary>
    [SerializeField]
    // 属性アイコンの生成位置の縦の機微調整用変数
    private float IconOffsetPosY = 30.0f;

    [SerializeField]
    // 属性アイコンPrefab
    private GameObject RefIconPf = null;

    // スキルの説明ラベルの生成のため必要
    public DREnemySkillNameLabelComponent LabelComponent
    {
        // Set by CreateSkillLabel from the spawned label prefab.
        get;
        private set;
    }

    // アクティブスキル名ラベル
    private UILabel SkillNameLabelObj = null;

    // シーングレー用グレーパネル
    private GameObject GrayFilterObj = null;
    // シーングレー用グレーパネルのTweenAlpha
    private TweenAlpha TwAlpha = null;

    /// <summary>
    /// 実行状態
    /// </summary>
    private enum EActionState
    {
        /// <summary>
        /// BeginState waits out the current animation, ActiveState waits out the support animation,
        /// and EndState restores everything and destroys this object.
        /// </summary>
        BeginState,
        ActiveState,
        EndState
    }

    private EActionState ActState;
    private DRData.EElement Element;
    /// <summary>
    /// True while the foreground layers from SetLayer(true) are applied; Update flips it when
    /// DRTime pauses or resumes during ActiveState.
    /// </summary>
    private bool LayerSwitch;

    /// <summary>
    /// 設定する
    /// </summary>
    public void Setting(DRCharacterCtrlBase user, DRData.EElement changeElement)
    {
        // Has no skill data: this skill is built from the user and the element, and passes true as
        // isStatic.
        base.Setting(null, user, true);

        // 設定データ セット
        this.Element = changeElement;

        // Count of running element changes on the enemy manager; EndState decrements it.
        DREnemyManager.Inst.InvocationElementChangeCount++;
    }

    /// <summary>
    /// スキル初期化
    /// </summary>
    public override void Initialize(bool isResume = false)
    {
        ActTime = 0.0f;
        // The first wait is the length of the user's current animation, so the change starts after
        // that clip has played once.
        WaitTime = SkillUser.AnimCtrl.RefAnim[SkillUser.AnimCtrl.NowAnimName].length;
        ActState = EActionState.BeginState;
        // Starts true to match the foreground layers that SetTimeStop(true) applies when
        // ChangeElement runs.
        LayerSwitch = true;
    }

    /// <summary>
    /// 更新する
    /// </summary>
    void Update()
    {
        // During a DRTime pause in ActiveState the layers revert to default once, and they are
        // brought forward again once the pause ends.
        if (DRTime.Paused)
        {
            if (LayerSwitch && this.ActState == EActionState.ActiveState)
            {
                SetLayer(false);
                LayerSwitch = false;
            }
        }
        else
        {
            if (!LayerSwitch && this.ActState == EActionState.ActiveState)
            {
                SetLayer(true);
                LayerSwitch = true;
            }
        }

        if (IsOtherStaticSkill) { return; }

        // Paused active time halts the skill without counting time.
        if (DRPlayerManager.Inst.PauseActiveTime) { return; }

        // A dead user jumps straight to EndState, whose cleanup runs later in this same Update;
        // the cleanup also runs if ChangeElement never happened, and the gray-filter null check
        // covers that case.
        if (IsDeadSkillUser)
        {
            ActState = EActionState.EndState;
        }

        // アクティブ時間中にバトルオーバー時の動作バグが起こっていたため、 フェーズのチェックを追加
        if (!DRPlayerManager.Inst.PauseActiveTime && DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active
            && DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Deadline && DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Continue)
        {
            // Time counts only in the Active phase.
            ActTime += DeltaTime;
        }

        switch (this.ActState)
        {
            case EActionState.BeginState:
                if (ActTime >= WaitTime)
                {
                    // PlayAnimation replaces WaitTime with the support animation's length.
                    // Example: a 1.2 s current clip and a 2.0 s support clip put the element
                    // change at 1.2 s and the cleanup at 3.2 s of counted time.
                    PlayAnimation();

                    ChangeElement();

                    //スキル入力スライダー非表示
                    DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);
                    // ActTime restarts so the support animation is timed from here.
                    ActTime = 0.0f;
                    ActState = EActionState.ActiveState;
                }

                break;
            case EActionState.ActiveState:
                if (ActTime >= WaitTime)
                {
                    ActTime = 0.0f;
                    ActState = EActionState.EndState;
                }
                break;
            // Runs entirely in one frame: shows the slider again, disables the parent collider,
            // fades the gray filter, clears the time stop and manager flags, and destroys this
            // object.
            case EActionState.EndState:
                //スキル入力スライダー表示
                DRPlayerManager.Inst.RefActiveSliderCtrl.Show(true);

                // コライダーを無効に
                SetColliderEnable(false);

                // シーングレー用のグレーフィルタの永続化を解除
                if (GrayFilterObj != null)
                {
                    // 再生が終了したら、TweenAlpha の from と to の入れ替え
                    float fromAlpha = TwAlpha.from;
                    // Swapping from and to and replaying fades the filter back out: a 0 to 0.6
                    // fade-in becomes 0.6 to 0.
                    TwAlpha.from = TwAlpha.to;
                    TwAlpha.to = fromAlpha;

                    // マテリアルのアルファを0から始める
                    TwAlpha.ResetToBeginning();
                    TwAlpha.Play(true);

                    // Destroyed after 2 seconds, which leaves time for the fade-out.
                    Destroy(GrayFilterObj, 2.0f);
                }

                // 時止め 数値ともどす
                DREnemyManager.Inst.SkillTimeStopMode = DRConstant.EnemySkillTimeStopMode.None;
                // Returns the time groups to scale 1 and puts every appeared enemy back on its
                // normal layers.
                SetTimeStop(false);
                DREnemyManager.Inst.IsUseStaticSkill = false;
                // Pairs with the increment in Setting.
                DREnemyManager.Inst.InvocationElementChangeCount--;
                Destroy(gameObject);
                break;
        }
    }

    private void PlayAnimation()
    {
        SysGame.Sound.PlayVoiceEnemy(DRData.EVoiceType.EnemySkill, "VO_Enm_Skill", SkillUser.RefModelObject, SkillUser.EnemyUnitData, SkillUser.EnemyBattleInfo.EnemyUnit.SortOrder);
        DRConstant.AnimType anim = DRConstant.AnimType.SkillActionSupport;
        PlaySkillUserAnim(anim, true);
        // Read after the new clip starts, so ActiveState lasts one play of the support animation.
        WaitTime = SkillUser.AnimCtrl.RefAnim[SkillUser.AnimCtrl.NowAnimName].length;
    }

    // シーン全体グレーフィルタの生成
    private void CreateGrayFilter()
    {
        // Parented under the temporary middle 2D object, and its alpha tween plays forward at
        // once; EndState reverses it.
        GrayFilterObj = DRUtility.Instantiate(RefGrayFilterPf, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);
        TwAlpha = GrayFilterObj.GetComponent<TweenAlpha>();
        TwAlpha.Play(true);
    }

    // コライダー有効、無効切り替え処理
    private void SetColliderEnable(bool isEnable)
    {
        // コライダーがなにもなければ処理しませんよ。
        if (this.transform.parent.collider == null)
        {
            return;
        }
        // Acts on the collider of this object's parent; if the parent has none, nothing changes.
        this.transform.parent.collider.enabled = isEnable;
    }

    /// <summary>
    /// タイムストップのオン、オフ
    /// </summary>
    /// <param name="spd">時間の進む速度</param>
    private void SetTimeStop(float spd, DRConstant.EnemySkillTimeStopMode stopMode)
    {
        // 時止め設定 各時間を セット
        DRTime.SetTimeScale(DRTime.Group.PlayerShot, spd);
        // Along with PlayerShot above, the player unit, enemy shot, item and Other groups take the
        // same scale; the enemy-unit group is left untouched.
        DRTime.SetTimeScale(DRTime.Group.PlayerUnit, spd);
        DRTime.SetTimeScale(DRTime.Group.EnemyShot, spd);
        DRTime.SetTimeScale(DRTime.Group.Item, spd);
        DRTime.SetTimeScale(DRTime.Group.Other, spd);

        // Any mode other than None brings the layers forward through SetLayer(true); None reverts
        // them.
        DREnemyManager.Inst.SkillTimeStopMode = stopMode;

        // 時止め時は オブジェクトのレイヤー設定をちゅうおうにもってくる
        SetLayer(stopMode != DRConstant.EnemySkillTimeStopMode.None);
    }

    /// <summary>
    /// タイムストップのオン、オフ(ダメージ、属性変化どちらも 等速で処理)
    /// </summary>
    /// <param name="isStop">タイムストップ状況</param>
    private void SetTimeStop(bool isStop)
    {
        // Stopping means scale 0 with SpecialAtk mode plus a gray filter; releasing means scale 1
        // with mode None.
        float spd = isStop ? 0.0f : 1.0f;

        // オフは固定
        if (!isStop) { this.SetTimeStop(1.0f, DRConstant.EnemySkillTimeStopMode.None); return; }

        // ダメージスキル 演出中
        this.SetTimeStop(spd, DRConstant.EnemySkillTimeStopMode.SpecialAtk);

        // 時止め時は グレーフィルター(黒　背景)
        if (isStop)
        {
            CreateGrayFilter();
        }
    }

    private void SetLayer(bool isStop)
    {
        DREnemyManager enemyMgr = DREnemyManager.Inst;

        // Stopping moves this user's skill icons from the default 2D panel to the middle one;
        // releasing moves them back under the skill counters parent.
        UIPanel toUIPanel = isStop ? DRBattleUtility.Inst.Ref2DMiddleUIPanel : DRBattleUtility.Inst.Ref2DDefaultUIPanel;
        UIPanel fromUIPanel = isStop ? DRBattleUtility.Inst.Ref2DDefaultUIPanel : DRBattleUtility.Inst.Ref2DMiddleUIPanel;
        Transform parentTransform = isStop ? DRBattleUtility.Inst.RefTemp2DDefaultObj.transform : enemyMgr.RefSkillCountersParentTrans;

        //UIアイコンのレイヤー処理
        DRBattleUtility.Inst.SwitchUnfocusedEnemySkillIconLayer(this.SkillUser, parentTransform, toUIPanel, fromUIPanel);

        if (isStop)
        {
            // Stopping affects only the skill user: it ignores the time scale, its HP slider goes
            // to the 2D foreground layer and its model layer is switched.
            SkillUser.IsIgnoreTimeScale = true;

            // HPゲージ両方に反映 敵、カウンター
            DRUtility.SetLayer(SkillUser.HpSlider.transform, (int)DRConstant.DispLayer.Layer2DForeground);

            // グレーパネル生成前に敵側レイヤーを変更する
            this.SetLayer(SkillUser.ModelTrans, true);
        }
        else
        {
            // Release resets every appeared enemy, not only the user, skipping null entries and
            // entries without a controller.
            foreach (DREnemyManager.EnemyCtrlInfo info in enemyMgr.WaveInfo.AppearedInfos)
            {
                if (info == null) { continue; }
                if (info.Ctrl == null) { continue; }

                info.Ctrl.IsIgnoreTimeScale = false;

                this.SetLayer(info.Ctrl.ModelTrans, false);
                DRUtility.SetLayer(info.Ctrl.HpSlider.transform, DRConstant.Layer.EnemyUI);
            }
        }
    }

    // 属性変化
    private void ChangeElement()
    {
        // 設定属性 セット
        SkillUser.ChangeElement(Element);

        // HPゲージ描画
        SkillUser.RefHpSlider.SetActive(true);

        // アイコン演出
        GameObject pfObj = DRUtility.Instantiate(RefIconPf, DRBattleUtility.Inst.RefTemp2DForegroundObj.transform);

        // 生成位置は敵の位置から作成（ステータス変化アイコンの様に常に足元から）
        Vector3 screenPos = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, SkillUser.MyTransform.position);
        // The icon sits at the user's screen position raised by IconOffsetPosY; with the default
        // 30, a user at screen y 200 gives 230.
        Vector3 tmpPos = new Vector3(screenPos.x, screenPos.y + IconOffsetPosY, screenPos.z);
        pfObj.transform.localPosition = tmpPos;
        DREnemySkillElementIcon iconComponent = pfObj.GetComponent<DREnemySkillElementIcon>();
        // The icon picks its sprite from the element and times its own removal.
        iconComponent.Setting(SkillUser, Element);

        // スキル説明ラベル生成
        this.CreateSkillLabel();

        // SE再生
        SysGame.Sound.PlaySE("SE_Btl_Enm_Change_Element", SkillUser.RefModelObject);

        // エフェクトの作成
        DRTime.Group? effectType = DRTime.Group.EnemyUnit;
        // When the user is using a counter skill, the effect is set up with a null time group
        // instead of the enemy-unit group.
        if (SkillUser.IsUseCounterSkill)
        {
            effectType = null;
        }
        var effect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemyElementChange);
        // The X rotation is 360 minus the enemy's X tilt, e.g. a 20° tilt gives 340°.
        effect.Setup(effectType, SkillUser.MyTransform, SkillUser.MyTransform.position, Quaternion.Euler(new Vector3(360.0f - DRConstant.EnemyRotation.eulerAngles.x, 0.0f, 0.0f)));
        effect.SetLayer(DRConstant.Layer3DForeground);
        effect.Play();

        // エフェクトの調整
        float sizeRate = DRUtility.GetEnemySpAttackAuraSize(SkillUser.EnemyUnitData.Size);
        // Every particle is scaled by the enemy-size rate and tinted with the new element's
        // colour.
        for (int i = 0; i < effect.ParticleSystems.Length; ++i)
        {
            var particle = effect.ParticleSystems[i];
            particle.startSize *= sizeRate;
            particle.startColor = DRUtility.AttributeToColor(DRUtility.IntToAttribute((int)Element));
        }

        // 時止め発動
        SetTimeStop(true);
        // The parent collider is enabled after the time stop starts, and EndState disables it
        // again; the manager is then told whether this is a static skill.
        SetColliderEnable(true);

        // スキル発動中であることをマネージャに通知する。
        DREnemyManager.Inst.IsUseStaticSkill = IsStaticSkill;
    }

    /// <summary>
    /// スキルの説明のラベルを生成する
    /// </summary>
    void CreateSkillLabel()
    {
        // The label is spawned on the middle 2D layer under the skill-start pop parent.
        GameObject labelObj = base.Create(DrawPlace.Draw2DMiddle, RefLabelPf, DRBattleUtility.Inst.RefSkillStartPopParentObj.transform, DRSkillBase.Side.None);
        this.LabelComponent = labelObj.GetComponent<DREnemySkillNameLabelComponent>();

        Transform tmpTrans = labelObj.transform;
        tmpTrans.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, this.SkillUserTransform.position);
        // Overrides the screen position from the line above with X 0 and a Y from the label
        // manager, which takes into account whether the user's local Z is negative and IsCounter.
        tmpTrans.localPosition = new Vector3(0.0f, DREnemySkillNameLabelManager.Inst.GetLabelPosY(labelObj, this.SkillUser.MyTransform.localPosition.z < 0.0f, IsCounter), 0.0f);

        // ラベルの取得とラベル設定
        SkillNameLabelObj = labelObj.GetComponentInChildren<UILabel>();
        // 属性に依存したテキストを取得する
        int nameIdIndex = (int)Element - 1;
        // Element must be at least 1: element 1 reads entry 0 of the text key table.
        SkillNameLabelObj.text = Localization.Get(DRConstant.EnemySkillCchangeElementText[nameIdIndex]);

        // 色選択
        // ここで属性が来るので指定すれば使用する色は変更することができる。
        SkillNameLabelObj.color = DRUtility.AttributeToSkillStrColor(this.Element);
    }
}
