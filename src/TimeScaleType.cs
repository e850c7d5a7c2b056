/// <summary>
/// DRTime.deltaTime の添字として使う時間の種類（DRTime.Group と同じ並び）。
/// </summary>
public enum TimeScaleType
{
	/// <summary>
	/// Each member equals its DRTime.Group value, so casting to int indexes DRTime.deltaTime
	/// directly.
	/// </summary>
	Player = (int)DRTime.Group.PlayerUnit,
	Enemy = (int)DRTime.Group.EnemyUnit,
	Shot = (int)DRTime.Group.PlayerShot,
	EnemyShot = (int)DRTime.Group.EnemyShot,
	Item = (int)DRTime.Group.Item,
	Other = (int)DRTime.Group.Other,
}
