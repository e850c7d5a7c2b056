/*
 * Loads the materials for the reinforce or evolution synthesis presentation from
 * DRTemporaryGameData: one full-body material for the base unit and one face-icon material per
 * material unit. LoadUnitMaterials lowers IsLoadedUnitMaterials and picks a branch. That branch
 * sets LoadUnitMaterialNum to the expected total, then starts each load through
 * DRUtility.AsyncLoadAssetBundle with OnLoaded as the callback. OnLoaded counts completions in
 * shared static state and raises the flag when the count matches, so callers poll it before
 * reading BaseUnitFullTex or MaterialUnitIcons.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;
using static DRConstant;

/// <summary>
/// 強化合成エボリューション画面マテリアルデータ
/// </summary>
public class DRSyntheticDirectionMaterialData
{
	/// <summary>
	/// マテリアルタイプリストの読み込み用フェーズ
	/// </summary>
	public enum LoadType
	{
		Reinforce,
		Evolution,
	}
	
	/// <summary>
	/// 読み込むマテリアル数
	/// </summary>
	private static int LoadUnitMaterialNum = 0;
	/// <summary>
	/// 終了した読み込み数
	/// </summary>
	private static int FinishedLoadUnitMaterialNum;
	/// <summary>
	/// マテリアルの読み込みを終了したかどうか
	/// </summary>
	public static bool IsLoadedUnitMaterials { get; private set; }
	/// <summary>
	/// ベースに使用しているユニットの立ち絵
	/// </summary>
	public static Material BaseUnitFullTex { get; private set; }
	/// <summary>
	/// 素材に使用しているユニットの顔アイコン
	/// </summary>
	public static List<Material> MaterialUnitIcons { get; private set; }
	
	/// <summary>
	/// ユニットマテリアルの読み込み
	/// </summary>
	/// <param name="Type">フェーズの選択（強化、エボリューション）</param>
	public static void LoadUnitMaterials(DRSyntheticDirectionMaterialData.LoadType Type)
	{
		// The flag goes down before any load starts, so a poll made before the final OnLoaded
		// callback reads false.
		IsLoadedUnitMaterials = false;
		
		if(MaterialUnitIcons == null)
		{
			// The list is created on the first call only; later calls reuse it, and each branch
			// clears it before refilling.
			MaterialUnitIcons = new List<Material>();
		}
		
		switch(Type)
		{
		case DRSyntheticDirectionMaterialData.LoadType.Reinforce:
			//強化-----
			LoadReinforcedSyntheticUnitMaterial();
			break;
			
		case DRSyntheticDirectionMaterialData.LoadType.Evolution:
			//エボリューション-----
			LoadEvolutionSyntheticUnitMaterial();
			break;
		}
	}
	
	/// <summary>
	/// 強化に使用しているマテリアルの読み込み
	/// </summary>
	private static void LoadReinforcedSyntheticUnitMaterial()
	{
		// Expected completions are one for the full-body material plus one per material unit; with
		// three material units, OnLoaded must run four times before the flag rises.
		LoadUnitMaterialNum = 1 + DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count;
		
		//本体画像の読み込み
		BaseUnitFullTex = LoadAssetBundle( DetailedAssetBundleType.TexUnitFull, DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.PlayerUnitBase );
		
		//素材のアイコンの数だけ読み込み
		MaterialUnitIcons.Clear();
		foreach( DRDataPlayerUnitInstance PlayerUnitInstance in DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList )
		{
			MaterialUnitIcons.Add( LoadAssetBundle( DetailedAssetBundleType.TexUnitFace, PlayerUnitInstance.PlayerUnitBase ) );
		}
	}
	
	/// <summary>
	/// エボリューションに使用しているマテリアルの読み込み
	/// </summary>
	private static void LoadEvolutionSyntheticUnitMaterial()
	{
		// Same count rule as the reinforce branch, taken from the evolution material list.
		LoadUnitMaterialNum = 1 + DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Count;

		//本体画像の読み込み
		BaseUnitFullTex = LoadAssetBundle( DetailedAssetBundleType.TexUnitFull, DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.PlayerUnitBase );
		
		//素材のアイコンの数だけ読み込み
		MaterialUnitIcons.Clear();
		foreach( DRDataPlayerUnitBase PlayerUnitBase in  DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList)
		{
			MaterialUnitIcons.Add( LoadAssetBundle( DetailedAssetBundleType.TexUnitFace, PlayerUnitBase ) );
		}
	}
	
	/// <summary>
	/// アセットバンドルの読み込み
	/// </summary>
	/// <param name="Type">読み込むアセットバンドルのタイプ</param>
	/// <param name="Unit">読み込んだアセットバンドルをアタッチするDRDataPlayerUnitBase(実体)</param>
	/// <returns>読み込んだアセットバンドルから生成したマテリアル</returns>
	private static Material LoadAssetBundle(DetailedAssetBundleType Type, DRDataPlayerUnitBase Unit)
	{
		Material Tex = null;
		
		//非同期で読み込む、読み込めていない場合NullMaterialが返されて正常に動かない場合があるためwaitでロード待ち
		return DRUtility.AsyncLoadAssetBundle(Type, Unit, Tex, OnLoaded, false);
	}
	
	/// <summary>
	/// アセットバンドルの読み込みが完了したか
	/// </summary>
	private static void OnLoaded()
	{
		FinishedLoadUnitMaterialNum ++;
		
		// Equality is tested, so the flag rises when the callback count reaches the total; the
		// counter is then zeroed for the next batch.
		if( FinishedLoadUnitMaterialNum == LoadUnitMaterialNum )
		{
			IsLoadedUnitMaterials = true;
			FinishedLoadUnitMaterialNum = 0;
		}
	}
}
