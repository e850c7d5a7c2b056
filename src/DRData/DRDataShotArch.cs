/*
 * Shot data for Arch shots that adds nothing to DRDataShotNormal: both overrides only call the
 * base implementation.
 */
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	#region DRDataShotArch
	/// <summary>ショットデータを参照するクラス。</summary>
	public class DRDataShotArch : DRDataShotNormal
	{
		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public DRDataShotArch(long id) : base(id)
		{
		}

		#region ADRDatabaseInitializedData
		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
		}

		/// <summary>
		/// <inheritdoc/>
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
		#endregion
	}
	#endregion
}
