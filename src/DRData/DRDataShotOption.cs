/*
 * Loads an option shot's effect, option type, count and list of gun-set IDs from its shots row,
 * then turns the IDs into DRDataGunSet objects from the weapon manager. That conversion runs
 * either when the manager links preloaded data or on the first read of GunSetList, so
 * InitializeFromDB has to run before either of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// ショットオプションデータ
	/// </summary>
	public class DRDataShotOption : DRDataShot
	{
		public EShotHomingLaserEffect Effect { get; protected set; }
		public EOptionType OptionType { get; protected set; }
		public int Count { get; protected set; }
		List<DRDataGunSet> _gunSetList;
		public List<DRDataGunSet> GunSetList
		{
			get
			{
				// A null list means linking has not run yet, and LinkDataReferences builds the
				// list, base-class linking included.
				if (this._gunSetList == null)
				{
					LinkDataReferences();
				}
				return this._gunSetList;
			}
		}



		long[] _gunSetIDArray;

		public DRDataShotOption(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();


			DRDatabaseManager dbm = DRDatabaseManager.Instance;
			try
			{
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT effect_shot , option_type , option_amount , shot_setting ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM shots WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
				SqliteDataReader data = dbm.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
				if (data.HasRows)
				{
					int i = 0;
					data.Read();
					// Only element 0 of the parsed effect_shot list is kept.
					this.Effect = (EShotHomingLaserEffect) (DRUtility.Data.IntListStringToArray(data.GetString(i)))[0];
					i++;
					this.OptionType = (EOptionType) data.GetInt32(i++);
					this.Count = data.GetInt32(i++);
					//ガンセットは、[100105,100205,100301,100292]みたいに[]で囲んだIDの配列が，IDにそのままセットされてる。
					this._gunSetIDArray = DRUtility.Data.StringCSVToLongArray(data.GetString(i));
					i++;
				}
				else
				{
				}
				data.Dispose();
			}
			catch (Exception exception)
			{
			}

		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
			this._gunSetList = new List<DRDataGunSet>();
			DRDataWeaponManager wm = DRDataManager.Instance.WeaponManager;
			// Each call builds a new list in ID order; with no ID array, as when no row was found,
			// the list is empty rather than null.
			for (int i = 0; this._gunSetIDArray != null && i < this._gunSetIDArray.Length; i++)
			{
				this._gunSetList.Add(wm.GetGunSet(this._gunSetIDArray[i]));
			}
		}
	}
}
