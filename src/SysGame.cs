/*
 * Keeps one root object alive across scenes and exposes its sound, file and bundle components,
 * plus the config, through static fields. Reset saves the current root and reloads Startup; the
 * new root's Awake then destroys the saved one. Create spawns the Startup prefab once when no root
 * exists. An April Fool flag combines a server-time check with a local clock check.
 */
using UnityEngine;
using System.Collections;

public class SysGame : MonoBehaviour {

		/// <summary>
		/// 通信を無効にする機能フラグ
		/// 
		/// 注意
		/// 通信を有効にした場合は必ずLocalDataから上書きを行うこと
		/// </summary>
		public static bool CommunicationEnabled = true;

		[SerializeField]
		string StartSceneName;
		/// <summary>
		/// Defaults to true. Create sets it to false so Start removes the test menu, and Reset sets
		/// it back to true.
		/// </summary>
		private static bool Menu = true;
		public static SysSound Sound;
		public static SysFile File;
		public static SysBundle Bundle;
		public static Preferences Config;
		
		private static bool Created = false;
		public static bool IsCreate
		{
			get { return Created; }
		}

		static GameObject NowGameObj = null;
		static GameObject OldGameObj = null;

		/// <summary>
		/// True only when the server time matched the date and the local clock is also within the
		/// window.
		/// </summary>
		public static bool IsAprilFool
		{
			get {
				return 
					_loggedInAtAprilFool &&
					IsAprilFoolLocal;
			}
		}

		static string
			APRIL_FOOL_STR = "04/01/2018";
		static System.DateTime
			APRIL_FOOL_START = new System.DateTime(2018, 4, 1),
			APRIL_FOOL_END = APRIL_FOOL_START.AbsoluteEnd();

		public static bool IsAprilFoolLocal
		{
			get
			{
				return 
					System.DateTime.Now >= APRIL_FOOL_START &&
					System.DateTime.Now <= APRIL_FOOL_END;
			}
		}

		static bool _useLocalServer = false;
		static bool _loggedInAtAprilFool = false;
		
		void Awake()
		{
			Created = true;
			// OldGameObj is set only by Reset. Destroying it here leaves only the newly loaded
			// root alive.
			if (OldGameObj) {
				Destroy (OldGameObj);
				OldGameObj = null;
			}
			DontDestroyOnLoad (gameObject);
			NowGameObj = gameObject;
			File = GetComponent<SysFile> ();
			Sound = GetComponent<SysSound> ();
			Bundle = GetComponent<SysBundle> ();
		}

		void StartCheckAprilFool()
		{
			// The static iterator needs this instance's StartCoroutine in order to run.
			StartCoroutine(
				CheckAprilFool()
			);
		}

		public static System.Collections.IEnumerator CheckAprilFool()
		{
			//サーバーのURL
			var url = "https://game-server.example";

			using(var www = new WWW(url + "/server_status")){
				yield return www;

				// On a request error the flag keeps its previous value.
				if(www.error == null) {
					var data = (System.Collections.IDictionary) MiniJSON.Json.Deserialize(www.data);
					
					long current_time;
					WebApi.Helper.Parse<long>(data, "current_time", out current_time, true);
					
					// current_time is treated as Unix seconds, so 86400 gives one day after the
					// epoch, converted to local time before the string comparison.
					var today = new System.DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(current_time).ToLocalTime();
					
					_loggedInAtAprilFool = today.ToString("MM/dd/yyyy").Contains(APRIL_FOOL_STR);
				}
			}
		}
			
		void Start()
		{
			// With Menu true, a non-debug build removes the test menu and loads the start scene,
			// while a debug build keeps the menu. With Menu false, the menu is always removed.
			if (Menu) {
			if (!Debug.isDebugBuild) {
				Destroy(GetComponent<SysTestMenu>());
				Application.LoadLevelAsync(StartSceneName);
			}
			} else {
				Destroy(GetComponent<SysTestMenu>());
			}
		}
		public static void Create()
		{
			// Awake also sets Created, so this does nothing once any root exists.
			if(!Created) {
				Created = true;
				Menu = false;
				GameObject.Instantiate(Resources.Load("Framework/Startup"));
			}
		}

		public static void Reset()
		{
			//現在使用中のゲームオブジェクトの保存と使用中フラグの解除
			OldGameObj = NowGameObj;
			NowGameObj = null;
			Menu = true;
			Application.LoadLevel("Startup");
		}
}
