/*
 * Four pre-initialization hooks that mirror IDRDatabaseInitialized, each with a Pre prefix.
 */
using Mono.Data.Sqlite;

namespace DRData
{
	interface IDRDatabasePreInitialized
	{
		void PreInitializeFromDB();
		void PreInitializeFromNonThreadSafe();
		void PreLinkDataReferences();
		void PrePostInitialization();
	}
}
