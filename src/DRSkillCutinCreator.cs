/*
 * Prepares and plays skill cut-in presentations. Init builds one entry for each player that has an
 * active skill, holding the skill name, an asset-bundle material and the unit data. It loads the
 * four prefabs from Resources and then sets IsLoaded. Entries skip players with no active skill,
 * so a list index counts only players that have one. PlayCutin instantiates the effect and cut-in
 * prefabs, plays a random cut-in voice for the entry, tints the particles by the active player's
 * element, and returns whether the attack SE should be skipped. Update destroys the effect once
 * the cut-in object is gone, and DestroyObject removes both objects.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// スキルの表示を一発一発作るか、一括でやるのか
/// </summary>
public class DRSkillCutinCreator : MonoBehaviour
{
	// 生成するオブジェクト
	private GameObject	SkillCutinDemoPref		=	null;
	private GameObject	SuperSkillCutinDemoPref	=	null;

	// エフェクト
	private GameObject	BaseEffect				=	null;
	private GameObject	SuperEffect				=	null;
	
	// 生成したやつらのオブジェクト
	private GameObject	CreatedObj		= null;
	/// <summary>
	/// Hold only the most recent PlayCutin instances. A new call replaces these references without
	/// destroying the earlier objects.
	/// </summary>
	private GameObject	CreatedEff		= null;
	
	// スキル管理リスト
	private List<SkillCutinObjectElem>	CutinObjectList	=	new List<SkillCutinObjectElem>();
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// スキルカットイン管理リストの作成
		foreach ( DRPlayerCtrl player in DRPlayerManager.Inst.RefPlayerCtrls )
		{
			// スキルがなければ除外
			if ( player.UnitData.ActiveSkill == null )
			{
				continue;
			}
			
			string	skillCutinName	=	player.UnitData.ActiveSkill.Name;

			// マテリアル
			UnityEngine.Material	skillMaterial	=	null;
			skillMaterial	= DRUtility.AsyncLoadAssetBundle(
				DRConstant.DetailedAssetBundleType.TexUnitSkill,
				player.UnitData,
				skillMaterial,
				null );

			// 管理リストの作成
			SkillCutinObjectElem	elem	=	new SkillCutinObjectElem();
			elem.SkillCutinLabel			=	skillCutinName;
			elem.SkillCutinMaterial			=	skillMaterial;
			elem.SukillCutInUnit			=	player.UnitData;
			// Init never clears the list, so each call appends another entry for every skilled
			// player.
			CutinObjectList.Add( elem );
		}
		// カットイン
		if ( SkillCutinDemoPref == null )
		{
			// Each prefab loads only while its field is null, so later Init calls reuse the loaded
			// references.
			SkillCutinDemoPref		=	Resources.Load( "UI/Battle/DRD/UiBattleSkillCutInDemo_01" ) as GameObject;
		}
		// 超スキルカットイン
		if ( SuperSkillCutinDemoPref == null )
		{			
			SuperSkillCutinDemoPref	=	Resources.Load( "UI/Battle/DRD/UiBattleSkillCutInDemo_02" ) as GameObject;
		}

		// 通常スキルエフェクト
		if ( BaseEffect == null )
		{
			BaseEffect	=	Resources.Load( "UI/Battle/Prefabs/UiBattleSkillCutInDemo_02_effect" ) as GameObject;
		}
		// 超スキルエフェクト
		if ( SuperEffect == null )
		{
			SuperEffect	=	Resources.Load( "UI/Battle/Prefabs/UiBattleSkillCutInDemo_03_effect" ) as GameObject;
		}

		// 読み込んだ事を知らせるフラグ
		IsLoaded	=	true;
	}

	// 読み込みが終了したフラグ
	public bool IsLoaded
	{
		get;
		protected set;
	}
	
	/// <summary>
	/// 毎フレーム更新
	/// </summary>
	private void Update()
	{
		// 読み込みが完了しているか？
		if ( !IsLoaded )
		{
			return;
		}
		// CutinObjが削除した場合演出オブジェクトも削除する
		if ( CreatedObj == null && CreatedEff != null )
		{
			Destroy( CreatedEff );
		}
	}
	
	/// <summary>
	/// スキルカットイン開始宣言
	/// </summary>
	public bool PlayCutin( int index, bool isSuper = false )
	{
		bool skipAttackSE	=	false;		// 攻撃時のＳＥを鳴らさないかどうか
		// エフェクトを先に生成
		if ( isSuper == true )
		{
			// The two branches differ only in the prefabs and in the voice type chosen through
			// isSuper.
			CreatedEff		=	DRUtility.Instantiate( SuperEffect, DRBattleUtility.Inst.RefTemp2DForegroundObj.transform );
			CreatedObj		=	DRUtility.Instantiate( SuperSkillCutinDemoPref, DRBattleUtility.Inst.RefTemp2DForegroundObj.transform );
			// カットイン音声関連
			skipAttackSE	=	PlayCutinVoice( isSuper, CutinObjectList[ index ] );
		}
		else
		{
			CreatedEff		=	DRUtility.Instantiate( BaseEffect, DRBattleUtility.Inst.RefTemp2DForegroundObj.transform );
			CreatedObj		=	DRUtility.Instantiate( SkillCutinDemoPref, DRBattleUtility.Inst.RefTemp2DForegroundObj.transform );
			// カットイン音声関連
			skipAttackSE	=	PlayCutinVoice( isSuper, CutinObjectList[ index ] );
		}
		
		// エフェクトの色を変える
		ChangeEffectColor( CreatedEff );
		
		// true means the caller should not play the attack SE.
		return skipAttackSE;
	}
	
	/// <summary>
	/// スキル演出のパラメータを取得
	/// </summary>
	public SkillCutinObjectElem GetCutinInfo( int index )
	{
		return CutinObjectList[ index ];
	}
	
	/// <summary>
	/// スキル演出の名称を変更 ( Helpシーン用 )
	/// </summary>
	public void ChangeCutinLabelName( int index, string name )
	{
		// Renames the entry in place, so later GetCutinInfo calls see the new label.
		CutinObjectList[ index ].SkillCutinLabel	=	name;
	}
	
	/// <summary>
	/// マテリアルの削除 ( Helpシーン用 )
	/// </summary>
	public void DestroyMaterials()
	{
		// Destroys every cached material and empties the list. Any later index lookup is then out
		// of range until Init runs again.
		foreach ( SkillCutinObjectElem elem in CutinObjectList )
		{
			Destroy( elem.SkillCutinMaterial );
			elem.SkillCutinMaterial	=	null;
		}
		CutinObjectList.Clear();
	}
	
	/// <summary>
	/// オブジェクト削除
	/// </summary>
	public void DestroyObject()
	{
		if ( CreatedEff != null )
		{
			Destroy( CreatedEff );
			CreatedEff	=	null;
		}
		if ( CreatedObj != null )
		{
			Destroy( CreatedObj );
			CreatedObj	=	null;
		}
		// With IsLoaded false, Update skips its effect cleanup until Init sets it again.
		IsLoaded		=	false;
	}

	/// <summary>
	/// エフェクトのパーティクルの色を属性に応じて変更する処理
	/// </summary>
	private void ChangeEffectColor( GameObject eff )
	{
		// The element enum is cast to int and converted back through IntToAttribute to pick the
		// tint applied to every child particle system.
		int	activeElement	= (int)DRPlayerManager.Inst.ActivePlayerCtrl.UnitData.Element;

		ParticleSystem[] systems = eff.GetComponentsInChildren<ParticleSystem>();

		foreach ( ParticleSystem system in systems )
		{
			system.startColor = DRUtility.AttributeToColor(DRUtility.IntToAttribute(activeElement));
		}
	}
	
	/// <summary>
	/// カットイン時の音声処理
	/// </summary>
	/// <returns>カットイン時の音声処理</returns>
	/// <param name="isSuper">スキルの場合false</param>
	private bool PlayCutinVoice( bool isSuper, SkillCutinObjectElem elem )
	{
		// Super cut-ins draw from SuperSkillCutin voices and normal ones from SkillCutin.
		DRData.DRDataVoice voiceData	=	elem.SukillCutInUnit.PlayerUnitBase.GetVoiceRandom( isSuper == true ? DRData.EVoiceType.SuperSkillCutin : DRData.EVoiceType.SkillCutin );
		if ( voiceData != null )
		{
			// バトルからの再生かつ音声設定が「あり」の時
			if ( DRBattleUtility.Inst.IsPlayVoiceFromReductionOption == true )
			{
				// 鳴らす
				SysGame.Sound.PlayUnitVoice( voiceData, null );
			}
			// 音声があったらカットイン時の演出をスキップする(Play時に返すフラグのＳＥを鳴らさない)
			return voiceData.IsSkipSkillAttackVoice;
		}
		// A unit with no voice of this type never skips the attack SE.
		return	false;
	}
	
	// スキル演出管理用のクラス
	public class SkillCutinObjectElem
	{
		public	UnityEngine.Material			SkillCutinMaterial					=	null;
		public	string							SkillCutinLabel						=	string.Empty;
		/// <summary>
		/// Unit data whose PlayerUnitBase supplies the cut-in voices.
		/// </summary>
		public	DRData.DRDataPlayerUnitInstance	SukillCutInUnit;
	}
}
