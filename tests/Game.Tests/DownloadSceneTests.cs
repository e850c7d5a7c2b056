using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;
using static SceneObjects;

/// <summary>
/// The title tap as a new user makes it, against the server stand-in (in process) serving a master folder and a
/// resource folder: the download scene downloads the tables and the listed zip, extracts it, loads the data
/// managers and goes on to the scene that the tutorial progress says.
/// </summary>
[Collection("engine")]
public class DownloadSceneTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture fixture;

	public DownloadSceneTests(ServerFixture fixture)
	{
		this.fixture = fixture;
	}

	/// <summary>What a loaded scene holds: the title scene (the start scene here) its objects, the download scene its root class, the next scene its root.</summary>
	internal static void SupplyScene(string sceneName)
	{
		if (sceneName == "BootTitleScene")
		{
			CommonUI();
			SceneManager("BootTitleSceneRoot", titleRoot =>
			{
				DRBootTitleStartTap tap = titleRoot.AddComponent<DRBootTitleStartTap>();
				tap.RefTapStartIconSprite = Add<UISprite>(titleRoot, "TapStart");
				tap.RefBlinkTweenAlpha = tap.RefTapStartIconSprite.gameObject.AddComponent<TweenAlpha>();
				tap.RefTapTweenAlpha = Add<TweenAlpha>(titleRoot, "TapAlpha");
				tap.RefTapTweenScale = Add<TweenScale>(titleRoot, "TapScale");
				tap.RefMutualEventBanner = Add<DRMutualEventBanner>(titleRoot, "Banner");
				tap.RefMutualEventBanner.RefBannerObj = Child(tap.RefMutualEventBanner.gameObject, "Image");
			});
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

	[Fact]
	public void A_title_tap_downloads_the_tables_and_the_listed_zip_then_loads_the_data_and_moves_on()
	{
		fixture.WriteTable("tips", "id,description\n1,'tip'\n");
		// A new user downloads the tutorial's zips (Preferences.TUTORIAL_PREDOWNLOADDIRECTORY).
		string zip = Path.Combine(fixture.DownloadFolder, "zip_tutorial", "a", "texture", "navi.zip");
		Directory.CreateDirectory(Path.GetDirectoryName(zip));
		using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
		{
			foreach (string name in new[] { "tex_navi_1.bin", "tex_navi_2.bin" })
			{
				using (StreamWriter writer = new StreamWriter(archive.CreateEntry(name).Open())) writer.Write("bundle " + name);
			}
		}

		EngineHost.SceneLoading += SupplyScene;
		try
		{
			fixture.ResetClient();
			// The core object as the start makes it; it loads the start scene, the title here.
			GameObject core = new GameObject("SysGame");
			core.SetActive(false);
			typeof(SysGame).GetField("StartSceneName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(core.AddComponent<SysGame>(), "BootTitleScene");
			core.AddComponent<SysFile>();
			core.AddComponent<SysBundle>();
			core.SetActive(true);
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
		}
	}

	[Fact]
	public void A_saved_manifest_that_is_cut_short_lets_the_update_check_finish_and_list_the_files_again()
	{
		string zip = Path.Combine(fixture.DownloadFolder, "zip_tutorial", "a", "texture", "talk.zip");
		Directory.CreateDirectory(Path.GetDirectoryName(zip));
		if (!File.Exists(zip))
		{
			using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
			using (StreamWriter writer = new StreamWriter(archive.CreateEntry("tex_talk_1.bin").Open())) writer.Write("bundle tex_talk_1.bin");
		}
		Assert.True(fixture.StartAs("update-check-user"));
		SceneManager("TitleRoot", root => { });
		// The manifest that the last download saved (as DRResourceDownloadSceneManager saves it), its text cut short.
		File.WriteAllBytes(SysGame.File.FileContentPath + "Manif.dat", Crypto.Encryptor(Encoding.UTF8.GetBytes("{\"data\":{\"zip_tutorial/a/texture/talk.zip\":"), ""));

		bool done = false;
		DRResourceUpdateCheck.Instance.StartCheck(() => done = true);
		EngineHost.Run(3000, () => done);

		Assert.True(done);
		Assert.Contains("zip_tutorial/a/texture/talk.zip", DRResourceUpdateCheck.Instance.ShouldDLPaths.Keys);
	}
}
