/*
 * Describes a special clear condition for a quest. It covers which element and class types units
 * and the leader may have; bans on skills, damage, gold, the timer, continues, battle items and
 * duplicate units; and optional cost and rarity limits. The constructor stores the JSON text from
 * quest_reward_conditions.value and parses it at once through InitializeFromDB, so every property
 * is filled before the object is used. Each setting sits under a JSON key that is the integer
 * value of an EQuestClearConditionValueType member written as a string. Every value is itself a
 * string, which the three JsonKeyTo helpers parse.
 */
using System;
using System.Collections.Generic;
using MiniJSON;

namespace DRData
{
	/// <summary>
	/// クリア条件データ.
	/// </summary>
	public class DRDataQuestClearCondition : ADRDatabaseInitializedData
	{
		/// <summary>
		/// 状態記述名称.
		/// </summary>
		/// <value>The name.</value>
		public string Name { get; private set; }

		/// <summary>
		/// 許可リストフラグ.
		/// </summary>
		/// <value><c>true</c> if this instance is allowed the unit element; otherwise, <c>false</c>.</value>
		public bool UnitAllowedElementFlag
		{
			get
			{
				// True only when the parsed list has at least one entry. An absent key leaves the
				// list empty, so the flag is false.
				return 0 < this.UnitAllowedElementTypes.Count;
			}
		}
		public List<EElement> UnitAllowedElementTypes { get; private set; }

		/// <summary>
		/// 所持不可クラスタイプリストフラグ.
		/// </summary>
		/// <value><c>true</c> if this instance is allowed the unit class; otherwise, <c>false</c>.</value>
		public bool UnitAllowedClassFlag
		{
			get
			{
				return 0 < this.UnitAllowedClassTypes.Count;
			}
		}
		public List<EClass> UnitAllowedClassTypes { get; private set; }

		/// <summary>
		/// スキル発動不可.
		/// </summary>
		public bool NoSkills { get; private set; }

		/// <summary>
		/// ダメージ受ける不可.
		/// </summary>
		public bool NoDamage { get; private set; }

		/// <summary>
		/// ゴールド増加不可能.
		/// </summary>
		public bool NoGold { get; private set; }

		/// <summary>
		/// 制限時間無制限.
		/// </summary>
		public bool NoDeadline { get; private set; }

		/// <summary>
		/// 入手PTCost制限無し.
		/// </summary>
		public bool NoLimitPTCost { get; private set; }

		/// <summary>
		/// 入手PTCost制限.
		/// </summary>
		/// <value>The limit P tcost.</value>
		public Int32? LimitPTCost { get; private set; }

		/// <summary>
		/// ユニット重複禁止.
		/// </summary>
		public bool NoDuplicationUnit { get; private set; }

		/// <summary>
		/// コンティニュー不可.
		/// </summary>
		public bool NoContinue { get; private set; }

		/// <summary>
		/// バトルアイテム不可.
		/// </summary>
		public bool NoBattleItem { get; private set; }

		/// <summary>
		/// リーダー許可リストフラグ.
		/// </summary>
		/// <value><c>true</c> if this instance is allowed the leader element; otherwise, <c>false</c>.</value>
		public bool LeaderAllowedElementFlag
		{
			get
			{
				return 0 < this.LeaderAllowedElementTypes.Count;
			}
		}
		public List<EElement> LeaderAllowedElementTypes { get; private set; }

		/// <summary>
		/// リーダー所持不可クラスタイプリストフラグ.
		/// </summary>
		/// <value><c>true</c> if this instance is allowed the unit class; otherwise, <c>false</c>.</value>
		public bool LeaderAllowedClassFlag
		{
			get
			{
				return 0 < this.LeaderAllowedClassTypes.Count;
			}
		}
		public List<EClass> LeaderAllowedClassTypes { get; private set; }

		/// <summary>
		/// リーダー所持レアリティ制限無し.
		/// </summary>
		public bool NoLimitLeaderRarity { get; private set; }

		/// <summary>
		/// リーダー所持レアリティ制限.
		/// </summary>
		/// <value>The limit leader rarity.</value>
		public Int32? LimitLeaderRarity { get; private set; }

		/// <summary>
		/// リーダーTPCost制限無き.
		/// </summary>
		public bool NoLimitLeaderCost { get; private set; }

		/// <summary>
		/// リーダーTPCost制限.
		/// </summary>
		/// <value>The limit leader cost.</value>
		public Int32? LimitLeaderCost { get; private set; }

		private string _conditionValue;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public DRDataQuestClearCondition(Int64 id, string name, string value)
			: base(id)
		{
			// The lists must exist before InitializeFromDB runs, since it clears and refills them.
			this.UnitAllowedElementTypes = new List<EElement>();
			this.UnitAllowedClassTypes = new List<EClass>();
			this.LeaderAllowedElementTypes = new List<EElement>();
			this.LeaderAllowedClassTypes = new List<EClass>();

			this.Name = name;
			this._conditionValue = value;
			InitializeFromDB();
		}

		public override void InitializeFromDB()
		{
			// Only a JSON object deserializes to a dictionary, and the key lookups below depend on
			// it.
			var dict = Json.Deserialize(this._conditionValue) as Dictionary<string, object>;

			var intList = default(List<int>);

			// For example, a value of "1,3" under this key gives two entries, cast to EElement 1
			// and EElement 3.
			intList = JsonKeyToIntListValue(dict, ((int)EQuestClearConditionValueType.AllowElementType).ToString());
			this.UnitAllowedElementTypes.Clear();
			foreach (var t in intList)
			{
				this.UnitAllowedElementTypes.Add((EElement)t);
			}

			intList = JsonKeyToIntListValue(dict, ((int)EQuestClearConditionValueType.AllowClassType).ToString());
			this.UnitAllowedClassTypes.Clear();
			foreach (var t in intList)
			{
				this.UnitAllowedClassTypes.Add((EClass)t);
			}

			this.NoSkills = JsonKeyToBoolValue(dict, ((int)EQuestClearConditionValueType.Unuse).ToString());

			this.NoDamage = JsonKeyToBoolValue(dict, ((int)EQuestClearConditionValueType.UnHit).ToString());

			this.NoGold = JsonKeyToBoolValue(dict, ((int)EQuestClearConditionValueType.UnGold).ToString());

			this.NoDeadline = JsonKeyToBoolValue(dict, ((int)EQuestClearConditionValueType.UnTimer).ToString());

			// The flag and the limit read the same key. A value of "0" gives false and a limit of
			// 0, "20" gives true and a limit of 20, and an absent key gives false and null.
			this.NoLimitPTCost = JsonKeyToBoolValue(dict, ((int)EQuestClearConditionValueType.LimitCostMin).ToString());
			this.LimitPTCost = JsonKeyToIntValue(dict, ((int)EQuestClearConditionValueType.LimitCostMin).ToString());


			this.NoDuplicationUnit = JsonKeyToBoolValue(dict, ((int)EQuestClearConditionValueType.UnUnitDuplication).ToString());

			this.NoContinue = JsonKeyToBoolValue(dict, ((int)EQuestClearConditionValueType.UnContinue).ToString());

			this.NoBattleItem = JsonKeyToBoolValue(dict, ((int)EQuestClearConditionValueType.UnBattleItem).ToString());

			intList = JsonKeyToIntListValue(dict, ((int)EQuestClearConditionValueType.AllowLeaderElementType).ToString());
			this.LeaderAllowedElementTypes.Clear();
			foreach (var t in intList)
			{
				this.LeaderAllowedElementTypes.Add((EElement)t);
			}

			intList = JsonKeyToIntListValue(dict, ((int)EQuestClearConditionValueType.AllowLeaderClassType).ToString());
			this.LeaderAllowedClassTypes.Clear();
			foreach (var t in intList)
			{
				this.LeaderAllowedClassTypes.Add((EClass)t);
			}

			// Leader rarity and leader cost pair a flag and a limit on one shared key, in the same
			// way as the PT cost above.
			this.NoLimitLeaderRarity = JsonKeyToBoolValue(dict, ((int)EQuestClearConditionValueType.AllowLeaderRarity).ToString());
			this.LimitLeaderRarity = JsonKeyToIntValue(dict, ((int)EQuestClearConditionValueType.AllowLeaderRarity).ToString());

			this.NoLimitLeaderCost = JsonKeyToBoolValue(dict, ((int)EQuestClearConditionValueType.AllowLeaderCost).ToString());
			this.LimitLeaderCost = JsonKeyToIntValue(dict, ((int)EQuestClearConditionValueType.AllowLeaderCost).ToString());
		}

		private bool JsonKeyToBoolValue(Dictionary<string, object> jsonDict, string jsonKey)
		{
			var ret = false;
			var value = default(object);
			if (jsonDict.TryGetValue(jsonKey, out value) == true)
			{
				// Only string values count, so a JSON number or boolean under the key fails the
				// cast and leaves the result false. A non-numeric string makes int.Parse throw,
				// and the exception leaves the constructor.
				var s = value as string;
				if (s != null)
				{
					ret = int.Parse(s) != 0 ? true : false;
				}
			}
			return ret;
		}

		private List<int> JsonKeyToIntListValue(Dictionary<string, object> jsonDict, string jsonKey)
		{
			var rets = new List<int>();
			var value = default(object);
			if (jsonDict.TryGetValue(jsonKey, out value) == true)
			{
				var s = value as string;
				if (s != null)
				{
					// Splits on commas and parses every piece as an integer. int.Parse accepts
					// surrounding whitespace, so "1, 2" gives 1 and 2.
					var parts = s.Split(',');
					foreach (var part in parts)
					{
						rets.Add(int.Parse(part));
					}
				}
			}
			return rets;
		}

		private int? JsonKeyToIntValue(Dictionary<string, object> jsonDict, string jsonKey)
		{
			int? ret = null;
			var value = default(object);
			if (jsonDict.TryGetValue(jsonKey, out value) == true)
			{
				var s = value as string;
				if (s != null)
				{
					// Returns null when the key is missing or not a string, so callers can tell
					// "no limit" apart from a limit of 0.
					ret = int.Parse(s);
				}
			}
			return ret;
		}

		/// <summary>
		/// Nothing to resolve here, because a condition is complete once its JSON is parsed.
		/// </summary>
		public override void LinkDataReferences()
		{
		}

		public static void LoadFromDB(ref DRDataDictionary<Int64, DRDataQuestClearCondition> conditionDict)
		{
			var databaseMgr = DRDatabaseManager.Instance;

			var sql = "SELECT id , name , value FROM quest_reward_conditions ";

			// Any thrown exception is swallowed and ends the load, including a parse failure from
			// a constructor. Conditions already added are kept.
			try
			{
				using (var reader = databaseMgr.ExecuteQuery(sql))
				{
					if (reader.HasRows == true)
					{
						while (reader.Read() == true)
						{
							var colIndex = 0;
							var id = reader.GetInt64(colIndex++);
							var nameString = reader.GetString(colIndex++);
							var valueString = reader.GetString(colIndex++);
							var condition = new DRDataQuestClearCondition(id, nameString, valueString);
							conditionDict.Add(condition.ID, condition);
						}
					}
					else
					{
						// NOP
					}
				}
			}
			catch (Exception)
			{
				// ERROR
			}
		}
	}
}
