/*
 * Groups up to three lists of weapons under one weapon_sets row, together with a description,
 * attack cooldown times and a charge-time range. LoadFromDB stores only the weapon IDs parsed from
 * CSV columns, and LinkDataReferences turns them into gun lists through the weapon manager the
 * first time a GunList property is read. The first list is required. The second and third exist
 * only when their columns are non-NULL, and the presence of the second is what
 * IsEnableTouchControl reports.
 */
using System;
using System.Collections.Generic;
using System.Text;



namespace DRData
{
	/// <summary>
	/// Shotクラスコンストラクタを修正した時には、施設にパッチ作成するプロジェクトのDRDataGunSetのコンストラクタも修正して下さい。
	/// </summary>
	public class DRDataGunSet : ADRDatabaseInitializedData
	{
		#region Private Field

		private List<DRData.DRDataGun> _gunList;

		private List<DRData.DRDataGun> _gunList2;

		private List<DRData.DRDataGun> _gunList3;

		/// <summary>
		/// Parsed from weapon_ids and never null for sets made by LoadFromDB; the second and third
		/// arrays are null when their columns are NULL.
		/// </summary>
		private long[] _gunIDArray;

		private long[] _gunIDArray2;

		private long[] _gunIDArray3;

		#endregion // Private Field
		#region Public Propertiy

		public List<DRData.DRDataGun> GunList
		{
			get
			{
				if (_gunList == null) LinkDataReferences();	// 遅延ロード
				return _gunList;
			}
		}

		public List<DRData.DRDataGun> GunList2
		{
			get
			{
				// Without an ID array this getter returns null instead of linking. Once any link
				// has run, though, the field holds a list that is empty when the array is null, so
				// callers may see either null or an empty list.
				if (_gunList2 == null && _gunIDArray2 != null) LinkDataReferences();	// 遅延ロード
				return _gunList2;
			}
		}

		public List<DRData.DRDataGun> GunList3
		{
			get
			{
				if (_gunList3 == null && _gunIDArray3 != null) LinkDataReferences();	// 遅延ロード
				return _gunList3;
			}
		}

		//! 解説文
		public string Description { get; private set; }

		//! ザコトリガー到達時間
		public float NormalAttackCooldownTime { get; private set; }

		//! ボストリガー到達時間
		public float TechnicalAttackCooldownTime { get; private set; }

		public float ChargeTimeMin { get; protected set; }

		public float ChargeTimeMax { get; protected set; }

		#endregion // Public Property
		#region Constructor
		public DRDataGunSet(long id, long[] gunIDArray, long[] gunIDArray2, long[] gunIDArray3,
			string description, float normalAttackCooldownTime, float technicalAttackCooldownTime, 
			float chargeTimeMin, float chargeTimeMax) : base(id)
		{
			this.Description = description;
			this._gunIDArray = gunIDArray;
			this._gunIDArray2 = gunIDArray2;
			this._gunIDArray3 = gunIDArray3;
			this.NormalAttackCooldownTime = normalAttackCooldownTime;
			this.TechnicalAttackCooldownTime = technicalAttackCooldownTime;
			this.ChargeTimeMin = chargeTimeMin;
			this.ChargeTimeMax = chargeTimeMax;
		}
		#endregion //Constructor

		#region Instance Method

		public override void InitializeFromDB()
		{
			// 別途LoadFromDBメソッド経由でインスタンス取得の為、ここでは何もしない
		}

		/// <summary>
		/// Rebuilds all three lists from scratch, so a second call replaces the earlier lists. IDs
		/// are looked up in array order and each GetGun result is appended, which keeps list
		/// positions aligned with the ID arrays.
		/// </summary>
		public override void LinkDataReferences()
		{
			this._gunList = new List<DRData.DRDataGun>();
			this._gunList2 = new List<DRData.DRDataGun>();
			this._gunList3 = new List<DRData.DRDataGun>();


			DRData.DRDataWeaponManager mng = DRData.DRDataManager.Instance.WeaponManager;

			for (int i = 0; i < this._gunIDArray.Length; i++)
			{
				this._gunList.Add(mng.GetGun(this._gunIDArray[i]));
			}
			// Nullチェックは余計な処理が挟まるが、Nullの方が圧倒的に多い見込み
			if (this._gunIDArray2 != null) {
				for (int i = 0; i < this._gunIDArray2.Length; i++)
				{
					this._gunList2.Add(mng.GetGun(this._gunIDArray2[i]));
				}
			}
			if (this._gunIDArray3 != null) {
				for (int i = 0; i < this._gunIDArray3.Length; i++)
				{
					this._gunList3.Add(mng.GetGun(this._gunIDArray3[i]));
				}
			}
		}

		public bool IsEnableTouchControl()
		{
			// True exactly when weapon_ids2 was non-NULL, even if it parsed to an empty array.
			return (_gunIDArray2 != null) ? true : false;
		}
		/// <summary>
		/// バレットタイムが2種類あるかを判定します 
		/// </summary>
		/// <returns></returns>
		public bool IsMultiBulletTimeShot()
		{
			// Only the first BulletTime gun in GunList triggers the scan of GunList2; the break
			// then ends the outer loop, since any further match would repeat the same scan.
			// Reading GunList first runs LinkDataReferences when needed, which leaves GunList2 at
			// least an empty list, so the inner loop does not meet null.
			foreach (var gun1 in this.GunList)
			{
				if (gun1.Shot.Type == EShotType.BulletTime) {
					foreach (var gun2 in this.GunList2)
					{
						if (gun2.Shot.Type == EShotType.BulletTime) {
							return true;
						}						
					}
					break;
				}
			}
			return false;
		}

		public bool IsCannonShot()
		{
			// Looks only at the first list; guns in the second and third lists are not checked.
			foreach (var gun1 in this.GunList)
			{
				if (gun1.Shot.Type == EShotType.Cannon) {
					return true;
				}
			}
			return false;
		}
		//! データベース引き
		public static void LoadFromDB(ref DRData.DRDataDictionary<long, DRDataGunSet> gunSetDict)
		{
			DRDatabaseManager mng = DRDatabaseManager.Instance;
			try
			{
				// Nullable columns are tested with IsDBNull before reading, while weapon_ids and
				// the two cooldown columns are read unchecked. A NULL description stays null, and
				// NULL charge times become 0.
				using (var reader = mng.ExecuteQuery("SELECT id, weapon_ids , weapon_ids2 , weapon_ids3 , description , normal_quest_cooldown_time , technical_quest_cooldown_time , charge_time_min , charge_time_max FROM weapon_sets"))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int index = 0;
							long id = reader.GetInt64(index++);
							long[] gunIDArray = DRUtility.Data.StringCSVToLongArray(reader.GetString(index++));
							// Null許可カラムは「IsDBNull」で事前にチェックすること
							long[] gunIDArray2 = reader.IsDBNull(index) ? null : DRUtility.Data.StringCSVToLongArray(reader.GetString(index));
							index++;
                            long[] gunIDArray3 = reader.IsDBNull(index) ? null : DRUtility.Data.StringCSVToLongArray(reader.GetString(index));
                            index++;
							string description = reader.IsDBNull(index) ? null : reader.GetString(index);
							index++;
							float normalAttackCooldownTime = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
							index++;
							float technicalAttackCooldownTime = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
							index++;
							float chargeTimeMin = reader.IsDBNull(index) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
							index++;
							float chargeTimeMax = reader.IsDBNull(index) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
							index++;

							gunSetDict.Add(id, new DRDataGunSet(id, gunIDArray, gunIDArray2, gunIDArray3, description, 
								normalAttackCooldownTime, technicalAttackCooldownTime,
								chargeTimeMin, chargeTimeMax));
						}
					}
					else
					{
						
					}

				}
			}
			catch (Exception)
			{
			}
		}

		#endregion // Instance Method
	}
}
