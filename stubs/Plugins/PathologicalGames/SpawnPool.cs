// Stand-in for the PathologicalGames pool plug-in (PoolManager, SpawnPool): spawns by Instantiate, despawns by deactivating and keeps the instance for reuse.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		/// <summary>Every live SpawnPool, by its poolName (or its object's name when poolName is empty).</summary>
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";

		// The prefab of each instance made here, the despawned instances free for reuse, and those now spawned.
		readonly Dictionary<Transform, Queue<Transform>> freeByPrefab = new Dictionary<Transform, Queue<Transform>>();
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
		readonly List<Transform> spawned = new List<Transform>();

		void Awake()
		{
			if (string.IsNullOrEmpty(poolName))
			{
				poolName = gameObject.name;
			}
			PoolManager.Pools[poolName] = this;
		}

		void OnDestroy()
		{
			SpawnPool registered;
			if (PoolManager.Pools.TryGetValue(poolName, out registered) && registered == this)
			{
				PoolManager.Pools.Remove(poolName);
			}
		}

		/// <summary>Takes a despawned instance of prefab if there is one, else instantiates it, under this pool, active.</summary>
		public Transform Spawn(Transform prefab)
		{
			Queue<Transform> free;
			Transform inst = null;
			if (freeByPrefab.TryGetValue(prefab, out free))
			{
				while (free.Count > 0 && inst == null)
				{
					inst = free.Dequeue();
				}
			}
			if (inst == null)
			{
				inst = Instantiate(prefab, transform);
				inst.name = prefab.name;
				prefabOf[inst] = prefab;
			}
			else
			{
				inst.parent = transform;
			}
			spawned.Add(inst);
			inst.gameObject.SetActive(true);
			return inst;
		}

		/// <summary>Deactivates an instance spawned here and keeps it for the next Spawn of its prefab.</summary>
		public void Despawn(Transform instance)
		{
			if (instance == null || !spawned.Remove(instance))
			{
				return;
			}
			instance.parent = transform;
			instance.gameObject.SetActive(false);
			Transform prefab = prefabOf[instance];
			Queue<Transform> free;
			if (!freeByPrefab.TryGetValue(prefab, out free))
			{
				freeByPrefab[prefab] = free = new Queue<Transform>();
			}
			free.Enqueue(instance);
		}

		public void DespawnAll()
		{
			foreach (Transform inst in spawned.ToArray())
			{
				Despawn(inst);
			}
		}
	}
}
