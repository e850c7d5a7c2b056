/// <summary>
/// On each equipment update, asks the base Load for the full equipment texture bundle, keyed by the
/// equipment ID.
/// </summary>
public class DREquipmentTextureAssetBundleSetter : DRAssetBundleLoadSyncComponentBase
{
	//装備画像
	private void OnModifiedEquipment(DRData.DRDataEquipment data)
	{
		Load(DRConstant.DetailedAssetBundleType.TexEquipmentFull, data, data.ID);
	}
}
