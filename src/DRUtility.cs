/*
 * Static helpers shared across the game, with no state of their own. They cover placing
 * instantiated prefabs under parents, asset bundle loading and download checks, element matchups
 * and colours, size-to-scale conversions, battle grid and screen position maths, camera animation,
 * layers, broadcast messages, input, JSON escaping and invite code checks. Asset bundle work is
 * passed straight to DRAssetBundleUtility.Instance. Battle helpers read DRBattleUtility.Inst, so
 * they can run only while that singleton exists. Folder lookups build device paths from
 * SysGame.File.FileContentPath, the platform path and a per-type folder.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// ゲーム全体で使う便利関数群
/// (データ関連は DRUtility.Data : DRUtility.Data.cs)
/// </summary>
public static partial class DRUtility
{
	#region デリゲート

	/// <summary>コンボショットが終了した時に呼ばれる</summary>
	public delegate void CallbackComboDelegate(DRComboShotCtrl shotCtrl);

	#endregion

	#region 生成・破棄

	/// <summary>
	/// プレハブを生成して親の下に置く
	/// ローカルの位置・回転・スケールはプレハブのまま
	/// </summary>
	public static GameObject Instantiate(GameObject prefab, Transform parent)
	{
		GameObject instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
		Transform trans = instance.transform;
		Transform prefabTrans = prefab.transform;

		// Setting Transform.parent keeps the world position and changes the local values to match.
		// The next three lines put back the prefab's own local position, rotation and scale
		// relative to the new parent.
		trans.parent = parent;
		trans.localPosition = prefabTrans.localPosition;
		trans.localRotation = prefabTrans.localRotation;
		trans.localScale = prefabTrans.localScale;

		return instance;
	}

	/// <summary>
	/// バトル終了時にまとめて破棄するオブジェクトとして登録する
	/// </summary>
	public static void AddBattleTrash(GameObject obj)
	{
		// Reparenting under the battle trash object lets the whole group be destroyed together at
		// battle end. Setting parent this way keeps the object's world position, and
		// DRBattleUtility.Inst must exist when this is called.
		obj.transform.parent = DRBattleUtility.Inst.RefBattleTrashParentObj.transform;
	}

	/// <summary>
	/// アクティブフェーズ中のエフェクトを全て破棄する
	/// </summary>
	public static void DestroyActivePhaseEffect()
	{
		// FindObjectsOfType returns only active objects, so effects that are inactive at this
		// moment are left alone.
		DRActivePhaseEffectAutoDestroy[] effects = UnityEngine.Object.FindObjectsOfType<DRActivePhaseEffectAutoDestroy>();
		for (int i = 0; i < effects.Length; ++i)
		{
			effects[i].DestroyObject();
		}
	}

	/// <summary>
	/// 使われていないアセットを解放する
	/// </summary>
	public static void UnloadUnusedAssets()
	{
		// Resources.UnloadUnusedAssets starts an asynchronous unload and its operation is not
		// awaited here, so GC.Collect runs straight after the unload is started.
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	#endregion

	#region アセットバンドル

	/// <summary>
	/// テクスチャのアセットバンドルを非同期で読み込み、UITextureに設定する
	/// </summary>
	/// <param name="ignoreLoading">trueなら読み込み中画像を出さない</param>
	public static Material AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType type, object data, UITexture texture, Action onLoaded = null, bool ignoreLoading = false)
	{
		// This overload passes the UITexture and a null material, and the material overload does
		// the reverse. DRAssetBundleUtility gets ignoreLoading before onLoaded, which is the
		// opposite of the order used here.
		return DRAssetBundleUtility.Instance.LoadMaterial(type, data, texture, null, ignoreLoading, onLoaded);
	}

	/// <summary>
	/// テクスチャのアセットバンドルを非同期で読み込み、マテリアルに設定する
	/// </summary>
	public static Material AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType type, object data, Material material, Action onLoaded = null, bool ignoreLoading = false)
	{
		return DRAssetBundleUtility.Instance.LoadMaterial(type, data, null, material, ignoreLoading, onLoaded);
	}

	/// <summary>
	/// プレハブのアセットバンドルを非同期で読み込み、親の下に生成する
	/// 戻り値は読み込み完了後に実体が置かれるダミーの親
	/// </summary>
	public static GameObject AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType type, StringBuilder filePath, Transform parent, Action<GameObject> onLoaded = null)
	{
		return DRAssetBundleUtility.Instance.LoadPrefab(type, filePath, parent, onLoaded);
	}

	/// <summary>
	/// ナビキャラのアイコンを読み込む
	/// </summary>
	public static Material AsyncLoadAssetBundle(UITexture texture, DRTutorialData.IconTypeID iconType)
	{
		return DRAssetBundleUtility.Instance.LoadNaviMaterial(texture, iconType);
	}

	/// <summary>
	/// テクスチャのアセットバンドルをダウンロードだけしておく
	/// </summary>
	public static void AsyncDownloadAssetBundle(DRConstant.DetailedAssetBundleType type, object data, Action onDownloaded = null)
	{
		DRAssetBundleUtility.Instance.DownloadMaterial(type, data, onDownloaded);
	}

	/// <summary>読み込んだテクスチャを全て解放する</summary>
	public static void DisposeAllTexture(Action onFinishedDispose)
	{
		DRAssetBundleUtility.Instance.DisposeAllTexture(onFinishedDispose);
	}

	/// <summary>読み込んだプレハブを全て解放する</summary>
	public static void DisposeAllPrefab(Action onFinishedDispose)
	{
		DRAssetBundleUtility.Instance.DisposeAllPrefab(onFinishedDispose);
	}

	/// <summary>
	/// マニフェストにあるリソース(PLATFORM_PATH付きのパス)が更新(ダウンロード)を必要としているか
	/// 端末に同じハッシュのファイルがあれば不要
	/// </summary>
	public static bool IsResourcesUpdatable(StringBuilder path)
	{
		// The manifest key is the full platform-prefixed path, and the same string is used for the
		// downloaded-manifest lookup and the on-disk file check.
		string key = path.ToString();
		object manifestData = null;
		// A path that is missing from the server manifest counts as not updatable, so nothing is
		// downloaded for it.
		if (!DRTemporaryGameData.Resource.ResourcesManifest.TryGetValue(key, out manifestData))
		{
			return false;
		}

		// The server entry must be a dictionary holding "assetPath", whose value is compared as
		// the hash. A malformed entry is also treated as not updatable.
		System.Collections.Generic.Dictionary<string, object> fileInfo = manifestData as System.Collections.Generic.Dictionary<string, object>;
		object newHash = null;
		if (fileInfo == null || !fileInfo.TryGetValue("assetPath", out newHash))
		{
			return false;
		}

		string nowHash = null;
		// A download is skipped only when the recorded hash equals the server hash and the file
		// still exists. If the recorded hash matches but the file was deleted, the method returns
		// true. If the server value is not a string, "as string" gives null and the compare fails
		// for any non-null recorded hash.
		if (DRTemporaryGameData.Resource.NowDownloadedManifest.TryGetValue(key, out nowHash)
			&& string.Compare(nowHash, newHash as string) == 0
			&& File.Exists(SysGame.File.FileContentPath + key))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 種類ごとのアセットバンドルの保存フォルダ(コンテンツフォルダからの相対)
	/// </summary>
	private static string GetAssetBundleFolder(DRConstant.DetailedAssetBundleType type)
	{
		// This gives each bundle type a folder relative to the content root, and the result is
		// appended after PLATFORM_PATH. Some folders come from resource-path constants that end in
		// a file-name prefix, so GetFolder trims them down to the folder part. The battle item
		// recipe, item and material types share one folder.
		switch (type)
		{
			case DRConstant.DetailedAssetBundleType.TexUnitFull:						return "texture/unit_full/";
			case DRConstant.DetailedAssetBundleType.TexUnitFace:						return "texture/unit_face/";
			case DRConstant.DetailedAssetBundleType.TexUnitSkill:						return "texture/unit_skill/";
			case DRConstant.DetailedAssetBundleType.TexUnitModelBody:					return GetFolder(DRResourceConstant.Const.TEX_MODEL_B_PATH);
			case DRConstant.DetailedAssetBundleType.TexUnitModelHead:					return GetFolder(DRResourceConstant.Const.TEX_MODEL_H_PATH);
			case DRConstant.DetailedAssetBundleType.TexUnitModelFace:					return GetFolder(DRResourceConstant.Const.TEX_MODEL_F_PATH);
			case DRConstant.DetailedAssetBundleType.TexGachaTicketImage:				return "texture/gacha_ticket_image/";
			case DRConstant.DetailedAssetBundleType.TexGachaFriendImage:				return "texture/gacha_friend_image/";
			case DRConstant.DetailedAssetBundleType.TexGachaRareImage:					return "texture/gacha_rare_header/";
			case DRConstant.DetailedAssetBundleType.TexGachaRareRecommend:				return "texture/gacha_rare_select/";
			case DRConstant.DetailedAssetBundleType.TexGachaRareBlurb:					return "texture/gacha_rare_blurb/";
			case DRConstant.DetailedAssetBundleType.TexGachaRareListImage:				return "texture/gacha_rare_button/";
			case DRConstant.DetailedAssetBundleType.TexGachaFragmentSoulExchangeImage:	return "texture/gacha_soul_image/";
			case DRConstant.DetailedAssetBundleType.TexGachaRingExchangeImage:			return "texture/gacha_ring_image/";
			case DRConstant.DetailedAssetBundleType.TexEquipmentFull:					return "texture/equipment_full/";
			case DRConstant.DetailedAssetBundleType.TexEquipmentIcon:					return "texture/equipment_icon/";
			case DRConstant.DetailedAssetBundleType.TexEvent:							return "texture/event/";
			case DRConstant.DetailedAssetBundleType.TexInvite:							return "texture/invite/";
			case DRConstant.DetailedAssetBundleType.TexSpecialPoint:					return "texture/specialpoint/";
			case DRConstant.DetailedAssetBundleType.TexItem:							return "texture/item/";
			case DRConstant.DetailedAssetBundleType.TexNavi:							return GetFolder(DRResourceConstant.Const.TEX_NAVI_PATH);
			case DRConstant.DetailedAssetBundleType.TexHomeEvent:						return "texture/home_event/";
			case DRConstant.DetailedAssetBundleType.TexBattleItemRecipe:				return "texture/battleitem/";
			case DRConstant.DetailedAssetBundleType.TexBattleItem:						return "texture/battleitem/";
			case DRConstant.DetailedAssetBundleType.TexBattleMaterial:					return "texture/battleitem/";
			case DRConstant.DetailedAssetBundleType.TexExtremeSkill:					return "texture/unit_extreme/";
			case DRConstant.DetailedAssetBundleType.TexAdBanner:						return "texture/ad_banner/";
			case DRConstant.DetailedAssetBundleType.TexQuestGroup:						return "texture/specialquest_icon/";
			case DRConstant.DetailedAssetBundleType.TexPathImageIcon:					return "texture/tips/";
			case DRConstant.DetailedAssetBundleType.TexBackground:						return "texture/background/";
			case DRConstant.DetailedAssetBundleType.PrefUnitModelBody:					return GetFolder(DRResourceConstant.Const.PREF_MODEL_B_PATH);
			case DRConstant.DetailedAssetBundleType.PrefUnitModelHead:					return GetFolder(DRResourceConstant.Const.PREF_MODEL_H_PATH);
			case DRConstant.DetailedAssetBundleType.PrefBG:								return GetFolder(DRResourceConstant.Const.PREF_BG_MAIN_PATH);
			case DRConstant.DetailedAssetBundleType.PrefDemoBG:							return GetFolder(DRResourceConstant.Const.PREF_BG_DEMO_PATH);
			case DRConstant.DetailedAssetBundleType.PrefStartDemo:						return GetFolder(DRResourceConstant.Const.PREF_BATTLE_DEMO_PATH);
			case DRConstant.DetailedAssetBundleType.PrefGodSkill:						return GetFolder(DRResourceConstant.Const.PREF_GOD_SKILL_PATH);
			case DRConstant.DetailedAssetBundleType.AnimUnitModelBody:					return GetFolder(DRResourceConstant.Const.ANIM_MODEL_B_PATH);
			case DRConstant.DetailedAssetBundleType.AnimUnitModelFace:					return "animation/model_face/";
			case DRConstant.DetailedAssetBundleType.ScriptUnitModelBody:				return GetFolder(DRResourceConstant.Const.SOBJ_MODEL_B_ANIMNAME_PATH);
			case DRConstant.DetailedAssetBundleType.ScriptUnitModelFace:				return GetFolder(DRResourceConstant.Const.SOBJ_MODEL_F_ANIMNAME_PATH);
			case DRConstant.DetailedAssetBundleType.SoundBGM:							return "sound/bgm/";
			case DRConstant.DetailedAssetBundleType.SoundSE:							return "sound/se/";
			case DRConstant.DetailedAssetBundleType.TexDropItemChange:					return "texture/drop_item/";
			case DRConstant.DetailedAssetBundleType.TexRecommendQuestIcon:				return "texture/recommendquest_icon/";
			case DRConstant.DetailedAssetBundleType.TexRecommendQuestBalloon:			return "texture/recommendquest_balloon/";
		}
		// An unlisted type gives an empty folder, so the path ends at the platform folder itself.
		return string.Empty;
	}

	/// <summary>"texture/navi/tex_navi_" → "texture/navi/"</summary>
	private static string GetFolder(string pathWithPrefix)
	{
		// Keeps everything up to and including the last '/'. In "texture/navi/tex_navi_" the last
		// slash is at index 12, so 13 characters are kept. A string with no '/' gives LastIndexOf
		// −1, so Substring(0, 0) returns an empty string.
		return pathWithPrefix.Substring(0, pathWithPrefix.LastIndexOf('/') + 1);
	}

	/// <summary>
	/// アセットバンドルの端末上のフォルダ(ファイル名はこの後ろに付ける)
	/// </summary>
	public static string GetAssetBundleDirectoryPath(DRConstant.DetailedAssetBundleType type)
	{
		// The three parts are joined with no separator, so each part supplies its own trailing
		// slash.
		return SysGame.File.FileContentPath + DRResourceConstant.Const.PLATFORM_PATH + GetAssetBundleFolder(type);
	}

	/// <summary>
	/// アセットバンドルの端末上のフォルダのフルパス
	/// </summary>
	public static string GetAssetBundleTerminalFullDirectoryPath(DRConstant.DetailedAssetBundleType type)
	{
		// GetFullPath resolves relative segments against the working directory. Backslashes are
		// then swapped for forward slashes so that the result looks the same on Windows as on
		// other platforms.
		return Path.GetFullPath(GetAssetBundleDirectoryPath(type)).Replace('\\', '/');
	}

	/// <summary>
	/// パスから拡張子を取り除く("a/b/c.zip" → "a/b/c")
	/// </summary>
	public static string RemoveExtentionFromPath(string path)
	{
		// Comparing the last dot with the last slash means only a dot in the final segment counts.
		// "a.b/c" has slash 3 and dot 1, so it is returned unchanged. A path with no dot gives −1
		// for dot, which is never greater than slash.
		int slash = path.LastIndexOf('/');
		int dot = path.LastIndexOf('.');
		if (dot <= slash)
		{
			return path;
		}
		return path.Substring(0, dot);
	}

	#endregion

	#region 属性

	/// <summary>
	/// 攻撃属性と防御属性の相性
	/// 火→木→水→火 の三すくみ、光と闇はお互いに有利
	/// </summary>
	public static DRConstant.AttributeRelativeMeritsType AttributeCheck(DRData.EElement attack, DRData.EElement target)
	{
		// Fire, Water and Wood can each return Advantage or Disadvantage. Light and Dark only ever
		// return Advantage against each other, never Disadvantage. Same-element pairs, None and
		// any other mix return None.
		switch (attack)
		{
			case DRData.EElement.Fire:
				if (target == DRData.EElement.Wood) { return DRConstant.AttributeRelativeMeritsType.Advantage; }
				if (target == DRData.EElement.Water) { return DRConstant.AttributeRelativeMeritsType.Disadvantage; }
				break;
			case DRData.EElement.Water:
				if (target == DRData.EElement.Fire) { return DRConstant.AttributeRelativeMeritsType.Advantage; }
				if (target == DRData.EElement.Wood) { return DRConstant.AttributeRelativeMeritsType.Disadvantage; }
				break;
			case DRData.EElement.Wood:
				if (target == DRData.EElement.Water) { return DRConstant.AttributeRelativeMeritsType.Advantage; }
				if (target == DRData.EElement.Fire) { return DRConstant.AttributeRelativeMeritsType.Disadvantage; }
				break;
			case DRData.EElement.Light:
				if (target == DRData.EElement.Dark) { return DRConstant.AttributeRelativeMeritsType.Advantage; }
				break;
			case DRData.EElement.Dark:
				if (target == DRData.EElement.Light) { return DRConstant.AttributeRelativeMeritsType.Advantage; }
				break;
		}
		return DRConstant.AttributeRelativeMeritsType.None;
	}

	/// <summary>属性の色</summary>
	public static Color AttributeToColor(DRData.EElement element)
	{
		switch (element)
		{
			case DRData.EElement.Fire:	return DRConstant.FireColor;
			case DRData.EElement.Water:	return DRConstant.WaterColor;
			case DRData.EElement.Wood:	return DRConstant.TreeColor;
			case DRData.EElement.Light:	return DRConstant.LightColor;
			case DRData.EElement.Dark:	return DRConstant.DarkColor;
		}
		return DRConstant.NothingColor;
	}

	/// <summary>敵スキル名の属性の文字色</summary>
	public static Color AttributeToSkillStrColor(DRData.EElement element)
	{
		switch (element)
		{
			case DRData.EElement.Fire:	return DRConstant.EnemySkillStrColor.Fire;
			case DRData.EElement.Water:	return DRConstant.EnemySkillStrColor.Water;
			case DRData.EElement.Wood:	return DRConstant.EnemySkillStrColor.Tree;
			case DRData.EElement.Light:	return DRConstant.EnemySkillStrColor.Light;
			case DRData.EElement.Dark:	return DRConstant.EnemySkillStrColor.Dark;
		}
		return DRConstant.EnemySkillStrColor.Nothing;
	}

	/// <summary>数値を属性に変換(範囲外は無属性)</summary>
	public static DRData.EElement IntToAttribute(int value)
	{
		// The check assumes Fire has the lowest value and None the highest in EElement. Anything
		// outside that range becomes None, and any value inside it is cast directly.
		if (value < (int)DRData.EElement.Fire || (int)DRData.EElement.None < value)
		{
			return DRData.EElement.None;
		}
		return (DRData.EElement)value;
	}

	/// <summary>
	/// 属性ゲージのスライススプライトを属性のものに変える
	/// </summary>
	public static void ChangeSlicedSpriteName(Transform target, DRData.EElement element)
	{
		// Passing the element through IntToAttribute clamps unknown values to None before they are
		// used as an index.
		DRData.EElement attribute = IntToAttribute((int)element);
		// The sprite table is indexed by element value minus one, so an element with value 1 reads
		// entry 0.
		string spriteName = DRConstant.EnemyHpBarElementSpriteName[(int)attribute - 1];
		// ゲージ本体(属性ゲージ名のスプライト)のみを差し替える
		string prefix = DRConstant.EnemyHpBarElementSpriteName[0].Substring(0, DRConstant.EnemyHpBarElementSpriteName[0].LastIndexOf('_') + 1);
		UISprite[] sprites = target.GetComponentsInChildren<UISprite>(true);
		for (int i = 0; i < sprites.Length; ++i)
		{
			if (sprites[i].spriteName != null && sprites[i].spriteName.StartsWith(prefix))
			{
				sprites[i].spriteName = spriteName;
			}
		}
	}

	#endregion

	#region クラス

	/// <summary>
	/// クラス(1始まり)が対象クラスフラグ配列の範囲外か
	/// </summary>
	public static bool IsOverTargetClassLength(Enum unitClass, int length)
	{
		// Classes count from 1, so with a flag array of length 5, class 5 maps to index 4 and
		// passes, while class 6 returns true. Convert.ToInt32 reads the enum's underlying integer
		// value.
		return length < Convert.ToInt32(unitClass);
	}

	#endregion

	#region サイズ

	/// <summary>ユニットサイズの大きさ(1マス単位)</summary>
	public static float SizeToScale(DRData.EUnitSize size)
	{
		// The result is a whole number of grid squares: S is 1, M is 2, L is 3 and LL is 4. Any
		// other value falls back to one square.
		switch (size)
		{
			case DRData.EUnitSize.S:	return 1.0f * DRConstant.BattleSquareSide;
			case DRData.EUnitSize.M:	return 2.0f * DRConstant.BattleSquareSide;
			case DRData.EUnitSize.L:	return 3.0f * DRConstant.BattleSquareSide;
			case DRData.EUnitSize.LL:	return 4.0f * DRConstant.BattleSquareSide;
		}
		return DRConstant.BattleSquareSide;
	}

	/// <summary>ユニットサイズの中心からの幅(x)と奥行き(y)</summary>
	public static Vector2 SizeToScaleVector2(DRData.EUnitSize size)
	{
		// Half the full width is used on both axes because every size is a square footprint. For
		// example, LL is 4 squares wide, so each axis gets 2 squares.
		float half = SizeToScale(size) * 0.5f;
		return new Vector2(half, half);
	}

	/// <summary>ユニットの中心から手前(デッドライン側)の端までの距離</summary>
	public static float SizeToScaleDeadlineY(DRData.EUnitSize size)
	{
		// The distance from the centre to the near edge is the same half-width used for x.
		return SizeToScaleVector2(size).y;
	}

	/// <summary>ユニットサイズごとの体力バーの大きさ</summary>
	public static Vector2 SizeToHpBarScale(DRData.EUnitSize size)
	{
		switch (size)
		{
			case DRData.EUnitSize.M:	return new Vector2(120, 16);
			case DRData.EUnitSize.L:	return new Vector2(160, 16);
			case DRData.EUnitSize.LL:	return new Vector2(240, 16);
		}
		// Width grows with size while height stays at 16. S and any unlisted size use 80.
		return new Vector2(80, 16);
	}

	/// <summary>ユニットサイズごとのエフェクトの大きさ</summary>
	public static float GetEffectSize(DRData.EUnitSize size)
	{
		return SizeToScale(size);
	}

	/// <summary>敵のフィーバーオーラの大きさ</summary>
	public static float GetEnemyFeverAuraSize(DRData.EUnitSize size)
	{
		switch (size)
		{
			case DRData.EUnitSize.M:	return DRConstant.EnemyFeverAuraEffectSizeM;
			case DRData.EUnitSize.L:	return DRConstant.EnemyFeverAuraEffectSizeL;
			case DRData.EUnitSize.LL:	return DRConstant.EnemyFeverAuraEffectSizeLL;
		}
		return DRConstant.EnemyFeverAuraEffectSizeS;
	}

	/// <summary>敵の必殺攻撃オーラの大きさ</summary>
	public static float GetEnemySpAttackAuraSize(DRData.EUnitSize size)
	{
		switch (size)
		{
			case DRData.EUnitSize.M:	return DRConstant.EnemySpAttackAuraEffectSizeM;
			case DRData.EUnitSize.L:	return DRConstant.EnemySpAttackAuraEffectSizeL;
			case DRData.EUnitSize.LL:	return DRConstant.EnemySpAttackAuraEffectSizeLL;
		}
		return DRConstant.EnemySpAttackAuraEffectSizeS;
	}

	/// <summary>ダメージの強さごとの属性エフェクトの大きさ</summary>
	public static float GetDamageAttributeEffectSize(DRConstant.DamageEffectLevel level)
	{
		switch (level)
		{
			case DRConstant.DamageEffectLevel.Average:	return DRConstant.DamageEffectSizeAverage;
			case DRConstant.DamageEffectLevel.Strong:	return DRConstant.DamageEffectSizeStrong;
			case DRConstant.DamageEffectLevel.Super:	return DRConstant.DamageEffectSizeSuper;
		}
		return DRConstant.DamageEffectSizeWeak;
	}

	/// <summary>弾の当たり判定の大きさ(半径)をサイズ区分に変換</summary>
	public static DRConstant.Size ConvShotSize(float shotSize)
	{
		// Each band excludes its upper bound, so a radius of exactly half a square already counts
		// as M.
		if (shotSize < 0.5f * DRConstant.BattleSquareSide) { return DRConstant.Size.S; }
		if (shotSize < 1.0f * DRConstant.BattleSquareSide) { return DRConstant.Size.M; }
		if (shotSize < 1.5f * DRConstant.BattleSquareSide) { return DRConstant.Size.L; }
		return DRConstant.Size.LL;
	}

	/// <summary>爆発の当たり判定の大きさ(半径)をサイズ区分に変換</summary>
	public static DRConstant.Size ConvExplosionSize(float explosionSize)
	{
		// Explosion bands are twice the shot bands: 1, 2 and 3 squares.
		if (explosionSize < 1.0f * DRConstant.BattleSquareSide) { return DRConstant.Size.S; }
		if (explosionSize < 2.0f * DRConstant.BattleSquareSide) { return DRConstant.Size.M; }
		if (explosionSize < 3.0f * DRConstant.BattleSquareSide) { return DRConstant.Size.L; }
		return DRConstant.Size.LL;
	}

	#endregion

	#region 位置・角度

	/// <summary>
	/// 3Dカメラから見たワールド座標をUI(画面中央原点、640x960基準)の座標に変換
	/// </summary>
	public static Vector3 GetPositionToScreen(Camera camera3D, Vector3 worldPosition)
	{
		// WorldToScreenPoint gives pixels with the origin at the bottom-left. Dividing by the
		// screen size gives 0 to 1, subtracting 0.5 centres it, and multiplying scales it to the
		// UI reference size. On a 1080-pixel-wide screen, x = 810 becomes 0.25 × SCREEN_WIDTH.
		// Depth is dropped and z is set to 0.
		Vector3 screenPos = camera3D.WorldToScreenPoint(worldPosition);
		return new Vector3(
			(screenPos.x / Screen.width - 0.5f) * DRCommonUIUtility.SCREEN_WIDTH,
			(screenPos.y / Screen.height - 0.5f) * DRCommonUIUtility.SCREEN_HEIGHT,
			0.0f);
	}

	/// <summary>
	/// fromからtoまでを軸upの周りに時計回りに測った角度(0～360度)
	/// </summary>
	public static float ClockwiseAngleBetweenVectors(Vector3 from, Vector3 to, Vector3 up)
	{
		// Vector3.Angle is unsigned, from 0 to 180. The sign of the cross product projected on up
		// decides the turn direction, and a negative result reflects the angle, so 90 becomes 270.
		// For parallel vectors the cross product is zero, so 0 or 180 is returned unchanged.
		float angle = Vector3.Angle(from, to);
		if (Vector3.Dot(up, Vector3.Cross(from, to)) < 0.0f)
		{
			angle = 360.0f - angle;
		}
		return angle;
	}

	/// <summary>
	/// 位置(x,z)を中心とした半径の円が重なる範囲マス(12x16)の番号一覧、範囲外ならnull
	/// 番号は 左上から 行 * 横マス数 + 列
	/// </summary>
	public static int[] GetPlaceID(Vector3 localPosition, float radius)
	{
		// Rows step downward in z from GodRangeTopPos and columns step rightward in x from
		// GodRangeLeftPos, one square apart.
		System.Collections.Generic.List<int> ids = new System.Collections.Generic.List<int>();
		float half = DRConstant.BattleSquareSide * 0.5f;
		for (int row = 0; row < DRConstant.GodRangeVerticalCount; ++row)
		{
			float centerZ = DRConstant.GodRangeTopPos - row * DRConstant.BattleSquareSide;
			for (int col = 0; col < DRConstant.GodRangeHorizontalCount; ++col)
			{
				float centerX = DRConstant.GodRangeLeftPos + col * DRConstant.BattleSquareSide;
				// マスの中で円の中心に一番近い点までの距離
				float dx = Mathf.Max(Mathf.Abs(localPosition.x - centerX) - half, 0.0f);
				float dz = Mathf.Max(Mathf.Abs(localPosition.z - centerZ) - half, 0.0f);
				// The strict "<" means a circle that only touches a square's edge does not include
				// it, and a radius of 0 never selects anything.
				if (dx * dx + dz * dz < radius * radius)
				{
					// With a horizontal count of 12, row 2 column 3 gives id 27.
					ids.Add(row * DRConstant.GodRangeHorizontalCount + col);
				}
			}
		}
		// An empty result is returned as null, not as an empty array, so callers must check for
		// null.
		return (ids.Count == 0) ? null : ids.ToArray();
	}

	/// <summary>
	/// デッドラインからの戻り値
	/// 敵が開始ラインまで戻る距離、一番奥の敵が渡されたらフィールドの奥に収まる距離まで
	/// </summary>
	public static float DeadlineBackValue(DREnemyCtrlBase upEndCtrl)
	{
		// The full retreat is the distance from the deadline back to the start line, and it is
		// used when no enemy is given.
		float backValue = DRConstant.FieldStartLinePositionZ - DRConstant.FieldDeadlinePositionZ;
		if (upEndCtrl == null)
		{
			return backValue;
		}
		// The enemy's far edge is its z plus half its footprint.
		float upEnd = upEndCtrl.MyTransform.localPosition.z + SizeToScaleVector2(upEndCtrl.EnemyUnitData.Size).y;
		// The retreat is capped so that the far edge stops at FieldInnerPositionZ. With the inner
		// line at 100 and the edge at 90 it moves 10, and an edge already past the inner line
		// gives 0. It never exceeds the full retreat distance.
		return Mathf.Clamp(DRConstant.FieldInnerPositionZ - upEnd, 0.0f, backValue);
	}

	/// <summary>
	/// 0とみなせる値か
	/// </summary>
	public static bool IsZeroFloat(float value)
	{
		// Mathf.Epsilon is the smallest positive float, so only an exact 0 or −0 passes this test.
		return Mathf.Abs(value) < Mathf.Epsilon;
	}

	#endregion

	#region カメラ・レイヤー・メッセージ

	/// <summary>カメラアニメーションを再生するカメラ</summary>
	public enum SetAnimCameraType
	{
		/// <summary>バトルの3Dカメラ全て</summary>
		All3D,
	}

	/// <summary>
	/// The type argument is not read, and the four battle cameras are returned in a new array each
	/// call. Entries can be null, which is why callers skip nulls.
	/// </summary>
	private static Camera[] GetAnimCameras(SetAnimCameraType type)
	{
		DRBattleUtility battle = DRBattleUtility.Inst;
		return new Camera[] { battle.Ref3DDefaultCamera, battle.Ref3DMiddleCamera, battle.Ref3DForegroundCamera, battle.Ref3DBackgroundCamera };
	}

	/// <summary>
	/// カメラアニメーション(揺れ等)を再生
	/// </summary>
	public static void PlayCameraAnimation(SetAnimCameraType type, AnimationClip clip)
	{
		// A null clip returns before any camera is changed.
		if (clip == null)
		{
			return;
		}
		foreach (Camera camera in GetAnimCameras(type))
		{
			if (camera == null)
			{
				continue;
			}
			// An Animation component is added the first time a camera needs one. The clip is then
			// registered under its own name, and PlayMode.StopAll stops any other clip on that
			// component.
			Animation anim = camera.GetComponent<Animation>();
			if (anim == null)
			{
				anim = camera.gameObject.AddComponent<Animation>();
			}
			anim.AddClip(clip, clip.name);
			anim.Play(clip.name, PlayMode.StopAll);
		}
	}

	/// <summary>
	/// カメラアニメーションが再生中か
	/// </summary>
	public static bool IsPlayCameraAnimation(SetAnimCameraType type)
	{
		// Returns true as soon as any camera is animating. A camera with no Animation component
		// counts as idle.
		foreach (Camera camera in GetAnimCameras(type))
		{
			if (camera == null)
			{
				continue;
			}
			Animation anim = camera.GetComponent<Animation>();
			if (anim != null && anim.isPlaying)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 子も含めてレイヤーを設定
	/// </summary>
	public static void SetLayer(Transform target, int layer)
	{
		// This recurses depth-first, and foreach over a Transform walks only its direct children.
		target.gameObject.layer = layer;
		foreach (Transform child in target)
		{
			SetLayer(child, layer);
		}
	}

	/// <summary>
	/// シーン上の全てのルートオブジェクトにメッセージを送る
	/// </summary>
	public static void RootBroadcastMessage(string methodName, SendMessageOptions options)
	{
		// FindObjectsOfType<GameObject> returns active objects. Filtering to roots means each
		// BroadcastMessage reaches one root and its descendants, so no object is messaged twice
		// through its parents.
		GameObject[] objects = UnityEngine.Object.FindObjectsOfType<GameObject>();
		for (int i = 0; i < objects.Length; ++i)
		{
			if (objects[i] != null && objects[i].transform.parent == null)
			{
				objects[i].BroadcastMessage(methodName, options);
			}
		}
	}

	#endregion

	#region 入力

	/// <summary>
	/// プレイヤーが画面に触れているか
	/// </summary>
	public static bool IsPlayerInputting()
	{
		// Mouse button 0 covers the editor and desktop, and touchCount covers devices.
		return Input.GetMouseButton(0) || 0 < Input.touchCount;
	}

	#endregion

	#region 文字列・URL

	/// <summary>
	/// JSONの文字列値に埋め込めるようにエスケープする
	/// </summary>
	public static string EncodeJsonString(string value)
	{
		// A null input gives an empty string, not the JSON literal null. Quotes are not added
		// around the result.
		if (value == null)
		{
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder(value.Length);
		foreach (char c in value)
		{
			switch (c)
			{
				case '"':	sb.Append("\\\""); break;
				case '\\':	sb.Append("\\\\"); break;
				case '\b':	sb.Append("\\b"); break;
				case '\f':	sb.Append("\\f"); break;
				case '\n':	sb.Append("\\n"); break;
				case '\r':	sb.Append("\\r"); break;
				case '\t':	sb.Append("\\t"); break;
				default:
					if (c < ' ')
					{
						sb.Append("\\u");
						sb.Append(((int)c).ToString("x4"));
					}
					else
					{
						sb.Append(c);
					}
					break;
			}
		}
		return sb.ToString();
	}

	/// <summary>大文字にする(nullは空文字)</summary>
	public static string ToUpperCase(string value)
	{
		// ToUpperInvariant gives the same result whatever the device locale is. Null and empty
		// input both return an empty string.
		return string.IsNullOrEmpty(value) ? string.Empty : value.ToUpperInvariant();
	}

	/// <summary>データ復旧依頼ページのURL</summary>
	public static string GetDataRecoveryUrl()
	{
		return WWWTemplete.url + "recoveries";
	}

	/// <summary>データに関するよくある質問ページのURL</summary>
	public static string GetDataFAQUrl()
	{
		return DRCommonUIUtility.FAQPageUrl;
	}

	#endregion

	#region 通信

	/// <summary>
	/// 通信の入力値の確認
	/// </summary>
	public static class Communication
	{
		/// <summary>
		/// 招待コード(フレンドID)の形式が正しいか: 英大文字と数字のみ
		/// </summary>
		public static bool ValidationInviteCode(string inviteCode)
		{
			// Only ASCII A–Z and 0–9 are accepted, with no length check. "AB12" passes, while
			// "ab12" and an empty string fail, since lowercase input is not uppercased here.
			if (string.IsNullOrEmpty(inviteCode))
			{
				return false;
			}
			foreach (char c in inviteCode)
			{
				if (!(('A' <= c && c <= 'Z') || ('0' <= c && c <= '9')))
				{
					return false;
				}
			}
			return true;
		}
	}

	#endregion
}
