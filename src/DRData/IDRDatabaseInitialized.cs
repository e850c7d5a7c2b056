/*
 * Declares four initialization hooks for types loaded from the database.
 */
using Mono.Data.Sqlite;

namespace DRData
{
	interface IDRDatabaseInitialized
	{
		void InitializeFromDB();
		void InitializeFromNonThreadSafe();
		void LinkDataReferences();
		void PostInitialization();
	}
}
