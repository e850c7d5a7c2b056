/*
 * Builds and serves per-battle object pools for visual effects, floating damage objects, drop
 * items, status icons and cached unit models, all instantiated under this component's transform.
 * CreateEffect, started from OnStartScene, first waits for the enemy, player and background
 * managers. It then recomputes ReserveCount on the serialized effect data from the players' guns
 * and skills, fills each pool with Setup over many frames, builds the plain object pools, and
 * hands over to PreRender, which plays one instance per effect slot before setting
 * IsEndInitializeSetting. During battle the Get methods return an inactive pooled instance, or
 * grow the pool when every instance is active. OnFinishSceneAfter destroys the instances, releases
 * most pool lists and clears the ready flag, so the next scene must build the pools again. Each
 * Ref data array, its pool list and its Load prefab list share one index space, and that index is
 * the effect ID the getters receive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// オブジェクトのプール管理を行います.
/// </summary>
public class DRObjectRecycleManager : MonoBehaviour {
    // エフェクトIDについて
    // クライアント、サーバー間で使われているエフェクトIDと、実際の配列で使われているIDは、数値が1つ違うことに注意。
    // 実際の配列ではClientID - 1で処理する。
    #region インスペクタ操作用変数
    /// <summary>
    /// 汎用エフェクトのデータ
    /// </summary>
    [SerializeField]
    private CommonEffectData[] RefCommonEffectData = null;
    /// <summary>
    /// 汎用エフェクトのデータ
    /// </summary>
    [SerializeField]
    private CommonShotEffectData[] RefCommonShotEffectData = null;
    /// <summary>
    /// レーザーの構えのエフェクトデータ
    /// </summary>
    [SerializeField]
    private LaserShotForetasteEffectData[] RefLaserShotForetasteEffectData = null;
    /// <summary>
    /// 敵のショット、エネルギーの集合の構えのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemyForetasteEffectData = null;
    /// <summary>
    /// 通常ショットエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefNormalShotEffectData = null;
    /// <summary>
    /// 岩男用通常ショットエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefIwaoNormalShotEffectData = null;
    /// <summary>
    /// 敵専用ショットエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemyNormalShotEffectData = null;
    /// <summary>
    /// 敵専用カスタムショットエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemyCustomShotEffectData = null;
    /// <summary>
    /// プレイヤー用レーザーショットエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefLaserShotEffectData = null;
    /// <summary>
    /// 武将レーザーショットエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefSamuraiLaserShotEffectData = null;
    /// <summary>
    /// 魔王レーザーショットエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefDemonLaserShotEffectData = null;
    /// <summary>
    /// ロックレーザーショットエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefLockLaserShotEffectData = null;
    /// <summary>
    /// ブーメランショットエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefBoomerangShotEffectData = null;
    /// <summary>
    /// ホーミングレーザーショットエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefHomingLaserShotEffectData = null;
    /// <summary>
    /// 爆発弾ショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefExplosionBulletEffectData = null;
    /// <summary>
    /// 爆発弾ショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefExplosionDestroyEffectData = null;
    /// <summary>
    /// 爆発弾ショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefExplosionHitEffectData = null;
    /// <summary>
    /// 爆発弾ショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefExplosionForetasteEffectData = null;
    /// <summary>
    /// 爆発弾ショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefExplosionShotEffectData = null;
    /// <summary>
    /// 竜人の爆発弾ショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefExplosionDragonEffectData = null;
    /// <summary>
    /// 竜人の爆発弾ショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefDragonExplosionShotEffectData = null;
    /// <summary>
    /// ダメージエリアショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefDamageAreaBulletEffectData = null;
    /// <summary>
    /// ダメージエリアショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefDamageAreaDestroyEffectData = null;
    /// <summary>
    /// ダメージエリアショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefDamageAreaHitEffectData = null;
    /// <summary>
    /// ダメージエリアショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefDamageAreaForetasteEffectData = null;
    /// <summary>
    /// 斬りショットの銃弾モデルデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefSlashShotBulletData = null;
    /// <summary>
    /// 斬りショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefSlashShotEffectData = null;
    /// <summary>
    /// 連続斬りショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefContinuouslySlashBulletEffectData = null;
    /// <summary>
    /// 連続斬りショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefContinuouslySlashHitEffectData = null;
    /// <summary>
    /// 反射レーザーショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefReflectionLaserEffectData = null;
    /// <summary>
    /// 敵の爆発弾ショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemyExplosionBulletEffectData = null;
    /// <summary>
    /// 敵の爆発弾ショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemyExplosionDestroyEffectData = null;
    /// <summary>
    /// 敵の爆発弾ショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemyExplosionHitEffectData = null;
    /// <summary>
    /// 敵の爆発弾ショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemyExplosionForetasteEffectData = null;
    /// <summary>
    /// 敵の爆発弾ショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemyExplosionShotEffectData = null;
    /// <summary>
    /// 敵の必殺用弾モデルデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemySpecialBulletEffectData = null;
    /// <summary>
    /// 敵の地形ダメージ必殺用弾モデルデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemyDamageSpBulletEffectData = null;
    /// <summary>
    /// 敵の必殺エフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemySpecialDestroyEffectData = null;
    /// <summary>
    /// 敵の必殺エフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemySpecialForetasteEffectData = null;
    /// <summary>
    /// 敵の必殺エフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemySpecialShootEffectData = null;

    /// <summary>
    /// バレットタイムショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefBulletTimeEffectData = null;
    /// <summary>
    /// オプションショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefShotOptionEffectData = null;
    /// <summary>
    /// フィールドショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefShotFieldEffectData = null;
    /// <summary>
    /// グレードショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefGradeShotEffectData = null;
    /// <summary>
    /// コンボショットのエフェクトデータ
    /// </summary>
    [SerializeField]
    private ComboShotEffectData[] RefComboShotEffectData = null;
    /// <summary>
    /// 敵死亡エフェクトのデータ
    /// </summary>
    [SerializeField]
    private EnemyDieEffectData[] RefEnemyDieEffectData = null;
    /// <summary>
    /// フィーバー中のプレイヤー攻撃のエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefFeverPlayerAttackData = null;
    /// <summary>
    /// ドロップアイテムのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefItemEffectData = null;
    /// <summary>
    /// ドロップアイテム(キューブ)のデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase RefCommonItemEffectData = null;
    /// <summary>
    /// 外装変更用ドロップアイテムのトレイルデータ
    /// </summary>
    [SerializeField]
    private string[] RefTrailPath = null;
    /// <summary>
    /// ドロップアイテムのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEquipEffectData = null;
    /// <summary>
    /// ドロップアイテムのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefRewardEffectData = null;
    /// <summary>
    /// ドロップアイテムを所有してるとき用のエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefItemCatchEffectData = null;
    /// <summary>
    /// ドロップアイテム档のエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefUnitEffectData = null;
    /// <summary>
    /// スキルのエフェクトデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefSkillEffectData = null;
    /// <summary>
    /// 敵バリアエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEnemyBarrierEffectData = null;
    /// <summary>
    /// 毒霧エフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefVenomEffectData = null;
    /// <summary>
    /// 呪縛エフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefCurseEffectData = null;
    /// <summary>
    /// 逃走エフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefEscapeEffectData = null;
    /// <summary>
    /// 水踊フィールドエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefWaterFieldEffectData = null;
    /// <summary>
    /// 闇陣フィールドエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefDarkFieldEffectData = null;
    /// <summary>
    /// 光陣フィールドエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefLightFieldEffectData = null;
    /// <summary>
    /// 幻惑フィールドエフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefBuzzEffectData = null;
    /// <summary>
    /// エレメントチャージのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefChargeEffectData = null;
    /// <summary>
    /// 喚陣エフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefMagicCircleEffectData = null;
    /// <summary>
    /// 聖盾エフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefShieldEffectData = null;
    /// <summary>
    /// 魔拘エフェクトのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefBindEffectData = null;
    /// <summary>
    /// ロックオンのデータ
    /// </summary>
    [SerializeField]
    private EffectDataBase[] RefCannonTargetEffectData = null;
    /// <summary>
    /// ショットディレイで使用するオブジェクトのデータ
    /// </summary>
    [SerializeField]
    private EnemyDamageObjectData[] RefEnemyDamageObjectData = null;
    /// <summary>
    /// ドロップアイテムで使用するオブジェクトのデータ
    /// </summary>
    [SerializeField]
    private ItemObjectData[] RefItemObjectData = null;
    /// <summary>
    /// ユニットソウルアイコン
    /// </summary>
    public GameObject RefUnitSoulIcon = null;
    /// <summary>
    /// 装備アイコン
    /// </summary>
    public GameObject RefEquipIcon = null;
    /// <summary>
    /// 報酬アイコン
    /// </summary>
    public GameObject RefRewardIcon = null;
    /// <summary>
    /// バリアアイコンのデータ
    /// </summary>
    [SerializeField]
    private ShieldIconObjectData RefShieldIconObjectData = null;
    /// <summary>
    /// チャージスキルゲージのデータ
    /// </summary>
    [SerializeField]
    private ChargeSkillLabelObjectData RefChargeSkillLabelObjectData = null;
    /// <summary>
    /// 継続アイコンのデータ
    /// </summary>
    [SerializeField]
    private ShieldIconObjectData RefEnduranceIconObjectData = null;
    /// <summary>
    /// スキル封印アイコンのデータ
    /// </summary>
    [SerializeField]
    private ShieldIconObjectData RefUnbindTimeIconObjectData = null;
    /// <summary>
    /// エレメントカウンター防壁アイコンのデータ
    /// </summary>
    [SerializeField]
    private ShieldIconObjectData RefElementCounterShieldIconObjectData = null;
    /// <summary>
    /// ジャストチャンスアイコンのデータ
    /// </summary>
    [SerializeField]
    private ShieldIconObjectData RefIncreaseWaitTimeIconObjectData = null;
    /// <summary>
    /// 重力フィールドアイコンのデータ
    /// </summary>
    [SerializeField]
    private ShieldIconObjectData RefSlowPlayerIconObjectData = null;
    /// <summary>
    /// パルスフィールドアイコンのデータ
    /// </summary>
    [SerializeField]
    private ShieldIconObjectData RefDecreaseShotChangeTimeIconObjectData = null;
    /// <summary>
    /// 背景エフェクトアニメーションクリップ
    /// </summary>
    public AnimationClip RefBGEffectLoopAnm = null;
    /// <summary>
    /// 背景エフェクトアニメーションコントローラ
    /// </summary>
    public RuntimeAnimatorController RefBGEffectLoopAnmCtrl = null;
    /// <summary>
    /// カメラのシェイクアニメーションクリップ
    /// </summary>
    public CameraShakeAnimClipData[] RefCameraShakeAnimCip = null;
    /// <summary>
    /// エフェクトのプレファブ化（フレームレート低下改善中）
    /// </summary>
    public GameObject RefPreRenderCameraPf = null;
    /// <summary>
    /// 敵専属スキルカウンター時のエフェクト
    /// </summary>
    public GameObject EnemySkillCounterInEffect = null;
    /// <summary>
    /// 敵専属スキルカウンター時のエフェクト
    /// </summary>
    public GameObject EnemySkillCounterOutEffect = null;
    /// <summary>
    /// キャッシュするユニットの元
    /// </summary>
    public GameObject RefRecycleUnitModel = null;
    /// <summary>
    /// ユニットのモデルコントローラ
    /// </summary>
    public GameObject RefRecycleUnitModelCtrl = null;
    #endregion

    #region 内部クラス
    #region エフェクトデータのベース
    /// <summary>
    /// エフェクトの素データ
    /// </summary>
    [System.Serializable]
    public class EffectDataBase {
        /// <summary>
        /// エフェクトのパス
        /// </summary>
        public string RefEffectPath = null;
        /// <summary>
        /// en:how many reserve to effect at battle. / ja:エフェクトを戦闘中何個事前確保するか
        /// </summary>
        public int ReserveCount = 0;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EffectDataBase() {
            IsPreRender = false;
        }
        /// <summary>
        /// An auto-property, so Unity does not serialize it; it starts false in the constructor and
        /// PreRenderCreate sets it after playing one instance of this entry, so later PreRender
        /// passes skip the entry for as long as this data object lives.
        /// </summary>
        public bool IsPreRender { get; set; }
    }
    #endregion
    #region 汎用エフェクト
    /// <summary>
    /// 汎用エフェクトのID定義
    /// </summary>
    public enum CommonEffectID : int {
        /// <summary>
        /// Values are implicit, 0 to 7, and GetCommonEffect uses them directly as positions in
        /// RefCommonEffectData and CommonEffectList; the KEY field of each data entry is never read
        /// in lookups, so the inspector array order must follow this enum.
        /// </summary>
        ShieldResistEffect,
        SkillActiveEffect,
        Sweat01Effect,
        Sweat02Effect,
        Sweat03Effect,
        SkillBreakEffect,
        SkillBreakWord,
        SkillBreakLabelWord,
    }
    /// <summary>
    /// 汎用エフェクトのデータ定義
    /// </summary>
    [System.Serializable]
    public class CommonEffectData : EffectDataBase {
        /// <summary>
        /// 汎用エフェクトのKEY
        /// </summary>
        public CommonEffectID KEY;
    }
    /// <summary>
    /// 汎用ショットエフェクトのID定義
    /// </summary>
    public enum CommonShotEffectID : int {
        /// <summary>
        /// Implicit values 0 to 7 act as positions in RefCommonShotEffectData via
        /// GetCommonShotEffect; this pool exists only when the reduction option was on when
        /// CreateEffect ran, otherwise CommonShotEffectList stays null.
        /// </summary>
        DeathEffectText,
        HitEffectInvalid,
        HitSlashEffect,
        HitBlowEffect,
        HitPiercingEffect,
        HitMagicEffect,
        HitExplosionEffect,
        HitDefaultEffect,
    }
    /// <summary>
    /// 汎用ショットエフェクトのデータ定義
    /// </summary>
    [System.Serializable]
    public class CommonShotEffectData : EffectDataBase {
        /// <summary>
        /// 汎用ショットエフェクトのKEY
        /// </summary>
        public CommonShotEffectID KEY;
    }
    #endregion
    #region レーザーの構えのエフェクト
    /// <summary>
    /// レーザーの構えのエフェクトのID定義
    /// </summary>
    public enum LaserEffectID : int {
        /// <summary>
        /// GetLaserShotForetasteEffect casts these values straight to indices into
        /// RefLaserShotForetasteEffectData, so PlayerLaserForetaste is slot 0 and
        /// PlayerBeamForetaste is slot 4 of that array.
        /// </summary>
        PlayerLaserForetaste,
        EnemyLaserForetaste,
        EnemyLaserLoop,
        EnemyLaserEnd,
        PlayerBeamForetaste,
    }
    /// <summary>
    /// レーザーの構えのエフェクトのデータ定義
    /// </summary>
    [System.Serializable]
    public class LaserShotForetasteEffectData : EffectDataBase {
        /// <summary>
        /// レーザーの構えのKEY
        /// </summary>
        public LaserEffectID KEY;
    }
    /// <summary>
    /// レーザーのエフェクトのID定義
    /// </summary>
    public enum LaserEffectIndex : int {
        /// <summary>
        /// These are slot positions in RefLaserShotEffectData, read by GetELaserShotEffect;
        /// SetLaserShotReserveCount raises exactly slots 1 and 2 for multi-hit lasers, so the
        /// reserve covers these two entries, while slot 0 gets no shot-driven reserve.
        /// </summary>
        Loop = 1,
        End = 2,
    }
    #endregion

    #region 死亡エフェクト
    /// <summary>
    /// 死亡エフェクトのID定義
    /// </summary>
    public enum EnemyDieEffectID : int {
        /// <summary>
        /// Values 0 to 3 index RefEnemyDieEffectData through GetEnemyDieEffect; that pool is built
        /// only when the reduction option is on at creation time.
        /// </summary>
        EnemyDieSmokeS,
        EnemyDieSmokeM,
        EnemyDieSmokeL,
        EnemyDieSmokeLL,
    }
    /// <summary>
    /// 死亡エフェクトのデータ定義
    /// </summary>
    [System.Serializable]
    public class EnemyDieEffectData : EffectDataBase {
        /// <summary>
        /// KEY
        /// </summary>
        public EnemyDieEffectID KEY;
    }
    #endregion

    #region コンボショットのエフェクト
    /// <summary>
    /// コンボショットエフェクトのID定義
    /// </summary>
    public enum ComboShotEffectID : int {
        /// <summary>
        /// GetComboShotEffect casts these to positions in RefComboShotEffectData, so inspector
        /// order has to follow this enum.
        /// </summary>
        MuzzleFireEffect,
        ChargeEffect,
        ChargeMaxEffect,
        ShotHitEffect,
    }
    /// <summary>
    /// コンボショットエフェクトのデータ定義
    /// </summary>
    [System.Serializable]
    public class ComboShotEffectData : EffectDataBase {
        /// <summary>
        /// コンボショットエフェクトのKEY
        /// </summary>
        public ComboShotEffectID KEY;
    }
    #endregion
    #region ドロップアイテムのエフェクト
    /// <summary>
    /// ドロップアイテム種類のID定義
    /// </summary>
    public enum ItemType : int {
        /// <summary>
        /// Unlike the other enums this is not an array index; GetItemEffect switches on it to pick
        /// which of five pools to use, and any value outside the list falls into the Item branch.
        /// </summary>
        Item,
        ItemCatch,
        Unit,
        Equip,
        Reward,
    }
    #endregion
    #region スキルのエフェクト
    /// <summary>
    /// スキルエフェクトのID定義
    /// </summary>
    public enum SkillEffectID : int {
        /// <summary>
        /// Used as positions in RefSkillEffectData both by GetSkillEffect and by the reserve reset
        /// and set methods, so reordering members moves every reserve count onto a different
        /// effect.
        /// </summary>
        RecoverSendNormal,
        RecoverSendCritical,
        RecoverReceive,
        ShieldSendNormal,
        ShieldSendCritical,
        ShieldReceive,
        SkillStartNormal,
        SkillStartCritical,
        BlackCurtain,
        BlackCurtainBegin,
        EnemySkillCancelSendNormal,
        EnemySkillCancelSendCritical,
        EnemyDefenseDownSendNormal,
        EnemyDefenseDownSendCritical,
        EnemyDefenseDownReceive,
        RecoverShotTimeSendNormal,
        RecoverShotTimeSendCritical,
        RecoverShotTimeReceive,
        RecoverShotTimeIconReceive,
        ChargeSkillSendNormal,
        ChargeSkillSendCritical,
        ChargeSkillReceive,
        ChargeSkillIconReceive,
        ReinforceAttackSkillSendNormal,
        ReinforceAttackSkillSendCritical,
        ReinforceAttackSkillReceive,
        ReinforceAttackSkillIconReceive,
        EnemySpAttackAuraBegin,
        EnemySpAttackAuraLoop,
        EnemySpAttackAuraAttack,
        EnemySpAttackAuraAttackColor,
        EnemyElementChange,
        ShotChange,
        FeverSend,
        FeverReceive,
        EnemyDefenseDownIconReceive,
    }
    #endregion
    #region ショットディレイで使用するオブジェクトのデータ
    /// <summary>
    /// ショットディレイで使用するオブジェクトのID定義
    /// </summary>
    public enum EnemyDamageID : int {
        /// <summary>
        /// Values 0, 1 and 2 are the positions GetEnemyDamageObject uses in both
        /// EnemyDamageObjectList and RefEnemyDamageObjectData.
        /// </summary>
        Normal,
        Critical,
        Resist
    }
    /// <summary>
    /// ショットディレイで使用するオブジェクトのデータ定義
    /// </summary>
    [System.Serializable]
    public class EnemyDamageObjectData {
        /// <summary>
        /// オブジェクト
        /// </summary>
        public GameObject RefObject = null;
        /// <summary>
        /// en:how many reserve to object at battle. / ja:オブジェクトを戦闘中何個事前確保するか
        /// </summary>
        public int ReserveCount = 0;
        /// <summary>
        /// ID
        /// </summary>
        public EnemyDamageID KEY;
    }
    #endregion
    #region ドロップアイテムで使用するオブジェクトのデータ
    /// <summary>
    /// ドロップアイテムで使用するオブジェクトのデータ定義
    /// </summary>
    [System.Serializable]
    public class ItemObjectData {
        /// <summary>
        /// オブジェクト
        /// </summary>
        public GameObject RefObject = null;
        /// <summary>
        /// en:how many reserve to object at battle. / ja:オブジェクトを戦闘中何個事前確保するか
        /// </summary>
        public int ReserveCount = 0;
    }
    #endregion
    #region バリアアイコンのデータ
    /// <summary>
    /// バリアアイコンのオブジェクト定義
    /// </summary>
    [System.Serializable]
    public class ShieldIconObjectData {
        /// <summary>
        /// オブジェクト
        /// </summary>
        public GameObject RefObject = null;
        /// <summary>
        /// en:how many reserve to object at battle. / ja:オブジェクトを戦闘中何個事前確保するか
        /// </summary>
        public int ReserveCount = 0;
    }
    #endregion

    #region チャージスキルゲージのデータ
    /// <summary>
    /// チャージスキルゲージのオブジェクト定義
    /// </summary>
    [System.Serializable]
    public class ChargeSkillLabelObjectData {
        /// <summary>
        /// オブジェクト
        /// </summary>
        public GameObject RefObject = null;
        /// <summary>
        /// en:how many reserve to object at battle. / ja:オブジェクトを戦闘中何個事前確保するか
        /// </summary>
        public int ReserveCount = 0;
    }
    #endregion
    #region カメラのアニメーションクリップのデータ
    /// <summary>
    /// カメラのアニメーションクリップのデータ定義
    /// </summary>
    [System.Serializable]
    public class CameraShakeAnimClipData {
        /// <summary>
        /// アニメーションのクリップ。X座標で0〜1の値を取ります。
        /// </summary>
        public AnimationClip clip = null;
        /// <summary>
        /// KEY
        /// </summary>
        public DRConstant.CameraShakeAnimID KEY;
    }
    #endregion
    #endregion
    #region シングルトン化
    /// <summary>
    /// 自身のインスタンス
    /// </summary>
    public static DRObjectRecycleManager Inst { get; private set; }
    #endregion
    #region メンバー変数
    /// <summary>
    /// 初期化終了したか
    /// </summary>
    public bool IsEndInitializeSetting { get; private set; }
    /// <summary>
    /// 最初のプリレンダ設定か
    /// </summary>
    private bool IsFirstPreRender = true;
    #region リスト
    // 汎用エフェクト
    /// <summary>
    /// 汎用エフェクト
    /// </summary>
    private List<List<DRRecycleEffect>> CommonEffectList;
    /// <summary>
    /// 汎用ショットエフェクト
    /// </summary>
    private List<List<DRRecycleEffect>> CommonShotEffectList;


    // ハルペナのレーザーの構え
    /// <summary>
    /// プレイヤーレーザー・エレメントビーム構えエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> LaserShotForetasteEffectList;
    /// <summary>
    /// 敵のエネルギー詠唱、レーザー詠唱エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemyForetasteEffectList;


    // 通常ショットのエフェクト
    /// <summary>
    /// プレイヤー用通常ショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> NormalShotEffectList;
    /// <summary>
    /// 岩男用プレイヤー用通常ショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> IwaoNormalShotEffectList;
    /// <summary>
    /// 敵用通常ショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemyNormalShotEffectList;
    /// <summary>
    /// 敵用カスタム通常ショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemyCustomShotEffectList;


    // レーザーショットのエフェクト
    /// <summary>
    /// プレイヤー用レーザーショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> LaserShotEffectList;
    /// <summary>
    /// 武将レーザーショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> SamuraiLaserShotEffectList;
    /// <summary>
    /// 魔王レーザーショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> DemonLaserShotEffectList;
    /// <summary>
    /// ロックレーザーショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> LockLaserShotEffectList;


    // ブーメランエフェクト
    /// <summary>
    /// ブーメランショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> BoomerangShotEffectList;
    /// <summary>
    /// ホーミングレーザーショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> HomingLaserShotEffectList;


    // 爆発弾エフェクト
    /// <summary>
    /// プレイヤー用爆発弾エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ExplosionBulletEffectList;
    /// <summary>
    /// プレイヤー用爆発弾破壊エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ExplosionDestroyEffectList;
    /// <summary>
    /// プレイヤー用爆発弾着弾エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ExplosionHitEffectList;
    /// <summary>
    /// プレイヤー用爆発弾構えエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ExplosionForetasteEffectList;
    /// <summary>
    /// プレイヤー用爆発弾ショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ExplosionShotEffectList;
    /// <summary>
    /// プレイヤー用竜人爆発弾エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ExplosionDragonEffectList;
    /// <summary>
    /// プレイヤー用竜人爆発弾ショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> DragonExplosionShotEffectList;

    /// <summary>
    /// プレイヤー用ダメージエリア弾エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> DamageAreaBulletEffectList;
    /// <summary>
    /// プレイヤー用ダメージエリア破壊エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> DamageAreaDestroyEffectList;
    /// <summary>
    /// プレイヤー用ダメージエリア着弾エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> DamageAreaHitEffectList;
    /// <summary>
    /// プレイヤー用ダメージエリア構えエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> DamageAreaForetasteEffectList;

    /// <summary>
    /// プレイヤー用斬りショットの銃弾モデルリスト
    /// </summary>
    private List<List<DRRecycleEffect>> SlashShotBulletList;
    /// <summary>
    /// プレイヤー用斬りショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> SlashShotEffectList;
    /// <summary>
    /// プレイヤー用連続斬りエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ContinuouslySlashBulletEffectList;
    /// <summary>
    /// プレイヤー用連続斬りエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ContinuouslySlashHitEffectList;
    /// <summary>
    /// プレイヤー用反射レーザーショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ReflectionLaserEffectList;

    /// <summary>
    /// 敵用爆発弾ショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemyExplosionBulletEffectList;
    /// <summary>
    /// 敵用爆発弾ショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemyExplosionDestroyEffectList;
    /// <summary>
    /// 敵用爆発弾ショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemyExplosionHitEffectList;
    /// <summary>
    /// 敵用爆発弾ショット構えエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemyExplosionForetasteEffectList;
    /// <summary>
    /// 敵用爆発弾ショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemyExplosionShotEffectList;
    /// <summary>
    /// 敵用必殺弾リスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemySpecialBulletEffectList;
    /// <summary>
    /// 敵用地形ダメージ必殺弾リスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemyDamageSpBulletEffectList;
    /// <summary>
    /// 敵用必殺弾リスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemySpecialDestroyEffectList;
    /// <summary>
    /// 敵用構え弾リスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemySpecialForetasteEffectList;
    /// <summary>
    /// 敵用必殺弾リスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemySpecialShootEffectList;


    // バレットタイムエフェクト
    /// <summary>
    /// プレイヤー用バレットタイムエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> BulletTimeEffectList;

    // オプションショットエフェクト
    /// <summary>
    /// プレイヤー用オプションショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ShotOptionEffectList;

    // フィールドショットエフェクト
    /// <summary>
    /// プレイヤー用フィールドショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ShotFieldEffectList;

    // グレードショットエフェクト
    /// <summary>
    /// プレイヤー用グレードショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> GradeShotEffectList;

    // コンボショットのエフェクト
    /// <summary>
    /// コンボショットエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ComboShotEffectList;
    /// <summary>
    /// 敵死亡エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemyDieEffectList;

    /// <summary>
    /// フィーバー中の攻撃エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> FeverPlayerAttackEffectList;

    /// <summary>
    /// ドロップアイテムエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ItemEffectList;
    /// <summary>
    /// ドロップアイテム(キューブ)リスト
    /// </summary>
    private List<List<DRRecycleEffect>> EquipEffectList;
    /// <summary>
    /// ドロップアイテム(リボン)リスト
    /// </summary>
    private List<List<DRRecycleEffect>> RewardEffectList;
    /// <summary>
    /// ドロップアイテム档リスト
    /// </summary>
    private List<List<DRRecycleEffect>> ItemCatchEffectList;
    /// <summary>
    /// ドロップアイテム档リスト
    /// </summary>
    private List<List<DRRecycleEffect>> UnitEffectList;

    /// <summary>
    /// スキルエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> SkillEffectList;

    /// <summary>
    /// バリアエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> EnemyBarrierEffectList;
    /// <summary>
    /// 毒霧エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> VenomEffectList;
    /// <summary>
    /// 呪縛エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> CurseEffectList;
    /// <summary>
    /// 逃走エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> EscapeEffectList;
    /// <summary>
    /// 水踊エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> WaterFieldEffectList;
    /// <summary>
    /// 闇陣エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> DarkFieldEffectList;
    /// <summary>
    /// 光陣エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> LightFieldEffectList;
    /// <summary>
    /// 幻惑エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> BuzzEffectList;
    /// <summary>
    /// エレメントチャージリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ChargeEffectList;
    /// <summary>
    /// 喚陣エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> MagicCircleEffectList;
    /// <summary>
    /// 聖盾エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> ShieldEffectList;
    /// <summary>
    /// 魔拘エフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> BindEffectList;
    /// <summary>
    /// ロックオンエフェクトリスト
    /// </summary>
    private List<List<DRRecycleEffect>> CannonTargetEffectList;

    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadCommonEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadCommonShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadLaserShotForetasteEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemyForetasteEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadNormalShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadIwaoNormalShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemyNormalShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemyCustomShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadLaserShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadSamuraiLaserShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadDemonLaserShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadLockLaserShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadBoomerangShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadHomingLaserShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadExplosionBulletEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadExplosionDestroyEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadExplosionHitEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadExplosionForetasteEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadExplosionShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadExplosionDragonEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadDragonExplosionShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadDamageAreaBulletEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadDamageAreaDestroyEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadDamageAreaHitEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadDamageAreaForetasteEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadSlashShotBulletList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadSlashShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadContinuouslySlashBulletEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadContinuouslySlashHitEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadReflectionLaserEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemyExplosionBulletEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemyExplosionDestroyEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemyExplosionHitEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemyExplosionForetasteEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemyExplosionShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemySpecialBulletEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemyDamageSpBulletEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemySpecialDestroyEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemySpecialForetasteEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemySpecialShootEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadBulletTimeEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadShotOptionEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadShotFieldEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadGradeShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadComboShotEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemyDieEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadFeverPlayerAttackEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadItemEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEquipEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadRewardEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadItemCatchEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadUnitEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadSkillEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEnemyBarrierEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadVenomEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadCurseEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadEscapeEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadWaterFieldList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadDarkFieldList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadLightFieldList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadBuzzList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadChargeList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadMagicCircleEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadShieldEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadBindEffectList;
    /// <summary>
    /// Load用のエフェクトプレファブ
    /// </summary>
    private List<GameObject> LoadCannonTargetEffectList;

    // オブジェクト
    /// <summary>
    /// 敵ダメージオブジェクトリスト、現在はショットディレイ文字で使用しています。
    /// </summary>
    private List<List<DRRecycleEnemyDamage>> EnemyDamageObjectList;
    /// <summary>
    /// オブジェクトリスト
    /// </summary>
    private List<List<DRRecycleItem>> ItemObjectList;

    /// <summary>
    /// バリアアイコンオブジェクトリスト
    /// </summary>
    private List<DRRecycleShieldIcon> ShieldIconObjectList;

    /// <summary>
    /// 継続アイコンオブジェクトリスト
    /// </summary>
    private List<DRRecycleShieldIcon> EnduranceIconObjectList;
    /// <summary>
    /// スキル封印アイコンオブジェクトリスト 
    /// </summary>
    private List<DRRecycleShieldIcon> UnbindTimeIconObjectList;
    /// <summary>
    /// エレメントカウンター防壁アイコンオブジェクトリスト
    /// </summary>
    private List<DRRecycleShieldIcon> ElementCounterShieldIconObjectList;
    /// <summary>
    ///  ジャストチャンスアイコンオブジェクトリスト。
    /// </summary>
    private List<DRRecycleShieldIcon> IncreaseWaitTimeIconObjectList;
    /// <summary>
    /// 重力フィールドアイコンオブジェクトリスト
    /// </summary>
    private List<DRRecycleShieldIcon> SlowPlayerIconObjectList;
    /// <summary>
    /// パルスフィールドアイコンオブジェクトリスト
    /// </summary>
    private List<DRRecycleShieldIcon> DecreaseShotChangeTimeIconObjectList;
    /// <summary>
    /// チャージスキルゲージオブジェクトリスト
    /// </summary>
    private List<DRRecycleChargeSkillLabel> ChargeSkillLabelObjectList;

    /// <summary>
    /// Load用のトレイル
    /// </summary>
    private List<GameObject> LoadTrailList;
    /// <summary>
    /// 事前に設定した外観に変更したキューブを保管しているリスト
    /// </summary>
    private List<GameObject> LoadCacheDropItemList;
    /// <summary>
    /// Load用のドロップアイテムのスケール
    /// </summary>
    private List<float> LoadItemScaleList;
    /// <summary>
    /// Client-side positions in RefItemEffectData produced by ConvertToClientEffectID; position j
    /// matches entry j of the quest's EnemyDropTextureChangeList, which GetDropItemPrefab relies on
    /// when it picks the texture entry by the same position. Stays null when the quest has no
    /// change set.
    /// </summary>
    private List<int> ChangeClientList;

    /// <summary>
    /// 自身の参照
    /// </summary>
    private Transform MyTransform;
    /// <summary>
    /// キャッシュするユニットモデルたち
    /// </summary>
    private DRRecycleUnitModel RecycleUnitModel;
    /// <summary>
    /// キャッシュするエネミーユニットモデルたち
    /// </summary>
    private DRRecycleUnitModel RecycleEnemyUnitModel;

    /// <summary>
    /// 読み込み中のプレファブのカウント
    /// </summary>
    private int playCount = 0;
    /// <summary>
    /// コルーチンの処理中の型
    /// </summary>
    private int state = 0;
    #endregion
    #endregion

    #region Start/OnStartScene/update

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start() {
        // Only the first instance to start becomes Inst; MyTransform is assigned on this path
        // alone, and every pooled instance made later is parented under it.
        if (Inst == null) {
            Inst = this;
            MyTransform = transform;
        }
    }

    /// <summary>
    /// シーン開始後に呼ばれる処理
    /// </summary>
    private void OnStartScene() {
        // Returns at once; the started coroutine does its own waiting for the other managers, and
        // it runs only while this component's GameObject stays active.
        StartCoroutine(CreateEffect());
    }
    #endregion

    #region OnFinishScene
    /// <summary>
    /// 破壊
    /// </summary>
    public void OnFinishSceneAfter() {
        #region 消去(エフェクト)
        #region 汎用エフェクトのデストロイ
        // Each effect pool goes through DestroyList, which destroys the pooled instances and,
        // through ref, sets both the pool field and its Load prefab list field to null; pools
        // never built in this scene, such as those skipped by the reduction option, are already
        // null and are passed over.
        DestroyList(ref CommonEffectList, ref LoadCommonEffectList);
        #endregion
        #region 汎用ショットエフェクトのデストロイ
        DestroyList(ref CommonShotEffectList, ref LoadCommonShotEffectList);
        #endregion
        #region レーザー構えショットエフェクトのデストロイ
        DestroyList(ref LaserShotForetasteEffectList, ref LoadLaserShotForetasteEffectList);
        #endregion
        #region 敵用構えショットエフェクトのデストロイ
        DestroyList(ref EnemyForetasteEffectList, ref LoadEnemyForetasteEffectList);
        #endregion
        #region 通常ショットのエフェクトのデストロイ
        DestroyList(ref NormalShotEffectList, ref LoadNormalShotEffectList);
        #endregion
        #region 岩男の通常ショットのエフェクトのデストロイ
        DestroyList(ref IwaoNormalShotEffectList, ref LoadIwaoNormalShotEffectList);
        #endregion
        #region 敵用通常ショットのエフェクトのデストロイ
        DestroyList(ref EnemyNormalShotEffectList, ref LoadEnemyNormalShotEffectList);
        // The enemy normal and enemy custom shot pools are torn down together because
        // GetEnemyNormalShotEffect can hand out from either of them.
        DestroyList(ref EnemyCustomShotEffectList, ref LoadEnemyCustomShotEffectList);
        #endregion
        #region レーザーショットのエフェクトのデストロイ
        DestroyList(ref LaserShotEffectList, ref LoadLaserShotEffectList);
        #endregion
        #region 武将レーザーショットのエフェクトのデストロイ
        DestroyList(ref SamuraiLaserShotEffectList, ref LoadSamuraiLaserShotEffectList);
        #endregion
        #region 魔王レーザーショットのエフェクトのデストロイ
        DestroyList(ref DemonLaserShotEffectList, ref LoadDemonLaserShotEffectList);
        #endregion
        #region ロックレーザーショットのエフェクトのデストロイ
        DestroyList(ref LockLaserShotEffectList, ref LoadLockLaserShotEffectList);
        #endregion
        #region ブーメランショットエフェクトのデストロイ
        DestroyList(ref BoomerangShotEffectList, ref LoadBoomerangShotEffectList);
        #endregion
        #region ホーミングレーザーショットのエフェクトのデストロイ
        DestroyList(ref HomingLaserShotEffectList, ref LoadHomingLaserShotEffectList);
        #endregion
        #region 爆発弾ショットのエフェクトのデストロイ
        DestroyList(ref ExplosionBulletEffectList, ref LoadExplosionBulletEffectList);
        #endregion
        #region 爆発弾ショットのエフェクトのデストロイ
        DestroyList(ref ExplosionDestroyEffectList, ref LoadExplosionDestroyEffectList);
        #endregion
        #region 爆発弾ショットのエフェクトのデストロイ
        DestroyList(ref ExplosionHitEffectList, ref LoadExplosionHitEffectList);
        #endregion
        #region 爆発弾ショットのエフェクトのデストロイ
        DestroyList(ref ExplosionForetasteEffectList, ref LoadExplosionForetasteEffectList);
        #endregion
        #region 爆発弾ショットのエフェクトのデストロイ
        DestroyList(ref ExplosionShotEffectList, ref LoadExplosionShotEffectList);
        #endregion
        #region 竜人用爆発弾ショットのエフェクトのデストロイ
        DestroyList(ref ExplosionDragonEffectList, ref LoadExplosionDragonEffectList);
        #endregion
        #region 竜人用爆発弾ショットのエフェクトのデストロイ
        DestroyList(ref DragonExplosionShotEffectList, ref LoadDragonExplosionShotEffectList);
        #endregion
        #region 敵用爆発弾ショットのエフェクトのデストロイ
        DestroyList(ref EnemyExplosionBulletEffectList, ref LoadEnemyExplosionBulletEffectList);
        #endregion
        #region 敵用爆発弾ショットのエフェクトのデストロイ
        DestroyList(ref EnemyExplosionDestroyEffectList, ref LoadEnemyExplosionDestroyEffectList);
        #endregion
        #region 敵用爆発弾ショットのエフェクトのデストロイ
        DestroyList(ref EnemyExplosionHitEffectList, ref LoadEnemyExplosionHitEffectList);
        #endregion
        #region 敵用爆発弾ショットのエフェクトのデストロイ
        DestroyList(ref EnemyExplosionForetasteEffectList, ref LoadEnemyExplosionForetasteEffectList);
        #endregion
        #region 敵用爆発弾ショットのエフェクトのデストロイ
        DestroyList(ref EnemyExplosionShotEffectList, ref LoadEnemyExplosionShotEffectList);
        #endregion
        #region 敵用必殺のエフェクトのデストロイ
        DestroyList(ref EnemySpecialBulletEffectList, ref LoadEnemySpecialBulletEffectList);
        #endregion
        #region 敵用必殺のエフェクトのデストロイ
        DestroyList(ref EnemyDamageSpBulletEffectList, ref LoadEnemyDamageSpBulletEffectList);
        #endregion
        #region 敵用必殺のエフェクトのデストロイ
        DestroyList(ref EnemySpecialDestroyEffectList, ref LoadEnemySpecialDestroyEffectList);
        #endregion
        #region 敵用必殺のエフェクトのデストロイ
        DestroyList(ref EnemySpecialForetasteEffectList, ref LoadEnemySpecialForetasteEffectList);
        #endregion
        #region 敵用必殺のエフェクトのデストロイ
        DestroyList(ref EnemySpecialShootEffectList, ref LoadEnemySpecialShootEffectList);
        #endregion
        #region バレットタイムショットのエフェクトのデストロイ
        DestroyList(ref BulletTimeEffectList, ref LoadBulletTimeEffectList);
        #endregion
        #region オプションショットのエフェクトのデストロイ
        DestroyList(ref ShotOptionEffectList, ref LoadShotOptionEffectList);
        #endregion
        #region フィールドショットのエフェクトのデストロイ
        DestroyList(ref ShotFieldEffectList, ref LoadShotFieldEffectList);
        #endregion
        #region グレードショットのエフェクトのデストロイ
        DestroyList(ref GradeShotEffectList, ref LoadGradeShotEffectList);
        #endregion
        #region コンボショットのエフェクトのデストロイ
        DestroyList(ref ComboShotEffectList, ref LoadComboShotEffectList);
        #endregion
        #region 敵死亡エフェクトのデストロイ
        DestroyList(ref EnemyDieEffectList, ref LoadEnemyDieEffectList);
        #endregion
        #region フィーバー中の攻撃エフェクトのデストロイ
        DestroyList(ref FeverPlayerAttackEffectList, ref LoadFeverPlayerAttackEffectList);
        #endregion
        #region ドロップアイテムのエフェクトのデストロイ
        DestroyList(ref ItemEffectList, ref LoadItemEffectList);
        #endregion
        #region ドロップアイテム(外装装備)のエフェクトのデストロイ
        DestroyList(ref EquipEffectList, ref LoadEquipEffectList);
        #endregion
        #region ドロップアイテム(リボン)のエフェクトのデストロイ
        DestroyList(ref RewardEffectList, ref LoadRewardEffectList);
        #endregion
        #region ドロップアイテム档のエフェクトのデストロイ
        DestroyList(ref ItemCatchEffectList, ref LoadItemCatchEffectList);
        #endregion
        #region ドロップアイテム档のエフェクトのデストロイ
        DestroyList(ref UnitEffectList, ref LoadUnitEffectList);
        #endregion
        #region スキルのエフェクトのデストロイ
        DestroyList(ref SkillEffectList, ref LoadSkillEffectList);
        #endregion
        #region ダメージエリアショットのエフェクトのデストロイ
        DestroyList(ref EnemyBarrierEffectList, ref LoadEnemyBarrierEffectList);
        #endregion
        #region ダメージエリアショットのエフェクトのデストロイ
        DestroyList(ref DamageAreaBulletEffectList, ref LoadDamageAreaBulletEffectList);
        #endregion
        #region ダメージエリアショットのエフェクトのデストロイ
        DestroyList(ref DamageAreaDestroyEffectList, ref LoadDamageAreaDestroyEffectList);
        #endregion
        #region ダメージエリアショットのエフェクトのデストロイ
        DestroyList(ref DamageAreaHitEffectList, ref LoadDamageAreaHitEffectList);
        #endregion
        #region ダメージエリアショットのエフェクトのデストロイ
        DestroyList(ref DamageAreaForetasteEffectList, ref LoadDamageAreaForetasteEffectList);
        #endregion
        #region 斬りショットの銃弾モデルのデストロイ
        DestroyList(ref SlashShotBulletList, ref LoadSlashShotBulletList);
        #endregion
        #region 斬りショットのエフェクトのデストロイ
        DestroyList(ref SlashShotEffectList, ref LoadSlashShotEffectList);
        #endregion
        #region 連続斬りショットのエフェクトのデストロイ
        DestroyList(ref ContinuouslySlashBulletEffectList, ref LoadContinuouslySlashBulletEffectList);
        #endregion
        #region 連続斬りショットのエフェクトのデストロイ
        DestroyList(ref ContinuouslySlashHitEffectList, ref LoadContinuouslySlashHitEffectList);
        #endregion
        #region 反射レーザーショットのエフェクトのデストロイ
        DestroyList(ref ReflectionLaserEffectList, ref LoadReflectionLaserEffectList);
        #endregion
        #region 毒霧のエフェクトのデストロイ
        DestroyList(ref VenomEffectList, ref LoadVenomEffectList);
        #endregion
        #region 呪縛のエフェクトのデストロイ
        DestroyList(ref CurseEffectList, ref LoadCurseEffectList);
        #endregion
        #region 逃走のエフェクトのデストロイ
        DestroyList(ref EscapeEffectList, ref LoadEscapeEffectList);
        #endregion
        #region 水踊のエフェクトのデストロイ
        DestroyList(ref WaterFieldEffectList, ref LoadWaterFieldList);
        #endregion
        #region 闇陣のエフェクトのデストロイ
        DestroyList(ref DarkFieldEffectList, ref LoadDarkFieldList);
        #endregion
        #region 光陣のエフェクトのデストロイ
        DestroyList(ref LightFieldEffectList, ref LoadLightFieldList);
        #endregion
        #region 幻惑のエフェクトのデストロイ
        DestroyList(ref BuzzEffectList, ref LoadBuzzList);
        #endregion
        #region エレメントチャージのデストロイ
        DestroyList(ref ChargeEffectList, ref LoadChargeList);
        #endregion
        #region 喚陣のエフェクトのデストロイ
        DestroyList(ref MagicCircleEffectList, ref LoadMagicCircleEffectList);
        #endregion
        #region 聖盾のエフェクトのデストロイ
        DestroyList(ref ShieldEffectList, ref LoadShieldEffectList);
        #endregion
        #region 魔拘のエフェクトのデストロイ
        DestroyList(ref BindEffectList, ref LoadBindEffectList);
        #endregion
        #region ロックオンのエフェクトのデストロイ
        DestroyList(ref CannonTargetEffectList, ref LoadCannonTargetEffectList);
        #endregion
        #endregion
        #region 消去(オブジェクト)
        #region ショットディレイ用オブジェクトの削除
        // Enemy damage and item object pools are emptied in place rather than nulled: each wrapper
        // is destroyed and each inner list cleared, while the outer list object keeps its inner
        // lists until CreateEnemyDamageObject or CreateItemObject replaces it. The field is read
        // with no null check, so CreateEffect must have built it before this runs.
        for (int i = EnemyDamageObjectList.Count - 1; i >= 0; i--) {
            for (int j = 0; j < EnemyDamageObjectList[i].Count; j++) {
                if (EnemyDamageObjectList[i][j] == null) continue;
                EnemyDamageObjectList[i][j].Destroy();
                EnemyDamageObjectList[i][j] = null;
            }
            if (EnemyDamageObjectList[i] != null) {
                EnemyDamageObjectList[i].Clear();
            }
        }
        #endregion
        #region ドロップアイテム用オブジェクトの削除
        for (int i = ItemObjectList.Count - 1; i >= 0; i--) {
            for (int j = 0; j < ItemObjectList[i].Count; j++) {
                if (ItemObjectList[i][j] == null) continue;
                ItemObjectList[i][j].Destroy();
                ItemObjectList[i][j] = null;
            }
            if (ItemObjectList[i] != null) {
                ItemObjectList[i].Clear();
            }
        }
        #endregion
        #region バリアアイコン用オブジェクトの削除
        // DestroyShieldIconList accepts null lists, so icon pools whose inspector data was missing
        // pass through without error.
        DestroyShieldIconList(ref ShieldIconObjectList);
        #endregion
        #region 継続アイコン用オブジェクトの削除
        DestroyShieldIconList(ref EnduranceIconObjectList);
        #endregion
        #region スキル封印アイコン用オブジェクトの削除
        DestroyShieldIconList(ref UnbindTimeIconObjectList);
        #endregion
        #region エレメントカウンタ防壁アイコン用オブジェクトの削除
        DestroyShieldIconList(ref ElementCounterShieldIconObjectList);
        #endregion
        #region ジャストチャンスアイコン用オブジェクトの削除
        DestroyShieldIconList(ref IncreaseWaitTimeIconObjectList);
        #endregion
        #region 重力フィールドアイコン用オブジェクトの削除
        DestroyShieldIconList(ref SlowPlayerIconObjectList);
        #endregion
        #region パルスフィールドアイコン用オブジェクトの削除
        DestroyShieldIconList(ref DecreaseShotChangeTimeIconObjectList);
        #endregion
        #region チャージスキルゲージ用オブジェクトの削除
        // Destroyed from the end toward the start and then the field is nulled; like the object
        // pools above, it is read without a null check and so has to exist.
        for (int i = ChargeSkillLabelObjectList.Count - 1; i >= 0; i--) {
            if (ChargeSkillLabelObjectList[i] == null) continue;
            ChargeSkillLabelObjectList[i].Destroy();
            ChargeSkillLabelObjectList[i] = null;
        }
        ChargeSkillLabelObjectList = null;
        #endregion
        // Trail entries are prefabs returned by Resources.Load, which are assets rather than scene
        // instances, so only the references are released.
        if (LoadTrailList != null) {
            for ( int i = LoadTrailList.Count - 1; i >= 0; i-- ) {
                if ( LoadTrailList[i] == null ) continue;
                LoadTrailList[i] = null;
            }
            LoadTrailList.Clear();
            LoadTrailList = null;
        }
        // Unlike trails, these cubes are scene objects created in GetDropItemPrefab, so they are
        // destroyed here.
        if( LoadCacheDropItemList != null ) {
            for ( int i = LoadCacheDropItemList.Count - 1; i >= 0; i-- ) {
                if ( LoadCacheDropItemList[i] == null ) continue;
                Destroy( LoadCacheDropItemList[i] );
                LoadCacheDropItemList[i] = null;
            }
            LoadCacheDropItemList.Clear();
            LoadCacheDropItemList = null;
        }
        if( LoadItemScaleList != null ) {
            LoadItemScaleList.Clear();
            LoadItemScaleList = null;
        }
        // Nulling this makes a later SetupItem without a change set take the plain Resources path
        // in GetDropItemPrefab.
        if (ChangeClientList != null) {
            ChangeClientList.Clear();
            ChangeClientList = null;
        }
        // The player unit holder is destroyed here; the enemy holder is handled by
        // CreateEnemyUnitModel, which destroys any previous holder before making a new one.
        if (RecycleUnitModel != null) {
           Destroy(RecycleUnitModel.gameObject);
        }
        #endregion
        #region Other
        #region 初期化終了フラグの削除
        // Cleared last so that code polling IsEndInitializeSetting sees true only while the pools
        // exist.
        IsEndInitializeSetting = false;
        #endregion
        #endregion
    }
    #endregion

    #region 他クラスとの連携用メソッド

    /// <summary>
    /// エフェクトを生成を管理するコルーチン
    /// </summary>
    /// <returns></returns>
    private IEnumerator CreateEffect() {
        // In shot viewer mode the wait is skipped. Otherwise the loop yields first, so at least
        // one frame passes, then requires all three managers to exist and report their own
        // initialization done; SetAllShotEffectReserveCount reads player gun and skill data, so
        // the player manager has to be ready before the counts below are computed.
        if (!DRBattleUtility.IsShotViewerMode) {
            while (true) {
                yield return 0;
                DREnemyManager enemy = DREnemyManager.Inst;
                DRPlayerManager player = DRPlayerManager.Inst;
                DRBGCtrl bg = DRBGCtrl.Inst;
                // A missing manager just means another frame of waiting; there is no timeout, so
                // the coroutine keeps polling until all three appear.
                if (enemy == null || player == null || bg == null) {
                    continue;
                }
                if (enemy.IsEndInitializeSetting && player.IsEndInitializeSetting && bg.IsEndInitializeSetting) {
                    break;
                }
            }
        }
        // Reset runs before set because the set methods only raise ReserveCount to a maximum, so
        // counts left from an earlier battle would survive without it; all four calls must finish
        // before Setup, which reads ReserveCount to decide how many instances to make.
        ResetShotEffectReserveCount();
        SetAllShotEffectReserveCount();
        ResetSkillEffectReserveCount();
        SetSkillEffectReserveCount();

        // Evaluates to about 0.8333 per call; this coroutine calls AddLoadedValue six times, about
        // 5.0 in total, and PreRender adds 1 five more times.
        const float addValue = (100f / 2f / 60f);
        #region -- エフェクトの生成.
        // 汎用エフェクトのRecycleEffect生成
        Setup(RefCommonEffectData, ref CommonEffectList, ref LoadCommonEffectList);
        // Each yield return 0 waits one frame, spreading the Resources.Load and Instantiate work
        // of one pool per frame.
        yield return 0;
        // Built only with the option on; when it is off, CommonShotEffectList stays null and
        // PreRender drops that pool's coroutine from its batch count.
        if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption) {
            // 汎用ショットエフェクトのRecycleEffect生成
            Setup(RefCommonShotEffectData, ref CommonShotEffectList, ref LoadCommonShotEffectList);
            yield return 0;
        }
        // レーザーショットの構えエフェクトのRecycleEffect生成.
        Setup(RefLaserShotForetasteEffectData, ref LaserShotForetasteEffectList, ref LoadLaserShotForetasteEffectList);
        yield return 0;
        // 敵用構えショットのRecycleEffect生成
        Setup(RefEnemyForetasteEffectData, ref EnemyForetasteEffectList, ref LoadEnemyForetasteEffectList);
        yield return 0;
        // 通常ショットのRecycleEffect生成
        Setup(RefNormalShotEffectData, ref NormalShotEffectList, ref LoadNormalShotEffectList);
        yield return 0;
        // 岩男専用通常ショットのRecycleEffect生成
        Setup(RefIwaoNormalShotEffectData, ref IwaoNormalShotEffectList, ref LoadIwaoNormalShotEffectList);
        yield return 0;
        // 敵専用通常ショットのRecycleEffect生成
        Setup(RefEnemyNormalShotEffectData, ref EnemyNormalShotEffectList, ref LoadEnemyNormalShotEffectList);
        yield return 0;
        // 敵専用カスタム通常ショットのRecycleEffect生成
        Setup(RefEnemyCustomShotEffectData, ref EnemyCustomShotEffectList, ref LoadEnemyCustomShotEffectList);
        yield return 0;
        // ビームショットショットのRecycleEffect生成
        Setup(RefLaserShotEffectData, ref LaserShotEffectList, ref LoadLaserShotEffectList);
        yield return 0;
        // 武将ビームショットのRecycleEffect生成
        Setup(RefSamuraiLaserShotEffectData, ref SamuraiLaserShotEffectList, ref LoadSamuraiLaserShotEffectList);
        yield return 0;
        // 魔王ビームショットのRecycleEffect生成
        Setup(RefDemonLaserShotEffectData, ref DemonLaserShotEffectList, ref LoadDemonLaserShotEffectList);
        yield return 0;
        // Progress is reported every few pools; the step size is the addValue constant above.
        DRPhaseManager.Inst.AddLoadedValue(addValue);
        // ロックビームショットのRecycleEffect生成
        Setup(RefLockLaserShotEffectData, ref LockLaserShotEffectList, ref LoadLockLaserShotEffectList);
        yield return 0;
        // ブーメランショットのRecycleEffect生成
        Setup(RefBoomerangShotEffectData, ref BoomerangShotEffectList, ref LoadBoomerangShotEffectList);
        yield return 0;
        // ホーミングレーザーのRecycleEffect生成
        Setup(RefHomingLaserShotEffectData, ref HomingLaserShotEffectList, ref LoadHomingLaserShotEffectList);
        yield return 0;
        // 爆発弾のRecycleEffect生成
        Setup(RefExplosionBulletEffectData, ref ExplosionBulletEffectList, ref LoadExplosionBulletEffectList);
        yield return 0;
        // 爆発弾の破壊のRecycleEffect生成
        Setup(RefExplosionDestroyEffectData, ref ExplosionDestroyEffectList, ref LoadExplosionDestroyEffectList);
        yield return 0;
        // 爆発弾の着弾のRecycleEffect生成
        Setup(RefExplosionHitEffectData, ref ExplosionHitEffectList, ref LoadExplosionHitEffectList);
        yield return 0;
        // 爆発弾の構えのRecycleEffect生成
        Setup(RefExplosionForetasteEffectData, ref ExplosionForetasteEffectList, ref LoadExplosionForetasteEffectList);
        yield return 0;
        // 爆発弾ショットのRecycleEffect生成
        Setup(RefExplosionShotEffectData, ref ExplosionShotEffectList, ref LoadExplosionShotEffectList);
        yield return 0;
        // 竜人爆発弾のRecycleEffect生成
        Setup(RefExplosionDragonEffectData, ref ExplosionDragonEffectList, ref LoadExplosionDragonEffectList);
        yield return 0;
        // Second of the six progress steps in this coroutine.
        DRPhaseManager.Inst.AddLoadedValue(addValue);
        // 龍魔王のオプションビームショットのRecycleEffect生成
        Setup(RefDragonExplosionShotEffectData, ref DragonExplosionShotEffectList, ref LoadDragonExplosionShotEffectList);
        yield return 0;
        // 敵用爆発弾のRecycleEffect生成
        Setup(RefEnemyExplosionBulletEffectData, ref EnemyExplosionBulletEffectList, ref LoadEnemyExplosionBulletEffectList);
        yield return 0;
        // 敵用爆発弾の破壊のRecycleEffect生成
        Setup(RefEnemyExplosionDestroyEffectData, ref EnemyExplosionDestroyEffectList, ref LoadEnemyExplosionDestroyEffectList);
        yield return 0;
        // 敵用爆発弾の着弾のRecycleEffect生成
        Setup(RefEnemyExplosionHitEffectData, ref EnemyExplosionHitEffectList, ref LoadEnemyExplosionHitEffectList);
        yield return 0;
        // 敵用爆発弾の構えのRecycleEffect生成
        Setup(RefEnemyExplosionForetasteEffectData, ref EnemyExplosionForetasteEffectList, ref LoadEnemyExplosionForetasteEffectList);
        yield return 0;
        // 敵用爆発弾ショットのRecycleEffect生成
        Setup(RefEnemyExplosionShotEffectData, ref EnemyExplosionShotEffectList, ref LoadEnemyExplosionShotEffectList);
        yield return 0;
        // バレットタイムショットのRecycleEffect生成
        Setup(RefBulletTimeEffectData, ref BulletTimeEffectList, ref LoadBulletTimeEffectList);
        yield return 0;
        // オプションショットのRecycleEffect生成
        Setup(RefShotOptionEffectData, ref ShotOptionEffectList, ref LoadShotOptionEffectList);
        yield return 0;
        // フィールドショットのRecycleEffect生成
        Setup(RefShotFieldEffectData, ref ShotFieldEffectList, ref LoadShotFieldEffectList);
        yield return 0;
        // Third progress step, reported before the grade and combo pools are built.
        DRPhaseManager.Inst.AddLoadedValue(addValue);
        // グレードショットのRecycleEffect生成
        Setup(RefGradeShotEffectData, ref GradeShotEffectList, ref LoadGradeShotEffectList);
        yield return 0;
        // コンボショットのRecycleEffect生成
        Setup(RefComboShotEffectData, ref ComboShotEffectList, ref LoadComboShotEffectList);
        yield return 0;
        // Enemy death and fever attack pools follow the same option flag; when it is off their
        // lists stay null and GetEnemyDieEffect or GetFeverPlayerAttackEffect would have no pool
        // to index.
        if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption) {
            // 敵死亡エフェクトのRecycleEffect生成
            Setup(RefEnemyDieEffectData, ref EnemyDieEffectList, ref LoadEnemyDieEffectList);
            yield return 0;
            // フィーバー中の攻撃エフェクトのRecycleEffect生成
            Setup(RefFeverPlayerAttackData, ref FeverPlayerAttackEffectList, ref LoadFeverPlayerAttackEffectList);
            yield return 0;
        }
        // SetupItem reaches CreateChangeTextureList, which reads QuestGroupData without checking
        // it, so this test guards that path. The flag is true only for Special or Triathlon quests
        // that also have a SpecialPointTable; then item slots 0 to 4 are left empty, otherwise
        // slots 15 to 19 are.
        if (DRPhaseManager.Inst.QuestGroupData != null) {
            // ドロップアイテムのRecycleEffect生成
            SetupItem(RefItemEffectData, ref ItemEffectList, ref LoadItemEffectList, (DRPhaseManager.Inst.QuestGroupData.Type == DRData.EQuestType.Special ||
                                                                                      DRPhaseManager.Inst.QuestGroupData.Type == DRData.EQuestType.Triathlon)
                                                                                     && DRPhaseManager.Inst.QuestGroupData.SpecialPointTable != null);
            yield return 0;
        }
        // The item-catch pool is also tied to the reduction option, and PreRender accounts for it
        // in batch 5.
        if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption) {
            // ドロップアイテム档のRecycleEffect生成
            Setup(RefItemCatchEffectData, ref ItemCatchEffectList, ref LoadItemCatchEffectList);
            yield return 0;
        }
        // ドロップアイテム档のRecycleEffect生成
        Setup(RefUnitEffectData, ref UnitEffectList, ref LoadUnitEffectList);
        yield return 0;
        // スキルのRecycleEffect生成
        Setup(RefSkillEffectData, ref SkillEffectList, ref LoadSkillEffectList);
        yield return 0;
        // ドロップアイテム(外装装飾)のRecycleEffect生成
        Setup(RefEquipEffectData, ref EquipEffectList, ref LoadEquipEffectList);
        yield return 0;
        // ドロップアイテム(リボン)のRecycleEffect生成
        Setup(RefRewardEffectData, ref RewardEffectList, ref LoadRewardEffectList);
        yield return 0;
        // Fourth progress step, after the item-related pools.
        DRPhaseManager.Inst.AddLoadedValue(addValue);
        // ダメージエリア弾のRecycleEffect生成
        Setup(RefDamageAreaBulletEffectData, ref DamageAreaBulletEffectList, ref LoadDamageAreaBulletEffectList);
        yield return 0;
        // ダメージエリア破壊のRecycleEffect生成
        Setup(RefDamageAreaDestroyEffectData, ref DamageAreaDestroyEffectList, ref LoadDamageAreaDestroyEffectList);
        yield return 0;
        // ダメージエリア着弾のRecycleEffect生成
        Setup(RefDamageAreaHitEffectData, ref DamageAreaHitEffectList, ref LoadDamageAreaHitEffectList);
        yield return 0;
        // ダメージエリア構えのRecycleEffect生成
        Setup(RefDamageAreaForetasteEffectData, ref DamageAreaForetasteEffectList, ref LoadDamageAreaForetasteEffectList);
        yield return 0;
        // バリアエフェクトのRecycleEffect生成
        Setup(RefEnemyBarrierEffectData, ref EnemyBarrierEffectList, ref LoadEnemyBarrierEffectList);
        yield return 0;
        // 敵用必殺のRecycleEffect生成
        Setup(RefEnemySpecialBulletEffectData, ref EnemySpecialBulletEffectList, ref LoadEnemySpecialBulletEffectList);
        yield return 0;
        // 敵用地形ダメージ必殺のRecycleEffect生成
        Setup(RefEnemyDamageSpBulletEffectData, ref EnemyDamageSpBulletEffectList, ref LoadEnemyDamageSpBulletEffectList);
        yield return 0;
        // 敵用必殺のRecycleEffect生成
        Setup(RefEnemySpecialDestroyEffectData, ref EnemySpecialDestroyEffectList, ref LoadEnemySpecialDestroyEffectList);
        yield return 0;
        // 敵用必殺のRecycleEffect生成
        Setup(RefEnemySpecialForetasteEffectData, ref EnemySpecialForetasteEffectList, ref LoadEnemySpecialForetasteEffectList);
        yield return 0;
        // 敵用必殺のRecycleEffect生成
        Setup(RefEnemySpecialShootEffectData, ref EnemySpecialShootEffectList, ref LoadEnemySpecialShootEffectList);
        yield return 0;
        // 斬りショットの銃弾モデルのRecycleEffect生成
        Setup(RefSlashShotBulletData, ref SlashShotBulletList, ref LoadSlashShotBulletList);
        yield return 0;
        // 斬りショットのRecycleEffect生成
        Setup(RefSlashShotEffectData, ref SlashShotEffectList, ref LoadSlashShotEffectList);
        yield return 0;
        // 連続斬りショットのRecycleEffect生成
        Setup(RefContinuouslySlashBulletEffectData, ref ContinuouslySlashBulletEffectList, ref LoadContinuouslySlashBulletEffectList);
        yield return 0;
        // 連続斬りショットのRecycleEffect生成
        Setup(RefContinuouslySlashHitEffectData, ref ContinuouslySlashHitEffectList, ref LoadContinuouslySlashHitEffectList);
        yield return 0;
        // 反射レーザーのRecycleEffect生成
        Setup(RefReflectionLaserEffectData, ref ReflectionLaserEffectList, ref LoadReflectionLaserEffectList);
        yield return 0;
        // 毒霧エフェクトのRecycleEffect生成
        Setup(RefVenomEffectData, ref VenomEffectList, ref LoadVenomEffectList);
        yield return 0;
        // 呪縛エフェクトのRecycleEffect生成
        Setup(RefCurseEffectData, ref CurseEffectList, ref LoadCurseEffectList);
        yield return 0;
        // 逃走エフェクトのRecycleEffect生成
        Setup(RefEscapeEffectData, ref EscapeEffectList, ref LoadEscapeEffectList);
        yield return 0;
        // 水踊フィールドエフェクトのRecycleEffect生成
        Setup(RefWaterFieldEffectData, ref WaterFieldEffectList, ref LoadWaterFieldList);
        yield return 0;
        // 闇陣フィールドエフェクトのRecycleEffect生成
        Setup(RefDarkFieldEffectData, ref DarkFieldEffectList, ref LoadDarkFieldList);
        yield return 0;
        // 光陣フィールドエフェクトのRecycleEffect生成
        Setup(RefLightFieldEffectData, ref LightFieldEffectList, ref LoadLightFieldList);
        yield return 0;
        // 幻惑フィールドエフェクトのRecycleEffect生成
        Setup(RefBuzzEffectData, ref BuzzEffectList, ref LoadBuzzList);
        yield return 0;
        // エレメントチャージのRecycleEffect生成
        Setup(RefChargeEffectData, ref ChargeEffectList, ref LoadChargeList);
        yield return 0;
        // 喚陣エフェクトのRecycleEffect生成
        Setup(RefMagicCircleEffectData, ref MagicCircleEffectList, ref LoadMagicCircleEffectList);
        yield return 0;
        // 聖盾のRecycleEffect生成
        Setup(RefShieldEffectData, ref ShieldEffectList, ref LoadShieldEffectList);
        yield return 0;
        // 魔拘のRecycleEffect生成
        Setup(RefBindEffectData, ref BindEffectList, ref LoadBindEffectList);
        yield return 0;
        // ロックオンのRecycleEffect生成
        Setup(RefCannonTargetEffectData, ref CannonTargetEffectList, ref LoadCannonTargetEffectList);
        yield return 0;
        // Fifth progress step, after the last effect pool.
        DRPhaseManager.Inst.AddLoadedValue(addValue);
        #endregion
        #region -- オブジェクトの生成
        // ショットディレイ用のオブジェクト
        CreateEnemyDamageObject();
        yield return 0;
        // ドロップアイテム用のオブジェクト
        CreateItemObject();
        yield return 0;
        // バリアアイコン用のオブジェクト
        CreateShieldIconObject();
        yield return 0;
        // 継続アイコン用のオブジェクト
        CreateEnduranceIconObject();
        yield return 0;
        // スキル封印アイコン用のオブジェクト
        CreateUnbindTimeIconObject();
        yield return 0;
        // エレメントカウンタ防壁アイコン用のオブジェクト
        CreateElementCounterShieldIconObject();
        yield return 0;
        // ジャストチャンスアイコン用のオブジェクト
        CreateIncreaseWaitTimeIconObject();
        yield return 0;
        // 重力フィールドアイコン用のオブジェクト
        CreateSlowPlayerIconObject();
        yield return 0;
        // パルスフィールドアイコン用のオブジェクト
        CreateDecreaseShotChangeTimeIconObject();
        yield return 0;
        // チャージスキルゲージ用のオブジェクト
        CreateChargeSkillLabelObject();
        #endregion
        #region -- プリレンダリング
        // Last progress step; PreRender starts as a separate coroutine and this one ends without
        // waiting, so IsEndInitializeSetting is set by PreRender, not here.
        DRPhaseManager.Inst.AddLoadedValue(addValue);
        StartCoroutine(PreRender());
        #endregion
        yield break;
    }
    #region エフェクトを管理する処理

    #region ショットナンバーと事前確保数を関連づける

    /// <summary>
    /// それぞれの使用数のカウントをリセットする.
    /// </summary>
    private void ResetShotEffectReserveCount() {
        // Only normal shot slots 4 to 13 are zeroed; slots 0 to 3 keep their inspector counts and
        // can only be raised by SetNormalShotReserveCount. ReserveCount lives on the serialized
        // data objects, so these writes replace the inspector values for the rest of the session.
        RefNormalShotEffectData[4].ReserveCount = 0;
        RefNormalShotEffectData[5].ReserveCount = 0;
        RefNormalShotEffectData[6].ReserveCount = 0;
        RefNormalShotEffectData[7].ReserveCount = 0;
        RefNormalShotEffectData[8].ReserveCount = 0;
        RefNormalShotEffectData[9].ReserveCount = 0;
        RefNormalShotEffectData[10].ReserveCount = 0;
        RefNormalShotEffectData[11].ReserveCount = 0;
        RefNormalShotEffectData[12].ReserveCount = 0;
        RefNormalShotEffectData[13].ReserveCount = 0;
        // Iwao entries are addressed by enum value minus 1000 through GetIwaoIndex, the same
        // mapping used when the counts are raised and when effects are fetched.
        RefIwaoNormalShotEffectData[GetIwaoIndex(DRData.EShotNormalEffect.IwaoBegin)].ReserveCount = 0;
        RefIwaoNormalShotEffectData[GetIwaoIndex(DRData.EShotNormalEffect.Metal)].ReserveCount = 0;
        RefIwaoNormalShotEffectData[GetIwaoIndex(DRData.EShotNormalEffect.AirShooter)].ReserveCount = 0;
        RefIwaoNormalShotEffectData[GetIwaoIndex(DRData.EShotNormalEffect.AtomicFire)].ReserveCount = 0;
        RefIwaoNormalShotEffectData[GetIwaoIndex(DRData.EShotNormalEffect.ChargeFire)].ReserveCount = 0;
        RefIwaoNormalShotEffectData[GetIwaoIndex(DRData.EShotNormalEffect.ChargeWater)].ReserveCount = 0;
        RefIwaoNormalShotEffectData[GetIwaoIndex(DRData.EShotNormalEffect.ChargeWood)].ReserveCount = 0;
        RefIwaoNormalShotEffectData[GetIwaoIndex(DRData.EShotNormalEffect.ChargeLight)].ReserveCount = 0;
        RefIwaoNormalShotEffectData[GetIwaoIndex(DRData.EShotNormalEffect.ChargeDark)].ReserveCount = 0;
        RefIwaoNormalShotEffectData[GetIwaoIndex(DRData.EShotNormalEffect.ChargeNone)].ReserveCount = 0;
        // Enemy custom entries are addressed by enum value minus 2000 through
        // GetEnemyCustomShotIndex.
        RefEnemyCustomShotEffectData[GetEnemyCustomShotIndex(DRData.EShotNormalEffect.EnemyKnight)].ReserveCount = 0;
        RefEnemyCustomShotEffectData[GetEnemyCustomShotIndex(DRData.EShotNormalEffect.EnemyWizard)].ReserveCount = 0;
        RefEnemyCustomShotEffectData[GetEnemyCustomShotIndex(DRData.EShotNormalEffect.EnemySamurai)].ReserveCount = 0;
        RefEnemyCustomShotEffectData[GetEnemyCustomShotIndex(DRData.EShotNormalEffect.EnemyNinja)].ReserveCount = 0;
        RefEnemyCustomShotEffectData[GetEnemyCustomShotIndex(DRData.EShotNormalEffect.EnemyBeast)].ReserveCount = 0;
        RefEnemyCustomShotEffectData[GetEnemyCustomShotIndex(DRData.EShotNormalEffect.EnemyGolem)].ReserveCount = 0;
        RefEnemyCustomShotEffectData[GetEnemyCustomShotIndex(DRData.EShotNormalEffect.EnemyDragon)].ReserveCount = 0;
        RefEnemyCustomShotEffectData[GetEnemyCustomShotIndex(DRData.EShotNormalEffect.EnemyAngel)].ReserveCount = 0;
        RefEnemyCustomShotEffectData[GetEnemyCustomShotIndex(DRData.EShotNormalEffect.EnemyDevil)].ReserveCount = 0;
        RefEnemyCustomShotEffectData[GetEnemyCustomShotIndex(DRData.EShotNormalEffect.EnemyWizardDeathBall)].ReserveCount = 0;
        // For these arrays every entry is zeroed, so each one gets a reserve only if a counted
        // shot raises it again.
        foreach (EffectDataBase data in RefEnemyNormalShotEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefLaserShotEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefDemonLaserShotEffectData) {
            data.ReserveCount = 0;
        }
        foreach ( EffectDataBase data in RefSamuraiLaserShotEffectData ) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefShotFieldEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefLockLaserShotEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefHomingLaserShotEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefDragonExplosionShotEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefExplosionBulletEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefExplosionDestroyEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefExplosionDragonEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefExplosionForetasteEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefExplosionShotEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefExplosionHitEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefBulletTimeEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefShotOptionEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefDamageAreaBulletEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefDamageAreaDestroyEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefDamageAreaForetasteEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefDamageAreaHitEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefSlashShotBulletData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefSlashShotEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefContinuouslySlashBulletEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefContinuouslySlashHitEffectData) {
            data.ReserveCount = 0;
        }
        foreach (EffectDataBase data in RefReflectionLaserEffectData) {
            data.ReserveCount = 0;
        }
        // Boomerang slots 1 to 3 are zeroed; slot 0 keeps its inspector count.
        RefBoomerangShotEffectData[1].ReserveCount = 0;
        RefBoomerangShotEffectData[2].ReserveCount = 0;
        RefBoomerangShotEffectData[3].ReserveCount = 0;
    }
    /// <summary>
    /// プレイヤーの使用スロット分だけのドロップアイテムのショットを算出し
    /// それぞれのエフェクトの予約数を設定する.
    /// </summary>
    private void SetAllShotEffectReserveCount() {
        // Unity's Object-to-bool conversion is false both for null and for a destroyed manager, so
        // counting is skipped and the zeroed counts from the reset stand.
        if (!DRPlayerManager.Inst) {
            return;
        }
        foreach (DRPlayerCtrl player in DRPlayerManager.Inst.RefPlayerCtrls) {
            // Each gun list is tallied on its own, so counts from GunList and GunList2 combine by
            // maximum, not by sum.
            SetShotEffectReserveCount(player.UnitData.GunSetWithEquipmentData.GunList, player.UnitData);
            SetShotEffectReserveCount(player.UnitData.GunSetWithEquipmentData.GunList2, player.UnitData);

            var skillData = player.SkillData;
            // Players whose skill swaps their shot also contribute that skill's guns, so effects
            // of the swapped-in shot are reserved too.
            if (skillData == null || skillData.IsShotChangeCategory() == false) {
                continue;
            }
            // The cast filters out shot-change skills whose action is of another class; those
            // reserve nothing extra.
            var activeSkillAction = skillData.Action as DRData.DRDataActiveSkillActionPlayerShotChange;
            if (activeSkillAction == null) {
                continue;
            }
            SetShotEffectReserveCount(activeSkillAction.GunSet.GunList, player.UnitData);
            SetShotEffectReserveCount(activeSkillAction.GunSet.GunList2, player.UnitData);
        }
    }


    /// <summary>
    /// プレイヤーの使用中ドロップアイテムのショットを算出し
    /// それぞれのエフェクトの予約数を設定する.
    /// </summary>
    /// <param name="gunList">使用中ショットデータのリスト</param>
    /// <param name="unit">使用中ショットデータのユニット</param>
    private void SetShotEffectReserveCount(List<DRData.DRDataGun> gunList, DRData.DRDataPlayerUnitInstance unit) {
        // A fresh tally per call: same-kind shots in this one list add up, but the totals then
        // only raise ReserveCount. Example: one player's list holding the same shot with bursts 2
        // and 1 gives 3, another player's gives 2, and the reserve ends at 3.
        List<ShotCountData> shotCountList = new List<ShotCountData>();
        foreach (DRData.DRDataGun gun in gunList) {
            SetShotCount(shotCountList, gun);
        }
        for (int iii = 0, iLen = shotCountList.Count; iii < iLen; iii++) {
            DRData.EShotType type = shotCountList[iii].Shot.Type;
            // ControllableField is handled exactly like Field for reserve purposes.
            if ( type == DRData.EShotType.ControllableField ) type = DRData.EShotType.Field;
            // Shot types with no case here reserve nothing, and their effects are created only on
            // demand by the getters.
            switch (type) {
                case DRData.EShotType.Normal:
                case DRData.EShotType.Arch:
                    SetNormalShotReserveCount(shotCountList[iii]);
                    break;
                case DRData.EShotType.Laser:
                    SetLaserShotReserveCount(shotCountList[iii]);
                    break;
                case DRData.EShotType.Explosive:
                case DRData.EShotType.Cannon:
                    // Explosive and Cannon share one routine, which returns early unless the shot
                    // object is a DRDataShotExplosive.
                    SetExplosiveShotReserveCount(shotCountList[iii], unit);
                    break;
                case DRData.EShotType.LockLaser:
                    SetLockLaserShotReserveCount(shotCountList[iii]);
                    break;
                case DRData.EShotType.Option:
                    SetOptionShotReserveCount(shotCountList[iii], unit);
                    break;
                case DRData.EShotType.Field:
                    SetFieldShotReserveCount(shotCountList[iii]);
                    break;
                case DRData.EShotType.Boomerang:
                    SetBoomerangShotReserveCount(shotCountList[iii]);
                    break;
                case DRData.EShotType.HomingLaser:
                    SetHomingLaserShotReserveCount(shotCountList[iii]);
                    break;
                case DRData.EShotType.BulletTime:
                    // Bullet time ignores the tallied count and reserves a fixed one instance per
                    // slot.
                    SetBulletTimeShotReserveCount();
                    break;
                case DRData.EShotType.DamageArea:
                    SetDamageAreaShotReserveCount(shotCountList[iii]);
                    break;
                case DRData.EShotType.Slash:
                case DRData.EShotType.SpinSlash:
                    SetSlashShotReserveCount(shotCountList[iii]);
                    break;
                case DRData.EShotType.ContinuouslySlash:
                    SetContinuouslySlashShotReserveCount(shotCountList[iii]);
                    break;
                case DRData.EShotType.ReflectionLaser:
                    SetReflectionLaserShotReserveCount(shotCountList[iii]);
                    break;
                case DRData.EShotType.ContinuityExplosive:
                    // Continuity explosives reuse the explosive routine and get a reserve only
                    // when the shot object casts to DRDataShotExplosive.
                    SetExplosiveShotReserveCount(shotCountList[iii], unit);
                    break;
                case DRData.EShotType.Charge:
                    SetChargeReserveCount(shotCountList[iii]);
                    break;
            }
        }
    }

    /// <summary>
    /// 現在のショット数と、同じショットがあるかチェックし
    /// ショット数を加算する.
    /// なかったらショット数を登録する.
    /// </summary>
    /// <param name="shotCountList">ショット数を登録しているリスト</param>
    /// <param name="gun">使用されているショットかどうか</param>
    private void SetShotCount(List<ShotCountData> shotCountList, DRData.DRDataGun gun) {
        // Counts are keyed by ShotCountData.IsSame, that is element plus type, so two different
        // shots sharing both merge into one entry whose Shot stays the first one seen.
        ShotCountData data = null;
        DRData.DRDataShotOption opt;
        switch (gun.Shot.Type) {
            case DRData.EShotType.Option:
                opt = gun.Shot as DRData.DRDataShotOption;
                // An Option-typed shot that isn't a DRDataShotOption contributes nothing at all.
                if (opt == null) return;

                // オプションショット本体.
                data = GetShotCountData(shotCountList, gun.Shot);
                // The option itself adds opt.Count, not a burst count. Example: an option with
                // Count 2 whose sub-gun has burst 3 adds 2 to the option entry and 3 to the
                // sub-shot entry.
                data.Count += opt.Count;

                // Sub-guns from every gun set are tallied into the same list, so a sub-shot can
                // merge with a main-list shot of the same element and type.
                foreach (DRData.DRDataGunSet gunSet in opt.GunSetList) {
                    foreach (DRData.DRDataGun subGun in gunSet.GunList) {
                        data = GetShotCountData(shotCountList, subGun.Shot);
                        data.Count += subGun.BurstCount;
                    }
                }
                break;
            default:
                data = GetShotCountData(shotCountList, gun.Shot);
                // Every other shot adds its gun's BurstCount to the matching entry.
                data.Count += gun.BurstCount;
                break;            
        }
    }

    /// <summary>
    /// 通常ショットの予約数を算出する.
    /// </summary>
    /// <param name="data"></param>
    private void SetNormalShotReserveCount(ShotCountData data) {
        DRData.DRDataShotNormal nmlShot = data.Shot as DRData.DRDataShotNormal;
        if (nmlShot == null) return;

        // Super variants are folded to their base effect first. Values up to 999 index the normal
        // data directly, 1000 to 1999 go to Iwao data minus 1000, 2000 to 2999 to enemy custom
        // data minus 2000, and 3000 or more raise nothing. Example: effect 1005 raises Iwao slot
        // 5.
        int idx = (int)CheckNormalShotEffectIdx(nmlShot.Effect);
        int effectValue = data.Count;
        if (idx <= 999) {
            // Raise-only: the reserve becomes the largest count seen across all lists and players
            // for this slot.
            if (RefNormalShotEffectData[idx].ReserveCount < effectValue) {
                RefNormalShotEffectData[idx].ReserveCount = effectValue;
            }
        } else if (idx <= 1999) {
            if (RefIwaoNormalShotEffectData[GetIwaoIndex(idx)].ReserveCount < effectValue) {
                RefIwaoNormalShotEffectData[GetIwaoIndex(idx)].ReserveCount = effectValue;
            }
        } else if (idx <= 2999) {
            if (RefEnemyCustomShotEffectData[GetEnemyCustomShotIndex(idx)].ReserveCount < effectValue) {
                RefEnemyCustomShotEffectData[GetEnemyCustomShotIndex(idx)].ReserveCount = effectValue;
            }
        }
    }

    /// <summary>
    /// レーザーショットの予約数を算出する.
    /// </summary>
    /// <param name="data"></param>
    private void SetLaserShotReserveCount(ShotCountData data) {
        int effectValue = data.Count;
        DRData.DRDataShotLaser laserShot = data.Shot as DRData.DRDataShotLaser;
        if (laserShot != null) {
            // Single-hit lasers reserve slot 1 of the demon laser data, the array
            // GetDemonLaserShotEffect reads; every other laser reserves the Loop and End slots of
            // the player laser data.
            if (laserShot.IsSingleHitLaser) {
                if (RefDemonLaserShotEffectData[1].ReserveCount < effectValue) {
                    RefDemonLaserShotEffectData[1].ReserveCount = effectValue;
                }
            } else {
                if (RefLaserShotEffectData[1].ReserveCount < effectValue) {
                    RefLaserShotEffectData[1].ReserveCount = effectValue;
                }
                if (RefLaserShotEffectData[2].ReserveCount < effectValue) {
                    RefLaserShotEffectData[2].ReserveCount = effectValue;
                }
            }
        }
    }

    /// <summary>
    /// 爆発弾ショットの予約数を算出する.
    /// </summary>
    /// <param name="data">爆発弾ショットデータ</param>
    /// <param name="unit">ショットデータの保持ユニット</param>
    private void SetExplosiveShotReserveCount(ShotCountData data, DRData.DRDataPlayerUnitInstance unit) {
        DRData.DRDataShotExplosive shotExplosive = data.Shot as DRData.DRDataShotExplosive;
        if (shotExplosive == null) return;
        // For non-dragon users the EffectShot value is one index shared by the bullet, foretaste,
        // hit and shot arrays.
        int id = (int)shotExplosive.EffectShot;
        int effectValue = data.Count;
        // The owning unit's class decides, not the shot: dragon users reserve dragon slots 0, 2
        // and 3 plus slot 1 of the dragon shot data, which is the fixed slot
        // GetDragonExplosionShotEffect returns.
        if (unit.Class == DRData.EClass.Dragon) {
            if (RefExplosionDragonEffectData[0].ReserveCount < effectValue) {
                RefExplosionDragonEffectData[0].ReserveCount = effectValue;
            }
            if (RefExplosionDragonEffectData[2].ReserveCount < effectValue) {
                RefExplosionDragonEffectData[2].ReserveCount = effectValue;
            }
            if (RefExplosionDragonEffectData[3].ReserveCount < effectValue) {
                RefExplosionDragonEffectData[3].ReserveCount = effectValue;
            }
            if (RefDragonExplosionShotEffectData[1].ReserveCount < effectValue) {
                RefDragonExplosionShotEffectData[1].ReserveCount = effectValue;
            }
        } else {
            // RefExplosionDestroyEffectData is zeroed by the reset and not raised here, so destroy
            // effects are loaded and created on first request by GetExplosionDestroyEffect.
            if (RefExplosionBulletEffectData[id].ReserveCount < effectValue) {
                RefExplosionBulletEffectData[id].ReserveCount = effectValue;
            }
            if (RefExplosionForetasteEffectData[id].ReserveCount < effectValue) {
                RefExplosionForetasteEffectData[id].ReserveCount = effectValue;
            }
            if (RefExplosionHitEffectData[id].ReserveCount < effectValue) {
                RefExplosionHitEffectData[id].ReserveCount = effectValue;
            }
            if (RefExplosionShotEffectData[id].ReserveCount < effectValue) {
                RefExplosionShotEffectData[id].ReserveCount = effectValue;
            }
        }
    }

    /// <summary>
    /// ロックレーザーショットの予約数を算出する.
    /// </summary>
    /// <param name="data"></param>
    private void SetLockLaserShotReserveCount(ShotCountData data) {
        // Slots 1 to 6 all receive the same count; slot 0 has no shot-driven reserve.
        int effectValue = data.Count;
        if (RefLockLaserShotEffectData[1].ReserveCount < effectValue) {
            RefLockLaserShotEffectData[1].ReserveCount = effectValue;
        }
        if (RefLockLaserShotEffectData[2].ReserveCount < effectValue) {
            RefLockLaserShotEffectData[2].ReserveCount = effectValue;
        }
        if (RefLockLaserShotEffectData[3].ReserveCount < effectValue) {
            RefLockLaserShotEffectData[3].ReserveCount = effectValue;
        }
        if (RefLockLaserShotEffectData[4].ReserveCount < effectValue) {
            RefLockLaserShotEffectData[4].ReserveCount = effectValue;
        }
        if (RefLockLaserShotEffectData[5].ReserveCount < effectValue) {
            RefLockLaserShotEffectData[5].ReserveCount = effectValue;
        }
        if (RefLockLaserShotEffectData[6].ReserveCount < effectValue) {
            RefLockLaserShotEffectData[6].ReserveCount = effectValue;
        }
    }

    /// <summary>
    /// オプションショットの予約数を算出する.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="unit"></param>
    private void SetOptionShotReserveCount(ShotCountData data, DRData.DRDataPlayerUnitInstance unit) {
        // Each class owns three consecutive slots: Knight 0 to 2, Wizard 3 to 5, Ninja 6 to 8,
        // Angel 9 to 11, Demon 12 to 14. Example: an Angel holding two option shots raises slots
        // 9, 10 and 11 to 2. Classes not listed reserve nothing.
        int effectValue = data.Count;
        switch (unit.Class) {
            case DRData.EClass.Knight:
                if (RefShotOptionEffectData[0].ReserveCount < effectValue) {
                    RefShotOptionEffectData[0].ReserveCount = effectValue;
                }
                if (RefShotOptionEffectData[1].ReserveCount < effectValue) {
                    RefShotOptionEffectData[1].ReserveCount = effectValue;
                }
                if (RefShotOptionEffectData[2].ReserveCount < effectValue) {
                    RefShotOptionEffectData[2].ReserveCount = effectValue;
                }
                break;
            case DRData.EClass.Wizard:
                if (RefShotOptionEffectData[3].ReserveCount < effectValue) {
                    RefShotOptionEffectData[3].ReserveCount = effectValue;
                }
                if (RefShotOptionEffectData[4].ReserveCount < effectValue) {
                    RefShotOptionEffectData[4].ReserveCount = effectValue;
                }
                if (RefShotOptionEffectData[5].ReserveCount < effectValue) {
                    RefShotOptionEffectData[5].ReserveCount = effectValue;
                }
                break;
            case DRData.EClass.Ninja:
                if (RefShotOptionEffectData[6].ReserveCount < effectValue) {
                    RefShotOptionEffectData[6].ReserveCount = effectValue;
                }
                if (RefShotOptionEffectData[7].ReserveCount < effectValue) {
                    RefShotOptionEffectData[7].ReserveCount = effectValue;
                }
                if (RefShotOptionEffectData[8].ReserveCount < effectValue) {
                    RefShotOptionEffectData[8].ReserveCount = effectValue;
                }
                break;
            case DRData.EClass.Angel:
                if (RefShotOptionEffectData[9].ReserveCount < effectValue) {
                    RefShotOptionEffectData[9].ReserveCount = effectValue;
                }
                if (RefShotOptionEffectData[10].ReserveCount < effectValue) {
                    RefShotOptionEffectData[10].ReserveCount = effectValue;
                }
                if (RefShotOptionEffectData[11].ReserveCount < effectValue) {
                    RefShotOptionEffectData[11].ReserveCount = effectValue;
                }
                break;
            case DRData.EClass.Demon:
                if (RefShotOptionEffectData[12].ReserveCount < effectValue) {
                    RefShotOptionEffectData[12].ReserveCount = effectValue;
                }
                if (RefShotOptionEffectData[13].ReserveCount < effectValue) {
                    RefShotOptionEffectData[13].ReserveCount = effectValue;
                }
                if (RefShotOptionEffectData[14].ReserveCount < effectValue) {
                    RefShotOptionEffectData[14].ReserveCount = effectValue;
                }
                break;
        }

    }

    /// <summary>
    /// フィールドショットの予約数を算出する.
    /// </summary>
    /// <param name="data"></param>
    private void SetFieldShotReserveCount(ShotCountData data) {
        DRData.DRDataShotField fieldData = data.Shot as DRData.DRDataShotField;
        if (fieldData == null) return;
        // The tallied count is ignored. Leaf reserves slot 9 once and slot 10 three times; Invalid
        // reserves 0, 1 and 3 once and 2 three times; any other effect reserves 4, 5 and 7 once
        // and 6 three times. Slots 8 and 11 get none, and GetShotFieldEffect returns null for
        // those two.
        int effectValue = 1;   // フィールドは、とりあえず1を数設置。
        if (fieldData.Effect == DRData.EShotFieldEffect.Leaf) {
            if (RefShotFieldEffectData[9].ReserveCount < effectValue)  RefShotFieldEffectData[9].ReserveCount = effectValue;
            if (RefShotFieldEffectData[10].ReserveCount < effectValue * 3)  RefShotFieldEffectData[10].ReserveCount = effectValue * 3;
        } else if (fieldData.Effect == DRData.EShotFieldEffect.Invalid) {
            if (RefShotFieldEffectData[0].ReserveCount < effectValue) RefShotFieldEffectData[0].ReserveCount = effectValue;
            if (RefShotFieldEffectData[1].ReserveCount < effectValue) RefShotFieldEffectData[1].ReserveCount = effectValue;
            if (RefShotFieldEffectData[2].ReserveCount < effectValue * 3) RefShotFieldEffectData[2].ReserveCount = effectValue * 3; // 魔王分*3.
            if (RefShotFieldEffectData[3].ReserveCount < effectValue) RefShotFieldEffectData[3].ReserveCount = effectValue;
        } else {
            if (RefShotFieldEffectData[4].ReserveCount < effectValue) RefShotFieldEffectData[4].ReserveCount = effectValue;
            if (RefShotFieldEffectData[5].ReserveCount < effectValue) RefShotFieldEffectData[5].ReserveCount = effectValue;
            if (RefShotFieldEffectData[6].ReserveCount < effectValue * 3) RefShotFieldEffectData[6].ReserveCount = effectValue * 3; // 魔王分*3.
            if (RefShotFieldEffectData[7].ReserveCount < effectValue) RefShotFieldEffectData[7].ReserveCount = effectValue;
        }
    }

    /// <summary>
    /// ブーメランショットの予約数を算出する.
    /// </summary>
    /// <param name="data"></param>
    private void SetBoomerangShotReserveCount(ShotCountData data) {
        DRData.DRDataShotBoomerang boomerangShot = data.Shot as DRData.DRDataShotBoomerang;
        if ( boomerangShot == null ) return;
        int useValue = data.Count;
        // The boomerang Effect value is used directly as the slot index, matching
        // GetBoomerangShotEffect.
        int boomerangType = (int)boomerangShot.Effect;
        if( RefBoomerangShotEffectData[boomerangType].ReserveCount < useValue ) {
            RefBoomerangShotEffectData[boomerangType].ReserveCount = useValue;
        }
    }

    /// <summary>
    /// ホーミングレーザーショットの予約数を算出する.
    /// </summary>
    /// <param name="data"></param>
    private void SetHomingLaserShotReserveCount(ShotCountData data) {
        // Homing lasers raise slots 2 and 1 to the tallied count; slot 0 is left as the reset set
        // it.
        int effectValue = data.Count;
        if (RefHomingLaserShotEffectData[2].ReserveCount < effectValue) {
            RefHomingLaserShotEffectData[2].ReserveCount = effectValue;
        }
        if (RefHomingLaserShotEffectData[1].ReserveCount < effectValue) {
            RefHomingLaserShotEffectData[1].ReserveCount = effectValue;
        }
    }

    /// <summary>
    /// バレットタイムショットの予約数を算出する.
    /// </summary>
    private void SetBulletTimeShotReserveCount() {
        // Takes no shot data, so any bullet-time gun reserves exactly one instance in slots 1 to
        // 4.
        int effectValue = 1;
        if (RefBulletTimeEffectData[1].ReserveCount < effectValue) {
            RefBulletTimeEffectData[1].ReserveCount = effectValue;
        }
        if (RefBulletTimeEffectData[2].ReserveCount < effectValue) {
            RefBulletTimeEffectData[2].ReserveCount = effectValue;
        }
        if (RefBulletTimeEffectData[3].ReserveCount < effectValue) {
            RefBulletTimeEffectData[3].ReserveCount = effectValue;
        }
        if (RefBulletTimeEffectData[4].ReserveCount < effectValue) {
            RefBulletTimeEffectData[4].ReserveCount = effectValue;
        }
    }

    /// <summary>
    /// ダメージエリアショットの予約数を算出する.
    /// </summary>
    /// <param name="data"></param>
    private void SetDamageAreaShotReserveCount(ShotCountData data) {
        DRData.DRDataShotDamageArea damageAreaShot = data.Shot as DRData.DRDataShotDamageArea;
        if (damageAreaShot == null) return;
        // The effect value indexes the bullet, foretaste and hit arrays; the destroy array is
        // zeroed by the reset and filled on demand by GetDamageAreaDestroyEffect.
        int idx = (int)damageAreaShot.EffectShot;
        int effectValue = data.Count;
        if (RefDamageAreaBulletEffectData[idx].ReserveCount < effectValue) {
            RefDamageAreaBulletEffectData[idx].ReserveCount = effectValue;
        }
        if (RefDamageAreaForetasteEffectData[idx].ReserveCount < effectValue) {
            RefDamageAreaForetasteEffectData[idx].ReserveCount = effectValue;
        }
        if (RefDamageAreaHitEffectData[idx].ReserveCount < effectValue) {
            RefDamageAreaHitEffectData[idx].ReserveCount = effectValue;
        }
    }

    /// <summary>
    /// スラッシュショットの予約数を算出する.
    /// </summary>
    /// <param name="data"></param>
    private void SetSlashShotReserveCount(ShotCountData data) {
        DRData.DRDataShotSlash slashShot = data.Shot as DRData.DRDataShotSlash;
        if (slashShot == null) return;
        // The bullet model slot depends on the slash Effect, while slash effect slots 1 to 3 are
        // shared by every slash shot; GetSlashShotEffect picks among them by a DRConstant.Size
        // value.
        int idx = (int)slashShot.Effect;
        int effectValue = data.Count;
        if (RefSlashShotBulletData[idx].ReserveCount < effectValue) {
            RefSlashShotBulletData[idx].ReserveCount = effectValue;
        }
        if (RefSlashShotEffectData[1].ReserveCount < effectValue) {
            RefSlashShotEffectData[1].ReserveCount = effectValue;
        }
        if (RefSlashShotEffectData[2].ReserveCount < effectValue) {
            RefSlashShotEffectData[2].ReserveCount = effectValue;
        }
        if (RefSlashShotEffectData[3].ReserveCount < effectValue) {
            RefSlashShotEffectData[3].ReserveCount = effectValue;
        }
    }

    /// <summary>
    /// 連続斬りショットの予約数を算出する.
    /// </summary>
    /// <param name="data"></param>
    private void SetContinuouslySlashShotReserveCount(ShotCountData data) {
        DRData.DRDataShotContinuouslySlash contiSlash = data.Shot as DRData.DRDataShotContinuouslySlash;
        if (contiSlash == null) return;
        // The same Effect value indexes both the bullet and the hit arrays, as the two getters for
        // this shot do.
        int idx = (int)contiSlash.Effect;
        int effectValue = data.Count;
        if ( RefContinuouslySlashBulletEffectData[idx].ReserveCount < effectValue ) {
            RefContinuouslySlashBulletEffectData[idx].ReserveCount = effectValue;
        }
        if( RefContinuouslySlashHitEffectData[idx].ReserveCount < effectValue ) {
            RefContinuouslySlashHitEffectData[idx].ReserveCount = effectValue;
        }
    }

    /// <summary>
    /// 反射レーザーショットの予約数を算出する.
    /// </summary>
    /// <param name="data"></param>
    private void SetReflectionLaserShotReserveCount(ShotCountData data) {
        DRData.DRDataShotReflectionLaser reflectionShot = data.Shot as DRData.DRDataShotReflectionLaser;
        if ( reflectionShot == null ) return;
        // Slots 1 and 2 of the reflection laser data are raised; slot 0 has no shot-driven
        // reserve.
        int effectValue = data.Count;
        if( RefReflectionLaserEffectData[1].ReserveCount < effectValue ) {
            RefReflectionLaserEffectData[1].ReserveCount = effectValue;
        }
        if (RefReflectionLaserEffectData[2].ReserveCount < effectValue) {
            RefReflectionLaserEffectData[2].ReserveCount = effectValue;
        }
    }

    /// <summary>
    /// チャージショットの予約数を算出する.
    /// </summary>
    /// <param name="data"></param>
    private void SetChargeReserveCount(ShotCountData data) {
        DRData.DRDataShotCharge chargeShot = data.Shot as DRData.DRDataShotCharge;
        if (chargeShot == null) return;
        // Only slots 0 and 1, the charging and charged pair of the first element in the
        // GetChargingEffect layout, get one instance; other element pairs start empty and are
        // created on request.
        int value = 1;
        if ( RefChargeEffectData[0].ReserveCount < value ) {
            RefChargeEffectData[0].ReserveCount = value;
        }
        if ( RefChargeEffectData[1].ReserveCount < value ) {
            RefChargeEffectData[1].ReserveCount = value;
        }
    }

    /// <summary>
    /// ショットカウントデータリストから情報を取得する
    /// 同じデータがなかったら、最後にデータを追加します。
    /// </summary>
    /// <param name="list"></param>
    /// <param name="shot"></param>
    /// <returns></returns>
    private ShotCountData GetShotCountData(List<ShotCountData> list, DRData.DRDataShot shot) {
        // Linear search, fine for the handful of guns per list; a miss appends an entry with Count
        // 0, and the caller adds to whichever entry is returned.
        for (int i = 0, iLen = list.Count; i < iLen; i++) {
            if (list[i].IsSame(shot)) {
                return list[i];
            }
        }
        list.Add(new ShotCountData(shot));
        return list[list.Count - 1];
    }

    #endregion
    #endregion
    #region エフェクトを管理する処理

    #region スキル番号と事前確保数を関連づける

    /// <summary>
    /// それぞれの使用の予約確保数をリセットする.
    /// </summary>
    private void ResetSkillEffectReserveCount() {
        // Only these slots are zeroed; the rest, such as RecoverSendNormal or SkillStartNormal,
        // keep their inspector counts.
        RefSkillEffectData[(int)SkillEffectID.RecoverSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ShieldSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.EnemySkillCancelSendNormal].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.EnemySkillCancelSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.EnemyDefenseDownSendNormal].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.EnemyDefenseDownSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.EnemyDefenseDownReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeSendNormal].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeIconReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ChargeSkillSendNormal].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ChargeSkillSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ChargeSkillReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ChargeSkillIconReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillSendNormal].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillSendCritical].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillIconReceive].ReserveCount = 0;
        RefSkillEffectData[(int)SkillEffectID.ShotChange].ReserveCount = 0;
    }

    /// <summary>
    /// プレイヤーの使用スキルを算出し
    /// それぞれのエフェクトの予約数を設定する.
    /// </summary>
    private void SetSkillEffectReserveCount() {
        // Assigns 1 rather than raising to a maximum, so any number of players with the same skill
        // still reserve one instance per listed slot.
        if (DRPlayerManager.Inst == null) return;
        foreach (DRPlayerCtrl player in DRPlayerManager.Inst.RefPlayerCtrls) {
            // Players without a skill are skipped, and skill types with no case reserve nothing
            // beyond the reset values.
            if ( player.SkillData == null ) {
                continue;
            }
            switch ( player.SkillData.Type ) {
                case DRData.EPlayerSkillType.Recover:
                    RefSkillEffectData[(int)SkillEffectID.RecoverSendCritical].ReserveCount = 1;
                    break;
                case DRData.EPlayerSkillType.Shield:
                    RefSkillEffectData[(int)SkillEffectID.ShieldSendCritical].ReserveCount = 1;
                    break;
                case DRData.EPlayerSkillType.ShotChange:
                case DRData.EPlayerSkillType.ShotConversion:
                case DRData.EPlayerSkillType.FlyingAttack:
                case DRData.EPlayerSkillType.Unison:
                    RefSkillEffectData[(int)SkillEffectID.ShotChange].ReserveCount = 1;
                    break;
                case DRData.EPlayerSkillType.RecoverShotTime:
                case DRData.EPlayerSkillType.Unbind:
                    RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeSendNormal].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeSendCritical].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeReceive].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.RecoverShotTimeIconReceive].ReserveCount = 1;
                    break;
                case DRData.EPlayerSkillType.BreakSkillTime:
                case DRData.EPlayerSkillType.BarrierBreak:
                    RefSkillEffectData[(int)SkillEffectID.EnemySkillCancelSendNormal].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.EnemySkillCancelSendCritical].ReserveCount = 1;
                    break;
                case DRData.EPlayerSkillType.ChargeSkill:
                    RefSkillEffectData[(int)SkillEffectID.ChargeSkillSendNormal].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.ChargeSkillSendCritical].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.ChargeSkillReceive].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.ChargeSkillIconReceive].ReserveCount = 1;
                    break;
                case DRData.EPlayerSkillType.ReinforceAttack:
                    RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillSendNormal].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillSendCritical].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillReceive].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.ReinforceAttackSkillIconReceive].ReserveCount = 1;
                    break;
                case DRData.EPlayerSkillType.ReducedDefenseHalf:
                    RefSkillEffectData[(int)SkillEffectID.EnemyDefenseDownSendNormal].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.EnemyDefenseDownSendCritical].ReserveCount = 1;
                    RefSkillEffectData[(int)SkillEffectID.EnemyDefenseDownReceive].ReserveCount = 1;
                    break;
            }
        }
    }

    #endregion

    /// <summary>
    /// 戦闘で使用するものを事前確保する
    /// </summary>
    private void CreateEnemyDamageObject() {
        // With no inspector data the method returns and EnemyDamageObjectList stays as it was,
        // null before the first build; GetEnemyDamageObject and OnFinishSceneAfter both read it
        // without a check.
        if (RefEnemyDamageObjectData == null) return;
        EnemyDamageObjectList = new List<List<DRRecycleEnemyDamage>>(RefEnemyDamageObjectData.Length);
        for (int i = 0, iLen = RefEnemyDamageObjectData.Length; i < iLen; i++) {
            if (RefEnemyDamageObjectData[i] == null) continue;
            EnemyDamageObjectData data = RefEnemyDamageObjectData[i];
            // Inner list i is paired with RefEnemyDamageObjectData[i], which GetEnemyDamageObject
            // also reads at the same id when it has to create more.
            EnemyDamageObjectList.Add(new List<DRRecycleEnemyDamage>(data.ReserveCount));
            for (int j = 0, jLen = data.ReserveCount; j < jLen; j++) {
                // Preallocated objects pass false as the second constructor argument, while those
                // created on demand in GetEnemyDamageObject pass true.
                EnemyDamageObjectList[i].Add(new DRRecycleEnemyDamage(DRUtility.Instantiate(data.RefObject, MyTransform), false));
            }
        }
    }

    /// <summary>
    /// ドロップアイテムの設定
    /// </summary>
    private void CreateItemObject() {
        // One inner list per data entry, but GetItemObject serves from index 0 alone.
        if (RefItemObjectData == null) return;
        ItemObjectList = new List<List<DRRecycleItem>>(RefItemObjectData.Length);
        for (int i = 0, iLen = RefItemObjectData.Length; i < iLen; i++) {
            if (RefItemObjectData[i] == null) continue;
            ItemObjectData data = RefItemObjectData[i];
            ItemObjectList.Add(new List<DRRecycleItem>(data.ReserveCount));
            for (int j = 0, jLen = data.ReserveCount; j < jLen; j++) {
                ItemObjectList[i].Add(new DRRecycleItem(DRUtility.Instantiate(data.RefObject, MyTransform)));
            }
        }
    }

    /// <summary>
    /// シールドアイコンの設定
    /// </summary>
    private void CreateShieldIconObject() {
        if (RefShieldIconObjectData == null) return;
        // The list is created before the prefab check, so with no prefab the getter finds an empty
        // list and goes straight to creating one; with no data at all the field stays unassigned.
        ShieldIconObjectList = new List<DRRecycleShieldIcon>(RefShieldIconObjectData.ReserveCount);
        if (RefShieldIconObjectData.RefObject == null) return;
        for (int i = 0, iLen = RefShieldIconObjectData.ReserveCount; i < iLen; i++) {
            ShieldIconObjectList.Add(new DRRecycleShieldIcon(DRUtility.Instantiate(RefShieldIconObjectData.RefObject, MyTransform)));
        }
    }
    /// <summary>
    /// 継続アイコンの設定
    /// </summary>
    private void CreateEnduranceIconObject() {
        if (RefEnduranceIconObjectData == null) return;
        // Same pattern as the shield icons: an empty list exists even when the prefab reference is
        // missing.
        EnduranceIconObjectList = new List<DRRecycleShieldIcon>(RefEnduranceIconObjectData.ReserveCount);
        if (RefEnduranceIconObjectData.RefObject == null) return;
        for (int i = 0, iLen = RefEnduranceIconObjectData.ReserveCount; i < iLen; i++) {
            EnduranceIconObjectList.Add(new DRRecycleShieldIcon(DRUtility.Instantiate(RefEnduranceIconObjectData.RefObject, MyTransform)));
        }
    }
    /// <summary>
    /// スキル封印アイコンの設定 
    /// </summary>
    private void CreateUnbindTimeIconObject() {
        // The shared helper receives the field by ref so it can assign the new list to it.
        CreateShieldIconObjectCommon(RefUnbindTimeIconObjectData, ref UnbindTimeIconObjectList);
    }
    /// <summary>
    /// エレメントカウンター防壁アイコンの設定
    /// </summary>
    private void CreateElementCounterShieldIconObject() {
        CreateShieldIconObjectCommon(RefElementCounterShieldIconObjectData, ref ElementCounterShieldIconObjectList);
    }
    /// <summary>
    /// 重力フィールドアイコンの設定
    /// </summary>
    private void CreateSlowPlayerIconObject() {
        CreateShieldIconObjectCommon(RefSlowPlayerIconObjectData, ref SlowPlayerIconObjectList);
    }
    /// <summary>
    /// パルスフィールドアイコンの設定
    /// </summary>
    private void CreateDecreaseShotChangeTimeIconObject() {
        CreateShieldIconObjectCommon(RefDecreaseShotChangeTimeIconObjectData, ref DecreaseShotChangeTimeIconObjectList);
    }
    /// <summary>
    /// シールドアイコンの設定
    /// </summary>
    /// <param name="data">(入) 生成オブジェクトデータ</param>
    /// <param name="list">(入) 生成オブジェクトリスト</param>
    private void CreateShieldIconObjectCommon(ShieldIconObjectData data, ref List<DRRecycleShieldIcon> list) {
        if (data == null) return;
        // Assigning through ref replaces the caller's field; the capacity hint is ReserveCount,
        // and nothing is instantiated when the prefab is missing.
        list = new List<DRRecycleShieldIcon>(data.ReserveCount);
        if (data.RefObject == null) return;
        for (int i = 0, iLen = data.ReserveCount; i < iLen; i++) {
            list.Add(new DRRecycleShieldIcon(DRUtility.Instantiate(data.RefObject, MyTransform)));
        }
    }
    /// <summary>
    /// ジャストチャンスアイコンの設定。
    /// </summary>
    private void CreateIncreaseWaitTimeIconObject() {
        if (RefIncreaseWaitTimeIconObjectData == null) return;
        // Same create-list-then-check-prefab order as the other icon pools.
        IncreaseWaitTimeIconObjectList = new List<DRRecycleShieldIcon>(RefIncreaseWaitTimeIconObjectData.ReserveCount);
        if (RefIncreaseWaitTimeIconObjectData.RefObject == null) return;
        for (int i = 0, iLen = RefIncreaseWaitTimeIconObjectData.ReserveCount; i < iLen; i++) {
            IncreaseWaitTimeIconObjectList.Add(new DRRecycleShieldIcon(DRUtility.Instantiate(RefIncreaseWaitTimeIconObjectData.RefObject, MyTransform)));
        }
    }
    /// <summary>
    /// チャージスキルゲージの設定
    /// </summary>
    private void CreateChargeSkillLabelObject() {
        if (RefChargeSkillLabelObjectData == null) return;
        // The list exists even without a prefab; GetChargeSkillLabelObject reads it unchecked.
        ChargeSkillLabelObjectList = new List<DRRecycleChargeSkillLabel>(RefChargeSkillLabelObjectData.ReserveCount);
        if (RefChargeSkillLabelObjectData.RefObject == null) return;
        for (int i = 0, iLen = RefChargeSkillLabelObjectData.ReserveCount; i < iLen; i++) {
            // Preallocated labels are built with false; those made on demand in
            // GetChargeSkillLabelObject use true.
            ChargeSkillLabelObjectList.Add(new DRRecycleChargeSkillLabel(DRUtility.Instantiate(RefChargeSkillLabelObjectData.RefObject, MyTransform), false));
        }
    }

    /// <summary>
    /// エフェクトを生成し、RecycleEffectのリストを作る
    /// ex)使用エフェクトとスキンごとのエフェクト合わせて32個必要のものは
    ///    リストに32個RecycleEffectを追加する。
    /// </summary> 
    /// <param name="data">(入) 生成するエフェクトの情報を参照し、値を詰めて渡します</param>
    /// <param name="list">(出) エフェクトを事前登録で確保するリストを作られます</param>
    private void Setup(EffectDataBase[] data, ref List<List<DRRecycleEffect>> list, ref List<GameObject> loadList) {
        // Null data leaves both fields untouched, which after a teardown means null.
        if (data == null) return;
        // Both lists receive exactly one element per data entry, including nulls, so position i in
        // the pool, the Load list and the data array always refer to the same effect ID.
        list = new List<List<DRRecycleEffect>>(data.Length);
        loadList = new List<GameObject>(data.Length);
        for (int i = 0, iLen = data.Length; i < iLen; i++) {
            // A missing data entry becomes a null placeholder so that later indices keep their
            // positions.
            if (data[i] == null) {
                list.Add(null);
                loadList.Add(null);
                continue;
            }
            // The inner list starts empty; with ReserveCount 0 it stays empty and its prefab slot
            // stays null until GetEffectData loads it on first request.
            list.Add(new List<DRRecycleEffect>(data[i].ReserveCount));
            loadList.Add(null);

            for (int j = 0, jLen = data[i].ReserveCount; j < jLen; j++) {
                // An empty path with a nonzero reserve yields a single null placeholder and stops,
                // so that slot ends up with one null entry instead of ReserveCount instances.
                if (data[i].RefEffectPath == string.Empty) {
                    list[i].Add(null);
                    break;
                }
                // The prefab is loaded once per slot, on the first instance. Example: ReserveCount
                // 3 gives one Resources.Load and three Instantiate calls, all parented under
                // MyTransform.
                if (list[i].Count == 0) {
                    GameObject effectPrefab = (GameObject)Resources.Load(data[i].RefEffectPath);
                    loadList[i] = effectPrefab;
                }
                list[i].Add(new DRRecycleEffect(DRUtility.Instantiate(loadList[i], MyTransform)));
            }
        }
    }
    /// <summary>
    /// ドロップするアイテムはプレハブによる違いが出てきたので、
    /// 特別な調整が必要とするものをLoadListに生成する
    /// </summary>
    /// <param name="data"></param>
    /// <param name="list"></param>
    /// <param name="loadList"></param>
    private void SetupItem(EffectDataBase[] data, ref List<List<DRRecycleEffect>> list, ref List<GameObject> loadList, bool isEvent) {
        // Same shape as Setup, but uses the drop-item helpers so each instance can carry a trail,
        // a scale override and a swapped texture.
        if (data == null) return;
        list = new List<List<DRRecycleEffect>>(data.Length);
        loadList = new List<GameObject>(data.Length);
        // Must run before the loop, because GetDropItemPrefab, AddTrail and SetChangeItemScale
        // read the lists it builds.
        CreateChangeTextureList(data.Length);
        for (int i = 0, iLen = data.Length; i < iLen; i++) {
            if (data[i] == null) {
                list.Add(null);
                loadList.Add(null);
                continue;
            }
            // キューブが外装、リボン、魔王石アイテムの時は何も行わない
            if (isEvent) {
                if (i >= 0 && i <= 4) {
                    list.Add(null);
                    loadList.Add(null);
                    continue;
                }
            } else {
                if (i >= 15 && i <= 19) {
                    list.Add(null);
                    loadList.Add(null);
                    continue;
                }
            }
             
            list.Add(new List<DRRecycleEffect>(data[i].ReserveCount));
            loadList.Add(null);
            for (int j = 0, jLen = data[i].ReserveCount; j < jLen; j++) {
                if (data[i].RefEffectPath == string.Empty) {
                    list[i].Add(null);
                    break;
                }
                if (list[i].Count == 0) {
                    // Chosen once per slot: either the textured cached cube from GetDropItemPrefab
                    // or the plain Resources prefab.
                    loadList[i] = GetDropItemPrefab(i, data[i]);
                }
                // ChangeDropItem appends each new instance, so list[i].Count grows and the
                // template lookup above happens only on the first pass.
                ChangeDropItem(data, ref list, loadList, i);
            }
        }
    }
    /// <summary>
    /// キューブを生成し、予めキューブにトレイルやスケールを変更しておく
    /// </summary>
    /// <param name="data"></param>
    /// <param name="list"></param>
    /// <param name="loadList"></param>
    /// <param name="id"></param>
    private DRRecycleEffect ChangeDropItem(EffectDataBase[] data, ref List<List<DRRecycleEffect>> list, List<GameObject> loadList, int id) {
        // The template may be the inactive cached cube, in which case the clone carries its
        // swapped material; the trail is attached before the wrapper is built and the scale is
        // applied after.
        GameObject dropItemObject = DRUtility.Instantiate(loadList[id], MyTransform);
        AddTrail(id, ref dropItemObject);
        var recycleEffect = new DRRecycleEffect(dropItemObject);
        SetChangeItemScale(id, ref recycleEffect);
        // Always appended at the end of list[id]; callers never get an existing slot overwritten
        // by this method.
        list[id].Add(recycleEffect);
        return recycleEffect;
    }

    /// <summary>
    /// 事前に設定したキューブの色を変更できるようにする
    /// </summary>
    /// <param name="dataLength"></param>
    private void CreateChangeTextureList(int dataLength) {
        // Reads QuestGroupData with no null check; CreateEffect reaches this only inside its
        // QuestGroupData test.
        DRData.DRDataEnemyDropTextureChangeSet checkData = DRPhaseManager.Inst.QuestGroupData.EnemyDropTextureChangeSet;
        // Without a change set none of the four lists is created, and every later helper treats
        // the null lists as meaning no change.
        if (checkData != null) {
            List<DRData.DRDataEnemyDropTextureChange> changeList = checkData.EnemyDropTextureChangeList;
            LoadTrailList = new List<GameObject>(dataLength);
            LoadItemScaleList = new List<float>(dataLength);
            ChangeClientList = new List<int>(changeList.Count);
            LoadCacheDropItemList = new List<GameObject>(changeList.Count);
            for (int i = 0; i < changeList.Count; i++) {
                // Converts each server-side drop entry to a client slot; position j here keeps
                // matching position j of changeList.
                ChangeClientList.Add(ConvertToClientEffectID(changeList[i].EnemyDropItem.EffectID, changeList[i].EnemyDropItem.Type));
            }
            bool check = false;
            // Builds one trail entry and one scale entry per data slot, so both lists can be
            // indexed by the same id as RefItemEffectData.
            for (int i = 0; i < dataLength; i++) {
                check = false;
                // The first change entry that targets slot i wins; later duplicates for the same
                // slot are ignored.
                for (int j = 0; j < ChangeClientList.Count; j++) {
                    if (i == ChangeClientList[j]) {
                        check = true;
                        if (changeList[j].UseTrail) {
                            int colorNo = (int)changeList[j].TrailColor;
                            // A trail is loaded only when the color number is within RefTrailPath
                            // and the path there is not empty; otherwise the slot gets null and no
                            // trail is attached.
                            if (colorNo < RefTrailPath.Length && RefTrailPath[colorNo] != string.Empty) {
                                LoadTrailList.Add((GameObject)Resources.Load(RefTrailPath[colorNo]));
                            } else {
                                LoadTrailList.Add(null);
                            }
                        } else {
                            LoadTrailList.Add(null);
                        }
                        LoadItemScaleList.Add(changeList[j].Scale);


                        break;     
                    }
                }
                // Unmatched slots get a null trail and a 0f scale, the value SetChangeItemScale
                // treats as leaving the size unchanged.
                if ( !check ) {
                    LoadTrailList.Add( null );
                    LoadItemScaleList.Add( 0f );
                }
            }
        }
    }
    /// <summary>
    /// Maps a server drop entry to a slot in RefItemEffectData. Example: SpecialPoint with EffectID
    /// 2 gives 16, ComboShot with EffectID 1 gives 10, and any other kind with EffectID 3 gives 2.
    /// </summary>
    private int ConvertToClientEffectID(int effectID, DRData.EDropType kindID) {
        int id = effectID;
        switch (kindID) {
            case DRData.EDropType.SpecialPoint:
                id += 14;
                break;
            case DRData.EDropType.ComboShot:
                id += 9;
                break;
            default:
                id -= 1;
                 break;
        }
        return id;
    }


    /// <summary>
    /// Does nothing unless a trail prefab was loaded for this slot. SetParent with false keeps the
    /// trail prefab's local position, rotation and scale relative to the item instead of its world
    /// placement.
    /// </summary>
    private void AddTrail(int id, ref GameObject recycleEffect) {
        if( LoadTrailList != null ) {
            if( id < LoadTrailList.Count ) {
                if( LoadTrailList[id] != null ) {
                    GameObject trailEffect = Instantiate(LoadTrailList[id]) as GameObject;
                    trailEffect.transform.SetParent( recycleEffect.transform, false );
                }
            }
        }
    }

    /// <summary>
    /// 0f is the no-override marker; any other value is passed to SetParticleStartSize with true.
    /// </summary>
    private void SetChangeItemScale(int id, ref DRRecycleEffect recycleEffect) {
        if( LoadItemScaleList != null ) {
            if ( id < LoadItemScaleList.Count ) {
                if( LoadItemScaleList[id] != 0f ) {
                    recycleEffect.SetParticleStartSize( LoadItemScaleList[id], true );
                }
            }
        }
    }

    /// <summary>
    /// キューブのプレハブがある場合は事前に外装変更したものを作る
    /// </summary>
    /// <param name="id"></param>
    /// <param name="data"></param>
    private GameObject GetDropItemPrefab(int id, EffectDataBase data) {
        // Scans ChangeClientList for this slot; the first matching position i also selects entry i
        // of the change list for the texture.
        GameObject loadPrefab = null;
        if (ChangeClientList != null) {
            for (int i = 0; i < ChangeClientList.Count; i++ ) {
                if (ChangeClientList[i] == id) {
                    loadPrefab = (GameObject)Resources.Load(RefCommonItemEffectData.RefEffectPath);
                    // The loaded common cube is instantiated into a scene copy, which then acts as
                    // the template in loadList in place of the plain prefab.
                    loadPrefab = Instantiate(loadPrefab) as GameObject;
                    Material material = null;
                    // The material comes from the value DRUtility.AsyncLoadAssetBundle returns for
                    // change entry i, relying on CreateChangeTextureList having kept both lists in
                    // the same order.
                    loadPrefab.transform.GetChild(0).renderer.material = DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexDropItemChange, DRPhaseManager.Inst.QuestGroupData.EnemyDropTextureChangeSet.EnemyDropTextureChangeList[i], material, null, false);
                    loadPrefab.name = "cache_drop_item_" + id;
                    // Deactivated so the template itself is not shown, parented under this
                    // manager, and recorded in LoadCacheDropItemList so OnFinishSceneAfter can
                    // destroy it.
                    loadPrefab.SetActive(false);
                    loadPrefab.transform.SetParent(MyTransform);

                    if (LoadCacheDropItemList != null) {
                        LoadCacheDropItemList.Add(loadPrefab);
                    } else {
                        LoadCacheDropItemList = new List<GameObject>();
                        LoadCacheDropItemList.Add(loadPrefab);
                    }
                    break;
                }
            }
        }
        // Slots with no texture change use the path from the data entry as a normal Resources
        // prefab.
        if (loadPrefab == null) {
            loadPrefab = (GameObject)Resources.Load(data.RefEffectPath);
        }
        return loadPrefab;
    }

    /// <summary>
    /// 破棄
    /// </summary>
    /// <param name="list">(入) 生成されているエフェクトのリスト</param>
    private void DestroyList(ref List<List<DRRecycleEffect>> list, ref List<GameObject> loadList) {
        // Destroys each wrapper, then clears and nulls each inner list, then clears the outer
        // list; because both parameters are ref, the caller's fields themselves become null.
        if (list != null) {
            for (int i = list.Count - 1; i >= 0; i--) {
                if (list[i] == null) continue;
                for (int j = 0; j < list[i].Count; j++) {
                    if (list[i][j] == null) continue;
                    list[i][j].Destroy();
                    list[i][j] = null;
                }
                if (list[i] != null) {
                    list[i].Clear();
                    list[i] = null;
                }
            }
            list.Clear();
            list = null;
        }
        // Load entries are Resources prefabs, or null, so they are only released, not destroyed.
        if (loadList != null) {
            for (int i = loadList.Count - 1; i >= 0; i--) {
                if (loadList[i] == null) continue;
                loadList[i] = null;
            }
            loadList.Clear();
            loadList = null;
        }
    }

    /// <summary>
    /// 回収する
    /// </summary>
    /// <param name="list">(入) 生成されているエフェクトのリスト</param>
    private void DestroyShieldIconList(ref List<DRRecycleShieldIcon> list) {
        if (list != null) {
            for (int i = list.Count - 1; i >= 0; i--) {
                if (list[i] == null) continue;
                list[i].Destroy();
                list[i] = null;
            }
        }
        // Runs even when the list was already null, so the field always ends up null.
        list = null;
    }

    #region プレファブ化(フレームレート低下改善中)

    /// <summary>
    /// 動画なしでプリレンダリングします。
    /// </summary>
    /// <returns>プリレンダリング完了か</returns>
    private IEnumerator PreRender() {
        // 生成を確認したいエフェクトを描画できるカメラを用意
        GameObject preCamObj = (GameObject)Instantiate(RefPreRenderCameraPf);
        // The camera prefab is placed at the world origin and destroyed once every batch and the
        // first-time pass are done.
        preCamObj.transform.position = Vector3.zero;
        // PreRender adds 1 to the loading progress five times: four times inside batches and once
        // at the end.
        const float addValue = 1f;
        // Starts at -1 so the first increment selects batch 0.
        state = -1;
        playCount = 0;
        // Advances at most one batch per frame, and only once playCount has dropped to zero; each
        // PreRenderCreate or unit model coroutine lowers it by one, clamped at zero.
        while (true) {
            yield return 0;
            if (playCount > 0) {
                continue;
            }
            // Batch 8 is the last; the next pass raises state to 9, starts nothing, and the loop
            // exits on the frame after that.
            if (state >= 9) {
                break;
            }
            playCount = 0;
            state++;
            // 処理時間短縮のため、分割して行う。
            switch (state) {
                case 0:
                    // playCount is the number of decrements this batch waits for; when the common
                    // shot pool was not built its coroutine is left out and the count is lowered
                    // by one.
                    playCount = 6;
                    StartCoroutine(PreRenderCreate(RefCommonEffectData, CommonEffectList));
                    if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption) {
                        StartCoroutine(PreRenderCreate(RefCommonShotEffectData, CommonShotEffectList));
                    } else {
                        playCount--;
                    }
                    StartCoroutine(PreRenderCreate(RefLaserShotForetasteEffectData, LaserShotForetasteEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyForetasteEffectData, EnemyForetasteEffectList));
                    StartCoroutine(PreRenderCreate(RefNormalShotEffectData, NormalShotEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyCustomShotEffectData, EnemyCustomShotEffectList));
                    StartCoroutine(PreRenderCreate(RefIwaoNormalShotEffectData, IwaoNormalShotEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyNormalShotEffectData, EnemyNormalShotEffectList));
                    break;
                case 1:
                    // The six decrements here include CreateUnitModel, which lowers playCount only
                    // after the player unit models finish loading.
                    playCount = 6;
                    StartCoroutine(PreRenderCreate(RefLaserShotEffectData, LaserShotEffectList));
                    StartCoroutine(PreRenderCreate(RefSamuraiLaserShotEffectData, SamuraiLaserShotEffectList));
                    DRPhaseManager.Inst.AddLoadedValue(addValue);
                    StartCoroutine(PreRenderCreate(RefDemonLaserShotEffectData, DemonLaserShotEffectList));
                    StartCoroutine(PreRenderCreate(RefLockLaserShotEffectData, LockLaserShotEffectList));
                    StartCoroutine(PreRenderCreate(RefBoomerangShotEffectData, BoomerangShotEffectList));
                    StartCoroutine(CreateUnitModel());
                    break;
                case 2:
                    // CreateEnemyUnitModel is counted in this batch and holds it open until the
                    // enemy models finish loading.
                    playCount = 7;
                    StartCoroutine(PreRenderCreate(RefHomingLaserShotEffectData, HomingLaserShotEffectList));
                    StartCoroutine(PreRenderCreate(RefExplosionBulletEffectData, ExplosionBulletEffectList));
                    StartCoroutine(PreRenderCreate(RefExplosionDestroyEffectData, ExplosionDestroyEffectList));
                    StartCoroutine(PreRenderCreate(RefExplosionHitEffectData, ExplosionHitEffectList));
                    StartCoroutine(PreRenderCreate(RefExplosionForetasteEffectData, ExplosionForetasteEffectList));
                    StartCoroutine(PreRenderCreate(RefExplosionShotEffectData, ExplosionShotEffectList));
                    StartCoroutine(CreateEnemyUnitModel());
                    break;
                case 3:
                    playCount = 7;
                    DRPhaseManager.Inst.AddLoadedValue(addValue);
                    StartCoroutine(PreRenderCreate(RefExplosionDragonEffectData, ExplosionDragonEffectList));
                    StartCoroutine(PreRenderCreate(RefDragonExplosionShotEffectData, DragonExplosionShotEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyExplosionBulletEffectData, EnemyExplosionBulletEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyExplosionDestroyEffectData, EnemyExplosionDestroyEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyExplosionHitEffectData, EnemyExplosionHitEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyExplosionForetasteEffectData, EnemyExplosionForetasteEffectList));
                    StartCoroutine(PreRenderCreate(RefCannonTargetEffectData, CannonTargetEffectList));
                    break;
                case 4:
                    playCount = 6;
                    StartCoroutine(PreRenderCreate(RefEnemyExplosionShotEffectData, EnemyExplosionShotEffectList));
                    StartCoroutine(PreRenderCreate(RefBulletTimeEffectData, BulletTimeEffectList));
                    StartCoroutine(PreRenderCreate(RefShotOptionEffectData, ShotOptionEffectList));
                    DRPhaseManager.Inst.AddLoadedValue(addValue);
                    StartCoroutine(PreRenderCreate(RefShotFieldEffectData, ShotFieldEffectList));
                    StartCoroutine(PreRenderCreate(RefGradeShotEffectData, GradeShotEffectList));
                    StartCoroutine(PreRenderCreate(RefComboShotEffectData, ComboShotEffectList));
                    break;
                case 5:
                    playCount = 6;
                    if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption) {
                        StartCoroutine(PreRenderCreate(RefEnemyDieEffectData, EnemyDieEffectList));
                        StartCoroutine(PreRenderCreate(RefFeverPlayerAttackData, FeverPlayerAttackEffectList));
                        StartCoroutine(PreRenderCreate(RefItemCatchEffectData, ItemCatchEffectList)); 
                    } else {
                        // The three option-dependent pools are not started, so the expected count
                        // drops by three.
                        playCount -= 3;
                    }
                    StartCoroutine(PreRenderCreate(RefItemEffectData, ItemEffectList));
                    StartCoroutine(PreRenderCreate(RefEquipEffectData, EquipEffectList));
                    StartCoroutine(PreRenderCreate(RefRewardEffectData, RewardEffectList));
                    StartCoroutine(PreRenderCreate(RefUnitEffectData, UnitEffectList));
                    break;
                case 6:
                    playCount = 7;
                    DRPhaseManager.Inst.AddLoadedValue(addValue);
                    StartCoroutine(PreRenderCreate(RefSkillEffectData, SkillEffectList));
                    StartCoroutine(PreRenderCreate(RefDamageAreaBulletEffectData, DamageAreaBulletEffectList));
                    StartCoroutine(PreRenderCreate(RefDamageAreaDestroyEffectData, DamageAreaDestroyEffectList));
                    StartCoroutine(PreRenderCreate(RefDamageAreaForetasteEffectData, DamageAreaForetasteEffectList));
                    StartCoroutine(PreRenderCreate(RefDamageAreaHitEffectData, DamageAreaHitEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyBarrierEffectData, EnemyBarrierEffectList));
                    StartCoroutine(PreRenderCreate(RefBindEffectData, BindEffectList));
                    break;
                case 7:
                    playCount = 9;
                    StartCoroutine(PreRenderCreate(RefEnemySpecialBulletEffectData, EnemySpecialBulletEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemyDamageSpBulletEffectData, EnemyDamageSpBulletEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemySpecialDestroyEffectData, EnemySpecialDestroyEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemySpecialForetasteEffectData, EnemySpecialForetasteEffectList));
                    StartCoroutine(PreRenderCreate(RefEnemySpecialShootEffectData, EnemySpecialShootEffectList));
                    StartCoroutine(PreRenderCreate(RefSlashShotBulletData, SlashShotBulletList));
                    StartCoroutine(PreRenderCreate(RefSlashShotEffectData, SlashShotEffectList));
                    StartCoroutine(PreRenderCreate(RefMagicCircleEffectData, MagicCircleEffectList));
                    StartCoroutine(PreRenderCreate(RefShieldEffectData, ShieldEffectList));
                    break;
                case 8:
                    playCount = 10;
                    StartCoroutine(PreRenderCreate(RefContinuouslySlashBulletEffectData, ContinuouslySlashBulletEffectList));
                    StartCoroutine(PreRenderCreate(RefContinuouslySlashHitEffectData, ContinuouslySlashHitEffectList));
                    StartCoroutine(PreRenderCreate(RefReflectionLaserEffectData, ReflectionLaserEffectList));
                    StartCoroutine(PreRenderCreate(RefVenomEffectData, VenomEffectList));
                    StartCoroutine(PreRenderCreate(RefCurseEffectData, CurseEffectList));
                    StartCoroutine(PreRenderCreate(RefEscapeEffectData, EscapeEffectList));
                    StartCoroutine(PreRenderCreate(RefWaterFieldEffectData, WaterFieldEffectList));
                    StartCoroutine(PreRenderCreate(RefDarkFieldEffectData, DarkFieldEffectList));
                    StartCoroutine(PreRenderCreate(RefLightFieldEffectData, LightFieldEffectList));
                    StartCoroutine(PreRenderCreate(RefBuzzEffectData, BuzzEffectList));
                    StartCoroutine(PreRenderCreate(RefChargeEffectData, ChargeEffectList));
                    break;
            }
        }

        // IsFirstPreRender only ever goes from true to false, so the counter and hit-combo warm-up
        // runs once per component lifetime; this loop waits for it.
        if (IsFirstPreRender) {
            StartCoroutine(FirstPreRenderCreate());
            while (IsFirstPreRender) {
                yield return 0;
            }
        }
        // The pre-render camera is removed before the ready flag is set.
        Destroy(preCamObj);
        DRPhaseManager.Inst.AddLoadedValue(addValue);
        // The pools are ready only from here; CreateEffect's earlier completion does not set this.
        IsEndInitializeSetting = true;
        yield break;
    }

    /// <summary>
    /// エフェクトを事前登録どおりに生成されているか確認
    /// </summary>
    /// <param name="data">生成するエフェクトの情報を参照し、値を詰めて渡します</param>
    /// <param name="list">事前確保数を確認するリストを渡します</param>
    /// <returns></returns>
    private IEnumerator PreRenderCreate(EffectDataBase[] data, List<List<DRRecycleEffect>> list) {
        // Waits one frame first, so every coroutine started in the same batch begins on the next
        // frame.
        yield return 0;
        // An unbuilt or empty pool still lowers playCount, otherwise its batch would never finish.
        if (list == null || list.Count == 0) {
            playCount = playCount > 0 ? playCount - 1 : 0;
            yield break;
        }
        for (int i = 0, iLen = list.Count; i < iLen; i++) {
            // 戦闘しないとエフェクトが生成されないものは省く
            if (list[i] == null || list[i].Count == 0) {
                continue;
            }
            // すでに終了している場合は省く
            if (data[i].IsPreRender) {
                continue;
            }
            for (int j = 0, jLen = list[i].Count; j < jLen; j++) {
                // A null first entry, the placeholder for an empty path, leaves the slot unplayed
                // and unmarked.
                if (list[i][j] == null) break;
                DRRecycleEffect recycleEffect = list[i][j];
                // 爆弾のエフェクトは再生するとオブジェクトが変化するため
                // 一時退避オブジェクトのカメラに写らないように設定
                recycleEffect.MyTransform.position = DRBattleUtility.Inst.RefShotEffectTrans.position;
                // Only the first instance of a slot is played, for one frame, then despawned; the
                // slot is marked done on its data entry, so a pool with N filled slots takes up to
                // N frames.
                recycleEffect.Play(false);
                yield return 0;
                recycleEffect.Despawn();
                data[i].IsPreRender = true;
                break;
            }
        }
        playCount = playCount > 0 ? playCount - 1 : 0;
        yield break;
    }
    /// <summary>
    /// アイコン付き敵の死亡エフェクトのプリレンダ
    /// </summary>
    /// <returns></returns>
    private IEnumerator FirstPreRenderCreate() {
        // Both counter effects are created at the manager's local origin, kept for one frame, then
        // destroyed.
        GameObject inEff = DRUtility.Instantiate(EnemySkillCounterInEffect, MyTransform);
        inEff.transform.localPosition = Vector3.zero;
        GameObject outEff = DRUtility.Instantiate(EnemySkillCounterOutEffect, MyTransform);
        outEff.transform.localPosition = Vector3.zero;
        yield return 0;
        Destroy(inEff);
        Destroy(outEff);
        inEff = null;
        outEff = null;
        // The hit combo manager gets its own PreRender, then 0.1 s of scaled time, then
        // Initialize; only after that is the flag cleared.
        DRHitComboManager.Inst.PreRender();
        yield return new WaitForSeconds(0.1f);
        DRHitComboManager.Inst.Initialize();
        // Clearing the flag releases the wait loop at the end of PreRender.
        IsFirstPreRender = false;
        yield break;
    }
    #endregion

    #region プレイヤー側の便利処理

    #region 敵用冠の処理
    /// <summary>
    /// ショットのstring型のエフェクト名称を参照し取得する
    /// 通常のショットエフェクトを描画するか確認
    /// </summary>
    /// <param name="shotData"></param>
    /// <returns></returns>
    private bool IsCustomShapedEnemyShot(DRData.DRDataShot shotData) {
        // True only for effect values 2000 to 2999 on Normal, DirectDamage or DirectDamageSpShot
        // shots. Example: effect 2005 on a Normal shot is true, the same effect on a
        // DirectNormalDamage shot is false.
        return (int)shotData.Effect >= 2000
            && (int)shotData.Effect <= 2999
            && (shotData.Type == DRData.EShotType.Normal
                || shotData.Type == DRData.EShotType.DirectDamage
                || shotData.Type == DRData.EShotType.DirectDamageSpShot);
    }
    #endregion

    #endregion

    #region エフェクトリストから、エフェクトを取得する
    /// <summary>
    /// 汎用エフェクトを取得(汎用エフェクトのID定義を使用する場合)
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetCommonEffect(CommonEffectID effId) {
        // Like most getters, this casts the enum to an index and delegates to GetEffectData, which
        // handles reuse, refill and growth.
        return GetEffectData((int)effId, RefCommonEffectData, CommonEffectList, LoadCommonEffectList);
    }

    /// <summary>
    /// 汎用ショットエフェクトを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetCommonShotEffect(CommonShotEffectID effId) {
        return GetEffectData((int)effId, RefCommonShotEffectData, CommonShotEffectList, LoadCommonShotEffectList);
    }

    /// <summary>
    /// レーザーショットの構えエフェクトを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetLaserShotForetasteEffect(LaserEffectID effId) {
        return GetEffectData((int)effId, RefLaserShotForetasteEffectData, LaserShotForetasteEffectList, LoadLaserShotForetasteEffectList);
    }

    /// <summary>
    /// 敵の構えショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetEnemyForetasteEffect(DRConstant.EnemyForetasteEffect effId) {
        return GetEffectData((int)effId, RefEnemyForetasteEffectData, EnemyForetasteEffectList, LoadEnemyForetasteEffectList);
    }

    /// <summary>
    /// 通常ショットの武器共通用エフェクトの特殊対応エフェクトを使用するか確認。
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです。</param>
    /// <returns>(出) エフェクトのインデックス</returns>
    private DRData.EShotNormalEffect CheckNormalShotEffectIdx(DRData.EShotNormalEffect effId) {
        // Super variants share the base effect, so their reserve counts and pooled instances are
        // the same as Ninja and Knight.
        DRData.EShotNormalEffect effectId = effId;
        if (effId == DRData.EShotNormalEffect.SuperNinja) {
            effectId = DRData.EShotNormalEffect.Ninja;
        }
        if ( effId == DRData.EShotNormalEffect.SuperKnight ) {
            effectId = DRData.EShotNormalEffect.Knight;
        }
        return effectId;
    }

    /// <summary>
    /// 通常ショットを取得.
    /// IDによって、4グループにわける。
    /// 0001～0999：専用ショットに使われるIDなど
    /// 1001～1999：岩男=のプレイヤー用ショットに使われるID ※岩男はキャラリリースの武器を増やすたびに修正する事無く対応できます。
    /// 2001-2999：敵用法剣ショットエフェクト使われるIDなど
    /// それ以外(ここでは主に3000～)：通常武器の共用エフェクトに使われるID(ドラゴン、アンドロイドなどのエフェクト)
    /// どのグループでもフィールドショットエフェクトの場合は通常のエフェクトとして利用できます。
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetNormalShotEffect(DRData.EShotNormalEffect effId) {
        // Folding Super variants here keeps the lookup in step with SetNormalShotReserveCount,
        // which applies the same folding.
        effId = CheckNormalShotEffectIdx(effId);
        // The ranges match those used when counting reserves. Example: 1003 goes to Iwao slot 3,
        // 2004 to enemy custom slot 4.
        if ((int)effId <= 999) {
            // 0001～0999の場合
            return GetEffectData((int)effId, RefNormalShotEffectData, NormalShotEffectList, LoadNormalShotEffectList);
        } else if ((int)effId <= 1999) {
            // 1001～1999の場合
            return GetEffectData(GetIwaoIndex(effId), RefIwaoNormalShotEffectData, IwaoNormalShotEffectList, LoadIwaoNormalShotEffectList);
        } else if ((int)effId <= 2999) {
            // 2001～2999の場合(法剣)
            return GetEffectData(GetEnemyCustomShotIndex(effId), RefEnemyCustomShotEffectData, EnemyCustomShotEffectList, LoadEnemyCustomShotEffectList);
        }
        // Values of 3000 or more all share normal shot slot 4; SetNormalShotReserveCount raises no
        // reserve for them, so that slot keeps only what its own index path gave it.
        return GetEffectData(4, RefNormalShotEffectData, NormalShotEffectList, LoadNormalShotEffectList);
    }
    /// <summary>
    /// 岩男ショットエフェクトの番号を詰める
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    private int GetIwaoIndex(DRData.EShotNormalEffect effId) {
        // Example: effect value 1003 gives Iwao slot 3; the int overload below does the same for
        // values already cast.
        return (int)effId - 1000;
    }
    private int GetIwaoIndex(int effId) {
        return effId - 1000;
    }
    /// <summary>
    /// 敵カスタムショットエフェクトの番号を詰める
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    private int GetEnemyCustomShotIndex(DRData.EShotNormalEffect effId) {
        // Example: effect value 2004 gives enemy custom slot 4.
        return (int)effId - 2000;
    }
    private int GetEnemyCustomShotIndex(int effId) {
        return effId - 2000;
    }

    /// <summary>
    /// 敵通常ショットを取得
    /// </summary>
    /// <param name="shotData">(入) 取得するショットの情報です</param>
    public DRRecycleEffect GetEnemyNormalShotEffect(DRData.DRDataShotNormal shotData) {
        // Types other than the three listed stay Purple.
        DRData.EEnemyShotAttribute effId = DRData.EEnemyShotAttribute.Purple;
        switch (shotData.Type) {
            case DRData.EShotType.Normal:
                effId = DRData.EEnemyShotAttribute.Purple;
                break;
            case DRData.EShotType.DirectDamage:
                effId = DRData.EEnemyShotAttribute.Blue;
                break;
            case DRData.EShotType.DirectNormalDamage:
                effId = DRData.EEnemyShotAttribute.Red;
                break;
        }
        // A custom-shaped shot bypasses the colour pools and is served from the enemy custom pool,
        // since its effect value falls in the 2000 to 2999 range.
        if (IsCustomShapedEnemyShot(shotData)) {
            return GetNormalShotEffect(shotData.Effect);
        }
        return GetEffectData((int)effId, RefEnemyNormalShotEffectData, EnemyNormalShotEffectList, LoadEnemyNormalShotEffectList);
    }

    /// <summary>
    /// レーザーショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetELaserShotEffect(LaserEffectIndex effId) {
        // The enum values Loop 1 and End 2 are the same slots SetLaserShotReserveCount raised.
        return GetEffectData((int)effId, RefLaserShotEffectData, LaserShotEffectList, LoadLaserShotEffectList);
    }

    /// <summary>
    /// 武将レーザーショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetSamuraiLaserShotEffect(DRData.ESamuraiShotLaserEffect effId) {
        return GetEffectData((int)effId, RefSamuraiLaserShotEffectData, SamuraiLaserShotEffectList, LoadSamuraiLaserShotEffectList);
    }

    /// <summary>
    /// 魔王レーザーショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetDemonLaserShotEffect(DRData.EDeamonShotLaserEffect effId) {
        return GetEffectData((int)effId, RefDemonLaserShotEffectData, DemonLaserShotEffectList, LoadDemonLaserShotEffectList);
    }

    /// <summary>
    /// ロックレーザーショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetLockLaserShotEffect(DRData.EShotLockLaserEffect effId) {
        return GetEffectData((int)effId, RefLockLaserShotEffectData, LockLaserShotEffectList, LoadLockLaserShotEffectList);
    }

    /// <summary>
    /// ブーメランショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetBoomerangShotEffect(DRData.EShotBoomerangEffect effId) {
        return GetEffectData((int)effId, RefBoomerangShotEffectData, BoomerangShotEffectList, LoadBoomerangShotEffectList);
    }

    /// <summary>
    /// ホーミングレーザーショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetHomingLaserShotEffect(DRData.EShotHomingLaserEffect effId) {
        return GetEffectData((int)effId, RefHomingLaserShotEffectData, HomingLaserShotEffectList, LoadHomingLaserShotEffectList);
    }

    /// <summary>
    /// 爆発弾ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetExplosionBulletEffect(DRData.EShotExplosiveEffect effId) {
        return GetEffectData((int)effId, RefExplosionBulletEffectData, ExplosionBulletEffectList, LoadExplosionBulletEffectList);
    }

    /// <summary>
    /// 爆発弾ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetExplosionDestroyEffect(DRData.EShotExplosiveEffect effId) {
        return GetEffectData((int)effId, RefExplosionDestroyEffectData, ExplosionDestroyEffectList, LoadExplosionDestroyEffectList);
    }

    /// <summary>
    /// 爆発弾ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetExplosionHitEffect(DRData.EShotExplosiveEffect effId) {
        return GetEffectData((int)effId, RefExplosionHitEffectData, ExplosionHitEffectList, LoadExplosionHitEffectList);
    }

    /// <summary>
    /// 連続爆発ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetExplosionHitEffect(DRData.EShotContinuityExplosive effId) {
        // The continuity enum indexes the same hit array as the explosive enum, so both enums
        // share one slot layout in that data.
        return GetEffectData((int)effId, RefExplosionHitEffectData, ExplosionHitEffectList, LoadExplosionHitEffectList);
    }

    /// <summary>
    /// 爆発弾ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetExplosionForetasteEffect(DRData.EShotExplosiveEffect effId) {
        return GetEffectData((int)effId, RefExplosionForetasteEffectData, ExplosionForetasteEffectList, LoadExplosionForetasteEffectList);
    }
    /// <summary>
    /// 連続爆発ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetExplosionForetasteEffect(DRData.EShotContinuityExplosive effId) {
        // Shares the foretaste array with the explosive overload above.
        return GetEffectData((int)effId, RefExplosionForetasteEffectData, ExplosionForetasteEffectList, LoadExplosionForetasteEffectList);
    }

    /// <summary>
    /// ダメージエリアショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetDamageAreaBulletEffect(DRData.EShotDamageAreaEffect effId) {
        return GetEffectData((int)effId, RefDamageAreaBulletEffectData, DamageAreaBulletEffectList, LoadDamageAreaBulletEffectList);
    }

    /// <summary>
    /// ダメージエリアショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetDamageAreaDestroyEffect(DRData.EShotDamageAreaEffect effId) {
        return GetEffectData((int)effId, RefDamageAreaDestroyEffectData, DamageAreaDestroyEffectList, LoadDamageAreaDestroyEffectList);
    }

    /// <summary>
    /// ダメージエリアショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetDamageAreaHitEffect(DRData.EShotDamageAreaEffect effId) {
        return GetEffectData((int)effId, RefDamageAreaHitEffectData, DamageAreaHitEffectList, LoadDamageAreaHitEffectList);
    }

    /// <summary>
    /// ダメージエリアショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetDamageAreaForetasteEffect(DRData.EShotDamageAreaEffect effId) {
        return GetEffectData((int)effId, RefDamageAreaForetasteEffectData, DamageAreaForetasteEffectList, LoadDamageAreaForetasteEffectList);
    }

    /// <summary>
    /// 竜人爆発弾ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetExplosionDragonEffect(int effId) {
        // Takes a raw int; dragon slots 0, 2 and 3 are the ones SetExplosiveShotReserveCount
        // reserved.
        return GetEffectData(effId, RefExplosionDragonEffectData, ExplosionDragonEffectList, LoadExplosionDragonEffectList);
    }

    /// <summary>
    /// 爆発弾単発ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetExplosionEffect(DRData.EShotExplosiveEffect effId) {
        return GetEffectData((int)effId, RefExplosionShotEffectData, ExplosionShotEffectList, LoadExplosionShotEffectList);
    }
    /// <summary>
    /// 連続爆発弾ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetExplosionEffect(DRData.EShotContinuityExplosive effId) {
        // Shares the shot array with the explosive overload above.
        return GetEffectData((int)effId, RefExplosionShotEffectData, ExplosionShotEffectList, LoadExplosionShotEffectList);
    }

    /// <summary>
    /// 龍魔王爆発弾ショットを取得
    /// </summary>
    public DRRecycleEffect GetDragonExplosionShotEffect() {
        // Fixed slot 1, the same slot reserved for dragon users in SetExplosiveShotReserveCount.
        return GetEffectData(1, RefDragonExplosionShotEffectData, DragonExplosionShotEffectList, LoadDragonExplosionShotEffectList);
    }

    /// <summary>
    /// スラッシュの銃弾モデルデータを取得
    /// </summary>
    /// <param name="effId">取得するエフェクトのIDです</param>
    public DRRecycleEffect GetSlashShotBullet(DRData.EShotSlash effId) {
        return GetEffectData((int)effId, RefSlashShotBulletData, SlashShotBulletList, LoadSlashShotBulletList);
    }

    /// <summary>
    /// スラッシュ(斬撃)エフェクトを取得
    /// </summary>
    /// <param name="effId">取得するエフェクトのIDです</param>
    public DRRecycleEffect GetSlashShotEffect(DRConstant.Size effId) {
        // Slots 1 to 3 of this array are the ones every slash shot reserves.
        return GetEffectData((int)effId, RefSlashShotEffectData, SlashShotEffectList, LoadSlashShotEffectList);
    }


    /// <summary>
    /// 連続斬りの弾用モデルを取得
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetContinuouslySlashBulletEffect(DRData.EShotContinuouslySlash effId) {
        return GetEffectData((int)effId, RefContinuouslySlashBulletEffectData, ContinuouslySlashBulletEffectList, LoadContinuouslySlashBulletEffectList);
    }

    /// <summary>
    /// 連続斬りのエフェクトを取得
    /// </summary>
    /// <param name="effId"></param>
    /// <returns></returns>
    public DRRecycleEffect GetContinuouslySlashHitEffect(DRData.EShotContinuouslySlash effId) {
        return GetEffectData((int)effId, RefContinuouslySlashHitEffectData, ContinuouslySlashHitEffectList, LoadContinuouslySlashHitEffectList);
    }

    /// <summary>
    /// 反射レーザーを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetReflectionLaserEffect(DRData.EShotReflectionLaser effId) {
        return GetEffectData((int)effId, RefReflectionLaserEffectData, ReflectionLaserEffectList, LoadReflectionLaserEffectList);
    }


    /// <summary>
    /// 敵爆発弾ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetEnemyExplosionBulletEffect(DRData.EShotExplosiveEffect effId) {
        return GetEffectData((int)effId, RefEnemyExplosionBulletEffectData, EnemyExplosionBulletEffectList, LoadEnemyExplosionBulletEffectList);
    }

    /// <summary>
    /// 敵爆発弾ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetEnemyExplosionDestroyEffect(DRData.EShotExplosiveEffect effId) {
        return GetEffectData((int)effId, RefEnemyExplosionDestroyEffectData, EnemyExplosionDestroyEffectList, LoadEnemyExplosionDestroyEffectList);
    }
    /// <summary>
    /// 敵爆発弾ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetEnemyExplosionHitEffect(DRData.EShotExplosiveEffect effId) {
        return GetEffectData((int)effId, RefEnemyExplosionHitEffectData, EnemyExplosionHitEffectList, LoadEnemyExplosionHitEffectList);
    }

    /// <summary>
    /// 敵爆発弾ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetEnemyExplosionForetasteEffect(DRData.EShotExplosiveEffect effId) {
        return GetEffectData((int)effId, RefEnemyExplosionForetasteEffectData, EnemyExplosionForetasteEffectList, LoadEnemyExplosionForetasteEffectList);
    }

    /// <summary>
    /// 敵爆発弾ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetEnemyExplosionShotEffect(DRData.EShotExplosiveEffect effId) {
        return GetEffectData((int)effId, RefEnemyExplosionShotEffectData, EnemyExplosionShotEffectList, LoadEnemyExplosionShotEffectList);
    }

    /// <summary>
    /// 敵用必殺弾を取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetEnemySpecialBulletEffect(int effId) {
        return GetEffectData(effId, RefEnemySpecialBulletEffectData, EnemySpecialBulletEffectList, LoadEnemySpecialBulletEffectList);
    }

    /// <summary>
    /// 敵用地形ダメージ必殺弾を取得
    /// </summary>
    /// <param name="effId">取得するエフェクトのIDです</param>
    /// <param name="shotData">ショットデータ</param>
    public DRRecycleEffect GetEnemyDamageSpBulletEffect(int effId, DRData.DRDataShot shotData) {
        // Custom-shaped enemy shots are served from the enemy custom normal shot pool instead of
        // this pool.
        if (IsCustomShapedEnemyShot(shotData)) {
            return GetNormalShotEffect(shotData.Effect);
        }
        return GetEffectData(effId, RefEnemyDamageSpBulletEffectData, EnemyDamageSpBulletEffectList, LoadEnemyDamageSpBulletEffectList);
    }

    /// <summary>
    /// 敵用爆発弾ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetEnemySpecialDestroyEffect(int effId = 0) {
        // Defaults to slot 0 when the caller gives no ID.
        return GetEffectData(effId, RefEnemySpecialDestroyEffectData, EnemySpecialDestroyEffectList, LoadEnemySpecialDestroyEffectList);
    }

    /// <summary>
    /// 敵用構えショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetEnemySpecialForetasteEffect(int effId) {
        return GetEffectData(effId, RefEnemySpecialForetasteEffectData, EnemySpecialForetasteEffectList, LoadEnemySpecialForetasteEffectList);
    }

    /// <summary>
    /// 敵用必殺ショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetEnemySpecialShootEffect(int effId = 0) {
        return GetEffectData(effId, RefEnemySpecialShootEffectData, EnemySpecialShootEffectList, LoadEnemySpecialShootEffectList);
    }

    /// <summary>
    /// バレットタイムショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetBulletTimeEffect(DRData.EShotBulletTimeEffect effId) {
        return GetEffectData((int)effId, RefBulletTimeEffectData, BulletTimeEffectList, LoadBulletTimeEffectList);
    }

    /// <summary>
    /// オプションショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetShotOptionEffect(int effId) {
        return GetEffectData(effId, RefShotOptionEffectData, ShotOptionEffectList, LoadShotOptionEffectList);
    }

    /// <summary>
    /// フィールドショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetShotFieldEffect(int effId) {
        // Slots 8 and 11 return null without touching the pool; callers must accept a null result
        // for them.
        if (effId == 8 || effId == 11) {
            return null;
        }
        return GetEffectData(effId, RefShotFieldEffectData, ShotFieldEffectList, LoadShotFieldEffectList);
    }

    /// <summary>
    /// グレードショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetGradeShotEffect(DRData.EComboShotEffect effId) {
        return GetEffectData((int)effId, RefGradeShotEffectData, GradeShotEffectList, LoadGradeShotEffectList);
    }

    // 通常とコンボと分けてはいるが、動作は変更していない。
    // 処理分類：ショットコンボ専用エフェクト
    /// <summary>
    /// コンボショットを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetComboShotEffect(ComboShotEffectID effId) {
        return GetEffectData((int)effId, RefComboShotEffectData, ComboShotEffectList, LoadComboShotEffectList);
    }

    /// <summary>
    /// 死亡エフェクトを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetEnemyDieEffect(EnemyDieEffectID effId) {
        return GetEffectData((int)effId, RefEnemyDieEffectData, EnemyDieEffectList, LoadEnemyDieEffectList);
    }

    /// <summary>
    /// フィーバー中のプレイヤーが敵の方にデフォルト方向で攻撃するエフェクトを取得
    /// </summary>
    public DRRecycleEffect GetFeverPlayerAttackEffect() {
        // Always slot 0; this pool exists only when the reduction option was on at creation.
        return GetEffectData(0, RefFeverPlayerAttackData, FeverPlayerAttackEffectList, LoadFeverPlayerAttackEffectList);
    }

    /// <summary>
    /// バリアエフェクトを取得
    /// </summary>
    /// <param name="effId">取得するエフェクトのIDです</param>
    public DRRecycleEffect GetEnemyBarrierEffect(int effId) {
        return GetEffectData(effId, RefEnemyBarrierEffectData, EnemyBarrierEffectList, LoadEnemyBarrierEffectList);
    }

    /// <summary>
    /// 毒霧エフェクトを取得
    /// </summary>
    /// <param name="effId">取得するエフェクトのIDです</param>
    public DRRecycleEffect GetVenomEffect(int effId) {
        return GetEffectData(effId, RefVenomEffectData, VenomEffectList, LoadVenomEffectList);
    }

    /// <summary>
    /// 呪縛エフェクトを取得
    /// </summary>
    /// <param name="effId">取得するエフェクトのIDです</param>
    public DRRecycleEffect GetCurseEffect(int effId) {
        return GetEffectData(effId, RefCurseEffectData, CurseEffectList, LoadCurseEffectList);
    }

    /// <summary>
    /// 逃走エフェクトを取得
    /// </summary>
    /// <returns>DRRecycleEffect</returns>
    public DRRecycleEffect GetEscapeEffect() {
        return GetEffectData(0, RefEscapeEffectData, EscapeEffectList, LoadEscapeEffectList);
    }

    /// <summary>
    /// 水踊フィールドエフェクトを取得
    /// </summary>
    /// <param name="effId">取得するエフェクトのIDです</param>
    public DRRecycleEffect GetWaterFieldEffect(int effId) {
        return GetEffectData(effId, RefWaterFieldEffectData, WaterFieldEffectList, LoadWaterFieldList);
    }

    /// <summary>
    /// 闇陣フィールドエフェクトを取得
    /// </summary>
    /// <param name="effId">取得するエフェクトのIDです</param>
    public DRRecycleEffect GetDarkFieldEffect(int effId) {
        return GetEffectData(effId, RefDarkFieldEffectData, DarkFieldEffectList, LoadDarkFieldList);
    }

    /// <summary>
    /// 光陣フィールドエフェクトを取得
    /// </summary>
    public DRRecycleEffect GetLightFieldEffect() {
        return GetEffectData(0, RefLightFieldEffectData, LightFieldEffectList, LoadLightFieldList);
    }

    /// <summary>
    /// 幻惑フィールドエフェクトを取得
    /// </summary>
    public DRRecycleEffect GetBuzzEffect() {
        return GetEffectData(0, RefBuzzEffectData, BuzzEffectList, LoadBuzzList);
    }

    /// <summary>
    /// エレメントのチャージエフェクトを取得
    /// </summary>
    /// <param name="element">取得するエフェクトのエレメントです</param>
    public DRRecycleEffect GetChargingEffect(DRData.EElement element) {
        // Each element owns two slots. Example: element value 1 uses slot 0 for charging and slot
        // 1 for charged; element value 3 uses slots 4 and 5.
        int idx = ((int)element - 1) * 2;
        return GetEffectData(idx, RefChargeEffectData, ChargeEffectList, LoadChargeList);
    }

    /// <summary>
    /// エレメントのチャージエフェクトを取得
    /// </summary>
    /// <param name="element">取得するエフェクトのエレメントです</param>
    public DRRecycleEffect GetChargedEffect(DRData.EElement element) {
        // The charged effect is the odd slot of the element's pair.
        int idx = ((int)element - 1) * 2 + 1;
        return GetEffectData(idx, RefChargeEffectData, ChargeEffectList, LoadChargeList);
    }

    /// <summary>
    /// 喚陣エフェクトを取得
    /// </summary>
    /// <param name="effId">取得するエフェクトのIDです</param>
    public DRRecycleEffect GetMagicCircleEffect(int effId) {
        return GetEffectData(effId, RefMagicCircleEffectData, MagicCircleEffectList, LoadMagicCircleEffectList);
    }

    /// <summary>
    /// 聖盾エフェクトを取得
    /// </summary>
    /// <param name="effId">取得するエフェクトのIDです</param>
    public DRRecycleEffect GetShieldEffect(int effId) {
        return GetEffectData(effId, RefShieldEffectData, ShieldEffectList, LoadShieldEffectList);
    }

    /// <summary>
    /// 魔拘エフェクトを取得
    /// </summary>
    /// <param name="effId">(入) バインド入場か退場エフェクトのどちらかを指定します</param>
    public DRRecycleEffect GetBindEffect(int effId) {
        return GetEffectData(effId, RefBindEffectData, BindEffectList, LoadBindEffectList);
    }

    /// <summary>
    /// ロックオンエフェクトを取得
    /// </summary>
    public DRRecycleEffect GetCannonTargetEffect() {
        return GetEffectData(0, RefCannonTargetEffectData, CannonTargetEffectList, LoadCannonTargetEffectList);
    }

    /// <summary>
    /// 各データタイプに合わせて変数を設定し、データを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    /// <param name="type">(入) 取得するタイプです</param>
    public DRRecycleEffect GetItemEffect(int effId, ItemType type) {
        // default sits before the Item case, so any unlisted type falls into the item pool, the
        // one built by SetupItem.
        switch (type) {
            default:
            case ItemType.Item:
                return GetItemEffectData(effId, RefItemEffectData, ItemEffectList, LoadItemEffectList);
            case ItemType.ItemCatch:
                return GetEffectData(effId, RefItemCatchEffectData, ItemCatchEffectList, LoadItemCatchEffectList);
            case ItemType.Unit:
                return GetEffectData(effId, RefUnitEffectData, UnitEffectList, LoadUnitEffectList);
            case ItemType.Equip:
                return GetEffectData(effId, RefEquipEffectData, EquipEffectList, LoadEquipEffectList);
            case ItemType.Reward:
                return GetEffectData(effId, RefRewardEffectData, RewardEffectList, LoadRewardEffectList);
        }
    }
    /// <summary>
    /// スキルエフェクトを取得
    /// </summary>
    /// <param name="effId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEffect GetSkillEffect(SkillEffectID effId) {
        return GetEffectData((int)effId, RefSkillEffectData, SkillEffectList, LoadSkillEffectList);
    }

    /// <summary>
    /// 取得
    /// </summary>
    /// <param name="id">(入) 使用するエフェクトのIDです</param> 
    /// <param name="data">(入) 生成するエフェクトの情報を参照し、値を詰めて渡します</param>
    /// <param name="list">(入) 事前登録されているエフェクトのリストを渡します</param>
    private DRRecycleEffect GetItemEffectData(int id, EffectDataBase[] data, List<List<DRRecycleEffect>> list, List<GameObject> loadList) {
        // Same reuse order as GetEffectData, but new instances go through the drop-item helpers so
        // they carry trail, scale and texture changes.
        if (list[id].Count > 0) {
            for (int i = 0, iLen = list[id].Count; i < iLen; i++) {
                // A null or destroyed entry ends the search: the template is fetched if missing
                // and ChangeDropItem appends a fresh instance at the end of the list, while the
                // entry at position i stays as it was.
                if (list[id][i] == null || list[id][i].Effect == null) {
                    DRRecycleEffect cacheRecycleEffect = null;
                    if (loadList[id] == null) {
                        loadList[id] = GetDropItemPrefab(id, data[id]);
                    }
                    cacheRecycleEffect = ChangeDropItem(data, ref list, loadList, id);
                    return cacheRecycleEffect;
                }
                // An active instance is taken to be in use; the first inactive one is returned as
                // is.
                if (list[id][i].Effect.activeSelf) {
                    continue;
                }
                return list[id][i];
            }
        } 
        // When every instance is active the pool grows by one decorated instance.
        DRRecycleEffect recycleEffect = null;
        if (loadList[id] == null) {
            loadList[id] = GetDropItemPrefab(id, data[id]);
        }
        recycleEffect = ChangeDropItem(data, ref list, loadList, id);
        return recycleEffect;
    }

    /// <summary>
    /// 取得
    /// </summary>
    /// <param name="id">(入) 使用するエフェクトのIDです</param> 
    /// <param name="data">(入) 生成するエフェクトの情報を参照し、値を詰めて渡します</param>
    /// <param name="list">(入) 事前登録されているエフェクトのリストを渡します</param>
    private DRRecycleEffect GetEffectData(int id, EffectDataBase[] data, List<List<DRRecycleEffect>> list, List<GameObject> loadList) {
        // id must be a valid slot of a pool that was built; skipped or conditional pools are null.
        List<DRRecycleEffect> effList = list[id];
        if (effList.Count > 0) {
            for (int i = 0, iLen = effList.Count; i < iLen; i++) {
                // A null entry, such as the empty-path placeholder, or a wrapper whose GameObject
                // was destroyed, is replaced in place by a new instance; the prefab is loaded from
                // the data path if the slot has none yet.
                if (effList[i] == null || effList[i].Effect == null) {
                    DRRecycleEffect cacheRecycleEffect = null;
                    if (loadList[id] != null) {
                        cacheRecycleEffect = new DRRecycleEffect(DRUtility.Instantiate(loadList[id], MyTransform));
                    } else {
                        GameObject cacheEffectPrefab = (GameObject)Resources.Load(data[id].RefEffectPath);
                        loadList[id] = cacheEffectPrefab;
                        cacheRecycleEffect = new DRRecycleEffect(DRUtility.Instantiate(cacheEffectPrefab, MyTransform));
                    }
                    effList[i] = cacheRecycleEffect;
                    return cacheRecycleEffect;
                }
                // activeSelf is the only in-use signal; the returned instance stays inactive, so a
                // second call returns the same one until the caller activates it.
                if (effList[i].Effect.activeSelf) {
                    continue;
                }
                return effList[i];
            }
        } 
        // All instances active: a new one is appended, and pools grow but are never shrunk before
        // teardown.
        DRRecycleEffect recycleEffect = null;
        if (loadList[id] != null) {
            recycleEffect = new DRRecycleEffect(DRUtility.Instantiate(loadList[id], MyTransform));
        } else {
            // The assignment inside the call caches the freshly loaded prefab in loadList for
            // later growth.
            recycleEffect = new DRRecycleEffect(DRUtility.Instantiate(loadList[id] = (GameObject)Resources.Load(data[id].RefEffectPath), MyTransform));
        }
        effList.Add(recycleEffect);
        return recycleEffect;
    }
    #endregion

    #region オブジェクトリストから、オブジェクトを取得する

    /// <summary>
    /// 敵ダメージ値の処理用オブジェクトを取得(敵ダメージ値のオブジェクトID定義を使用する場合)
    /// </summary>
    /// <param name="dmgId">(入) 取得するエフェクトのIDです</param>
    public DRRecycleEnemyDamage GetEnemyDamageObject(EnemyDamageID dmgId) {
        // Same reuse order as GetEffectData; objects made here pass true where preallocated ones
        // passed false.
        int id = (int)dmgId;
        if (EnemyDamageObjectList[id].Count > 0) {
            for (int i = 0, iLen = EnemyDamageObjectList[id].Count; i < iLen; i++) {
                if (EnemyDamageObjectList[id][i] == null || EnemyDamageObjectList[id][i].Obj == null) {
                    DRRecycleEnemyDamage cacheRecycleEnemyDamage = new DRRecycleEnemyDamage(DRUtility.Instantiate(RefEnemyDamageObjectData[id].RefObject, MyTransform), true);
                    EnemyDamageObjectList[id][i] = cacheRecycleEnemyDamage;
                    return cacheRecycleEnemyDamage;
                }
                if (EnemyDamageObjectList[id][i].Obj.activeSelf) {
                    continue;
                }
                return EnemyDamageObjectList[id][i];
            }
        } 
        DRRecycleEnemyDamage recycleEnemyDamage = new DRRecycleEnemyDamage(DRUtility.Instantiate(RefEnemyDamageObjectData[id].RefObject, MyTransform), true);
        EnemyDamageObjectList[id].Add(recycleEnemyDamage);
        return recycleEnemyDamage;
    }

    /// <summary>
    /// ドロップアイテムの処理用オブジェクトを取得(敵ダメージ値のオブジェクトID定義を使用する場合)
    /// </summary>
    public DRRecycleItem GetItemObject() {
        // Only inner list 0 and RefItemObjectData[0] are used, whatever the length of the
        // inspector array.
        if (ItemObjectList[0].Count > 0) {
            for (int i = 0, iLen = ItemObjectList[0].Count; i < iLen; i++) {
                if (ItemObjectList[0][i] == null || ItemObjectList[0][i].Item == null) {
                    DRRecycleItem cacheRecycleItem = new DRRecycleItem(DRUtility.Instantiate(RefItemObjectData[0].RefObject, MyTransform));
                    ItemObjectList[0][i] = cacheRecycleItem;
                    return cacheRecycleItem;
                }
                if (ItemObjectList[0][i].Item.activeSelf) {
                    continue;
                }
                return ItemObjectList[0][i];
            }
        } 
        DRRecycleItem recycleItem = new DRRecycleItem(DRUtility.Instantiate(RefItemObjectData[0].RefObject, MyTransform));
        ItemObjectList[0].Add(recycleItem);
        return recycleItem;
    }

    /// <summary>
    /// バリアアイコンオブジェクトの処理をするクラスを取得する
    /// </summary>
    public DRRecycleShieldIcon GetShieldIconObject() {
        // Reads ShieldIconObjectList unchecked; it is null when RefShieldIconObjectData was
        // missing at creation.
        if (ShieldIconObjectList.Count > 0) {
            for (int i = 0, iLen = ShieldIconObjectList.Count; i < iLen; i++) {
                if (ShieldIconObjectList[i] == null || ShieldIconObjectList[i].Obj == null) {
                    DRRecycleShieldIcon cacheRecycleShield = new DRRecycleShieldIcon(DRUtility.Instantiate(RefShieldIconObjectData.RefObject, MyTransform));
                    ShieldIconObjectList[i] = cacheRecycleShield;
                    return cacheRecycleShield;
                }
                if (ShieldIconObjectList[i].Obj.activeSelf) {
                    continue;
                }
                return ShieldIconObjectList[i];
            }
        } 
        DRRecycleShieldIcon recycleShieldIcon = new DRRecycleShieldIcon(DRUtility.Instantiate(RefShieldIconObjectData.RefObject, MyTransform));
        ShieldIconObjectList.Add(recycleShieldIcon);
        return recycleShieldIcon;
    }

    /// <summary>
    /// 継続アイコンオブジェクトの処理をするクラスを取得する
    /// </summary>
    public DRRecycleShieldIcon GetEnduranceIconObject() {
        // Same reuse, replace-in-place and grow pattern as the shield icons, using the endurance
        // prefab.
        if (EnduranceIconObjectList.Count > 0) {
            for (int i = 0, iLen = EnduranceIconObjectList.Count; i < iLen; i++) {
                if (EnduranceIconObjectList[i] == null || EnduranceIconObjectList[i].Obj == null) {
                    DRRecycleShieldIcon cacheRecycleShield = new DRRecycleShieldIcon(DRUtility.Instantiate(RefEnduranceIconObjectData.RefObject, MyTransform));
                    EnduranceIconObjectList[i] = cacheRecycleShield;
                    return cacheRecycleShield;
                }
                if (EnduranceIconObjectList[i].Obj.activeSelf) {
                    continue;
                }
                return EnduranceIconObjectList[i];
            }
        } 
        DRRecycleShieldIcon recycleShieldIcon = new DRRecycleShieldIcon(DRUtility.Instantiate(RefEnduranceIconObjectData.RefObject, MyTransform));
        EnduranceIconObjectList.Add(recycleShieldIcon);
        return recycleShieldIcon;
    }
    /// <summary>
    /// スキル封印アイコンオブジェクトの処理をするクラスを取得する
    /// </summary>
    public DRRecycleShieldIcon GetUnbindTimeIconObject() {
        // The remaining icon getters pass their list and prefab to one shared helper.
        return GetShieldIconObjectCommon(UnbindTimeIconObjectList, RefUnbindTimeIconObjectData.RefObject);
    }

    /// <summary>
    /// エレメントカウンター防壁アイコンオブジェクトの処理をするクラスを取得する
    /// </summary>
    public DRRecycleShieldIcon GetElementCounterShieldIconObject() {
        return GetShieldIconObjectCommon(ElementCounterShieldIconObjectList, RefElementCounterShieldIconObjectData.RefObject);
    }
    /// <summary>
    /// 重力フィールドアイコンオブジェクトの処理をするクラスを取得する
    /// </summary>
    public DRRecycleShieldIcon GetSlowPlayerIconObject() {
        return GetShieldIconObjectCommon(SlowPlayerIconObjectList, RefSlowPlayerIconObjectData.RefObject);
    }
    /// <summary>
    /// パルスフィールドアイコンオブジェクトの処理をするクラスを取得する
    /// </summary>
    public DRRecycleShieldIcon GetDecreaseShotChangeTimeIconObject() {
        return GetShieldIconObjectCommon(DecreaseShotChangeTimeIconObjectList, RefDecreaseShotChangeTimeIconObjectData.RefObject);
    }
    /// <summary>
    /// シールドアイコンオブジェクトの処理をするクラスを取得する
    /// </summary>
    /// <param name="list">オブジェクト用のリスト</param>
    /// <param name="iconObject">登録用のCloneObj</param>
    /// <returns>オブジェクトデータ</returns>
    private DRRecycleShieldIcon GetShieldIconObjectCommon(List<DRRecycleShieldIcon> list, GameObject iconObject) {
        // Reuse order: refill the first null or destroyed entry in place, otherwise return the
        // first inactive one, otherwise append a new one.
        if (list.Count > 0) {
            for (int i = 0, iLen = list.Count; i < iLen; i++) {
                if (list[i] == null || list[i].Obj == null) {
                    DRRecycleShieldIcon shieldIcon = new DRRecycleShieldIcon(DRUtility.Instantiate(iconObject, MyTransform));
                    list[i] = shieldIcon;
                    return shieldIcon;
                }
                if (list[i].Obj.activeSelf) {
                    continue;
                }
                return list[i];
            }
        } 
        DRRecycleShieldIcon recycleShieldIcon = new DRRecycleShieldIcon(DRUtility.Instantiate(iconObject, MyTransform));
        list.Add(recycleShieldIcon);
        return recycleShieldIcon;
    }
    /// <summary>
    /// ジャストチャンスアイコンオブジェクトの処理をするクラスを取得します。
    /// </summary>
    public DRRecycleShieldIcon GetIncreaseWaitTimeIconObject() {
        // Same reuse, refill and grow pattern as the other icon getters, using the just-chance
        // prefab.
        if (IncreaseWaitTimeIconObjectList.Count > 0) {
            for (int i = 0, iLen = IncreaseWaitTimeIconObjectList.Count; i < iLen; i++) {
                if (IncreaseWaitTimeIconObjectList[i] == null || IncreaseWaitTimeIconObjectList[i].Obj == null) {
                    DRRecycleShieldIcon cacheRecycleShield = new DRRecycleShieldIcon(DRUtility.Instantiate(RefIncreaseWaitTimeIconObjectData.RefObject, MyTransform));
                    IncreaseWaitTimeIconObjectList[i] = cacheRecycleShield;
                    return cacheRecycleShield;
                }
                if (IncreaseWaitTimeIconObjectList[i].Obj.activeSelf) {
                    continue;
                }
                return IncreaseWaitTimeIconObjectList[i];
            }
        }
        DRRecycleShieldIcon recycleShieldIcon = new DRRecycleShieldIcon(DRUtility.Instantiate(RefIncreaseWaitTimeIconObjectData.RefObject, MyTransform));
        IncreaseWaitTimeIconObjectList.Add(recycleShieldIcon);
        return recycleShieldIcon;
    }

    /// <summary>
    /// チャージスキルゲージオブジェクトの処理をするクラスを取得する
    /// </summary>
    public DRRecycleChargeSkillLabel GetChargeSkillLabelObject() {
        // Reads the list unchecked; after OnFinishSceneAfter it is null until
        // CreateChargeSkillLabelObject runs again.
        if (ChargeSkillLabelObjectList.Count > 0) {
            for (int i = 0, iLen = ChargeSkillLabelObjectList.Count; i < iLen; i++) {
                if (ChargeSkillLabelObjectList[i] == null || ChargeSkillLabelObjectList[i].Obj == null) {
                    DRRecycleChargeSkillLabel cacheRecycleChargeSkillLabel = new DRRecycleChargeSkillLabel(DRUtility.Instantiate(RefChargeSkillLabelObjectData.RefObject, MyTransform), true);
                    ChargeSkillLabelObjectList[i] = cacheRecycleChargeSkillLabel;
                    return cacheRecycleChargeSkillLabel;
                }
                if (ChargeSkillLabelObjectList[i].Obj.activeSelf) {
                    continue;
                }
                return ChargeSkillLabelObjectList[i];
            }
        }
        DRRecycleChargeSkillLabel recycleChargeSkillLabel = new DRRecycleChargeSkillLabel(DRUtility.Instantiate(RefChargeSkillLabelObjectData.RefObject, MyTransform), true);
        ChargeSkillLabelObjectList.Add(recycleChargeSkillLabel);
        return recycleChargeSkillLabel;
    }

    /// <summary>
    /// カメラ用のアニメーションクリップを取得
    /// </summary>
    /// <param name="id">取得するエフェクトのIDです</param>
    public AnimationClip GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID id) {
        // Selects by array position; the KEY field of CameraShakeAnimClipData is not consulted, so
        // the inspector order must follow the enum.
        return RefCameraShakeAnimCip[(int)id].clip;
    }

    #endregion
    #region キャッシュユニットアニメーション

    /// <summary>
    /// キャッシュユニットのアニメーションを生成する。
    /// </summary>
    /// <returns>プリレンダリング完了か</returns>
    private IEnumerator CreateUnitModel() {
        // Destroys any previous holder so only one player model cache exists at a time.
        if (RecycleUnitModel != null) {
            Destroy(RecycleUnitModel.gameObject);
        }
        RecycleUnitModel = DRUtility.Instantiate(RefRecycleUnitModel, MyTransform).GetComponent<DRRecycleUnitModel>();
        RecycleUnitModel.LoadUnitModels(RefRecycleUnitModelCtrl);
        // Waits one frame at a time until the holder reports loading finished, then lowers
        // playCount so PreRender's batch 1 can end.
        while (RecycleUnitModel.Loading) {
            yield return 0;
        }
        playCount = playCount > 0 ? playCount - 1 : 0;
    }
    /// <summary>
    /// キャッシュユニットのアニメーションを生成する。
    /// </summary>
    /// <returns>プリレンダリング完了か</returns>
    public IEnumerator CreateEnemyUnitModel() {
        // Public, but in this class it is started from PreRender's batch 2, which waits for the
        // decrement at the end.
        if (RecycleEnemyUnitModel != null) {
            Destroy(RecycleEnemyUnitModel.gameObject);
        }
        RecycleEnemyUnitModel = DRUtility.Instantiate(RefRecycleUnitModel, MyTransform).GetComponent<DRRecycleUnitModel>();
        RecycleEnemyUnitModel.LoadEnemyUnitModels(RefRecycleUnitModelCtrl);
        while (RecycleEnemyUnitModel.Loading) {
            yield return 0;
        }
        playCount = playCount > 0 ? playCount - 1 : 0;
    }
    /// <summary>
    /// プレイヤーユニットのモデル情報を取得
    /// </summary>
    /// <param name="baseUnitId">ベースユニットID</param>
    public GameObject GetUnitModel(long baseUnitId) {
        // Returns null for unknown IDs; RecycleUnitModel itself must exist, which holds only after
        // PreRender's batch 1 has started CreateUnitModel.
        return RecycleUnitModel.UnitModels.ContainsKey(baseUnitId) ? RecycleUnitModel.UnitModels[baseUnitId] : null;
    }
    /// <summary>
    /// 敵ユニットのモデル情報を取得
    /// </summary>
    /// <param name="baseUnitId">ベースユニットID</param>
    public GameObject GetEnemyUnitModel(long baseUnitId) {
        // Needs RecycleEnemyUnitModel, created in PreRender's batch 2; unknown IDs give null.
        return RecycleEnemyUnitModel.UnitModels.ContainsKey(baseUnitId) ? RecycleEnemyUnitModel.UnitModels[baseUnitId] : null;
    }
    #endregion
    #endregion
    #endregion
    #region ショットカウントデータ
    /// <summary>
    /// ショットカウントデータ。
    /// ショットと、使用回数を記録する。
    /// </summary>
    public class ShotCountData {
        /// <summary>
        /// ショット情報
        /// </summary>
        public DRData.DRDataShot Shot;
        /// <summary>
        /// 使用ショット総数
        /// </summary>
        public int Count;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ShotCountData(DRData.DRDataShot shot) {
            // Count starts at zero; SetShotCount adds bursts or option counts afterwards.
            Shot = shot;
            Count = 0;
        }
        /// <summary>
        /// 等しいデータか判定
        /// </summary>
        /// <param name="shot">照らし合わせるショット</param>
        /// <returns>等しい場合はtrue</returns>
        public bool IsSame(DRData.DRDataShot shot) {
            // Only element and type are compared. Example: two different fire Normal shots are the
            // same key, so their bursts sum into one entry.
            return Shot.Element == shot.Element && Shot.Type == shot.Type;
        }

    }
    #endregion
}
