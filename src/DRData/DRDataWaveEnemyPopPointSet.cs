/*
 * Splits the ordered pop points of one set ID into consecutive groups, each with a wait before it
 * appears and a wait before the next group. LoadFromDBBySetID reads the rows by order_number,
 * treats the two wait columns as group boundaries and appends each finished group to the caller's
 * list. LinkDataReferences passes linking on to every point.
 */
using System;

using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// Shotクラスコンストラクタを修正した時には、施設にパッチ作成するプロジェクトのDRDataWaveEnemyPopPointSetのコンストラクタも修正してください。
	/// </summary>
	public class DRDataWaveEnemyPopPointSet : ADRDatabaseInitializedData
	{
		#region SQL
		/// <summary>
		/// {0} is filled with the set ID by string.Format; ORDER BY order_number fixes the row
		/// sequence that the grouping in LoadFromDBBySetID depends on.
		/// </summary>
		public static string SELECT_BY_SET_ID = "SELECT id , enemy_id , move_type , speed_x , speed_y , appearance_point_x , appearance_point_y , wait_seconds_on_appearance , wait_seconds_to_next FROM wave_enemy_pop_points WHERE set_id = {0} ORDER BY order_number ";
		#endregion // SQL

		#region Public Properties

		public float WaitSecondsOnAppearance { get; private set; }

		public float WaitSecondsToNext { get; private set; }

		public List<DRDataWaveEnemyPopPoint> Points { get; private set; }

		#endregion // Public Properties

		#region Constructor

		public DRDataWaveEnemyPopPointSet(long setID, float waitOnAppear, float waitToNext, List<DRDataWaveEnemyPopPoint> points)
			: base(setID)
		{
			this.WaitSecondsOnAppearance = waitOnAppear;
			this.WaitSecondsToNext = waitToNext;
			this.Points = points;
		}

		#endregion // Constructor

		#region Instance Method

		public override void InitializeFromDB()
		{
			
		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
			
			for (int i = 0; i < this.Points.Count; i++)
			{
				this.Points[i].LinkDataReferences();
			}
		}

		//! データベース引き
		public static void LoadFromDBBySetID(ref List<DRDataWaveEnemyPopPointSet> pointSets, long set_id)
		{
			DRDatabaseManager mng = DRDatabaseManager.Instance;
			DRData.DRDataWaveEnemyPopPointSet pointSet = null;
			try
			{
				using (var reader = mng.ExecuteQuery(string.Format(SELECT_BY_SET_ID, set_id)))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							int index = 0;

							long point_id = reader.GetInt64(index++);
							long enemy_id = reader.GetInt64(index++);
							int move_type = reader.GetInt32(index++);
							float speedX = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index++));
							float speedY = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index++));
							float posX = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index++));
							float posY = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index++));
							float pointSetOnSec = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index++));
							float pointToNextSec =  DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index++));

							DRData.DRDataWaveEnemyPopPoint point = new DRData.DRDataWaveEnemyPopPoint(point_id, enemy_id, move_type, speedX, speedY, posX, posY);

							// A positive wait-on-appearance starts a new group and closes any open
							// one with WaitSecondsToNext 0. A positive wait-to-next closes the
							// current group after its point is added. Example: rows (on, next) =
							// (1,0), (0,0), (0,2), (3,0), (4,0) give [p1,p2,p3] with waits 1 and
							// 2, [p4] with 3 and 0, and [p5] with 4 and 0, the last one added
							// after the loop. Every group gets set_id as its ID.
							if (pointSetOnSec > 0 && pointSet != null)
							{
								// ポイントセットを新たにセットし始めたらポイントセットを登録
								pointSets.Add(pointSet);
								pointSet = null;
							}

							if (pointSet == null)
							{
								pointSet = new DRData.DRDataWaveEnemyPopPointSet(set_id, pointSetOnSec, 0, new List<DRDataWaveEnemyPopPoint>());	// 次ポイントまでの時間は、最後にインスタンスのフィールドへ直接セット
							}

							pointSet.Points.Add(point);

							if (pointToNextSec > 0)
							{
								// ポイントセットの終わりを感知する
								pointSet.WaitSecondsToNext = pointToNextSec;
								pointSets.Add(pointSet);
								pointSet = null;
							}
						}

						// ポイントセットの終了地点がDBに記載されていれば処理は通過している筈ですが、念のためチェック
						if (pointSet != null)
						{
							pointSets.Add(pointSet);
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
