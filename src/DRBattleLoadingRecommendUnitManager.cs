/*
 * Fills the recommended-unit panels shown while a battle loads. Start collects the featured units
 * of every active paid gacha table and draws distinct units at random, by unit ID, up to the
 * number of panels. It then writes each drawn unit's picture, class, element, name, max-level
 * stats, flavor text and rarity display into its panel. Panels beyond the number of drawn units
 * are hidden.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// バトルロード中の該当ユーザーおすすめ武具
/// </summary>
public class DRBattleLoadingRecommendUnitManager : MonoBehaviour
{
	/// <summary>
	/// Widgets for one panel, assigned in the inspector. Each entry is either filled with a drawn
	/// unit or hidden by Start.
	/// </summary>
	[System.Serializable]
	public class RecommendUnitData
	{
		public GameObject	RecommendUnitObject;			// 武具オブジェクト
		public UITexture	UnitTexture;					// 武具画像
		public UISprite		UnitClassSprite;				// 武具クラス
		public UISprite		UnitElementIconSprite;			// 属性
		public UILabel		UnitNameLabel;					// 武具名
		public UILabel		MaxHpLabel;						// HP
		public UILabel		MaxAttackLabel;					// 攻撃
		public UILabel		MaxRecoveryLabel;				// 回復
		public UILabel		UnitFlavorLabel;				// フレーバー
		public GameObject	RarityObject;					// レアリティ
	}

	public List<RecommendUnitData> RefRecommendUnitDataList = new List<RecommendUnitData>();

	void Start()
	{
		// 現在のログインユーザーの最新ガチャラインナップ全てのピックアップ武具から取得
		List<DRData.DRDataGachaFeaturedUnit> FeaturedUnitList = new List<DRData.DRDataGachaFeaturedUnit>();
		List<DRData.DRDataGachaTable> ActiveGachaTableList = DRData.DRDataManager.Instance.EconomyManager.ActiveAnnouncementGachaPaidTableList;
		for( int i = 0 ; i < ActiveGachaTableList.Count ; ++i )
		{
			for( int j = 0 ; j < ActiveGachaTableList[i].FeaturedUnitList.Count ; ++j )
			{
				// The same unit can appear in several tables, so this list may hold duplicate IDs;
				// the draw below skips them.
				FeaturedUnitList.Add( ActiveGachaTableList[i].FeaturedUnitList[j] );
			}
		}

		// 武具オブジェクトの数だけループ
		// ランダムで取得したピックアップ武具を格納しておくリスト
		List<DRData.DRDataGachaFeaturedUnit> FeaturedUnitListTemp = new List<DRData.DRDataGachaFeaturedUnit>();
		for( int i = 0 ; i < RefRecommendUnitDataList.Count ; ++i )
		{
			// When no table has featured units, nothing is drawn and every panel ends up hidden.
			if ( FeaturedUnitList == null
			  || FeaturedUnitList.Count <= 0)
			{
				break;
			}
			// 重複しないピックアップ武具が残っていなければ終了
			if ( FeaturedUnitList.TrueForAll(data => FeaturedUnitListTemp.Exists(temp => temp.Unit.ID == data.Unit.ID)) )
			{
				break;
			}
			long TempRecommendUnitID = 0;
			int TempIndex = 0;
			// もし武具が重複していたら再抽選
			do
			{
				// The integer overload of Random.Range excludes its upper bound, so the index is
				// always valid. Draws repeat until an untaken ID comes up, and the check above
				// guarantees one exists.
				TempIndex = Random.Range(0, FeaturedUnitList.Count);
				TempRecommendUnitID = FeaturedUnitList[TempIndex].Unit.ID;
			}while(FeaturedUnitListTemp.Find(data => data.Unit.ID == TempRecommendUnitID) != null);

			FeaturedUnitListTemp.Add( FeaturedUnitList[TempIndex] );
		}

		// おすすめユニットのUI反映
		for( int i = 0 ; i < RefRecommendUnitDataList.Count ; ++i )
		{
			// もし抽選でも対象データがなくなり尽くしたら非表示
			if( i > FeaturedUnitListTemp.Count - 1 )
			{
				RefRecommendUnitDataList[i].RecommendUnitObject.SetActive(false);
				continue;
			}

			// オブジェクトアクティブ
			RefRecommendUnitDataList[i].RecommendUnitObject.SetActive(true);

			DRData.DRDataPlayerUnitBase Unit = FeaturedUnitListTemp[i].Unit;

			// 絵
			DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexGachaRareRecommend, FeaturedUnitListTemp[i], RefRecommendUnitDataList[i].UnitTexture );
			// Crops the texture to a full-width horizontal strip instead of showing the whole
			// image.
			RefRecommendUnitDataList[i].UnitTexture.uvRect = new Rect(0.0f, 0.3828125f, 1.0f, 0.234375f);

			// クラス
			DRCommonUIUtility.SetUnitClassIcon( Unit.Class, RefRecommendUnitDataList[i].UnitClassSprite );

			// 属性
			RefRecommendUnitDataList[i].UnitElementIconSprite.spriteName = DRCommonUIUtility.GetElementSpriteName( Unit.Element, false );

			// 名前
			RefRecommendUnitDataList[i].UnitNameLabel.text = Unit.Name;

			// 各ステ
			RefRecommendUnitDataList[i].MaxHpLabel.text = (Unit.HPBase + Unit.HPTable.ValueDict.DRGetValue( Unit.LevelMax )).ToString();
			RefRecommendUnitDataList[i].MaxAttackLabel.text = (Unit.AttackBase + Unit.AttackTable.ValueDict.DRGetValue( Unit.LevelMax )).ToString();
			RefRecommendUnitDataList[i].MaxRecoveryLabel.text = (Unit.RecoveryBase + Unit.RecoveryTable.ValueDict.DRGetValue( Unit.LevelMax )).ToString();

			// フレーバーテキスト
			RefRecommendUnitDataList[i].UnitFlavorLabel.text = Unit.Description.Replace("\\n", "\n");

			// レアリティ
			RefRecommendUnitDataList[i].RarityObject.SendMessage( "OnModifiedPlayerUnitBaseData", Unit );
			DRUtility.SetLayer(RefRecommendUnitDataList[i].RarityObject.transform, RefRecommendUnitDataList[i].RarityObject.layer);
			UISprite[] TempUISprites = RefRecommendUnitDataList[i].RarityObject.GetComponentsInChildren<UISprite>();
			for( int j = 0 ; j < TempUISprites.Length ; ++j )
			{
				TempUISprites[j].depth = 40;
			}
		}
	}

	void Update()
	{

	}
}
