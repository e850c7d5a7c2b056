/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    // <summary>
    // 属性値の色
    // </summary>
    public static readonly UnityEngine.Color FireColor			    = new UnityEngine.Color( 1.0f, 0.4f, 0.4f );		//!< 火属性色
    /// <summary>
    /// The three-argument UnityEngine.Color constructor sets alpha to 1, so these element colors
    /// are opaque. They are static readonly rather than const because C# cannot declare a struct
    /// such as Color as const.
    /// </summary>
    public static readonly UnityEngine.Color WaterColor		        = new UnityEngine.Color( 0.3f, 0.6f, 1.0f );		//!< 水属性色
    public static readonly UnityEngine.Color TreeColor			    = new UnityEngine.Color( 0.4f, 1.0f, 0.5f );		//!< 木属性色
    public static readonly UnityEngine.Color LightColor			    = new UnityEngine.Color( 1.0f, 1.0f, 0.4f );		//!< 光属性色
    public static readonly UnityEngine.Color DarkColor			    = new UnityEngine.Color( 0.6f, 0.4f, 1.0f );		//!< 闇属性色
	/// <summary>
	/// The element colors are ordered fire, water, wood, light, dark, none, the same order as the
	/// element sprite arrays and EnemySkillStrColor.
	/// </summary>
	public static readonly UnityEngine.Color NothingColor		    = new UnityEngine.Color( 0.6f, 0.6f, 0.6f );		//!< 無属性色

    // <summary>
    // キャラクターの色
    // </summary>
    public static readonly UnityEngine.Color CharacterDefaultColor	= new UnityEngine.Color( 0.5f, 0.5f, 0.5f, 1.0f ); 	//!< デフォルトの色
    /// <summary>
    /// Recover green and damage red also use the three-argument form, so their alpha is 1.
    /// CharacterDefaultColor above sets alpha 1.0 explicitly, with the same result.
    /// </summary>
    public static readonly UnityEngine.Color RecoverColor           = new UnityEngine.Color( 0.2156f, 1.0f, 0.0f );      // 回復の色
    public static readonly UnityEngine.Color DamageColor            = new UnityEngine.Color( 1.0f, 0.2352f, 0.2352f );   // ダメージ色
    
    #region クリーンヒット時のアウトラインの色
    /// <summary>
    /// クリーンヒット時のアウトラインの色(通常)
    /// </summary>
    public static readonly UnityEngine.Color CleanHitOutLineNormalColor = new UnityEngine.Color(1.0f,      0.1961f,    0f,  1.0f);
    /// <summary>
    /// クリーンヒット時のアウトラインの色(軽減)
    /// </summary>
    public static readonly UnityEngine.Color CleanHitOutLineResistColor = new UnityEngine.Color(0.0f,      0.0980f,    1f,  1.0f);
    /// <summary>
    /// クリティカルヒット時のアウトラインの色
    /// </summary>
    public static readonly UnityEngine.Color CleanHitOutLineCriticalColor = new UnityEngine.Color(1.0f,      0.7451f,    0f,  1.0f);
	#endregion


    /// <summary>
    /// 自分への最大ダメージ値
    /// </summary>
    public static readonly int MaxPlayerDamageValue = 999999;

}
