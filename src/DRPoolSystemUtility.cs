/*
 * Thin wrappers around PoolManager that spawn a prefab from a named pool and reparent it under a
 * given transform, or return an object's transform to its pool.
 */
using PathologicalGames;
using UnityEngine;

/// <summary>
/// プール(PoolManager)を使った生成・回収
/// </summary>
public static class DRPoolSystemUtility
{
	/// <summary>
	/// プールから出して親の下に置く
	/// </summary>
	public static Transform SpawnObject(string poolName, Transform prefab, Transform parent)
	{
		Transform spawned = PoolManager.Pools[poolName].Spawn(prefab);
		spawned.parent = parent;
		return spawned;
	}

	/// <summary>
	/// プールに戻す
	/// </summary>
	public static void DespawnObject(string poolName, GameObject spawned)
	{
		PoolManager.Pools[poolName].Despawn(spawned.transform);
	}
}
