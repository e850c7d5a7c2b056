/*
 * Behaves exactly like DRDataShotSlash, because both overrides only call the slash versions, so a
 * spin slash loads the same effect and flag.
 */
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataShotSpinSlash : DRDataShotSlash
	{

		public DRDataShotSpinSlash(long id) : base(id)
		{
		}

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
			
		}
	}
}
