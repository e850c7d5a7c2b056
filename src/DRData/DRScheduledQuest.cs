/*
 * Works out the time-of-day windows on a given date when one quest group runs for the current
 * player. SetTargetDateSchedule filters the group's time condition groups by the player's user
 * group, weekday, month, date range and clock range. It clips each remaining window to that day,
 * sorts them and merges overlapping windows of the same user group. The result is stored in
 * ScheduleList, sorted by start. The constructor runs this for the current server time, and
 * calling it again replaces the list.
 */
using System;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// ゲリラ開催のデータ
	/// </summary>
	public class DRScheduledQuest
	{
		// ゲリラ開催範囲の格納用
		public class Schedule
		{
			public TimeSpan Start;		// 開始時刻
			public TimeSpan End;		// 終了時刻
			/// <summary>
			/// Null means the window applies whatever the player's user group.
			/// </summary>
			public int? UserGroup;		// 対象ユーザー種別
			
			public Schedule(int? userGroup, TimeSpan start, TimeSpan end)
			{
				Start = start;
				End	= end;
				UserGroup = userGroup;
			}
			
			/// <summary>
			/// 本クラスのパラメータを読みやすい文字列に変換して返します
			/// </summary>
			public string ParametersToString()
			{
				return string.Format("QuestGroupId=[{0}],Start=[{1}],End=[{2}]", UserGroup, Start, End);
			}
		} // class Schedule

		// デフォルトの時刻範囲
		public static readonly TimeSpan DefaultStartTime = new TimeSpan(00, 00, 00);
		/// <summary>
		/// A window at least this long counts as all-day in the merge step.
		/// </summary>
		public static readonly TimeSpan DefaultEndTime = new TimeSpan(23, 59, 59);

		#region プロパティ
		// quest_groups テーブルのID
		public long QuestGroupId { get; private set; }

		// ゲリラ開催の開催スケジュールリスト
		public List<Schedule> ScheduleList { get; private set; }
		#endregion


		// コンストラクタ
		public DRScheduledQuest(long quest_groups_id)
		{
			QuestGroupId = quest_groups_id;
			ScheduleList = new List<Schedule>();
			SetTargetDateSchedule(DRServerTime.Time);		// 現在時刻からの開催スケジュールを作成
		}

		/// <summary>
		/// ユーザー情報（ユーザー種別）に合致した開催情報（時刻、日付を含む）を取得します。
		/// ユーザー情報と合致する開催情報がなかった場合はリストは空になります。
		/// 渡されたtargetTimeから週間情報などが得られます。
		///
		/// 開催情報のリストは、本クラスのメンバ変数に保存されます。
		/// なので、こいつを実行した後は ScheduleList を参照すれば当日のゲリラ開催スケジュールが分かります
		///
		/// **閾値の計算について**
		///   有効/無効系のパラメータは常に厳しい方を採用します。
		///     - 「閾値内」は「厳しい」ので AND (OR はダメ
		///     - 「閾値外」は「厳しい」ので OR  (AND はダメ
		/// </summary>
		/// <param name="targetTime"></param>
		public void SetTargetDateSchedule(DateTime targetTime)
		{
			// 開催計算
			
			ScheduleList.Clear();

			// If a manager, the quest group, its condition set or its list is missing, the method
			// returns with ScheduleList left empty.
			DRDataQuestManager questManager = DRDataManager.Instance.QuestManager;
			DRDataUserManager userManager = DRDataManager.Instance.UserManager;
			
			if (questManager == null || userManager == null) 
			{
				return;
			}
			
			DRDataQuestGroup questGroup = questManager.GetQuestGroup(QuestGroupId);

			if (questGroup == null)
			{
				return;
			}
			
			DRDataTimeConditionGroupSet timeCondition = questGroup.TimeConditionGroupSet;

			if (timeCondition == null)
			{
				return;
			}
			
			List<DRDataTimeConditionGroup> timeGroupList = timeCondition.TimeConditionGroupList;
			if (timeGroupList == null)
			{
				return;
			}
			
			// 厳しい条件で絞り込んだ開催情報を格納する
			List<Schedule> expire_list = new List<Schedule>();
			
			foreach (DRDataTimeConditionGroup tag in timeGroupList)
			{
				// 依存ユーザー情報に関する条件判定
				int secret = userManager.Player.SecretType;
				// Groups tied to a user group other than the player's SecretType are skipped;
				// groups without one apply to everyone.
				if (tag.UserGroup.HasValue && tag.UserGroup != secret) {
					continue;
				}

				// 大目の条件
				if (tag.DayOfWeek != null && tag.DayOfWeek.IsConditionMet(targetTime) == false) {
					continue;
				}
				if (tag.MonthOfYear != null && tag.MonthOfYear.IsConditionMet(targetTime) == false) {
					continue;
				}

				// 時間と時刻が設定されているかどうかをチェック
				DRDataTimeConditionDateRange dateRange = tag.DateRange;

				// 現在日時より開始が大きい＆終了が小さい場合は除外(OR条件)
				if (dateRange != null) 
					if (( dateRange.StartDate.Date > targetTime.Date || targetTime > dateRange.EndDate ))
				{
					// Skipped when the range starts on a later date or has already ended by
					// targetTime. The end is compared by full date and time, the start only by
					// date.
					continue;
				}
				
				// 時刻が範囲外の場合は除外
				DRDataTimeConditionClockRange clockRange = tag.ClockRange;

				// ターゲット時刻が、RangeのEndより大きいものは、切る
				if(clockRange != null)
					if(new TimeSpan(targetTime.Hour, targetTime.Minute, targetTime.Second) > clockRange.EndTime)
				{
					// Only the clock range's end is checked, so a window later the same day is
					// still kept when targetTime is before it.
					continue;
				}
				
				// 開催条件を満たしているので開始時刻と終了時刻を調べる。
				// TimeConditionGroupから開始と終了を取得
				TimeSpan startSpan = DefaultStartTime;
				// The default window is the whole day, 00:00:00 to 23:59:59.
				TimeSpan endSpan = DefaultEndTime;
				
				// 「範囲から日付を得て比較を行う」ように変更。
				if (dateRange != null) {
					// A range that starts or ends on the target date narrows the day's window to
					// its start or end time; other days keep the defaults.
					DateTime startDate = dateRange.StartDate;
					DateTime endDate = dateRange.EndDate;

					// 対象日に開始するイベントは、開始時刻を採用
					if(startDate.Date == targetTime.Date ) {
						startSpan = new TimeSpan(startDate.Hour, startDate.Minute, startDate.Second);
					}

					// 対象日に終了するイベントは、終了時刻を採用
					if(endDate.Date == targetTime.Date ) {
						endSpan= new TimeSpan(endDate.Hour, endDate.Minute, endDate.Second);

					}
				}

				// ClockRangeの指定があれば採用
				if (clockRange != null && startSpan < clockRange.StartTime) {
					// The clock range then narrows the window further, so the later start and the
					// earlier end win. Example: a range starting 10:00 today with clock
					// 12:00–20:00 gives 12:00–20:00.
					startSpan = clockRange.StartTime;
				}
				if (clockRange != null && endSpan > clockRange.EndTime) {
					endSpan = clockRange.EndTime;
				}

				expire_list.Add( new Schedule(tag.UserGroup, startSpan, endSpan) );
			} // foreach(DRDataTimeConditionGroup tag in timeGroupList)
			
			if (expire_list.Count == 0) {
				return;
			}

			// 開催情報をユーザー種別と開始時刻で並べ替える（ユーザー種別指定なしを優先）
			expire_list.Sort(
				(a, b) => {
					// Entries without a user group come first, and within one user group entries
					// are ordered by start time, so overlapping windows of a group become
					// adjacent.
					if (a.UserGroup == b.UserGroup) { // 同じユーザー種別
						if (a.Start < b.Start) return -1;
						else if (a.Start > b.Start) return 1;
						else return 0;
					}
					else if (a.UserGroup == null) return -1; // ユーザー種別指定なしを優先
					else if (b.UserGroup == null) return 1;  // 同上
					else return a.Start < b.Start ? -1 : 1;
				}
			);

			// 連続する開催時間をまとめる
			Schedule prev = new Schedule(expire_list[0].UserGroup, expire_list[0].Start, expire_list[0].End);
			
			for (int i = 0; i < expire_list.Count; i++) {
				// 終日開催のものがあれば、それだけを採用する
				if (expire_list[i].End - expire_list[i].Start >= new TimeSpan(23, 59, 59)) {
					ScheduleList.Clear();
					prev = expire_list[i];
					break;
				}


				// 同一userGroup開始時刻が終了時刻より前ならば連続していると判断し、終了時刻が後の方を採用しつつ、終了時刻を更新する
				if (prev.UserGroup == expire_list[i].UserGroup && prev.End >= expire_list[i].Start) {
					if (prev.End < expire_list[i].End) prev.End = expire_list[i].End;
					
				} else {
					ScheduleList.Add(prev);

					// 参照ではなく値のコピーをするようにする
					// (これ以降、Endは変更されるので、そのまま代入すると過去分もさかのぼって変更されてしまう)
					prev = new Schedule(expire_list[i].UserGroup, expire_list[i].Start, expire_list[i].End);
				}
			}
			// Adds the last open window, or the all-day one after the break.
			ScheduleList.Add(prev);

			// 開始時刻順に並べ替える
			ScheduleList.Sort(
				(a, b) => {
					if (a.Start < b.Start) return -1;
					else if (a.Start > b.Start) return 1;
					else return 0;
				}
			);
		} // public void SetTargetDateSchedule(DateTime targetTime)


		/// <summary>
		/// 本クラスのパラメータを読みやすい文字列に変換して返します
		/// </summary>
		public string ParametersToString()
		{
			// Produces a summary line with the group id and count, then one line per schedule.
			string ret = string.Format("QuestGroupId=[{0}],ScheduleCount=[{1}]", QuestGroupId, ScheduleList.Count);
			
			foreach(Schedule schedule in ScheduleList) {
				ret += "\n" + schedule.ParametersToString();
			}
			return ret;
		} // public string ParametersToString()
	} // public class DRScheduledQuest
} // namespace DRData
