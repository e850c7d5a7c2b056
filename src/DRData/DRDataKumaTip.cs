/*
 * Holds one kuma_tips row, an ID and a description text, with nothing to initialize or link.
 * LoadFromDB reads every row by column position and adds each tip keyed by ID.
 */
using UnityEngine;

using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataKumaTip : ADRDatabaseInitializedData
	{
		public DRDataKumaTip(long id, string description) : base(id)
		{
			Description = description;
		}
		public string Description {get; protected set; }

		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences()
		{
		}

		public static void LoadFromDB( ref DRDataDictionary<long, DRDataKumaTip> tipsDict ) {
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
			
			try {
				using( SqliteDataReader sqlReader = dbMgr.ExecuteQuery( "SELECT id , description FROM kuma_tips" ) ) {
					if( sqlReader.HasRows ) {
						while( sqlReader.Read() ) {
							long id = sqlReader.GetInt64(0);
							string description = sqlReader.GetString(1);
							
							DRDataKumaTip kumaTip = new DRDataKumaTip(id, description);
							// Any exception stops the load without a log, leaving the tips added
							// so far.
							tipsDict.Add(kumaTip.ID, kumaTip);
						}
					} else {
					}
				}
			} catch( System.Exception ) {
			}
		}
	}
}
