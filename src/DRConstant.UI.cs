/*
 * Sets the fixed design screen size and frame rate, shader paths and scene object names, declares
 * the display layer numbers, and computes the long-press threshold from a saved setting.
 */
using UnityEngine;

/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    // ゲーム用標準画面サイズ
    public const float DefaultScreenWidth       = 640.0f;
    public const float DefaultScreenHeight      = 960.0f;

    // ゲーム用標準画面サイズの 1/2
    public const float DefaultScreenWidthHalf   = 320.0f;
    /// <summary>
    /// The half sizes are written out, 640/2 = 320 and 960/2 = 480, so they must change together
    /// with the full sizes.
    /// </summary>
    public const float DefaultScreenHeightHalf  = 480.0f;
    public const int DefaultFrameRate           = 30;

    // バトル用定数
    public const string CharacterVertexColoredAlphaShaderPath	= "CC2/Character/VertexColoredAlpha";	// バトルで使う頂点カラーでアルファを変更できるシェーダー名
    public const string CharacterVertexColoredShaderPath		= "CC2/Character/VertexColored";		// バトルで使う頂点カラーのシェーダー名
	
	
	// <summary>
	// シーン共通のオブジェクト名
	// </summary>
	public const string OtherObjName            = "_OtherObjects";
    public const string SceneRootName			= "_SceneRoot";
	public const string SceneCachesName			= "_SceneCaches";
	public const string NowSceneName			= "_NowScene";
    public const string SceneRootTag			= "SceneRoot";
	
	public const string PopUpRootName			= "_PopUpRoot";
	public const string SystemRootName			= "_SystemRoot";

    // 表示レイヤー
    public enum DispLayer
    {
        /// <summary>
        /// These are fixed numbers with a gap between 0 and 9, and Layer3DMiddleHigh added at 20;
        /// the Effect file casts several of them to int consts.
        /// </summary>
        LayerDefault        = 0,
        Layer3DDefault      = 9,
        Layer3DMiddle       = 10,
        Layer3DForeground   = 11,
        Layer2DDefaut       = 12,
        Layer2DMiddle       = 13,
        Layer2DForeground   = 14,
        LayerFade           = 15,
        LayerPopupGame      = 16,
        LayerPopupSystem    = 17,
        LayerTutorial       = 18,
        LayerSystem         = 19,
        Layer3DMiddleHigh   = 20,
    }

    // 長押し判定時間
    public static float KeepPressing
    {
        get
        {
            // The saved value is read on every access, falling back to 0.0 when the key is absent;
            // with a saved 0.2 the result is 0.5, and with none it is 0.3.
            float pressFeedbackTime = DRPlayerPrefs.HasKey( DRCommonUIUtility.PressFeedbackTimeSaveKey ) ? DRPlayerPrefs.GetFloat( DRCommonUIUtility.PressFeedbackTimeSaveKey ) : 0.0f;
            return pressFeedbackTime + 0.3f;
        }
    }
}
