/*
 * String constants for building asset bundle paths and for the keys under which clear revisions
 * are stored. The platform path, both check strings and the extension come from DRConstant at
 * compile time, so changing those DRConstant values changes them here too.
 */
namespace DRResourceConstant
{
	/// <summary>
	/// リソース(アセットバンドル)のパス定数
	/// 端末上のパスは SysGame.File.FileContentPath + PLATFORM_PATH + 各フォルダ + ファイル名 + ASSETBUNDLE_EXTENSION
	/// </summary>
	public static class Const
	{
		/// <summary>端末・マニフェスト上のアセットバンドルの先頭フォルダ</summary>
		public const string PLATFORM_PATH						= DRConstant.AssetBundleStartPath;
		/// <summary>マニフェストのパスがアセットバンドルかの判定(先頭)</summary>
		public const string PLATFORM_START_STR_CHECK			= DRConstant.AssetBundleStartPath;
		/// <summary>マニフェストのパスがアセットバンドルかの判定(途中)</summary>
		public const string PLATFORM_CONTAIN_STR_CHECK			= "/" + DRConstant.AssetBundleStartPath;
		/// <summary>アセットバンドルの拡張子</summary>
		public const string ASSETBUNDLE_EXTENSION				= DRConstant.AssetBundleExtension;

		/// <summary>圧縮ファイルの保存フォルダ</summary>
		public const string ZIP_STR								= "zip/";
		/// <summary>
		/// A second zip folder beside ZIP_STR. Like it, it ends in a slash, so a file name can be
		/// appended directly.
		/// </summary>
		public const string TUTORIAL_ZIP_STR					= "zip_tutorial/";

		/// <summary>プレハブ</summary>
		public const string PREF_MODEL_H_PATH					= "prefab/model_head/pref_model_h_";
		/// <summary>
		/// These prefab prefixes each end with an underscore, so the caller appends the identifying
		/// suffix that completes the file name.
		/// </summary>
		public const string PREF_MODEL_B_PATH					= "prefab/model_body/pref_model_b_";
		public const string PREF_BATTLE_DEMO_PATH				= "prefab/battle_demo/pref_battle_demo_";
		public const string PREF_BG_MAIN_PATH					= "prefab/bg_main/pref_bg_main_";
		public const string PREF_BG_DEMO_PATH					= "prefab/bg_demo/pref_bg_demo_";
		public const string PREF_GOD_SKILL_PATH					= "prefab/godskill/pref_godskill_";
		public const string PREF_SUMMON_PATH					= "prefab/summon/pref_summon_";

		/// <summary>スクリプタブルオブジェクト(アニメーション名設定)</summary>
		public const string SOBJ_MODEL_B_ANIMNAME_PATH			= "scriptable/model_body/sobj_model_b_animname_";
		/// <summary>
		/// Uses the same layout as the body entry above, with its own folder and prefix.
		/// </summary>
		public const string SOBJ_MODEL_F_ANIMNAME_PATH			= "scriptable/model_face/sobj_model_f_animname_";

		/// <summary>アニメーション</summary>
		public const string ANIM_MODEL_B_PATH					= "animation/model_body/anim_model_b_";

		/// <summary>テクスチャ</summary>
		public const string TEX_MODEL_H_PATH					= "texture/model_head/tex_model_h_";
		/// <summary>
		/// Texture prefixes follow the prefab pattern: folder, then a prefix ending in an
		/// underscore for the caller's suffix.
		/// </summary>
		public const string TEX_MODEL_B_PATH					= "texture/model_body/tex_model_b_";
		public const string TEX_MODEL_F_PATH					= "texture/model_face/tex_model_f_";
		public const string TEX_NAVI_PATH						= "texture/navi/tex_navi_";

		/// <summary>クリアリビジョンの保存キー(サーバー設定値 / Preferences値)</summary>
		public const string SETTINGS_MASTER_CLEAR_REVISION		= "SettingsMasterClearRevision";
		/// <summary>
		/// These are plain string keys, so renaming one leaves values already stored under the old
		/// key unreachable.
		/// </summary>
		public const string SETTINGS_RESOURCE_CLEAR_REVISION	= "SettingsResourceClearRevision";
		public const string PREFERENCES_MASTER_CLEAR_REVISION	= "PreferencesMasterClearRevision";
		public const string PREFERENCES_RESOURCE_CLEAR_REVISION	= "PreferencesResourceClearRevision";
	}
}
