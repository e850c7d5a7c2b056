/*
 * Fills a RequestActionLog through its setters with one party unit, its time, one wave's enemy
 * damage and skill use, and a death reason. It then checks that the serialized JSON has the
 * property names and values the server reads.
 */
using System.Collections.Generic;
using System.Text.Json;
using Xunit;

// The game's own code that runs through the plug-in stand-ins: the battle's action log, written as JSON.
public class PluginsTests
{
	[Fact]
	public void ActionLogIsWrittenAsTheJsonTheServerReads()
	{
		var log = new RequestActionLog();
		log.Set_party_unit(900000000001L, 1203L, 4500, 320);
		log.Set_Total_time_of_each_unit(900000000001L, 12.5);
		log.Set_Damage_from_enemy(7L, new List<RequestActionLog.Wave_enemy> { new RequestActionLog.Wave_enemy { enemy_grid = 3, damage = 150 } });
		log.Set_skill_history(7L,
			new List<RequestActionLog.Wave> { new RequestActionLog.Wave { id = 2, skill_id = 5001, count = 2 } },
			new List<RequestActionLog.Wave>());
		log.Set_Reason_of_death(RequestActionLog.ReasonOFDeath.byDeadLine);

		// The log's string is parsed with System.Text.Json; the using disposes the document.
		using (JsonDocument doc = JsonDocument.Parse(log.GetActionLog().ToString()))
		{
			JsonElement root = doc.RootElement;
			JsonElement unit = root.GetProperty("client_units")[0];
			Assert.Equal(900000000001L, unit.GetProperty("user_unit_id").GetInt64());
			Assert.Equal(1203L, unit.GetProperty("unit_id").GetInt64());
			Assert.Equal(4500, unit.GetProperty("hp").GetInt32());
			Assert.Equal(12.5, root.GetProperty("total_time_of_each_unit")[0].GetProperty("time").GetDouble());
			JsonElement enemyDamage = root.GetProperty("damage_from_enemy")[0];
			Assert.Equal(7L, enemyDamage.GetProperty("wave_id").GetInt64());
			Assert.Equal(150, enemyDamage.GetProperty("wave_enemy")[0].GetProperty("damage").GetInt32());
			// The key is matched exactly as the log writes it.
			JsonElement skill = root.GetProperty("skill_hisory")[0];
			Assert.Equal(5001L, skill.GetProperty("player")[0].GetProperty("skill_id").GetInt64());
			Assert.Equal(0, skill.GetProperty("enemy").GetArrayLength());
			// No deadline entries were set, so "dead_line" is an empty array.
			Assert.Equal(0, root.GetProperty("dead_line").GetArrayLength());
			Assert.Equal(1, root.GetProperty("reason_of_death").GetInt32());
		}
	}
}
