/*
 * Parses the reply to a finished quest: user, quest, unit, equipment, party and record snapshots
 * as raw strings, daily quest id lists, drops, tickets and tips, plus several optional counts and
 * lists. Keys that may be absent are guarded with Contains, and their fields stay null when they
 * are. Trusty entries arrive as comma-separated strings that TrustyData splits into fields. Unit
 * record strings under "encyclopedias" are pushed into the shared DR.Instance.UnitManager while
 * this object is constructed, so building it changes global state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DRData;

namespace WebApi
{
	using DR = DRData.DRDataManager;

	public class PutQuestResult : HttpResponse
	{
		public const RequestMethod method = RequestMethod.put;
		//------- Inner Class -------
		public class DropInfo
		{
			public long[] 	drop_user_unit_ids;
			public long[] 	drop_user_equipment_ids;
			public string[]	drop_items;

			/// <summary>
			/// Reads its three lists from the same top-level data dictionary as the outer response,
			/// not from a nested entry.
			/// </summary>
			public DropInfo(IDictionary data)
			{
				this.drop_user_unit_ids = Helper.ParseArrayStruct<long>(data, "drop_user_unit_ids");
				this.drop_user_equipment_ids = Helper.ParseArrayStruct<long>(data, "drop_user_equipment_ids");
				this.drop_items = Helper.ParseArrayString(data, "drop_items");
			}
		}

		// 彼女のデータ
		public class TrustyData
		{
			/// <summary>
			/// Expects at least four comma-separated fields; fewer makes the index access throw
			/// IndexOutOfRangeException, and non-numeric values make long.Parse or int.Parse throw
			/// FormatException.
			/// </summary>
			public TrustyData(string dataStr)
			{
				string[] strs = dataStr.Split(',');
				
				// 左から順に ユニットのID,彼女度,ステータスポイント,アンロックした機能(スペース区切り)
				this.user_unit_id = long.Parse(strs[0]);
				this.total_trusty = int.Parse(strs[1]);
				// An empty third field leaves status_point null; for example "501,30,,2 5" gives
				// id 501, total 30, no status point and unlock values 2 and 5.
				if(strs[2] != string.Empty)
					this.status_point = int.Parse(strs[2]);
				
				this.unlock_functions = new List<DRDataTrusty.EUnlockFunction>();
				if(strs[3] != string.Empty)
				{
					string[] functionStrs = strs[3].Split(' ');
					for (int i = 0; i < functionStrs.Length; i++) 
					{
						// Each space-separated number is cast straight to EUnlockFunction with no
						// check that the value is defined.
						DRDataTrusty.EUnlockFunction unlockFunc = (DRDataTrusty.EUnlockFunction)int.Parse(functionStrs[i]);
						this.unlock_functions.Add(unlockFunc);
					}
				}
			}
			
			public long user_unit_id; 					//彼女に従っているユニット
			public int total_trusty; 					//彼女度の値
			public int? status_point; 					//ステータスポイント
			public List<DRDataTrusty.EUnlockFunction> unlock_functions; //アンロックした機能の種類のリスト
		}

		//------- Columns -------
		//ユーザー情報
		public string		user;
		/// <summary>
		/// Read with ParseNullable, as are user_treasure and user_treasure_group.
		/// </summary>
		public string		user_quest_group_special_point;
		//クエスト情報
		public string[]		user_quest;
		//獲得したユニット情報
		public string[]		user_units;
		//ユニット図鑑情報
		public string[]		user_unit_record;
		//獲得した装備情報
		public string[]		user_equipments;
		//装備図鑑情報
		public string[]		user_equipment_records;
		//ドロップした宝箱情報
		public string		user_treasure;
		//クリア報酬状態情報
		public string[]		user_quest_reward_conditions;
		//パーティ情報
		public string[]		new_user_parties;
		public string[]		new_user_party_units;
		public string[]		new_user_support_slot_units;
		//回収したアドベンチャー
		public string	user_treasure_group;
		//クエストグループの閲覧状態
		public string[]	user_quest_groups;
		//未クリアデイリークエストID情報
		public long[]	not_cleared_daily_quest_ids;
		//クリアしたデイリークエストID情報
		public long[]	cleared_daily_quest_ids;
		//ドロップ情報
		public DropInfo drop_info;
		//獲得したアイテム
		public string[] user_battle_items;
		//獲得したチケット
		public string[] user_tickets;
		//ミニTIPS
		public long[] quest_tip_ids;
		//応援要請の数
		public int? yell_items_count;
		//プレゼントBOXの数
		public int? user_presents_count;
		// 保持しているシリアルコードの数
		public int? user_collabo_serial_codes_count;
		// 獲得したミッション
		public string[] user_missions;
		public List<TrustyData> trusties;	// 彼女データ	
		public long? best_record_reward_id;	// ベストスコアを出した時の報酬id
		public GetUser.UsedUnitsData used_units;//最近使ったユーザー

		//------- Methods -------
		public PutQuestResult(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse (data, "user", out this.user, true);
			Helper.ParseNullable (data, "user_quest_group_special_point", out this.user_quest_group_special_point);
			// Some fields read keys with different names: user_quest comes from "user_quests" and
			// user_unit_record from "user_unit_records".
			this.user_quest = Helper.ParseArrayString(data, "user_quests");
			this.user_units = Helper.ParseArrayString(data, "user_units");
			this.user_unit_record = Helper.ParseArrayString(data, "user_unit_records");
			this.user_equipments = Helper.ParseArrayString(data, "user_equipments");
			this.user_equipment_records = Helper.ParseArrayString(data, "user_equipment_records");
			Helper.ParseNullable (data, "user_treasure", out this.user_treasure);
			this.user_quest_reward_conditions = Helper.ParseArrayString(data, "user_quest_reward_conditions");
			this.new_user_parties = Helper.ParseArrayString(data, "new_user_parties");
			this.new_user_party_units = Helper.ParseArrayString(data, "new_user_party_units");
			Helper.ParseNullable (data, "user_treasure_group", out this.user_treasure_group);
			this.user_quest_groups = Helper.ParseArrayString(data, "user_quest_groups");
			this.new_user_support_slot_units = Helper.ParseArrayString(data, "new_user_support_slot_units");

			// デイリー
			this.not_cleared_daily_quest_ids = Helper.ParseArrayStruct<long>(data, "not_cleared_daily_quest_ids");
			this.cleared_daily_quest_ids = Helper.ParseArrayStruct<long>(data, "cleared_daily_quest_ids");

			// ドロップ
			this.drop_info = new DropInfo(data);
			this.user_battle_items = Helper.ParseArrayString(data, "user_battle_items");
			this.user_tickets = Helper.ParseArrayString(data, "user_tickets");

			this.quest_tip_ids = Helper.ParseArrayStruct<long> (data, "quest_tip_ids");

			// アイテム数変更
			if(data.Contains("yell_items_count"))
			{
				int val = 0;
				Helper.Parse(data, "yell_items_count", out val, true);
				this.yell_items_count = val;
			}
			if(data.Contains("user_presents_count"))
			{
				int val = 0;
				Helper.Parse(data, "user_presents_count", out val, true);
				this.user_presents_count = val;
			}
			// コラボシリアル
			if(data.Contains ("user_collabo_serial_codes_count"))
			{
				int val = 0;
				Helper.Parse (data, "user_collabo_serial_codes_count", out val, true);
				this.user_collabo_serial_codes_count = val;
			}

			// ミッション
			if (data.Contains ("user_missions")) {
				// user_missions stays null when the key is absent.
				this.user_missions = Helper.ParseArrayString (data, "user_missions");
			}

			// 最高記録更新報告
			if(data.Contains ("best_record_reward_id") ){
				// Only attempted when the key exists; otherwise best_record_reward_id keeps its
				// default of null.
				Helper.ParseNullable<long>(data,"best_record_reward_id",out this.best_record_reward_id);
			}

			// 彼女データ
			if(data.Contains("trusties"))
			{
				// trusties stays null when the key is absent and becomes an empty list for an
				// empty array; one malformed entry throws from TrustyData and the exception leaves
				// this constructor.
				string[] trustyDatas = Helper.ParseArrayString(data, "trusties");
				this.trusties = new List<TrustyData>();
				for (int i = 0;i < trustyDatas.Length; i++)
				{
					TrustyData data1 = new TrustyData(trustyDatas[i]);
					this.trusties.Add(data1);
				}
			}

			// 図鑑データ
			if(data.Contains("encyclopedias"))
			{
				string[] records = Helper.ParseArrayString(data, "encyclopedias");
				// An empty array leaves the manager untouched; a non-empty one replaces its unit
				// records before used_units is read.
				if(records.Length > 0) {
					// レコード追加前に構築された一覧には使用回数が反映されないため、
					// この結果で上書き更新する
					DR.Instance.UnitManager.ReplaceUserUnitRecords(records);
				}
			}

			// 最近使ったユーザー
			if(data.Contains("used_units"))
				this.used_units = new GetUser.UsedUnitsData(Helper.CastNullable<IDictionary>(data, "used_units"));
		}
	}
}
