using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using WebApi;
using Xunit;

/// <summary>
/// The title tap as a new user makes it, against the server stand-in (in process) serving a master folder and a
/// resource folder: the download scene downloads the tables and the listed zip, extracts it, loads the data
/// managers and goes on to the scene that the tutorial progress says.
/// </summary>
[Collection("engine")]
public class DownloadSceneTests
{
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>The common UI scene's objects that the tap, the requests and the scene change go through.</summary>
	static void MakeCommonUI()
	{
		GameObject popUpRoot = new GameObject("02_CommonPopUpRoot");
		DRPopUpUIManager popUps = popUpRoot.AddComponent<DRPopUpUIManager>();
		popUps.RefPopupRootNormal = Child(popUpRoot, "Normal");
		popUps.RefPopupRootGame = Child(popUpRoot, "Game");
		popUps.RefPopupRootSystem = Child(popUpRoot, "System");
		popUps.RefPopupRootCommunication = Child(popUpRoot, "Communication");
		GameObject messageBox = EngineHost.CreateAsset("MessageBox");
		DRCommonPopUpMessageBox box = messageBox.AddComponent<DRCommonPopUpMessageBox>();
		box.RefMessageLabel = Child(messageBox, "Message").AddComponent<UILabel>();
		box.RefButton1 = Child(messageBox, "Button1").AddComponent<UIButton>();
		popUps.RefMessageBoxPrefab = messageBox;
		popUps.RefAttachmentBoxPrefab = EngineHost.CreateAsset("AttachmentBox");
		popUps.RefAttachmentBoxPrefab.AddComponent<DRPopUpAttachmentBox>();

		GameObject communication = new GameObject("CommunicationPopUp");
		GameObject wait = EngineHost.CreateAsset("CommunicationWait");
		wait.AddComponent<UIPanel>();
		wait.AddComponent<DRCommunicationWaitPopUpWindow>().RefTitleLabel = Child(wait, "Title").AddComponent<UILabel>();
		communication.AddComponent<DRCommunicationPopUpUtility>().RefCommunicationWaitPopUpObj = wait;

		new GameObject("03_CommonFadeUIRoot").AddComponent<DRFadeManager>().RefFadeWidget = new GameObject("Curtain").AddComponent<UISprite>();
		new GameObject("TalkSystem").AddComponent<DRTalkSystemController>();
		new GameObject("GlobalCalculate").AddComponent<DRGlobalCalculateManager>().enabled = false;
		GameObject scrollMessage = new GameObject("BottomScrollMessage");
		scrollMessage.AddComponent<DRBottomScrollMessageUI>().RefScrollMessageLabel = Child(scrollMessage, "Label").AddComponent<UILabel>();
	}

	/// <summary>The scene manager with the title scene's root, its fields set before it becomes active.</summary>
	static void MakeTitleScene()
	{
		GameObject sceneManagerObj = new GameObject("SceneManager");
		sceneManagerObj.SetActive(false);
		DRSceneManager sceneManager = sceneManagerObj.AddComponent<DRSceneManager>();
		sceneManager.NowSceneObj = Child(sceneManagerObj, "NowScene");
		sceneManager.SceneCachesObj = Child(sceneManagerObj, "SceneCaches");
		GameObject titleRoot = Child(sceneManager.NowSceneObj, "BootTitleSceneRoot");
		titleRoot.AddComponent<DRSceneRootComp>();
		DRBootTitleStartTap tap = titleRoot.AddComponent<DRBootTitleStartTap>();
		tap.RefTapStartIconSprite = Child(titleRoot, "TapStart").AddComponent<UISprite>();
		tap.RefBlinkTweenAlpha = tap.RefTapStartIconSprite.gameObject.AddComponent<TweenAlpha>();
		tap.RefTapTweenAlpha = Child(titleRoot, "TapAlpha").AddComponent<TweenAlpha>();
		tap.RefTapTweenScale = Child(titleRoot, "TapScale").AddComponent<TweenScale>();
		GameObject banner = Child(titleRoot, "Banner");
		tap.RefMutualEventBanner = banner.AddComponent<DRMutualEventBanner>();
		tap.RefMutualEventBanner.RefBannerObj = Child(banner, "Image");
		sceneManagerObj.SetActive(true);
	}

	/// <summary>What a loaded scene holds: the title scene (the start scene here) its objects, the download scene its root class, the next scene its root.</summary>
	static void SupplyScene(string sceneName)
	{
		if (sceneName == "BootTitleScene")
		{
			MakeCommonUI();
			MakeTitleScene();
		}
		else if (sceneName == "ResourceDownloadScene" || sceneName == "UserNameRegistrationScene")
		{
			GameObject root = new GameObject(sceneName + "Root");
			root.AddComponent<DRSceneRootComp>();
			if (sceneName == "ResourceDownloadScene")
			{
				root.AddComponent<DRResourceDownloadSceneManager>();
			}
		}
	}

	static string SourcePath([CallerFilePath] string path = null) { return path; }

	[Fact]
	public void A_title_tap_downloads_the_tables_and_the_listed_zip_then_loads_the_data_and_moves_on()
	{
		string temp = Path.Combine(Path.GetTempPath(), "download-scene-tests-" + Guid.NewGuid().ToString("N"));
		string masters = Directory.CreateDirectory(Path.Combine(temp, "masters")).FullName;
		File.WriteAllText(Path.Combine(masters, "settings.csv"), "key,value\n'app_url_ios','-'\n'app_url_android','-'\n'date_change_time','4'\n" +
			"'last_sync_time','2020-01-01 00:00:00'\n'asset_update_time','2020-01-01 00:00:00'\n'master_data_encrypt','1'\n");
		File.WriteAllText(Path.Combine(masters, "tips.csv"), "id,description\n1,'tip'\n");
		File.WriteAllText(Path.Combine(masters, "kuma_tips.csv"), "id,description\n1,'alpha'\n2,'beta'\n");
		File.WriteAllText(Path.Combine(masters, "shops.csv"), "id,name\n1,'Stones'\n2,'Packs'\n");
		File.WriteAllText(Path.Combine(masters, "gachas.csv"), "id,type,name,description,consume_type,max_draw_count,image_id,end_at\n5,12,'First draw','Tutorial gacha',1,1,3,'2099/12/31 23:59:59'\n");
		// A new user downloads the tutorial's zips (Preferences.TUTORIAL_PREDOWNLOADDIRECTORY).
		string zip = Path.Combine(temp, "resources", "zip_tutorial", "a", "texture", "navi.zip");
		Directory.CreateDirectory(Path.GetDirectoryName(zip));
		using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
		{
			foreach (string name in new[] { "tex_navi_1.bin", "tex_navi_2.bin" })
			{
				using (StreamWriter writer = new StreamWriter(archive.CreateEntry(name).Open())) writer.Write("bundle " + name);
			}
		}

		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var server = new GameServerStandIn.GameServer(port, masters, Path.Combine(temp, "resources"));
		server.Start();
		Environment.SetEnvironmentVariable(Preferences.SERVER_PORT_VARIABLE, port.ToString());
		EngineHost.SceneLoading += SupplyScene;
		try
		{
			EngineHost.Reset();
			EngineHost.ResourcesRoot = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourcePath()), "..", "..", "Resources"));
			EngineHost.DataRoot = Path.Combine(temp, "unity-data");
			PlayerPrefs.DeleteAll();
			SysGame.CommunicationEnabled = true;
			SysGame.Config = new Preferences();
			SysGame.Config.Init();
			WWWTemplete.ChangeServer(WWWTemplete.urlList[0]);
			WWWTemplete.ChangeMasterServer(WWWTemplete.masterUrlList[0]);
			WWWTemplete.ChangeResourceServer(WWWTemplete.resourceUrlList[0]);
			HttpRequest.SessionID = null;

			// The core object as the start makes it; it loads the start scene, the title here.
			GameObject core = new GameObject("SysGame");
			core.SetActive(false);
			typeof(SysGame).GetField("StartSceneName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(core.AddComponent<SysGame>(), "BootTitleScene");
			core.AddComponent<SysFile>();
			core.AddComponent<SysBundle>();
			core.SetActive(true);
			DRDatabaseManager.Instance.Start();
			EngineHost.Run(30, () => DRSceneManager.Inst != null && DRSceneTransCtrl.Inst.NowSceneName == "BootTitleScene");
			DRPopUpUIManager popUps = DRPopUpUIManager.Inst;
			DRBootTitleStartTap title = UnityEngine.Object.FindObjectOfType<DRBootTitleStartTap>();

			// The tap; the requests before the download end in the download size notice, which the player closes.
			title.TapScreen();
			EngineHost.Run(3000, () => popUps.RefPopupRootGame.GetComponentInChildren<DRCommonPopUpMessageBox>() != null);
			popUps.RefPopupRootGame.GetComponentInChildren<DRCommonPopUpMessageBox>().RefButton1.gameObject.SendMessage("OnClick");
			EngineHost.Run(3000, () => DRSceneTransCtrl.Inst.NowSceneName != "BootTitleScene" && DRSceneTransCtrl.Inst.NowSceneName != "ResourceDownloadScene");

			// A new user goes on to the name registration; the tables are in the data managers, the zip is extracted.
			Assert.Equal("UserNameRegistrationScene", DRSceneTransCtrl.Inst.NowSceneName);
			Assert.Equal("ResourceDownloadScene", DRTemporaryGameData.DRSceneNameHistory.PrevSceneName);
			Assert.Equal("beta", DRData.DRDataManager.Instance.MiscManager.KumaTipsDict[2].Description);
			Assert.Empty(DRTemporaryGameData.SceneSchedule.Scenes);
			Assert.Equal("bundle tex_navi_2.bin", File.ReadAllText(SysGame.File.FileContentPath + "a/texture/tex_navi_2.bin"));
			Assert.True(DRResourceUpdateCheck.Instance.ExistCompressFileIncludes("zip_tutorial/a/texture/navi.zip"));

			// Later, the game loads the extracted file from the device.
			FileTexture texture = new FileTexture();
			SysGame.Bundle.LoadTexture("texture/tex_navi_1.bin", texture);
			EngineHost.Run(30, () => texture.isDone);
			Assert.True(texture.isDone);
			Assert.False(texture.isError, texture.error);
		}
		finally
		{
			EngineHost.SceneLoading -= SupplyScene;
			Environment.SetEnvironmentVariable(Preferences.SERVER_PORT_VARIABLE, null);
			server.Stop();
			try { Directory.Delete(temp, true); } catch (Exception) { }
		}
	}
}
