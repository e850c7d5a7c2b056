/*
 * Adds reinforcement speeds to the basic wave data, read from the waves row with this ID after the
 * base class has initialized.
 */
using System;


namespace DRData
{
	/// <summary>
	/// Shotクラスコンストラクタを修正した時には、施設にパッチ作成するプロジェクトのDRDataWaveLegionのコンストラクタも修正して下さい。
	/// </summary>
	public class DRDataWaveLegion : DRData.DRDataWaveBasic
	{
		#region Public Properties

		public float SupportSpeedHorizontal { get; private set; }

		public float SupportSpeedVertical { get; private set; }

		#endregion // Public Properties

		#region Constructor

		public DRDataWaveLegion(long id)
			: base(id)
		{

		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager mng = DRDatabaseManager.Instance;
			try
			{
				// The shared static builder is cleared before reuse so that text from an earlier
				// query does not carry into this one. Only the first row is read, and NULL speeds
				// or a missing row leave both speeds at 0.
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT reinforcement_speed_x , reinforcement_speed_y FROM waves WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
				using (var reader = mng.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						int index = 0;
						reader.Read();
						//必ずreader.GetXXXの前にReadして
						this.SupportSpeedHorizontal = reader.IsDBNull(index) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
						index++;
						this.SupportSpeedVertical = reader.IsDBNull(index) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
						index++;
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

		#endregion // Constructor
	}
}
