/*
 * Checks the master-data path from saved table files to the DRData managers. CSV text with a
 * header row is written through DRDatabaseManager.SaveTableToFile and loaded into the in-memory
 * database by Start or FileLoadTableToDB. It then becomes objects through the manager initializers
 * or the static LoadFromDB helpers. The tests that read managers must load the tables before
 * calling those initializers. The rest cover the DRUtility.Data conversions the managers use: CSV
 * field access, date and clock strings turned into time conditions, and dictionaries kept in
 * player prefs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DRData;
using UnityEngine;
using Xunit;

/// <summary>
/// The master data path: table files written by DRDatabaseManager, loaded into the in-memory
/// database and read by the DRData managers, and the conversions the managers rest on.
/// </summary>
[Collection("engine")]
public class DataTests
{
	/// <summary>
	/// Header row for battle_items saves; every data row below lists its fields in this order, so
	/// name is field 7 counting from zero, and a cool_time of 2500 reads back from the manager as
	/// 2.5.
	/// </summary>
	const string BattleItemColumns = "id,order_number,kind,cool_time,max_amount,max_formation_amount,unit_skill_id,name,icon_id";
	/// <summary>
	/// Header for wave_enemies: each row below gives all twelve fields in this order, with
	/// drop_set_id written as NULL.
	/// </summary>
	const string WaveEnemyColumns = "id,enemy_grid,wave_id,enemy_id,level,drop_set_id,drop_unit,reinforcement,fever,reinforcement_when_discreate,fill_reinforcement,boss";

	/// <summary>
	/// xUnit builds a new instance for every test, so this reset runs before each test in the
	/// class.
	/// </summary>
	public DataTests()
	{
		TestSetup.ResetOfflineClient("data-tests");
	}

	/// <summary>
	/// ExecuteScalar returns the count boxed as an object, so Convert.ToInt64 is used rather than a
	/// cast, which would throw if the boxed type were not long.
	/// </summary>
	static long Count(string table)
	{
		return Convert.ToInt64(DRDatabaseManager.Instance.ExecuteScalar("SELECT COUNT(*) FROM " + table));
	}

	[Fact]
	public void Saved_table_files_load_at_the_start_and_fill_the_managers()
	{
		DRDatabaseManager db = DRDatabaseManager.Instance;
		// Item 7 has kind 1 and item 8 has kind 2; the test later reads kind 2 as
		// EBattleItemType.Enhance.
		db.SaveTableToFile("battle_items", BattleItemColumns + "\n7,1,1,2500,99,3,0,'Potion',12\n8,2,2,10000,50,1,0,'Bomb',13\n");
		// The player owns 4 of item 8 and has no row for item 7, which GetCurrentAmount and the
		// owned list report after the start.
		db.SaveTableToFile("user_battle_items", "id,battle_item_id,amount\n1,8,4\n");
		db.SaveTableToFile("user_tutorials", "id,progress\n1,100\n");
		// Gacha 5 is the row the economy manager later exposes as its tutorial gacha.
		db.SaveTableToFile("gachas", "id,type,name,description,consume_type,max_draw_count,image_id,end_at\n5,12,'First draw','Tutorial gacha',1,1,3,'2099/12/31 23:59:59'\n");
		db.SaveTableToFile("shops", "id,name\n1,'Stones'\n2,'Packs'\n3,'Feedback'\n");
		db.SaveTableToFile("users", "id,name,comment,level,exp,stamina,max_stamina,current_user_party_id,party_cost,app_version,user_review_version\n1,'Alice','Hi',12,340,20,30,0,50,'1.0','1.0'\n");
		// Settings are key/value rows; date_change_time is read back as the integer 4.
		db.SaveTableToFile("settings", "key,value\n'app_url_ios','https://apps.example/ios'\n'date_change_time','4'\n");
		// wave 1001 and 1002 go to file 1, wave 2001 to file 2
		db.SaveTableToFile("wave_enemies", WaveEnemyColumns + "\n1,5,1001,300,1,NULL,0,0,0,0,0,0\n2,6,2001,301,2,NULL,0,0,0,0,0,1\n3,7,1002,302,3,NULL,1,0,0,0,0,0\n");

		// the files are ciphered: no plain table name and no plain record on disk
		Assert.False(File.Exists(Path.Combine(db.FileDataPath, "battle_items")));
		// FileDoesTableExist still finds the table by its plain name although no file carries that
		// name.
		Assert.True(db.FileDoesTableExist("battle_items"));
		// The second argument names one part of a table saved in parts.
		Assert.True(db.FileDoesTableExist("wave_enemies", "1"));
		Assert.True(db.FileDoesTableExist("wave_enemies", "2"));
		// Every file in the data folder is scanned, so the record text must appear in none of
		// them.
		foreach (string file in Directory.GetFiles(db.FileDataPath))
		{
			Assert.DoesNotContain("Potion", File.ReadAllText(file));
		}

		// the start without the server, as SysInitializer runs it
		db.Start();
		// Called after Start, so the managers are built from the rows that the saved files loaded.
		DRUtility.Data.SetupInitializeFromLocalData();

		DRDataBattleItemManager items = DRDataManager.Instance.BattleItemManager;
		Assert.Equal("Potion", items.GetBattleItem(7).Name);
		// The stored 2500 is divided down to 2.5 on the way into the item.
		Assert.Equal(2.5f, items.GetBattleItem(7).CoolTime);
		Assert.Equal(EBattleItemType.Enhance, items.GetBattleItem(8).Type);
		Assert.Equal(4, items.GetBattleItem(8).GetCurrentAmount());
		Assert.Equal(0, items.GetBattleItem(7).GetCurrentAmount());
		// Assert.Single fails unless exactly one owned entry exists: item 7 has no user row, so
		// only item 8 is listed.
		DRDataBattleItemOwned owned = Assert.Single(items.GetSortedBattleItemOwnedList());
		Assert.Equal(8L, owned.Item.ID);

		Assert.Equal(5L, DRDataManager.Instance.EconomyManager.GachaTutorialTable.ID);
		Assert.Equal("Alice", DRDataManager.Instance.UserManager.Player.Name);
		Assert.Equal(12, DRDataManager.Instance.UserManager.Player.Level);
		Assert.Equal("https://apps.example/ios", DRDataManager.Instance.ParameterManager.ServerInfos.AppUrliOS);
		Assert.Equal(4, DRDataManager.Instance.ParameterManager.ServerInfos.DateChangeTime);

		// both files of the split table were loaded
		Assert.Equal(3L, Count("wave_enemies"));
		// Waves 1001 and 1002 are the two rows under 2000 and came from the first part file; the
		// total of 3 also includes wave 2001 from the second.
		Assert.Equal(2L, Convert.ToInt64(db.ExecuteScalar("SELECT COUNT(*) FROM wave_enemies WHERE wave_id < 2000")));
	}

	[Fact]
	public void Settings_without_the_sync_times_still_give_the_master_data_encryption()
	{
		DRDatabaseManager db = DRDatabaseManager.Instance;
		// These settings lack the sync-time keys, and the parameter manager must still read
		// master_data_encrypt, with '1' giving true.
		db.SaveTableToFile("settings", "key,value\n'date_change_time','4'\n'master_data_encrypt','1'\n");
		Assert.True(db.FileLoadTableToDB("settings"));
		// Reads the settings rows just loaded; calling it again after the next load gives
		// ServerInfos the new value.
		DRDataManager.Instance.InitializeParameterManager();
		Assert.True(DRDataManager.Instance.ParameterManager.ServerInfos.MasterDataEncrypt);

		// The second save and load must yield '0', which reads as false.
		db.SaveTableToFile("settings", "key,value\n'date_change_time','4'\n'master_data_encrypt','0'\n");
		Assert.True(db.FileLoadTableToDB("settings"));
		DRDataManager.Instance.InitializeParameterManager();
		Assert.False(DRDataManager.Instance.ParameterManager.ServerInfos.MasterDataEncrypt);
	}

	[Fact]
	public void A_row_read_back_as_csv_inserts_again_as_the_same_row()
	{
		DRDatabaseManager db = DRDatabaseManager.Instance;
		// The name holds an escaped quote and a comma inside the quotes, and unit_skill_id is
		// NULL, so the row exercises CSV quoting in both directions.
		Assert.True(db.InsertRecord("battle_items", "9,3,5,1500,10,2,NULL,'Bob''s, charm',4"));

		// SelectRecord returns the row in the same CSV form InsertRecord accepts, with the name
		// still quoted and escaped.
		string csv = db.SelectRecord("battle_items", 9);
		// GetIDFromCsv reads field 0; GetParamFromCsv counts fields from 0 and must not split at
		// the comma inside the quotes, so field 7 is the whole quoted name.
		Assert.Equal(9L, DRUtility.Data.GetIDFromCsv(csv));
		Assert.Equal("'Bob''s, charm'", DRUtility.Data.GetParamFromCsv(csv, 7));

		// Deleted first so that the reinserted row is the only row with id 9.
		Assert.True(db.DeleteRecord("battle_items", 9));
		Assert.True(db.InsertRecord("battle_items", csv));
		// The stored value has the escape undone: a single quote and no surrounding quotes.
		Assert.Equal("Bob's, charm", db.ExecuteScalar("SELECT name FROM battle_items WHERE id = 9"));
		// NULL comes back as a database null, not as the text NULL.
		Assert.Equal(DBNull.Value, db.ExecuteScalar("SELECT unit_skill_id FROM battle_items WHERE id = 9"));
	}

	[Fact]
	public void Month_conditions_end_after_the_last_listed_month_across_the_year_end()
	{
		// Months 3 to 5: asked in month 4, the period starts on the first of month 3 and ends on
		// the first of month 6, the day after the last listed month.
		var spring = new DRDataTimeConditionMonthOfYear(new List<int> { 3, 4, 5 });
		DateTime april = DRUtility.Data.StringToDateTime("2026/04/15 10:00:00");
		Assert.Equal(new DateTime(2026, 6, 1), spring.GetPeriodBoundary(april, DRDataTimeCondition.EPeriodBoundaryType.End));
		Assert.Equal(new DateTime(2026, 3, 1), spring.GetPeriodBoundary(april, DRDataTimeCondition.EPeriodBoundaryType.Start));

		// The list wraps the year end: asked in month 12, the end is the first of month 2 in the
		// next year, one month after the listed month 1.
		var winter = new DRDataTimeConditionMonthOfYear(new List<int> { 11, 12, 1 });
		DateTime december = DRUtility.Data.StringToDateTime("2026/12/31 23:59:59");
		Assert.Equal(new DateTime(2027, 2, 1), winter.GetPeriodBoundary(december, DRDataTimeCondition.EPeriodBoundaryType.End));
		// Month 4 is not in the list, so there is no period and the boundary is null.
		Assert.Null(winter.GetPeriodBoundary(april, DRDataTimeCondition.EPeriodBoundaryType.End));

		// a date range read from the database strings holds its end second
		DRDataTimeConditionDateRange range = DRUtility.Data.DBStringsToTimeConditionDateRange("2026/04/01 00:00:00", "2026/04/30 23:59:59");
		Assert.True(range.IsConditionMet(april));
		// The first second after the end string falls outside the range, and EndDate formats back
		// to exactly the end string.
		Assert.False(range.IsConditionMet(DRUtility.Data.StringToDateTime("2026/05/01 00:00:00")));
		Assert.Equal("2026/04/30 23:59:59", DRUtility.Data.DateTimeToString(range.EndDate));
	}

	[Fact]
	public void A_night_window_asked_after_midnight_began_the_evening_before_and_ends_that_morning()
	{
		// The end clock time is earlier than the start, so the window crosses midnight.
		DRDataTimeConditionClockRange night = DRUtility.Data.DBStringsToTimeConditionClockRange("22:00:00", "02:00:00");
		DateTime oneAm = DRUtility.Data.StringToDateTime("2026/04/15 01:00:00");
		// 01:00 is before the 02:00 end, so the start is 22:00 of the day before and the end is
		// 02:00 of the same day.
		Assert.Equal(new DateTime(2026, 4, 14, 22, 0, 0), night.GetPeriodBoundary(oneAm, DRDataTimeCondition.EPeriodBoundaryType.Start));
		Assert.Equal(new DateTime(2026, 4, 15, 2, 0, 0), night.GetPeriodBoundary(oneAm, DRDataTimeCondition.EPeriodBoundaryType.End));

		// asked before midnight, it began that evening and ends the next morning
		DateTime elevenPm = DRUtility.Data.StringToDateTime("2026/04/15 23:00:00");
		// 23:00 is past the 22:00 start, so the start is on the same day and the end rolls over to
		// 02:00 of the next day.
		Assert.Equal(new DateTime(2026, 4, 15, 22, 0, 0), night.GetPeriodBoundary(elevenPm, DRDataTimeCondition.EPeriodBoundaryType.Start));
		Assert.Equal(new DateTime(2026, 4, 16, 2, 0, 0), night.GetPeriodBoundary(elevenPm, DRDataTimeCondition.EPeriodBoundaryType.End));
	}

	[Fact]
	public void A_missing_table_file_leaves_the_loaded_rows_in_place()
	{
		DRDatabaseManager db = DRDatabaseManager.Instance;
		db.SaveTableToFile("battle_items", BattleItemColumns + "\n7,1,1,2500,99,3,0,'Potion',12\n");
		// A one-row table is loaded first so that there are rows for the failed load to keep.
		Assert.True(db.FileLoadTableToDB("battle_items"));

		// Only the file goes; the rows already in the database stay.
		db.FileDeleteTable("battle_items");
		string records;
		// With no file the call returns false and sets the out value to null.
		Assert.False(db.FileGetTableRecords("battle_items", out records));
		Assert.Null(records);
		// A failed load does not clear the table, so the row from the first load is still counted.
		Assert.False(db.FileLoadTableToDB("battle_items"));
		Assert.Equal(1L, Count("battle_items"));
	}

	[Fact]
	public void A_table_saved_in_parts_and_then_whole_loads_from_the_whole_file()
	{
		DRDatabaseManager db = DRDatabaseManager.Instance;
		// The third argument saves this as part 1 of a table saved in parts.
		db.SaveTableToFile("battle_items", BattleItemColumns + "\n7,1,1,2500,99,3,0,'Potion',12\n", "1");
		// Saving the whole table removes the part file, as the next assertion shows, and the load
		// then reads the whole file that holds item 8.
		db.SaveTableToFile("battle_items", BattleItemColumns + "\n8,2,2,10000,50,1,0,'Bomb',13\n");

		Assert.False(db.FileDoesTableExist("battle_items", "1"));
		Assert.True(db.FileLoadTableToDB("battle_items"));
		Assert.Equal("Bomb", db.ExecuteScalar("SELECT name FROM battle_items WHERE id = 8"));
	}

	[Fact]
	public void Two_invite_rows_of_one_invite_keep_the_rows_after_them()
	{
		DRDatabaseManager db = DRDatabaseManager.Instance;
		// Invite 5 appears in two rows, followed by a row for invite 6.
		db.SaveTableToFile("user_invites", "id,invite_id,invite_count\n1,5,1\n2,5,2\n3,6,1\n");
		Assert.True(db.FileLoadTableToDB("user_invites"));

		var invites = new DRDataDictionary<long, DRDataUserInvites>();
		// Fills the dictionary passed by ref, keyed by invite_id.
		DRDataUserInvites.LoadFromDB(ref invites);
		// With two rows for invite 5, the first row's count of 1 is kept.
		Assert.Equal(1, invites[5].InviteCount);
		// Row 3 comes after the duplicate, so a repeated key does not stop the rows that follow.
		Assert.Equal(3L, invites[6].ID);
	}

	[Fact]
	public void Saved_update_times_are_kept_under_a_ciphered_key_and_read_back()
	{
		var times = new Dictionary<string, string> { { "battle_items", "2026/04/01 10:00:00" }, { "settings", "2026/04/02 11:30:00" } };
		// Pairs are joined with ',' and ended with ';', under the key given last.
		DRUtility.Data.PlayerPrefsWriteDictionary(times, ',', ';', "MasterDataUpdateTimes");

		// The plain key is absent from PlayerPrefs, while DRPlayerPrefs reads the value back by
		// that same name.
		Assert.False(PlayerPrefs.HasKey("MasterDataUpdateTimes"));
		// Every pair ends with ';', the last one included.
		Assert.Equal("battle_items,2026/04/01 10:00:00;settings,2026/04/02 11:30:00;", DRPlayerPrefs.GetString("MasterDataUpdateTimes"));
		Assert.Equal(times, DRUtility.Data.PlayerPrefsReadDictionary(',', ';', "MasterDataUpdateTimes"));
		// A missing key reads as an empty dictionary, not as null.
		Assert.Empty(DRUtility.Data.PlayerPrefsReadDictionary(',', ';', "NoSuchKey"));
	}
}
