/*
 * Loads a tap shot's settings from a JSON object in the params column of its shots row: the gun
 * IDs it fires, a minimum wait and a sound name. SetTapShot unpacks the parsed dictionary. GunList
 * turns GunIds into DRDataGun objects through the weapon manager on first access.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DRData
{
	public class DRDataShotTap : DRDataShot
	{
		const string TAP_SE = "SE_Btl_Shot_Tap";

		public List<long> GunIds { get; private set; }

		List<DRDataGun> _gunList;
		public List<DRDataGun> GunList
		{
			get
			{
				if (this._gunList == null)
				{
					InitGunList();
				}
				return this._gunList;
			}
		}

		public float MinWaitTime { get; private set; }

		public string TapSE { get; private set; }

		public DRDataShotTap(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			DRDatabaseManager dbm = DRDatabaseManager.Instance;
			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT params ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM shots WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
				Mono.Data.Sqlite.SqliteDataReader data = dbm.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				if (data.HasRows)
				{
					int i = 0;
					data.Read();
					string str = data.IsDBNull(i) ? null : data.GetString(i);
					i++;
					// A JSON value that is not an object yields null from the as cast, and
					// SetTapShot then returns without setting anything.
					IDictionary<string, object> paras = MiniJSON.Json.Deserialize(str) as IDictionary<string, object>;
					SetTapShot(paras);
				}
				else
				{
				}
				data.Dispose();
			}
			catch( Exception ex )
			{
			}

		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}

		void SetTapShot(IDictionary<string, object> paras)
		{
			if (paras == null) return;

			IList gunIds = (IList)paras["tap_weapons"];
			this.GunIds = new List<long>();
			foreach (var g in gunIds)
			{
				// Each element must be a boxed long, since unboxing a number stored as any other
				// type throws.
				this.GunIds.Add((long)g);
			}
			// min_wait_time is given in milliseconds and is stored in seconds: 250 gives 0.25, and
			// a missing key gives 0.
			this.MinWaitTime = paras.ContainsKey("min_wait_time") ? float.Parse( paras["min_wait_time"].ToString()) / 1000f : 0f;
			this.TapSE = paras.ContainsKey("se") ? paras["se"].ToString() : TAP_SE;
		}

		void InitGunList()
		{
			this._gunList = new List<DRDataGun>();
			// The list keeps the order of GunIds, and GetGun loads and caches any gun it does not
			// already hold.
			foreach (var g in this.GunIds)
			{
				this._gunList.Add(DRDataManager.Instance.WeaponManager.GetGun(g));
			}
		
		}
	}
}
