/*
 * Turns enemy shots into items through a player skill. Setting calls ConvertEnemyShots, which
 * rolls each enemy shot against the conversion rate and spawns a drop item or a foretaste effect
 * in its place, then destroys the converted shots at once. Update waits 1.2 seconds and raises the
 * user's IsShotConversion flag; if no conversion ran, it also plays a failure sound and shows the
 * skill message. After a further 0.5 seconds it starts the chain-skill check, and it destroys
 * itself once no chain skill is running. Whether _reservedDestroyShots is null is the state shared
 * between setup and Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DRData;

public class DRPlayerSkillShotConversion : DRPlayerSkillBase
{
    #region 変数
    enum WaitType // フェイズが切り替わる時の待機時間
    {
        SkillEnd, // スキル完了モードへの移行
    }

    /// <summary>
    /// Null when ConvertEnemyShots refused to run; otherwise the list of converted shots, emptied
    /// during Setting. A run that converted nothing still gives an empty list, not null, so the
    /// failure branch does not play for it.
    /// </summary>
    private List<GameObject> _reservedDestroyShots = null;
    #endregion

    #region プロパティ
    public DRDataActiveSkillActionPlayerShotConversion SkillShotConversionData { get; protected set; }
    #endregion

    #region パブリック関数
    #region  MonoBehaviour 関数
    // Update is called once per frame
    void Update()
    {
        ActTime += Time.deltaTime;

        switch ( State )
        {
            case 0:
                // スキル終了
                if ( ActTime >= WaitTime )
                {
                    SkillUser.IsShotConversion = true;
                    // Setting already destroyed the shots, so the list is empty here; it is null
                    // only when conversion never ran, which plays the failure sound and
                    // message.
                    if ( _reservedDestroyShots == null )
                    {
                        SysGame.Sound.PlaySE( "SE_Btl_Skill_Shot_Conversion_Failure" ,SkillUser.Model);
                        ShowSkillMessage();
                    }
                    // ActTime is not reset here, so it still meets the 1.2-second wait and state 1
                    // passes on the next frame.
                    ++State;
                }
                break;
            case 1:
                // スキル完了
                if ( ActTime >= WaitTime )
                {
                    // Sets the 0.5-second pause before the chain check.
                    WaitTime = 0.5f;
                    ActTime = 0.0f;
                    ++State;
                }
                break;

            case 2:
                // スキル完了
                if ( ActTime >= WaitTime )
                {
                    // A zero wait means state 3 only waits for running chain skills.
                    WaitTime = 0.0f;
                    //ショット変換が完了する前に攻略対象の誘導機がショットを発射するのを防ぎたい
                    //だから誘導機にスキルを当たるのを連携スキルの後に開く
                    //連携スキル判定を行う
                    if ( ChainSkillCtrl != null )
                    {
                        ChainSkillCtrl.CheckSkillChain();
                    }
                    ActTime = 0.0f;
                    ++State;
                }
                break;
            case 3:

                //連携スキル再生中ならここで待機
                if ( ChainSkillCtrl != null && ChainSkillCtrl.CheckRunningChainSkill() )
                {
                    return;
                }
                // スキル終了
                if ( ActTime >= WaitTime )
                {
                    // 自壊
                    UnityEngine.Object.Destroy( this.gameObject );
                }

                break;
        }
    }
    #endregion

    #region パフォーマンス関連
    // アニメーション再生
    private void PlayAnimation()
    {
        // Always uses the summon animation, whatever the skill's motion.
        PlaySkillUserAnim( DRConstant.AnimType.SkillActionSummon );
        if ( IsSkipSkillAttackVoice )
        {
            return ;
        }
        SysGame.Sound.PlayVoicePlayer( EVoiceType.SkillAttack, "VO_Ply_Skill", SkillUser.Model, SkillUser.UnitData );
    }

    // エフェクト再生
    private void CreateSkillEffect()
    {
        UnityEngine.GameObject skillEffect = (UnityEngine.GameObject)UnityEngine.Resources.Load( "Effect/16_shotchange/eff_16_000_start_xx_01" );
        // If the prefab fails to load, the method returns before the pooled ShotChange effect and
        // its sound, so neither plays.
        if( skillEffect == null )
        {
            return;
        }

        GameObject fx = Create( DrawPlace.Draw3D, skillEffect, SkillUserTransform, Side.Player );
        if( fx != null )
        {
            // The loaded instance is destroyed after 3 seconds.
            Destroy( fx, 3.0f );
        }
        var effect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ShotChange);
        effect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
        effect.Play();
        SysGame.Sound.PlaySE( "SE_Btl_Skill_ChangeMode",effect.Effect );

    }
    // 終了までのウェイト時間を設定
    private void SetWaitTime( WaitType type )
    {
        switch( type )
        {
            case WaitType.SkillEnd:
                WaitTime = 1.2f;
                break;
        }
    }
    #endregion

    // 変換先の敵のショットリソースIDを返す
    private static long GetConversionResourceId( EShotConversionType type )
    {
        // Only Skill and Heart map to drop IDs; any other type returns -1, which ConvertEnemyShots
        // treats as converting without a drop.
        switch( type )
        {
            case EShotConversionType.Skill:
                {
                    return 1006001L;
                }

            case EShotConversionType.Heart:
                {
                    return 2007001L;
                }
        }
        return -1;
    }

    // スキルの対象になる敵を全て変換先の敵に変換することにして、実行対象を返す
    public static List<GameObject> ConvertEnemyShots( DRDataActiveSkillActionPlayerShotConversion skillData )
    {
        // Null is returned when there is no data or the player manager refuses the conversion;
        // callers read null as not run.
        if( skillData == null )
        {
            return null;
        }

        if( DRPlayerManager.Inst.CanInvokeShotConversion( skillData ) == false )
        {
            return null;
        }

        Transform dropParent = DRBattleUtility.Inst.RefItemParentTrans;
        Transform shotParent = DRBattleUtility.Inst.RefShotParentTrans;
        Transform foreParent = DRBattleUtility.Inst.RefShotEffectTrans;
        DRObjectRecycleManager manager = DRObjectRecycleManager.Inst;
        DRDataUnitManager unitDataMgr = DRDataManager.Instance.UnitManager;
        DRConstant.EnemyForetasteEffect effectType = DRConstant.EnemyForetasteEffect.Short;
        DRTime.Group timeGroup = DRTime.Group.EnemyShot;
        List<GameObject> convertedShots = new List<GameObject>();

        long conversionItemId = GetConversionResourceId( skillData.ConversionType );
        float conversionRate = skillData.ConversionRate;

        // Walks the direct children of the shot parent; shots are only collected here and
        // destroyed later by the caller.
        foreach( Transform shot in shotParent )
        {
            DREnemyShotBase shotCtrl = shot.gameObject.GetComponent<DREnemyShotBase>();
            if( shotCtrl == null )
            {
                continue;
            }

            // Each shot rolls on its own. Example: with a rate of 50 and four shots, anywhere from
            // zero to four may convert.
            if( ProbabilityCalculator.DetectFromPercent( conversionRate ) == false )
            {
                continue;
            }

            // With no drop ID the shot only gets a foretaste effect at its place, yet it still
            // counts as converted.
            if( conversionItemId == -1 )
            {
                DRRecycleEffect foreEffect = manager.GetEnemyForetasteEffect( effectType );
                foreEffect.Setup( timeGroup, foreParent, shot.position, shot.rotation );
                foreEffect.Play( true );
            }
            else
            {
                DRDataDrop dropData = unitDataMgr.GetDrop( conversionItemId );
                // A missing drop entry spawns nothing, but the shot is still added below and later
                // destroyed.
                if ( dropData != null )
                {
                    dropData.CreatedBySkill = true;
                    // The drop takes the shot's local position and is marked as created by a skill
                    // before the pooled item is initialized with the shot's controller.
                    dropData.Position = shot.localPosition;
                    DRRecycleItem dropInst = manager.GetItemObject();
                    dropInst.MyTransform.parent = dropParent;

                    dropInst.InitSettingItem( shotCtrl.Ctrl, dropData );
                    dropInst.GetEffect().StayAtTime( 0.3f );
                }
            }
            convertedShots.Add( shot.gameObject );
        }

        // The usage count for the skill group rises only when at least one shot converted.
        if( 0 < convertedShots.Count )
        {
            DRPlayerManager.Inst.IncrementShotConversionUsedNum( skillData.SkillGroup() );
        }

        return convertedShots;
    }

    /// <summary>
    /// Returns false only for null; otherwise destroys each reserved shot, empties the list and
    /// plays the sound, even when the list was already empty.
    /// </summary>
    private bool DestroyEnemyShots()
    {
        if ( _reservedDestroyShots == null )
        {
            return false;
        }

        foreach ( GameObject shot in _reservedDestroyShots )
        {
            UnityEngine.Object.Destroy( shot );
        }
        _reservedDestroyShots.Clear();
        SysGame.Sound.PlaySE("SE_Cmn_Recover_Stamina");

        return true;
    }

    private void ShowSkillMessage()
    {
        // Creates the skill-name label under the pop parent, places it at x 0 with the height from
        // GetLabelPosY, then fills in the skill's message.
        var skillNameLabel = Create( DrawPlace.Draw2DMiddle, RefSkillMessage, DRBattleUtility.Inst.RefSkillStartPopParentObj.transform, Side.None );
        DRPlayerSkillNameLabelComponent labelComp = skillNameLabel.GetComponent<DRPlayerSkillNameLabelComponent>();
        Transform labelTrans = skillNameLabel.transform;

        labelTrans.localPosition = DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera, SkillUserTransform.position );
        labelTrans.localPosition = new Vector3( 0.0f, DREnemySkillNameLabelManager.Inst.GetLabelPosY( skillNameLabel, false, false ), 0.0f );

        labelComp.RefSkillNameLabel.text = SkillShotConversionData.Message();
    }

    #region 初期設定
    /// <summary>
    /// スキル設定(エクセルから)
    /// </summary>
    /// <param name="skill">設定するスキル</param>
    public override void Setting( DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice )
    {
        SkillShotConversionData = skill as DRDataActiveSkillActionPlayerShotConversion;
        base.Setting( skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice );
        // Conversion must run before DestroyEnemyShots, which consumes its result, and before
        // Update reads the field.
        _reservedDestroyShots = ConvertEnemyShots( SkillShotConversionData );
        // Destroys the converted shots on setup; the later check in Update only tells whether
        // conversion happened.
        DestroyEnemyShots();
        PlayAnimation();
        SetWaitTime( WaitType.SkillEnd );

        CreateSkillEffect();
        //コンパニオンスキル用アイコン表示
        ChainSkillCtrl.Initialize( SkillUser, SkillShotConversionData.ActiveSkillList, TargetList, isBattleItemSkill );
    }
    #endregion
    #endregion
}
