namespace DRData
{
	/// <summary>
	/// A sub-manager of DRDataManager. DRDataManager runs each phase on every sub-manager in turn
	/// before it starts the next phase.
	/// </summary>
	interface IDRDatabaseInitializedManager
	{
		void InitializeFromDB();
		void InitializeFromNonThreadSafe();
		void LinkDataReferences();
		void PostInitialization();
	}
}
