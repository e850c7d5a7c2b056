namespace DRData
{
	/// <summary>
	/// 片側だけに流れる時間の種類。DRTime.deltaTime の添字（DRTime.Group と同じ値）。
	/// </summary>
	public enum TimeType
	{
		PlayerOnly = (int)DRTime.Group.PlayerUnit,
		EnemyOnly = (int)DRTime.Group.EnemyUnit,
	}
}
