/*
 * On Awake, fills this object's UILabel or UITexture with the active player's skill info, chosen
 * by Type. The name and texture come from the active phase's cut-in entry at the player's
 * NowSortOrder, and the detail text comes from the unit's ActiveSkill. It does nothing when there
 * is no active player, the entry is null, or the needed component is missing.
 */
using UnityEngine;

/// <summary>
/// スキルの紹介パートのテクスチャやテキストから呼ぶコンポーネント
/// </summary>
public class DRSkillIntroduction : MonoBehaviour
{
	public enum SettingType
	{
		Texture,				// テクスチャ
		SkillName,				// スキル名
		SkillDetail,			// スキルの解説
	}

	public SettingType Type;
	private DRData.DRDataPlayerUnitInstance UnitData;
	
	private	UITexture	Tex;
	private	UILabel		Label;

	private void Awake()
	{
		if ( DRPlayerManager.Inst.ActivePlayerCtrl == null ) { return; }
		UnitData	=	DRPlayerManager.Inst.ActivePlayerCtrl.UnitData;										// ユニットのデータを引き出す

		DRActivePhaseCtrl	ActiveCtrl			=	DRPhaseManager.Inst.NowPhaseCtrl as DRActivePhaseCtrl;		// 現在のフェーズの取得
		// NowSortOrder is used directly as the index into the cut-in list.
		DRSkillCutinCreator.SkillCutinObjectElem	elem	=	ActiveCtrl.SkillCutin.GetCutinInfo( DRPlayerManager.Inst.ActivePlayerCtrl.NowSortOrder );
		
		// 読み込まれていなければスキルのマテリアルが取れないので戻る
		if ( elem == null )
		{
			return;
		}
		
		// 情報に応じてテクスチャやテキストを反映
		switch( Type )
		{
		case	SettingType.SkillName:
			Label	=	this.gameObject.GetComponent<UILabel>();
			if ( Label == null )
			{
				return;
			}
			Label.text			=	elem.SkillCutinLabel;
			break;
		case	SettingType.Texture:
			Tex					=	this.gameObject.GetComponent<UITexture>();
			if ( Tex == null )
			{
				return;
			}
			Tex.mainTexture		=	elem.SkillCutinMaterial.mainTexture;
			// Only the part of the texture given by the constant UV rect is shown.
			Tex.uvRect			=	DRConstant.SkillCutinUVOffset;
			break;
		case	SettingType.SkillDetail:
			Label	=	this.gameObject.GetComponent<UILabel>();
			if ( Label == null )
			{
				return;
			}
			Label.text			=	UnitData.ActiveSkill.SuperActionDescription;
			break;
		}
	}
}
