/*
 * Spawns the SysGame prefab, runs setup steps in a fixed order, then destroys its own object.
 */
using UnityEngine;

public class SysInitializer : MonoBehaviour
{
	[SerializeField] GameObject PrefabSysGame;
	[SerializeField] bool IsEnableSysTestMenu = true;
	
	#region MonoBehaviour
	void Awake()
	{
		initialize();
		Destroy(gameObject);
	}
	#endregion

	void initialize()
	{
		GameObject sgObj = GameObject.Instantiate(PrefabSysGame) as GameObject;

		// Debugログ設定
		sgObj.GetComponent<SysTestMenu>().enabled = IsEnableSysTestMenu;

		// Sound is assigned in the spawned object's Awake, which Unity runs during Instantiate for
		// an active prefab.
		SysGame.Sound.LoadSound("Startup");
		SysGame.Sound.LoadSound("Common");
		// DBの初期化|最初に呼び出すことが重要です。
		DRDatabaseManager db = DRDatabaseManager.Instance;
		db.Start();
		// With communication off, data is loaded from local data once the database has started.
		if (!SysGame.CommunicationEnabled)
		{
			DRUtility.Data.SetupInitializeFromLocalData();
		}

		SysGame.Config = new Preferences();
		SysGame.Config.Init();

		DRGetDeviceCtrl device = DRGetDeviceCtrl.Instance;
		device.Init();

		// フレームレート制御
		Application.targetFrameRate = 30;
		
	}
}
