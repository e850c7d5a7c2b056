using UnityEngine;
using DRData;

/// <summary>
/// ユニット選択メニューのアイコンの管理
/// </summary>
public class DRUnitIconData : DRSelectableUnitIconBase {

	/// <summary>
	/// 背景のスプライト
	/// </summary>
	[SerializeField]
	private UISprite _bgSprite;
	
	/// <summary>
	/// アイコン背景の幅
	/// </summary>
	public float width {
		get {
			// The size comes from the background sprite, not the unit texture.
			return _bgSprite.width;
		}
	}
	
	/// <summary>
	/// アイコン背景の高さ
	/// </summary>
	public float height {
		get {
			return _bgSprite.height;
		}
	}

	/// <summary>
	/// ユニット データを適用する
	/// </summary>
	/// <param name="unitData">適用するデータ</param>
	public void SetUpUnitData(DRData.DRDataPlayerUnitInstance unitData)
	{
		PlayerUnitData = unitData;
		// The icon texture object is enabled on every call, including when no asset bundle is
		// loaded.
		UnitData.UnitIconTexture.gameObject.SetActive(true);
		
		//レベル表示設定
		SettingLevelLabel();
		
		//スキルレベル表示設定
		SettingSkillLevelLabel();
		
		//限界突破アイコン表示
		SettingLimitBreakIcon(false);

		// The asset bundle is requested only when CheckEmptyUnitData returns false.
		if(CheckEmptyUnitData() == false){
			//アイコンのアセットバンドル読み込み
			SettingUnitAssetBundle(null);
		}
	}
}
