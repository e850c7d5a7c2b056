/*
 * Runs the program's entry point offline over table files written beforehand, then checks that it
 * reached the named start scene with the data from those files loaded. Sound and config are
 * cleared and then asserted non-null, so the test shows that the entry point created them. The
 * shared communication flag is saved first and put back in finally, so later tests start with the
 * value it had.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartRunsFromStartupToTheStartSceneWithCommunicationOff()
	{
		// Gives a fresh data folder under the temp path, with a unique suffix, and clears the
		// prefs, so no files from other runs are read.
		TestSetup.ResetEngine("start-tests");
		bool communication = SysGame.CommunicationEnabled;
		SysGame.Sound = null;
		SysGame.Config = null;
		// Table files from an earlier session, and the player that the home data set then.
		DRData.DRDataUserManager.SetPlayerID(1);
		DRData.DRDataUserManager.SetUserRole(0);
		SysGame.File = new GameObject("SysFile").AddComponent<SysFile>();
		DRDatabaseManager db = DRDatabaseManager.Instance;
		db.Start();
		// The folder is created after Start and before the saves that write into it.
		Directory.CreateDirectory(db.FileDataPath);
		// Row id 1 matches the player id set above, which is how the name Alice reaches the player
		// checked below.
		db.SaveTableToFile("users", "id,name,comment,level,exp,stamina,max_stamina,current_user_party_id,party_cost,app_version,user_review_version\n1,'Alice','Hi',12,340,20,30,0,50,'1.0','1.0'\n");
		db.SaveTableToFile("user_tutorials", "id,progress\n1,100\n");
		db.SaveTableToFile("gachas", "id,type,name,description,consume_type,max_draw_count,image_id,end_at\n5,12,'First draw','Tutorial gacha',1,1,3,'2099/12/31 23:59:59'\n");
		db.SaveTableToFile("shops", "id,name\n1,'Stones'\n2,'Packs'\n");
		db.SaveTableToFile("battle_items", "id,order_number,kind,cool_time,max_amount,max_formation_amount,unit_skill_id,name,icon_id\n7,1,1,2500,99,3,0,'Potion',12\n");
		try
		{
			// Zero is the exit code asserted for a start that succeeds.
			Assert.Equal(0, Program.Main(new[] { "--offline", "--start-scene", "TestStartScene" }));
			Assert.Equal("Alice", DRData.DRDataManager.Instance.UserManager.Player.Name);
			Assert.Equal("Potion", DRData.DRDataManager.Instance.BattleItemManager.GetBattleItem(7).Name);
			Assert.Equal("TestStartScene", Application.loadedLevelName);
			Assert.NotNull(SysGame.Sound);
			Assert.NotNull(SysGame.Config);
			Assert.Equal(30, Application.targetFrameRate);
			Assert.Null(GameObject.Find("Startup"));
		}
		finally
		{
			SysGame.CommunicationEnabled = communication;
		}
	}}
