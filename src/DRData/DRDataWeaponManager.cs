/*
 * Holds caches of gun sets, guns and shots keyed by ID. InitializeFromDB empties them and always
 * reloads gun sets, but preloads guns and shots only when DRDataManager.PreloadData is set.
 * Otherwise GetGun and GetShot load each entry from the database on first request and keep it.
 * LinkDataReferences links only what the caches already hold, so it follows InitializeFromDB.
 */
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataWeaponManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
	{
		DRDataDictionary<long, DRDataGunSet> _gunSetDict;
		public DRDataDictionary<long, DRDataGunSet> GunSetDict { get { return _gunSetDict; } private set { } }
		DRDataDictionary<long, DRDataGun> _gunDict;
		DRDataDictionary<long, DRDataShot> _shotDict;

		public DRDataWeaponManager() : base()
		{
			_gunSetDict = new DRDataDictionary<long, DRDataGunSet>();
			_gunDict = new DRDataDictionary<long, DRDataGun>();
			_shotDict = new DRDataDictionary<long, DRDataShot>();
		}

		public DRDataShot GetShot(long id)
		{
			DRDataShot shotData = _shotDict.DRGetValue(id, false);
			if (shotData == null)
			{
				// A miss loads the shot and caches it under the loaded object's ID, so later calls
				// with the same ID hit the cache.
				shotData = DRDataShot.LoadFromDB(id);
				this._shotDict.Add(shotData.ID, shotData);
			}
			return shotData;
		}

		public DRDataGunSet GetGunSet(long id)
		{
			// There is no load-on-miss here, which is why gun sets are loaded even when
			// PreloadData is off.
			return _gunSetDict.DRGetValue(id, true);
		}

		public DRDataGun GetGun(long id)
		{
			DRDataGun gunData = _gunDict.DRGetValue(id, false);
			if (gunData == null)
			{
				gunData = DRDataGun.LoadFromDB(id);
				this._gunDict.Add(gunData.ID, gunData);
			}
			return gunData;
		}

		public void InitializeFromDB()
		{
			InitializeFromDBGunSets();
			InitializeFromDBGuns();
			InitializeFromDBShots();
		}

		public void InitializeFromNonThreadSafe()
		{
		}

		public void LinkDataReferences()
		{
			// Without preloading the caches start empty, and each object links itself lazily
			// instead, as DRDataShotOption does in GunSetList.
			if (DRDataManager.PreloadData)
			{
				foreach (DRDataGunSet data in this._gunSetDict.Values)
				{
					data.LinkDataReferences();
				}
				foreach (DRDataGun data in this._gunDict.Values)
				{
					data.LinkDataReferences();
				}
				foreach (DRDataShot data in this._shotDict.Values)
				{
					data.LinkDataReferences();
				}
			}
		}

		public void PostInitialization()
		{
		}

		void InitializeFromDBGunSets()
		{
			this._gunSetDict.Clear();
			DRDataGunSet.LoadFromDB(ref this._gunSetDict);
		}

		void InitializeFromDBGuns()
		{
			this._gunDict.Clear();
			if (DRDataManager.PreloadData)
			{
				DRDataGun.LoadFromDB(ref this._gunDict);
			}
		}

		void InitializeFromDBShots()
		{
			this._shotDict.Clear();
			if (DRDataManager.PreloadData)
			{
				DRDataShot.LoadFromDB(ref this._shotDict);
			}
		}
	}
}
