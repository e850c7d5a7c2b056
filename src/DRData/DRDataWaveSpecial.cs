/*
 * Abstract wave base that adds an enemy fill-up count, read from the waves row matching this ID
 * after the base wave data has initialized.
 */
using System;


namespace DRData
{
	/// <summary>
	/// Shotクラスコンストラクタを修正した時には、施設にパッチ作成するプロジェクトのDRDataWaveSpecialのコンストラクタも修正して下さい。
	/// </summary>
	public abstract class DRDataWaveSpecial : DRData.DRDataWave
	{
		#region Public Properties

		public int FillUpEnemyCount { get; private set; }

		#endregion // Public Properties

		#region Constructor

		public DRDataWaveSpecial(long id)
			: base(id)
		{

		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager mng = DRDatabaseManager.Instance;
			try
			{
				// Reuses the shared statement builder after clearing it. With no matching row the
				// count keeps its default of 0, and the column is read without a NULL check.
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT fill_reinforcement_amount FROM waves WHERE id = ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
				using (var reader = mng.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						reader.Read();
						//必ずreader.GetXXXの前にReadして
						this.FillUpEnemyCount = reader.GetInt32(0);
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
