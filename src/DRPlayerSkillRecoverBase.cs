/*
 * Timed state machine shared by recovery skills. Begin waits, then calls CreateSendEffect. Active
 * waits, then calls Recover and plays the target animation, and goes either to End or to Chain.
 * Chain waits a fixed 1.2 seconds, then asks the chain controller to check. End waits while a
 * chain skill runs and until WaitTime passes, then destroys the object. Subclasses supply
 * SelectTarget, CreateSendEffect and Recover, and must call SetWaitTime(InSendEffect) in setup so
 * Begin has a wait.
 */
using UnityEngine;

public class DRPlayerSkillRecoverBase : DRPlayerSkillBase
{
    protected enum WaitType
    {
        InSendEffect,
        InReceiveEffect,
        SkillEnd,
    }

    protected enum EActionState
    {
        Begin,          //!< 生成時
        Active,         //!< 発動
        Chain,          //!< チェイン
        End,            //!< 終了
    }



    //! アクション状態
    protected EActionState ActState;


    private void Update()
    {
        // Uses Unity's Time.deltaTime, not a DRTime group delta.
        this.ActTime += Time.deltaTime;

        switch (this.ActState)
        {
            case EActionState.Begin:
                // Example: the 0.5 s send wait from setup leads to the send effect; after the 1 s
                // receive wait, Recover runs.
                if (this.ActTime >= this.WaitTime)
                {
                    this.CreateSendEffect();

                    this.SetWaitTime(WaitType.InReceiveEffect);

                    this.ActTime = 0.0f;
                    this.ActState = EActionState.Active;
                }
                break;


            case EActionState.Active:
                if (this.ActTime >= this.WaitTime)
                {
                    this.Recover();

                    PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, true);

                    // With no chain controller, or no chain, the object goes to End with a 1 s
                    // wait. Otherwise it goes to Chain with a fixed 1.2 s wait.
                    if (this.ChainSkillCtrl == null || this.ChainSkillCtrl.IsNoSkillChain())
                    {
                        this.SetWaitTime(WaitType.SkillEnd);

                        this.ActTime = 0.0f;
                        this.ActState = EActionState.End;
                    }
                    else
                    {
                        this.WaitTime = 1.2f;

                        this.ActTime = 0.0f;
                        this.ActState = EActionState.Chain;
                    }
                }
                break;

            case EActionState.Chain:
                if (this.ActTime >= this.WaitTime)
                {
                    // A zero wait makes End destroy the object as soon as no chain skill is
                    // running.
                    this.WaitTime = 0.0f;

                    if (this.ChainSkillCtrl != null)
                        this.ChainSkillCtrl.CheckSkillChain();

                    this.ActTime = 0.0f;
                    this.ActState = EActionState.End;
                }
                break;


            case EActionState.End:
                // While a chain skill runs, End returns early but ActTime keeps growing. So once
                // the chain stops, destruction follows at once if the wait has already passed.
                if (this.ChainSkillCtrl != null && this.ChainSkillCtrl.CheckRunningChainSkill())
                    return;

                if (this.ActTime >= this.WaitTime)
                {
                    Destroy(this.gameObject);
                }
                break;
        }
    }

    //! ターゲット選択
    protected virtual void SelectTarget()
    {
    }

    //! ターゲットのステータスかをチェック
    protected bool IsTargetStatus(DRPlayerCtrl playerCtrl, DRData.EConditionType type, bool[] cls, bool[] ele)
    {
        // A null controller never matches.
        if (playerCtrl == null)
            return false;
        
        // ↑のチェックで配列外参照が起きているのならばマスターデータに異常が起きている
        if (DRUtility.IsOverTargetClassLength(playerCtrl.UnitData.Class, cls.Length))
            return false;

        // The flag arrays are indexed by the enum value minus 1; class 2, for example, reads
        // cls[1]. And needs both flags, Or needs either, and any other condition type gives false.
        switch (type)
        {
            case DRData.EConditionType.And:
                return cls[(int)playerCtrl.UnitData.Class - 1] && ele[(int)playerCtrl.UnitData.Element - 1];

            case DRData.EConditionType.Or:
                return cls[(int)playerCtrl.UnitData.Class - 1] || ele[(int)playerCtrl.UnitData.Element - 1];
        }
        return false;
    }

    //! アニメーション再生
    protected void PlayAnimation(DRData.ESkillMotion motionID)
    {
        // Motions with no mapping play the Natual animation.
        DRConstant.AnimType animName = DRConstant.AnimType.Natual;
        switch (motionID)
        {
            case DRData.ESkillMotion.Attack:
                animName = DRConstant.AnimType.SkillActionAttack;
                break;
            case DRData.ESkillMotion.Support:
                animName = DRConstant.AnimType.SkillActionSupport;
                break;
            case DRData.ESkillMotion.Shot:
                animName = DRConstant.AnimType.SkillActionShotChange;
                break;
            case DRData.ESkillMotion.Summon:
                animName = DRConstant.AnimType.SkillActionSummon;
                break;
        }

        PlaySkillUserAnim(animName);

        // Skipping the voice still plays the animation.
        if (IsSkipSkillAttackVoice) 
        {
            return;
        }
        SysGame.Sound.PlayVoicePlayer(DRData.EVoiceType.SkillAttack, "VO_Ply_Skill", this.SkillUser.Model, this.SkillUser.UnitData);
    }

    //! スキル発動声と発動エフェクトを生成する (処理は子クラスで記述する)
    protected virtual void CreateSendEffect()
    {
    }

    //! 能力を伝達する (処理は子クラスで記述する)
    protected virtual void Recover()
    {
    }

    //! 各状態の待ち時間を設定する
    protected virtual void SetWaitTime(WaitType type)
    {
        // Critical and normal activations get the same values: 0.5 s for send, 1 s for receive,
        // and 1 s for the end wait.
        switch (type)
        {
            case WaitType.InSendEffect:     // 発動エフェクトの待ち時間
                this.WaitTime = (this.IsCritical) ? 0.5f : 0.5f;
                break;

            case WaitType.InReceiveEffect:  // 受け取られエフェクトの待ち時間
                this.WaitTime = (IsCritical) ? 1f : 1f;
                break;

            case WaitType.SkillEnd:         // スキル終了までの待ち時間
                this.WaitTime = (this.IsCritical) ? 1f : 1f;
                break;
        }
    }
}
