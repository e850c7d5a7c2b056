/*
 * Drives the skill, change and counter command buttons for a player unit through a three-state
 * machine (open-delay, opened, closed) built in Start. Show records the target unit and enters the
 * delay or opened state. Hide and a successful press of either button enter the closed state, and
 * Update ticks the machine each frame. The opened state places the buttons over the unit's screen
 * position and keeps them in step with its skill, stun and change conditions. The closed state
 * hides them and drops the target. When DRConstant.ImproveChangeIconAlways is set, LateUpdate
 * overrides button positions and the change button's visibility every frame.
 */
using UnityEngine;

/// <summary>
/// バトルユニットUIコマンドの操作
/// </summary>
public class DRUIBattleUnitCommandCtrl : MonoBehaviour
{
    #region define

    /// <summary>
    /// ステート
    /// </summary>
    private enum State
    {
        /// <summary>
        /// These values double as indices into _stateList, so they must match the order in which
        /// InitializeStateMachine adds the states.
        /// </summary>
        OpenDelay = 0,  //  オープン：ディレイ
        Opened,         //  オープン
        Closed,         //  クローズ
    }

    /// <summary>
    /// ステート：オープンディレイ
    /// </summary>
    private class DRStateOpenDelay : DRState<DRUIBattleUnitCommandCtrl>
    {
        private const float openDelay = 0.15f;

        private float delayTimer = 0;

        public DRStateOpenDelay()
            : base((int)State.OpenDelay, State.OpenDelay.ToString())
        { }

        public override void Enter(DRUIBattleUnitCommandCtrl owner)
        {
            base.Enter(owner);
            // Resetting on every entry makes each delayed Show wait the full period again.
            this.delayTimer = 0;
        }

        public override void Update(DRUIBattleUnitCommandCtrl owner)
        {
            base.Update(owner);

            // Time.deltaTime follows Unity's time scale, so a slowed or paused game stretches or
            // holds the delay.
            this.delayTimer += Time.deltaTime;

            // The test is strictly greater than 0.15 s, so at 60 fps roughly ten frames pass
            // before the switch to Opened.
            if (this.delayTimer > openDelay)
            {
                owner._stateMachine.ChangeState(owner._stateList[(int)State.Opened]);
            }
        }
    }

    /// <summary>
    /// ステート：オープン
    /// </summary>
    private class DRStateOpened : DRState<DRUIBattleUnitCommandCtrl>
    {
        /// <summary>
        /// These hold the last conditions applied to the buttons; Update compares fresh checks
        /// against them so SetActive is only called when a condition flips.
        /// </summary>
        private bool _canUseSkill = false;
        private bool _canChange = false;
        private bool _isNoChange = false;

        public DRStateOpened()
            : base((int)State.Opened, State.Opened.ToString())
        { }

        public override void Enter(DRUIBattleUnitCommandCtrl owner)
        {
            //  位置調整
            Vector3 unitPos = owner._targetPlayerUnit.PlayerObjTrans.position;
            Vector3 screenPos = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, unitPos);
            Vector3 selfLocalPos = owner.gameObject.transform.localPosition;

            // Only the screen x is used, clamped into [MinX, MaxX]; e.g. with MinX -200 and MaxX
            // 200, a unit at screen x 350 puts the buttons at x 200.
            float x = Mathf.Clamp(screenPos.x, owner.MinX, owner.MaxX);

            Vector3 skillUiPos = new Vector3(x, owner.SKILL_POSITION_Y, selfLocalPos.z);
            owner.RefButtonSkill.gameObject.transform.localPosition = skillUiPos;

            // Center places the change button under the skill button at the same x and y -28; Left
            // uses the fixed point at x -265, and Right or any other stored value uses x 265.
            if (owner._changeIconPosType == DRConstant.ChangeButtonType.Center)
            {
                Vector3 changeUiPos = new Vector3(x, owner.CHANGE_POSITION_Y, selfLocalPos.z);
                owner.RefButtonChange.transform.localPosition = changeUiPos;
            }
            else if (owner._changeIconPosType == DRConstant.ChangeButtonType.Left)
            {
                owner.RefButtonChange.transform.localPosition = owner.CHANGE_POSITION_LEFT;
            }
            else
            {
                owner.RefButtonChange.transform.localPosition = owner.CHANGE_POSITION_RIGHT;
            }

            this._canUseSkill = owner._targetPlayerUnit.CanUseSkill();
            // _isNoChange must be refreshed before CheckCanChange, which reads it.
            this._isNoChange = owner.IsNoChange;
            this._canChange = this.CheckCanChange(owner._targetPlayerUnit);

            // Both the GameObject and the component's enabled flag are set, so the button is
            // hidden and disabled together.
            owner.RefButtonSkill.gameObject.SetActive(this._canUseSkill);
            owner.RefButtonSkill.enabled = this._canUseSkill;
            owner.RefButtonChange.SetActive(this._canChange);

            // The counter button's visibility comes from HasSkillCounter, separately from whether
            // the skill is usable.
            bool hasCounter = owner._targetPlayerUnit.HasSkillCounter();
            owner.RefButtonCounter.SetActive(hasCounter);
        }
        public override void Update(DRUIBattleUnitCommandCtrl owner)
        {
            base.Update(owner);

            // Conditions are read again every frame, so the buttons react to changes while the UI
            // is open.
            this._isNoChange = owner.IsNoChange;
            bool isStunned = owner._targetPlayerUnit.GetIsStunned();
            bool canUseSkill = owner._targetPlayerUnit.CanUseSkill();
            bool canChange = this.CheckCanChange(owner._targetPlayerUnit);

            // A stun closes the command UI at once; the closed state also clears the target, so a
            // new Show is needed to reopen it.
            if (isStunned)
            {
                // スタン中
                owner._stateMachine.ChangeState(owner._stateList[(int)State.Closed]);
                return;
            }

            // The counter button is only re-evaluated when skill availability flips, not on every
            // frame.
            if (this._canUseSkill != canUseSkill)
            {
                // スキル使用可能条件の変更
                this._canUseSkill = canUseSkill;
                owner.RefButtonSkill.gameObject.SetActive(this._canUseSkill);
                owner.RefButtonSkill.enabled = this._canUseSkill;
                bool hasSkillCounter = owner._targetPlayerUnit.HasSkillCounter();
                owner.RefButtonCounter.SetActive(hasSkillCounter);
            }

            // Only a flip in the change condition touches the change button.
            if (this._canChange != canChange)
            {
                // チェンジ可能条件の変更
                this._canChange = canChange;
                owner.RefButtonChange.SetActive(this._canChange);
            }
        }

        public override void Exit(DRUIBattleUnitCommandCtrl owner)
        {
            base.Exit(owner);
        }

        /// <summary>
        /// Returns true when change is not blocked and at least one other player unit has its
        /// active-time recovery in the Stop state. E.g. with three units where only the current one
        /// is in Stop, the result is false.
        /// </summary>
        private bool CheckCanChange(DRPlayerCtrl currentPlayerCtrl)
        {
            // 交換出来ません
            if (this._isNoChange)
            {
                return false;
            }

            foreach (DRPlayerCtrl unit in DRPlayerManager.Inst.RefPlayerCtrls)
            {
                if (unit == currentPlayerCtrl)
                {
                    continue;
                }

                if (unit.ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Stop)
                {
                    // 自ユニット以外に交換対象のユニットが有り
                    return true;
                }
            }

            // 自ユニット以外に交換対象のユニットは無し
            return false;
        }
    }

    /// <summary>
    /// ステート：クローズ
    /// </summary>
    private class DRStateClosed : DRState<DRUIBattleUnitCommandCtrl>
    {
        public DRStateClosed()
            : base((int)State.Closed, State.Closed.ToString())
        { }

        public override void Enter(DRUIBattleUnitCommandCtrl owner)
        {
            base.Enter(owner);
            //  無効化
            owner.RefButtonSkill.gameObject.SetActive(false);
            owner.RefButtonSkill.enabled = false;
            owner.RefButtonCounter.gameObject.SetActive(false);
            
            // With ImproveChangeIconAlways set, the change button is left alone here because
            // LateUpdate manages its visibility.
            if (DRConstant.ImproveChangeIconAlways == false)
            {
                owner.RefButtonChange.SetActive(false);
            }

            // The opened state reads this target, so that state is only entered through Show or
            // while it is already open.
            owner._targetPlayerUnit = null;
        }
    }

    #endregion define

    #region public 変数

    /// <summary>
    /// チェンジコマンドボタンオブジェクト参照
    /// </summary>
    [SerializeField]
    public GameObject RefButtonChange = null;

    /// <summary>
    /// スキルコマンドボタンオブジェクト参照
    /// </summary>
    [SerializeField]
    public DRUIPlayerSkillButton RefButtonSkill = null;

    [SerializeField]
    public GameObject RefButtonCounter = null;

    /// <summary>
    /// MinX and MaxX are screen-space bounds for the buttons' x, set in the inspector; both default
    /// to 0, which pins x at 0.
    /// </summary>
    [SerializeField]
    public float MinX = 0;
    [SerializeField]
    public float MaxX = 0;

    #endregion public 変数

    #region private 変数

    /// <summary>
    /// These are the fixed local y values for the skill and change rows, and the fixed
    /// change-button points for the Left and Right options.
    /// </summary>
    private readonly float SKILL_POSITION_Y = 68;
    private readonly float CHANGE_POSITION_Y = -28;
    private readonly Vector3 CHANGE_POSITION_LEFT = new Vector3(-265, -28, 0);
    private readonly Vector3 CHANGE_POSITION_RIGHT = new Vector3(265, -28, 0);

    /// <summary>
    /// This is loaded from DRPlayerPrefs in Start and updated by OnChangeButtonOptionSetting.
    /// </summary>
    private DRConstant.ChangeButtonType _changeIconPosType = DRConstant.ChangeButtonType.Center;
    private DRPlayerCtrl _targetPlayerUnit = null;
    private bool _showingSkillButton = false;
    private bool _showLeft = false;

    // ステートマシーン
    private DRStateMachine<DRUIBattleUnitCommandCtrl> _stateMachine = null;

    // ステートリスト
    private System.Collections.Generic.List<DRState<DRUIBattleUnitCommandCtrl>> _stateList = null;

    #endregion private 変数

    #region property

    public bool IsShowing
    {
        // True only in the Opened state; the open-delay state does not count as showing.
        get { return (_stateMachine.StateCurrent.ID == (int)State.Opened); }
    }
    
    public BoxCollider2D ColliderSkill
    {
        get;
        private set;
    }

    public BoxCollider2D ColliderChange
    {
        get;
        private set;
    }

    public bool IsNoChange            // 交換出来ません
    {
        // Change is blocked if either the temporary flag or the wave flag is set; each is set on
        // its own through SetTempNoChange and SetNoChangeWave.
        get { return this.IsTempNoChange || this.IsNoChangeWave; }
    }

    public bool IsTempNoChange            // 交換出来ません(一時的)
    {
        get;
        private set;
    }

    public bool IsNoChangeWave            // 交換出来ません(WAVE)
    {
        get;
        private set;
    }


    #endregion property

    #region public method

    /// <summary>
    /// Ignores null, stunned units and units that cannot shoot. Otherwise it stores the unit and
    /// enters OpenDelay when delay is true, or Opened directly.
    /// </summary>
    public void Show(DRPlayerCtrl playerCtrl, bool delay)
    {
        if (playerCtrl == null)
        {
            return;
        }

        // スタン中、またはショット不可の時は出来ません
        if (playerCtrl.GetIsStunned() || playerCtrl.GetCanUseShot() == false)
        {
            return;
        }

        // The target must be set before the state change, because the opened state's Enter reads
        // its position and conditions.
        _targetPlayerUnit = playerCtrl;

        if (delay)
        {
            _stateMachine.ChangeState(_stateList[(int)State.OpenDelay]);
        }
        else
        {
            _stateMachine.ChangeState(_stateList[(int)State.Opened]);
        }
    }

    public void Hide()
    {
        _stateMachine.ChangeState(_stateList[(int)State.Closed]);
    }

    #endregion public method

    #region MonoBehaviour Method

    // Use this for initialization
    private void Start()
    {
        // サイズ調整
        this.ColliderSkill = this.RefButtonSkill.GetComponent<BoxCollider2D>();
        this.ColliderChange = RefButtonChange.GetComponent<BoxCollider2D>();

        // A missing key is written as Center so later reads find a value. A stored int is cast
        // directly, and any value other than Center or Left puts the change button on the right.
        if (DRPlayerPrefs.HasKey(DRCommonUIUtility.ChangeIconTypeSaveKey) == true)
        {
            int saveValue = DRPlayerPrefs.GetInt(DRCommonUIUtility.ChangeIconTypeSaveKey);
            this._changeIconPosType = (DRConstant.ChangeButtonType)saveValue;
        }
        else
        {
            DRPlayerPrefs.SetInt(DRCommonUIUtility.ChangeIconTypeSaveKey, (int)DRConstant.ChangeButtonType.Center);
            this._changeIconPosType = DRConstant.ChangeButtonType.Center;
        }

        // ステートマシーン
        this.InitializeStateMachine();
        this._stateMachine.ChangeState(_stateList[(int)State.Closed]);
    }

    // Update is called once per frame
    private void Update()
    {
        this._stateMachine.Update();
    }

    /// <summary>
    /// バトル画面中の任意の機能で、位置補正を行うための処理
    /// </summary>
    private void LateUpdate()
    {
        //どんな条件下でも、設定変更を有効にする
        if (DRConstant.ImproveChangeIconAlways == true)
        {
            // With ImproveChangeIconAlways set, this runs after every Update and overrides the
            // opened state's layout: the skill button drops to the change row's y of -28.
            var skillLocalPosi = this.RefButtonSkill.transform.localPosition;
            skillLocalPosi.y = this.CHANGE_POSITION_Y;
            this.RefButtonSkill.transform.localPosition = skillLocalPosi;

            var changeLocalPosi = RefButtonChange.transform.localPosition;
            // The change button's x cancels this object's own local x and then subtracts 265; with
            // no scale on this object, that puts it 265 left of the parent's origin, at y 80.
            changeLocalPosi.x = -base.transform.localPosition.x - 265;
            changeLocalPosi.y = 55 + 25;
            RefButtonChange.transform.localPosition = changeLocalPosi;


        }

        //どんな条件下でも、設定変更を有効にする
        if (DRConstant.ImproveChangeIconAlways == true)
        {
            // アクティブフェイズのポーズので消す
            if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active)
            {
                if (DRPlayerManager.Inst.PauseActiveTime == true)
                {
                    if (RefButtonChange.activeSelf)
                    {
                        RefButtonChange.SetActive(false);

                    }

                }
                else
                {
                    if (RefButtonChange.activeSelf == false && IsNoChange == false)
                    {
                        RefButtonChange.SetActive(true);
                    }
                }
            }
            else
            {
                if (RefButtonChange.activeSelf)
                {
                    RefButtonChange.SetActive(false);
                }
            }
        }

    }

    #endregion MonoBehaviour Method

    #region event call

    /// <summary>
    /// スキル選択
    /// </summary>
    private void OnPressedButtonSkill()
    {
        // Presses are ignored while player HP is zero or below, while an enemy static skill is in
        // use, and during the Deadline, Continue and TutorialContinue phases.
        if (DRPlayerManager.Inst.PlayerHP <= 0)
        {
            // ゲームオーバーバーストなど
            return;
        }

        // 静的スキル使用中は動かせない
        if (DREnemyManager.Inst.IsUseStaticSkill == true)
        {
            return;
        }

        DRConstant.PhaseType currentPhase = DRPhaseManager.Inst.NowPhase;
        if (currentPhase == DRConstant.PhaseType.Deadline ||
            currentPhase == DRConstant.PhaseType.Continue ||
            currentPhase == DRConstant.PhaseType.TutorialContinue)
        {
            // デッドラインのフェイズ中、または、
            // コンテニュー処理中
            return;
        }
        // The skill is triggered on the manager's ActivePlayerCtrl, not on _targetPlayerUnit, and
        // the UI then closes.
        DRPlayerManager.Inst.OnPressedPlayerSkill(DRPlayerManager.Inst.ActivePlayerCtrl.gameObject);
         _stateMachine.ChangeState(_stateList[(int)State.Closed]);
    }

    /// <summary>
    /// チェンジ選択
    /// </summary>
    private void OnPressedButtonChange()
    {
        // Uses the same guards as the skill press, plus the change-block flags.
        if (DRPlayerManager.Inst.PlayerHP <= 0)
        {
            // ゲームオーバーバーストなど
            return;
        }

        // 静的スキル使用中は動かせない
        if (DREnemyManager.Inst.IsUseStaticSkill == true)
        {
            return;
        }

        // 交換できない
        if (IsNoChange)
        {
            return;
        }

        DRConstant.PhaseType currentPhase = DRPhaseManager.Inst.NowPhase;
        if (currentPhase == DRConstant.PhaseType.Deadline ||
            currentPhase == DRConstant.PhaseType.Continue ||
            currentPhase == DRConstant.PhaseType.TutorialContinue)
        {
            // デッドラインのフェイズ中、または、
            // コンテニュー処理中
            return;
        }

        // SE
        SysGame.Sound.PlaySE("SE_Btl_Button_Change");

        // 現在操作中のキャラクターのアクティブターンを終了させて
        // 次のユニットへ切り替える
        DRPlayerManager.Inst.EndCurrentUnitAttack();
        // The sound plays first, then the current unit's attack ends and the change sprite
        // movement starts, and the UI closes.
        DRPlayerManager.Inst.PlayChangeUnitSpriteMove();
        _stateMachine.ChangeState(_stateList[(int)State.Closed]);
    }

    /// <summary>
    /// チェンジアイコンの設定がオプションで変更されたことを、
    /// ユニットコマンドの表示に反映する
    /// </summary>
    /// <param name="type"></param>
    public void OnChangeButtonOptionSetting(DRConstant.ChangeButtonType type)
    {
        // The type is stored first so the next Enter of the opened state uses it. The null check
        // covers calls made before Start. When already open, re-entering Opened moves the change
        // button at once; in other states the new type applies at the next Show.
        this._changeIconPosType = type;

        if (this._stateMachine != null && this._stateMachine.StateCurrent.ID == (int)State.Opened) 
        {
            // チェンジアイコン表示の反映処理を行うため、再度表示ステートへ遷移する
            this._stateMachine.ChangeState(_stateList[(int)State.Opened]);
        }
    }
    #endregion event call

    #region private method

    /// <summary>
    /// ステートマシン初期化
    /// </summary>
    private void InitializeStateMachine()
    {
        // The guard keeps the existing machine and state list if this is called again.
        if (_stateMachine != null)
        {
            // すでに初期化済み
            return;
        }

        _stateMachine = new DRStateMachine<DRUIBattleUnitCommandCtrl>(this);
        _stateList = new System.Collections.Generic.List<DRState<DRUIBattleUnitCommandCtrl>>();

        // Order matters: indices 0, 1 and 2 must line up with State.OpenDelay, Opened and Closed.
        _stateList.Add(new DRStateOpenDelay());
        _stateList.Add(new DRStateOpened());
        _stateList.Add(new DRStateClosed());
    }

    public void SetNoChangeWave(bool isNoChangeWave)
    {
        this.IsNoChangeWave = isNoChangeWave;
    }

    public void SetTempNoChange(bool isTempNoChange)
    {
        IsTempNoChange = isTempNoChange;
    }

    #endregion private method
}
