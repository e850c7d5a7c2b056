/*
 * Builds read-only weapon firing definitions from rows of the weapons table. LoadFromDB runs
 * SELECT_ALL, either for every row into a dictionary or for one id, and CreateInstance decodes
 * each row by column position. The target_point and params JSON columns become a ground target
 * point and an optional 3D trajectory. The linked shot is kept only as an ID and is looked up
 * through the weapon manager the first time Shot is read, so the manager must hold its shots by
 * then.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;
using Boomlagoon.JSON;

using UnityEngine;

namespace DRData
{
	/// <summary>
	/// Shotクラスコンストラクタを修正した時には、施設にパッチ作成するプロジェクトのDRDataGunのコンストラクタも修正して下さい。
	/// </summary>
	public class DRDataGun : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Start and target positions of a 3D shot plus a ground flag, built only by GetThreeDShot
		/// from the params JSON and fixed after construction.
		/// </summary>
		public class DataThreeDShot
		{
			public DataThreeDShot(Vector3 startPos, Vector3 targetPos, bool groundExists) {
				StartPos = startPos;
				TargetPos = targetPos;
				GroundExists = groundExists;
			}

			public Vector3 StartPos { get; private set; }

			public Vector3 TargetPos { get; private set; }

			public bool GroundExists { get; private set; }
		}

		private DRDataShot _shot;

		/// <summary>
		/// Key passed to the weapon manager's GetShot, set once in the constructor from the shot_id
		/// column.
		/// </summary>
		private long _masterShotID;

		/// <summary>
		/// The column order here is the order CreateInstance reads by index, so adding or moving a
		/// column means changing both. The single-row LoadFromDB appends a WHERE clause directly,
		/// which relies on the trailing space.
		/// </summary>
		public static readonly string SELECT_ALL = "SELECT id , shot_id , shot_angle , aim_type , first_shot_timing , shot_interval , sign_time , rapid_of_fire_count , rapid_of_fire , shot_count , sign_effect , launching_coordinates_x , launching_coordinates_y , coordinate_type_x , coordinate_type_y , disappear_position_z, target_point, params FROM weapons ";

		#region Public Propertiy

		public DRDataShot Shot
		{
			get
			{
				// If GetShot yields null, _shot stays null and the lookup runs again on every
				// read.
				if (_shot == null) LinkDataReferences();	// 遅延ロード
				return _shot;
			}
		}

		public float Angle { get; private set; }

		public EAimMode AimMode { get; private set; }
		
		public float FirstFireDelay { get; private set; }
		
		public float FireInterval { get; private set; }
		
		public float ChargeTime { get; private set; }
		
		public int BurstCount { get; private set; }
		
		public float BurstInterval { get; private set; }
		
		/// <summary>
		/// Null when the shot_count column is NULL; CreateInstance keeps the null rather than
		/// mapping it to a number.
		/// </summary>
		public int? FireCount { get; private set; }
		
		public EChargeEffect ChargeEffect { get; private set; }
		
		public ECoordinateType CoordinateXType { get; private set; }
		
		public ECoordinateType CoordinateYType { get; private set; }
		
		public float LaunchingCoordinatesX { get; private set; }
		
		public float LaunchingCoordinatesY { get; private set; }

		/// <summary>
		/// CreateInstance sets this to -16 when disappear_position_z is NULL.
		/// </summary>
		public float DisappearPositionZ { get; private set; }
		
		/// <summary>
		/// オプション攻撃の対象地点
		/// </summary>
		public Vector3 TargetPoint { get; private set; }
		
		public DataThreeDShot ThreeDShot { get; private set; }

        /// <summary>
        /// Set in the constructor from whether ThreeDShot is non-null, but the public setter lets
        /// callers change it later without touching ThreeDShot.
        /// </summary>
        public bool Is3DShot { get; set; }

		#endregion // Public Propertiy

		#region Constructor
		public DRDataGun(long id, long shotId,
			float angle,
			EAimMode aimMode,
			float firstFireDelay,
			float shotInterval,
			float chargeTime,
			int burstCount,
			float burstInterval,
			int? fireCount,
			EChargeEffect chargeEffect,
			ECoordinateType coordinateXType,
			ECoordinateType coordinateYType,
			float launchingCoordinatesX,
			float launchingCoordinatesY, 
			float disappearPositionZ,
			Vector3 targetPoint,
			DataThreeDShot threeDShot)
			: base(id)
		{
			this._masterShotID = shotId;
			this.Angle = angle;
			this.AimMode = aimMode;
			this.FirstFireDelay = firstFireDelay;
			this.FireInterval = shotInterval;
			this.ChargeTime = chargeTime;
			this.BurstCount = burstCount;
			this.BurstInterval = burstInterval;
			this.FireCount = fireCount;
			this.ChargeEffect = chargeEffect;
			this.LaunchingCoordinatesX = launchingCoordinatesX;
			this.LaunchingCoordinatesY = launchingCoordinatesY;
			this.CoordinateXType = coordinateXType;
			this.CoordinateYType = coordinateYType;
			this.DisappearPositionZ = disappearPositionZ;
			this.TargetPoint = targetPoint;
			this.ThreeDShot = threeDShot;
            Is3DShot = (threeDShot == null) ? false : true;
		}
		#endregion //Constructor

		#region Instance Method

		public override void InitializeFromDB()
		{
			// 別途LoadFromDBメソッド経由でインスタンス取得の為、ここでは何もしない
		}

		public override void LinkDataReferences()
		{
			this._shot = DRData.DRDataManager.Instance.WeaponManager.GetShot(this._masterShotID);
		}

		/// <summary>
		/// データベース引き
		/// </summary>
		public static void LoadFromDB(ref DRData.DRDataDictionary<long, DRDataGun> gunDict)
		{
			// Adds one entry per weapons row to gunDict, keyed by the row's id. An empty table
			// leaves the dictionary unchanged, and any exception ends the load silently while
			// keeping the guns already added.
			DRDatabaseManager mng = DRDatabaseManager.Instance;

			try
			{
				using (var reader = mng.ExecuteQuery(SELECT_ALL))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							DRDataGun gun = CreateInstance(reader);
							gunDict.Add(gun.ID, gun);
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

		/// <summary>
		/// Returns the gun for one id, or null when no row matches or reading throws. If several
		/// rows matched, the loop keeps the last one.
		/// </summary>
		public static DRData.DRDataGun LoadFromDB(long id)
		{
			DRDatabaseManager mng = DRDatabaseManager.Instance;
			DRData.DRDataGun gun = null;

			try
			{
				StringBuilder sb = new StringBuilder(SELECT_ALL);
				sb.AppendFormat("WHERE id = {0} ", id);

				using (var reader = mng.ExecuteQuery(sb.ToString()))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							gun = CreateInstance(reader);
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

			return gun;
		}

		/// <summary>
		/// Reads columns strictly in SELECT_ALL order, advancing index after each. Required columns
		/// are read without a NULL check; nullable ones fall back to 0 (launch coordinates and
		/// coordinate types), -16 (disappear Z) or null (shot count, target point, params). Integer
		/// enum columns are cast without range checks.
		/// </summary>
		private static DRDataGun CreateInstance(Mono.Data.Sqlite.SqliteDataReader reader)
		{
			int index = 0;
			long id = reader.GetInt64(index);
			index++;
			long shotID= reader.GetInt64(index);
			index++;
			float angle = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
			index++;
			DRData.EAimMode aimMode = (EAimMode)reader.GetInt32(index);
			index++;
			float firstFireDelay = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
			index++;
			float shotInterval = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
			index++;
			float chargeTime = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
			index++;
			int burstCount = reader.GetInt32(index);
			index++;
			float burstInterval = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
			index++;
			int? fireCount =  reader.IsDBNull(index) ? default(int?) : reader.GetInt32(index);
			index++;
			DRData.EChargeEffect chargeEffect = (EChargeEffect)reader.GetInt32(index);
			index++;
			float posX = reader.IsDBNull(index) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
			index++;
			float posY = reader.IsDBNull(index) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
			index++;
			int positionTypeX = reader.IsDBNull(index) ? 0 : reader.GetInt32(index);
			index++;
			int positionTypeY = reader.IsDBNull(index) ? 0 : reader.GetInt32(index);
			index++;
			float disappearPosZ = reader.IsDBNull(index) ? -16f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
			index++;
			string targetPoint = reader.IsDBNull(index) ? null : reader.GetString(index);
			index++;
			
			// target_point is JSON with "x" and "y"; x maps to world x and y to world z at height
			// 0, each divided by 1000. For example {"x":2500,"y":-1000} becomes (2.5, 0, -1). A
			// NULL column leaves the target at Vector3.zero.
			JSONObject targetJson = JSONObject.Parse(targetPoint);
			Vector3 target = Vector3.zero;
			if (targetPoint != null)
			{
				target = new Vector3((float)targetJson.GetNumber("x") / 1000.0f, 0, (float)targetJson.GetNumber("y") / 1000.0f);
			}

			string paramsJson = reader.IsDBNull(index) ? null : reader.GetString(index);
			index++;
			// JSONからデータ取得
			IDictionary<string, object> paras = Json.Deserialize(paramsJson) as IDictionary<string, object>;
			DataThreeDShot threeDShot = GetThreeDShot(paras);

            DRData.DRDataGun gun = new DRData.DRDataGun(id, shotID, angle, aimMode, firstFireDelay, shotInterval, chargeTime, burstCount,
											   burstInterval, fireCount, chargeEffect,
										       (ECoordinateType)positionTypeX, (ECoordinateType)positionTypeY, posX, posY, disappearPosZ, target, threeDShot);
			return gun;
		}

		/// <summary>
		/// Expects "3d_shot" to be an object holding "start" and "target" arrays of at least three
		/// numbers, each divided by 1000: start [0,2000,-500] gives (0, 2, -0.5). "ground" is
		/// optional and defaults to false; when present it must be a JSON boolean for the cast to
		/// succeed. A missing "start" or "target" key throws, which ends the enclosing load.
		/// </summary>
		private static DataThreeDShot GetThreeDShot(IDictionary<string, object> paras)
		{
			// 3Dパラメータ取り出し
			if (paras == null || !paras.ContainsKey("3d_shot"))	return null;
			IDictionary<string, object> dictThreeD = (IDictionary<string, object>)paras["3d_shot"];
			IList start = (IList)dictThreeD["start"];
			Vector3 startPos = new Vector3(float.Parse(start[0].ToString()) / 1000.0f, float.Parse(start[1].ToString()) / 1000.0f, float.Parse(start[2].ToString()) / 1000.0f);
			IList target = (IList)dictThreeD["target"];
			Vector3 targetPos = new Vector3(float.Parse(target[0].ToString()) / 1000.0f, float.Parse(target[1].ToString()) / 1000.0f, float.Parse(target[2].ToString()) / 1000.0f);
			bool groundExists;
			if (dictThreeD.ContainsKey("ground")) {
				groundExists = (bool)dictThreeD["ground"];
			}
			else {
				groundExists = false;
			}
			return new DataThreeDShot(startPos, targetPos, groundExists);
		}
		#endregion // Instance Method
	}
}
