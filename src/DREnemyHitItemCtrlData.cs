/// <summary>
/// 敵が攻撃を受けている途中でHPが一定値を下回った時に落とすアイテム一つ分。
/// </summary>
public class DREnemyHitItemCtrlData
{
	/// <summary> このHPを下回ったら落とす </summary>
	public int HPBySpawnTiming { get; private set; }
	/// <summary> 落とすアイテム </summary>
	public DRData.DRDataDrop RefItemMaster { get; private set; }
	/// <summary> もう落としたか </summary>
	public bool Spawned { get; set; }

	public DREnemyHitItemCtrlData(int hpBySpawnTiming, DRData.DRDataDrop itemMaster)
	{
		HPBySpawnTiming = hpBySpawnTiming;
		RefItemMaster = itemMaster;
		Spawned = false;
	}
}
