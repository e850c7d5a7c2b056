using UnityEngine;

/// <summary>
/// Used to control the display of equipment data.
/// 装備データの表示を制御するために使用されます.
/// </summary>
public class DREquipmentData : MonoBehaviour
{
	/// <summary>
	/// Equipment Icon
    /// 装備アイコン
	/// </summary>
	public UITexture RefEquipmentIconTexture = null;
	
	/// <summary>
	/// Name of equipment
    /// 装備の名前	
	/// </summary>
	public UILabel RefEquipmentNameLabel = null;

	/// <summary>
	/// Rarity icon
    /// レアアイコン	
	/// </summary>
	public UISprite RefRarityIconSprite = null;

	/// <summary>
	/// Set data
    /// データ設定
	/// </summary>
	public void SettingEquipmentData(DRData.DRDataUserEquipment equipmentData)
	{
		// equipmentData must not be null; it is read with no check.
		SettingEquipmentData(equipmentData.MasterEquipMent);
	}
	/// <summary>
	/// Overload method
    /// オーバーロードメソッド
	/// </summary>
	public void SettingEquipmentData(DRData.DRDataEquipment equipmentData)
	{
		RefEquipmentNameLabel.text = equipmentData.EquipmentName;
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexEquipmentIcon, equipmentData, RefEquipmentIconTexture,null,false);
		// The width shows the star count: each rarity step is one 30-wide star, so rarity 4 gives
		// a width of 120.
		RefRarityIconSprite.width = equipmentData.Rarity * 30;		// ★のアトラスサイズを使用
	}
}
