/*
 * Holds the battle scene's layout and appearance values: camera pose, six player slot positions in
 * world and UI coordinates, sprite tilts, display layers, shot offsets, element-ordered sprite
 * names and effect colors. The slot tables line up by index: world X runs from -5 to 5 in steps of
 * 2 and UI X from -265 to 265 in steps of 106, so slot 2 is at -1 and -53. PlayerUnitCenterPosX,
 * InitialPlayerRotationInv and PlayerAxisUp are computed from earlier fields during static
 * initialization, which runs in textual order within a declaration; the center is (-1 + 1) / 2 =
 * 0. Many fields lack readonly, and derived fields ignore later reassignment.
 */
using UnityEngine;

/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    // <summary>
    // クラスアイコン画像パス
    // </summary>
    public static readonly string[] ClassIconSpriteName =
    {
        "Battle_ClassIcon_Knight",
        "Battle_ClassIcon_Magician",
        "Battle_ClassIcon_Samurai",
        "Battle_ClassIcon_Ninja",
        "Battle_ClassIcon_Beast",
        "Battle_ClassIcon_Golem",
        "Battle_ClassIcon_Dragon",
        "Battle_ClassIcon_Angel",
        "Battle_ClassIcon_Devil",
        "Battle_ClassIcon_Compose",
        "Battle_ClassIcon_Transmigrate",
		"Battle_ClassIcon_Transmigrate",
		"Battle_ClassIcon_Transmigrate",
        "Battle_ClassIcon_Transmigrate",
        "Battle_ClassIcon_Gold",
        "Battle_ClassIcon_Gold",
		"Battle_ClassIcon_Gold",
    };

    // <summary>
    // バトルカメラの初期位置と角度
    // </summary>
    public static readonly UnityEngine.Vector3      Battle3DCameraDefaultPosition   = new UnityEngine.Vector3( 0.0f, 16.92171f, -8.701086f );
    /// <summary>
    /// Euler(67, 0, 0) tilts the camera 67 degrees about X with no yaw or roll; position X is 0, so
    /// the view is centered left to right.
    /// </summary>
    public static readonly UnityEngine.Quaternion   Battle3DCameraDefaultRotation   = UnityEngine.Quaternion.Euler( new UnityEngine.Vector3( 67f, 0f, 0f ) );

    // <summary>
    // バトル開始時の初期位置座標XYZ
    // </summary>
    public static UnityEngine.Vector3      BattleStartInitPos00            = new UnityEngine.Vector3( -5.0f, 0f, -14f );
    /// <summary>
    /// All six start points share Y 0 and Z -14, which lies between BattleStartFromPosZ -16 and
    /// BattleStartToPosZ -7.
    /// </summary>
    public static UnityEngine.Vector3      BattleStartInitPos01            = new UnityEngine.Vector3( -3.0f, 0f, -14f );
    public static UnityEngine.Vector3      BattleStartInitPos02            = new UnityEngine.Vector3( -1.0f, 0f, -14f );
    public static UnityEngine.Vector3      BattleStartInitPos03            = new UnityEngine.Vector3(  1.0f, 0f, -14f );
    public static UnityEngine.Vector3      BattleStartInitPos04            = new UnityEngine.Vector3(  3.0f, 0f, -14f );
    public static UnityEngine.Vector3      BattleStartInitPos05            = new UnityEngine.Vector3(  5.0f, 0f, -14f );

    // <summary>
    // プレイヤーの顔アイコン配置の位置座標XYZ
    // </summary>
    public static UnityEngine.Vector3      PlayerFaceIconStartInitPos00    = new UnityEngine.Vector3( -265f, 0f, 0f );
    /// <summary>
    /// Face icon X values are mirror pairs around 0, such as -265 with 265; Y and Z are 0, so only
    /// X places them.
    /// </summary>
    public static UnityEngine.Vector3      PlayerFaceIconStartInitPos01    = new UnityEngine.Vector3( -159f, 0f, 0f );
    public static UnityEngine.Vector3      PlayerFaceIconStartInitPos02    = new UnityEngine.Vector3(  -53f, 0f, 0f );
    public static UnityEngine.Vector3      PlayerFaceIconStartInitPos03    = new UnityEngine.Vector3(   53f, 0f, 0f );
    public static UnityEngine.Vector3      PlayerFaceIconStartInitPos04    = new UnityEngine.Vector3(  159f, 0f, 0f );
    public static UnityEngine.Vector3      PlayerFaceIconStartInitPos05    = new UnityEngine.Vector3(  265f, 0f, 0f );

    // <summary>
    // バトルにおけるプレイヤーユニットの基礎位置を定義
    // </summary>
    public static float[] PlayerUnitPosX = new float[]                                          //!< プレイヤーユニットの配置されている座標値(-5~5)
    {
        -5.0f,
        -3.0f,
        -1.0f,
         1.0f,
         3.0f,
         5.0f,
    };
    // <summary>
    // UIのプレイヤーユニットの基礎位置を定義
    // </summary>
    public static float[] PlayerFaceIconPosX = new float[]                                      //!< プレイヤーユニットの配置されているUI画像の座標値(-265 ~ 265f)
    {
        -265f,
        -159f,
         -53f,
          53f,
         159f,
         265f,
    };
    // <summary>
	// プレイヤーユニットセンターポジション
	// </summary>
    public static float PlayerUnitCenterPosX = ( PlayerUnitPosX[ 2 ] + PlayerUnitPosX[ 3 ] ) / 2.0f;//!< プレイヤーユニットセンターポジション

    // <summary>
    // プレイヤー画像の初期回転角度
    // </summary>
    public static readonly UnityEngine.Quaternion InitialPlayerRotation = UnityEngine.Quaternion.Euler( 40.0f, 0.0f, 0.0f );
    /// <summary>
    /// The inverse of a unit rotation is its conjugate, here a -40 degree tilt about X that undoes
    /// InitialPlayerRotation.
    /// </summary>
    public static readonly UnityEngine.Quaternion InitialPlayerRotationInv = UnityEngine.Quaternion.Inverse( InitialPlayerRotation );
    /// <summary>
    /// Rotating Vector3.up by 40 degrees about X gives about (0, 0.766, 0.643), the player's tilted
    /// up axis.
    /// </summary>
    public static readonly UnityEngine.Vector3 PlayerAxisUp         = InitialPlayerRotation * UnityEngine.Vector3.up;     //!< player の上方向軸

    // <summary>
    // エネミー画像の初期回転角度
    // </summary>
    public static readonly UnityEngine.Quaternion InitialEnemyRotation = UnityEngine.Quaternion.Euler( 40.0f, 0.0f, 0.0f );                // エネミー画像の初期回転角度

    // <summary>
    // シャドー画像の初期回転角度
    // </summary>
    public static readonly UnityEngine.Quaternion InitialShadowRotation = UnityEngine.Quaternion.Euler( 90.0f, 0.0f, 0.0f );  

	// <summary>
	// 表示レイヤー
	// </summary>
	public const int Layer3DForeground  = (int)DispLayer.Layer3DForeground;	//!< 3D表示レイヤー(前景)
	/// <summary>
	/// Each const copies a DispLayer value cast to int: Layer3DForeground is 11, Layer3DMiddleHigh
	/// 20, Layer3DMiddle 10, Layer3DDefault 9 and LayerDefault 0. Being const, these numbers are
	/// compiled into every caller.
	/// </summary>
	public const int Layer3DMiddleHigh  = (int)DispLayer.Layer3DMiddleHigh;	//!< 3D表示レイヤー(中景上)
	public const int Layer3DMiddle  	  = (int)DispLayer.Layer3DMiddle;		//!< 3D表示レイヤー(中景)
	public const int Layer3DDefault  	  = (int)DispLayer.Layer3DDefault;		//!< 3D表示レイヤー(デフォルト)
	public const int LayerDefault  	  = (int)DispLayer.LayerDefault;		//!< デフォルトレイヤー

}



/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    // <summary>
	// ショットを無視する時間
	// </summary>
	public static float IgnoreShotDuration  = 0.3f;												//!< ショットを無視するデフォルト時間

    #region Battle 定数
    // <summary>
    // Battle 共通
    // </summary>
    public static float BattleShotHeight 	= 0.5f;										    	//!< ショットの生成高さ
    /// <summary>
    /// This is a plain mutable int 20, not tied to DispLayer, although 20 is also
    /// Layer3DMiddleHigh; changing the enum does not change this field.
    /// </summary>
    public static int   BattleLayerShotEffectEnemy  = 20;

    #endregion

    #region FormationCell 定数
    // <summary>
    // フォーメーションポジションセル 定数
    // </summary>
    public static readonly UnityEngine.Color LevelMaxLabelColor	    = new UnityEngine.Color( 1.0f, 1.0f, 0.6f, 1.0f );			// レベルが最大値まで達した場合の色

    public static readonly UnityEngine.Color DamageSkillRangeInvalidColor   = new UnityEngine.Color ( 0.5f, 0.5f, 0.5f, 1.0f );  //灰色はダメージスキルで無効になる色
    public static readonly UnityEngine.Color DamageSkillRangeNormalColor    = new UnityEngine.Color ( 0.0f, 0.8f, 1.0f, 1.0f );  //水色はダメージスキルでダメージが入る色
    public static readonly UnityEngine.Color DamageSkillRangeCriticalColor  = new UnityEngine.Color ( 1.0f, 0.0f, 0.0f, 1.0f );  //赤色はダメージスキルでクリティカルダメージが入る色
    /// <summary>
    /// The range colors above are opaque grey, light blue and red. The critical icon size (1, 1, 1)
    /// is larger than the normal size (0.6, 1, 0.6) only in X and Z.
    /// </summary>
    public static readonly UnityEngine.Vector3 DamageSkillNormalTargetIconSize   = new UnityEngine.Vector3( 0.6f, 1f, 0.6f);          //通常ダメージ時のアイコンサイズ
    public static readonly UnityEngine.Vector3 DamageSkillCriticalTargetIconSize = new UnityEngine.Vector3( 1f,   1f,  1f);          //クリティカルダメージ時のアイコンサイズ

    #endregion

    #region FieldShotCell 定数
	/// <summary>
	/// Adds 0.6 in Z only, so a shot at Z 2.0 is placed at Z 2.6 with X and Y unchanged.
	/// </summary>
	public static readonly UnityEngine.Vector3	FieldShotAddPosition 						= new UnityEngine.Vector3( 0.0f,0.0f,0.6f );														        //!< Shotの位置に加算する位置
    /// <summary>
    /// An offset of 60 up and 150 back in Z for the charge skill label.
    /// </summary>
    public static readonly UnityEngine.Vector3   ChargeSkillLavelOffsetPos                   = new UnityEngine.Vector3( 0f, 60.0f, -150.0f );                                                                                //!< チャージスキルのラベル表示OFFSET
    /// <summary>
    /// Uses the same 40 degree X tilt as InitialPlayerRotation and InitialEnemyRotation, built as a
    /// separate value.
    /// </summary>
    public static readonly UnityEngine.Quaternion PlayerSkillEffectRotation                  = UnityEngine.Quaternion.Euler( new UnityEngine.Vector3( 40f, 0f, 0f ) );
    #endregion

    #region PlayerSkill 定数
    /// <summary>
    /// The rect starts at x 0 and y 220/640 = 0.34375 and covers the full width 1 by a height of
    /// 200/640 = 0.3125, so its top edge is at 0.65625 in normalized coordinates.
    /// </summary>
    public static readonly UnityEngine.Rect SkillCutinUVOffset = new UnityEngine.Rect(
                                                                        0f,
                                                                        220f / 640f,
                                                                        1f,
                                                                        200f / 640f );
    #endregion

    //--------------------------------------------------------
    #region 遺物
    // <summary>
    // バトル内遺物固有 定数
    // </summary>
    public static readonly int BattleItemFormationCount             = 3;                                // 遺物のフォーメーション数
    #endregion

    //--------------------------------------------------------
    #region クリーンヒット
    // <summary>
    // クリーンヒット
    // </summary>
    public static readonly UnityEngine.Vector3 CleanHitDamageObjectSize	= new UnityEngine.Vector3( 1.5f, 1.5f, 1f );    // クリーンヒット時のダメージ表示の大きさ

    #endregion

    #region ホーミング

    // <summary>
    // その他定数
    // </summary>
    public static readonly float DefaultHomingCoefficient   = 1.35f;                                            //!< ホーミング補正値デフォルト

    #endregion

    #region 敵の配置定数

    /// <summary>
    /// This is a mutable int 10, the same number as the const EnemyRangeHorizontalCount; the two
    /// are separate values.
    /// </summary>
    public static int WaveColumnCount = 10;				//!< ウェーブにおける列数 

    /// <summary>
    /// Euler(330, 180, 0) is a -30 degree X tilt combined with a half turn about Y.
    /// </summary>
    public static readonly UnityEngine.Quaternion EnemyRotation = UnityEngine.Quaternion.Euler( 330f, 180f, 0f );
    /// <summary>
    /// Both X angles are negative: inner enemies tilt 25 degrees and near-side enemies 40.
    /// </summary>
    public static readonly float InnerEnemyRotateX    = -25f;                                       // 内側敵画像回転角度
    public static readonly float ThisSideEnemyRotateX = -40f;                                       // 手前側敵画像回転角度

    #endregion

    #region パーティクルカラー用
    public static readonly UnityEngine.Color EnemyShotHitEffectColor = new UnityEngine.Color( 1.0f, 0f, 0.5f );                        // エネミーショットヒットエフェクトの描画色

    public static readonly UnityEngine.Color PenaltyVenomDamageEffectColor = new UnityEngine.Color( 0.8f, 0f, 0f );                        // 瘴気ダメージ描画色

    /// <summary>
    /// Venom uses a darker red (0.8) than the enemy shot hit color, and the curse color is a pale
    /// yellow; all three are opaque.
    /// </summary>
    public static readonly UnityEngine.Color PenaltyCurseShootbackEffectColor = new UnityEngine.Color( 1.0f, 0.94f, 0.52f );              // 呪いのエフェクト色
    #endregion

    #region 増援魔物

    /// <summary>
    /// Reinforcement enemies are placed at Z 14, above FieldInnerPositionZ 9.5, and their start
    /// position Z 9 lies just below that line; both fields are mutable statics.
    /// </summary>
    public static UnityEngine.Vector3 ReinforcementEnemyInitPos  	        = new UnityEngine.Vector3( 0, 0f, 14.0f );		//!< 初期位置
    public static UnityEngine.Vector3 ReinforcementEnemyStartPos 	        = new UnityEngine.Vector3( 0, 0f, 9.0f );		//!< スタート位置

    #endregion
    //--------------------------------------------------------
    // エネミーのバトル中のスプライト名
    //--------------------------------------------------------
    #region EnemyHpBarElement
    // <summary>
    // 敵の属性表示ゲージ用
    // </summary>
    public static readonly string[] EnemyHpBarElementSpriteName = {
         "Cmn_Gauge_Bar_Element_Fire",      // 炎
         "Cmn_Gauge_Bar_Element_Water",     // 水
         "Cmn_Gauge_Bar_Element_Leaf",      // 木
         "Cmn_Gauge_Bar_Element_Light",     // 光
         "Cmn_Gauge_Bar_Element_Dark",      // 闇
         "Cmn_Gauge_Bar_Element_Non",       // 無
    };

    // <summary>
    // 敵の属性変化スキル用
    // </summary>
    public static readonly string[] EnemySkillCchangeElementText = {
         "Battle_Skill_ElementChange_Fire",      // 炎
         "Battle_Skill_ElementChange_Water",     // 水
         "Battle_Skill_ElementChange_Wood",      // 木
         "Battle_Skill_ElementChange_Light",     // 光
         "Battle_Skill_ElementChange_Dark",      // 闇
         "Battle_Skill_ElementChange_None",       // 無
    };

    // <summary>
    // 敵アイコン属性表示
    // </summary>
    public static readonly string[] EnemyElementIconSpriteName = {
         "Battle_Element_Fire",      // 炎
         "Battle_Element_Water",     // 水
         "Battle_Element_Leaf",      // 木
         "Battle_Element_Light",     // 光
         "Battle_Element_Dark",      // 闇
         "Battle_Element_Non",       // 無
    };

    #endregion

    #region フィールドエフェクト色
    // <summary>
    // 守護スキル用
    // </summary>
    public static readonly UnityEngine.Color ShieldFieldColor = new UnityEngine.Color( 0.25f, 0.40f, 0.95f );             // ダメージカット(盾)エフェクト色

    // <summary>
    // ライフ回復スキルが適用される時のエフェクト色
    // </summary>
    public static readonly UnityEngine.Color LifeOnHitFieldColor = new UnityEngine.Color( 1.00f, 0.40f, 0.85f );           // ライフ回復色

    // <summary>
    // スキルゲージ回復スキルが適用される時のエフェクト色
    // </summary>
    public static readonly UnityEngine.Color SkillOnHitFieldColor = new UnityEngine.Color( 0.30f, 0.60f, 1.00f );          // スキルゲージ回復色

    // <summary>
    // 反射スキルが適用される時のエフェクト色
    // </summary>
    public static readonly UnityEngine.Color ReflectionFieldColor = new UnityEngine.Color( 1.0f, 0.40f, 0.40f );            // 反射エフェクト色
    #endregion

    #region 障壁エフェクト色
    // <summary>
    // 障壁エフェクト
    // </summary>
    public static readonly UnityEngine.Color EnemySpBarrierColor = new UnityEngine.Color( 0.42f, 0f, 0.94f );               // エネミー障壁エフェクト色
    #endregion

    // その他
    #region 敵スキル名の文字色
    public static class EnemySkillStrColor
    {
        /// <summary>
        /// These text colors follow the same element order as the element color fields but are a
        /// separate set with different values. For example, fire is (0.87, 0.16, 0.16) here and
        /// (1.0, 0.4, 0.4) in FireColor.
        /// </summary>
        public static readonly UnityEngine.Color Fire		   = new UnityEngine.Color( 0.87f, 0.16f, 0.16f );		//!< 火属性色
        public static readonly UnityEngine.Color Water		  = new UnityEngine.Color( 0.10f, 0.61f, 1.00f );		//!< 水属性色
        public static readonly UnityEngine.Color Tree		   = new UnityEngine.Color( 0.06f, 0.78f, 0.09f );		//!< 木属性色
        public static readonly UnityEngine.Color Light		  = new UnityEngine.Color( 0.99f, 1.00f, 0.20f );		//!< 光属性色
        public static readonly UnityEngine.Color Dark		   = new UnityEngine.Color( 0.73f, 0.18f, 0.98f );		//!< 闇属性色
        public static readonly UnityEngine.Color Nothing		= new UnityEngine.Color( 0.73f, 0.73f, 0.73f );		//!< 無属性色 
    }
    #endregion
}
