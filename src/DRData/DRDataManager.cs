/*
 * Holds the singleton that creates every data sub-manager and runs them through a fixed sequence:
 * read from the database, the non-thread-safe step, link references between records, and
 * post-initialization. Each phase finishes for all managers before the next one starts, so linking
 * can reach records loaded by any manager. Initialize runs the sequence synchronously.
 * InitializeThreaded is a coroutine that runs the database and linking phases as worker actions
 * and waits one frame at a time for each to finish, while it runs the other phases itself.
 * Progress is completed steps divided by twice the manager count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DRData
{
    public class DRDataManager
    {
	    /// <summary>
	    /// The instance is created when the type loads, so Instance never returns null.
	    /// </summary>
	    private static DRDataManager				_instance = new DRDataManager();

	    private bool								_initialized = false;
		
		private List<IDRDatabaseInitializedManager>	_dataSubManagerList;
        	
		public static bool	PreloadData = false;

		/// <summary>
		/// User tables that no sub-manager names; the user data load clears them before it inserts.
		/// </summary>
		public const string UserFragmentSoulExchangeRewardsTableName = "user_fragment_soul_exchange_rewards";
		public const string UserRingExchangeRewardsTableName = "user_ring_exchange_rewards";
		public const string UserShopItemSetBonusesTableName = "user_shop_item_set_bonuses";
	
	    public delegate void OnInitializeFinished();
	    public delegate void UpdateProgress( float progress );
	    /// <summary>
	    /// Receives a fraction from 0 to 1 after each manager's database read and after each
	    /// manager's link step.
	    /// </summary>
	    public UpdateProgress      OnUpdateProgress;	

	    public DRDataManager()
	    {
	    }

	    #region properties
	    public bool	Initialized
	    {
		    get{ return _initialized; }
	    }
	    public static DRDataManager Instance
	    {
		    get{ return _instance; }
	    }
	    public DRDataUnitManager    UnitManager    { get; private set; }
	    public DRDataSkillManager   SkillManager   { get; private set; }
	    public DRDataUserManager    UserManager    { get; private set; }
	    public DRDataQuestManager   QuestManager   { get; private set; }
	    public DRDataTableManager   TableManager   { get; private set; }
	    public DRDataWeaponManager  WeaponManager  { get; private set; }
	    public DRDataParameterManager ParameterManager { get; private set; }
	    public DRDataEconomyManager EconomyManager { get; private set; }
	    public DRDataMiscManager    MiscManager    { get; private set; }
	    public DRDataEquipmentManager EquipmentManager { get; private set; }
	    public DRDataTalkManager TalkManager { get; private set; }
		public DRDataBattleItemManager BattleItemManager { get; private set; }

	    public int                  InitializationNumSteps { get; private set; }
	    public int                  InitializationCurStep { get; private set; }
	    #endregion

	    #region public methods

	    /// <summary>
	    /// Creates only MiscManager and runs its pre-phases, and only when communication is
	    /// enabled; ManagersCreate later replaces it with a new instance.
	    /// </summary>
	    public void PreInitialize()
	    {
		    if (SysGame.CommunicationEnabled)
		    {
			    MiscManager = new DRDataMiscManager ();
			    MiscManager.PreInitializeFromDB ();
			    MiscManager.PreInitializeFromNonThreadSafe ();
			    MiscManager.PreLinkDataReferences (); 
			    MiscManager.PrePostInitialization ();
		    }
	    }

        /// <summary>
	    /// Initialize the data manager.
	    /// </summary>
        public void Initialize ()
        {
            _initialized = false;
			
			ManagersCreate ();

			// Each manager counts two steps, database read and link; with the 11 managers in the
			// list, progress runs 1/22, 2/22 … 22/22.
			InitializationNumSteps = _dataSubManagerList.Count * 2;
			InitializationCurStep = 0;

			ManagersInitializeFromDB();

			ManagersInitializeFromNonThreadSafe();

			ManagersLinkDataReferences();

	        ManagersPostInitialization();

            _initialized = true;
        }

	    public IEnumerator InitializeThreaded( OnInitializeFinished callback )
        {
            _initialized = false;
			yield return 0;

			ManagersCreate ();

			InitializationNumSteps = _dataSubManagerList.Count * 2;
			InitializationCurStep = 0;

			// Debug output goes to the buffer while sub-manager code runs in worker actions.
			DRDataDebug.LogToBuffer = true;
			bool threadFinished = false;
			// threadFinished is captured by the lambda, and the loop below checks it once per
			// frame until the worker action sets it.
			DRMultiThreadUtility.AddAction( () => {
				ManagersInitializeFromDB();
				threadFinished = true;
			}, false);
			while ( !threadFinished )
			{
				yield return 0;
			}
			// This phase runs in the coroutine, between the two worker phases.
			ManagersInitializeFromNonThreadSafe();
			DRDataDebug.LogToBuffer = true;

			threadFinished = false;
			DRMultiThreadUtility.AddAction( () => {
				ManagersLinkDataReferences();
				threadFinished = true;
			}, false );
			while ( !threadFinished )
		    {
				yield return 0;
            }

			ManagersPostInitialization();

            _initialized = true;

		    // The callback runs after Initialized is already true, and is skipped when it is null.
		    if ( callback != null )
		    {
			    callback();
		    }
        }

	    /// <summary>
	    /// ParameterManager is not added to _dataSubManagerList, so Initialize neither creates nor
	    /// reloads it; it is set up only here.
	    /// </summary>
	    public void InitializeParameterManager ()
	    {
			ParameterManager = new DRDataParameterManager();
			ParameterManager.InitializeFromDB();
			ParameterManager.InitializeFromNonThreadSafe();
			ParameterManager.LinkDataReferences();
			ParameterManager.PostInitialization();
	    }

	    private void ManagersCreate()
	    {
		    UserManager = new DRDataUserManager ();
		    WeaponManager = new DRDataWeaponManager ();
		    UnitManager = new DRDataUnitManager ();
		    SkillManager = new DRDataSkillManager ();
		    QuestManager = new DRDataQuestManager ();
		    TableManager = new DRDataTableManager ();
		    EconomyManager = new DRDataEconomyManager ();
		    MiscManager = new DRDataMiscManager ();
			EquipmentManager = new DRDataEquipmentManager();
			TalkManager = new DRDataTalkManager();
			BattleItemManager = new DRDataBattleItemManager();

			// The order of this list is the run order for every phase, so EquipmentManager is read
			// and linked first, whatever order the properties above are assigned in.
			_dataSubManagerList = new List<IDRDatabaseInitializedManager>();
			_dataSubManagerList.Add( EquipmentManager );
			_dataSubManagerList.Add( UserManager );
			_dataSubManagerList.Add( WeaponManager );
			_dataSubManagerList.Add( UnitManager );
			_dataSubManagerList.Add( SkillManager );
			_dataSubManagerList.Add( QuestManager );
			_dataSubManagerList.Add( TableManager );
			_dataSubManagerList.Add( EconomyManager );
			_dataSubManagerList.Add( MiscManager );
			_dataSubManagerList.Add( TalkManager );
			_dataSubManagerList.Add( BattleItemManager );
	    }
	    private void ManagersInitializeFromDB()
	    {
			for ( int i = 0; i < _dataSubManagerList.Count; ++i )
			{
				_dataSubManagerList[i].InitializeFromDB();

				// In the threaded path these counters change on the worker, and OnUpdateProgress
				// is called from there.
				InitializationCurStep++;
				if ( OnUpdateProgress != null )
				{
					OnUpdateProgress((float)InitializationCurStep / (float)InitializationNumSteps );
				}
			}
	    }

	    private void ManagersInitializeFromNonThreadSafe()
	    {
			for ( int i = 0; i < _dataSubManagerList.Count; ++i )
			{
				_dataSubManagerList[i].InitializeFromNonThreadSafe();
			}
	    }

	    private void ManagersLinkDataReferences()
	    {
			for ( int i = 0; i < _dataSubManagerList.Count; ++i )
			{
				_dataSubManagerList[i].LinkDataReferences();

				InitializationCurStep++;
				if ( OnUpdateProgress != null )
				{
					OnUpdateProgress((float)InitializationCurStep / (float)InitializationNumSteps );
				}
			}
	    }

	    private void ManagersPostInitialization()
	    {
			for ( int i = 0; i < _dataSubManagerList.Count; ++i )
			{
				_dataSubManagerList[i].PostInitialization();
			}
	    }

	    // this method is called
	    // when tutorial finished parameter manager initialize
	    public void TutorialInitialize ()
	    {
		    UserManager.TutorialInitializeFromDB ();
		    UnitManager.TutorialInitializeFromDB ();
		    QuestManager.TutorialInitializeFromDB ();
		    EconomyManager.TutorialInitializeFromDB ();
		    MiscManager.TutorialInitializeFromDB (); 
		    MiscManager.TutorialInitializeFromNonThreadSafe ();

		    // link database references
		    UserManager.TutorialLinkDataReferences ();
		    UnitManager.TutorialLinkDataReferences ();
		    QuestManager.TutorialLinkDataReferences ();
		    EconomyManager.TutorialLinkDataReferences ();
		    MiscManager.TutorialLinkDataReferences ();
	    }
	    #endregion

    }
}
