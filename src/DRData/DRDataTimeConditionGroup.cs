/*
 * Holds one row of time_conditions: an optional user group plus optional clock, date, weekday and
 * month conditions, all of which must hold for the group to be met. LoadFromDB parses each row's
 * strings into those condition objects. If the params JSON has a date_range entry, the plain date
 * range is replaced by one computed at load time from a repeating schedule and the server clock.
 * GetPeriodBoundary asks each present condition for its boundary and keeps the tightest one.
 */
using MiniJSON;
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRData
{
    public class DRDataTimeConditionGroup : ADRDatabaseInitializedData
    {
        public DRDataTimeConditionGroup( long id, int? userGroup,
            DRDataTimeConditionClockRange clockRange,
            DRDataTimeConditionDateRange dateRange,
            DRDataTimeConditionDayOfWeek dayOfWeek,
            DRDataTimeConditionMonthOfYear monthOfYear )
            : base( id )
        {
            this.UserGroup = userGroup;

            this.ClockRange = clockRange;
            this.DateRange = dateRange;
            this.DayOfWeek = dayOfWeek;
            this.MonthOfYear = monthOfYear;
        }

        /// <summary>
        /// 時刻情報
        /// </summary>
        public DRDataTimeConditionClockRange ClockRange { get; private set; }

        /// <summary>
        /// 日付情報
        /// </summary>
        public DRDataTimeConditionDateRange DateRange { get; private set; }

        /// <summary>
        /// 曜日情報
        /// </summary>
        public DRDataTimeConditionDayOfWeek DayOfWeek { get; private set; }

        /// <summary>
        /// 月情報
        /// </summary>
        public DRDataTimeConditionMonthOfYear MonthOfYear { get; private set; }

        /// <summary>
        /// 条件対象のユーザーグループ.
        /// </summary>
        public int? UserGroup { get; private set; }

        /// <summary>
        /// 指定した時間が条件を満たすかどうか
        /// </summary>
        /// <param name="checkTime"></param>
        /// <returns>条件を満たせば true</returns>
        public bool IsConditionMet( DateTime checkTime )
        {
            // 条件がユーザーグループで指定されている場合、ユーザーグループをみて判定する.
            if( UserGroup.HasValue )
            {
                // A group tied to a user group fails for any player whose SecretType differs,
                // before any time is checked.
                if( UserGroup.Value != DRDataManager.Instance.UserManager.Player.SecretType )
                {
                    return false;
                }
            }
            // モードがヒーローの場合は、日付情報以外の条件は無視する
            if( DRDataUserManager.UserRole.IsHero )
            {
                // In hero mode only the date range is checked, and that check ignores its start
                // date, so only the end date can make the group fail.
                if( DateRange != null )
                {
                    if( !DateRange.IsConditionMet( checkTime ) )
                    {
                        return false;
                    }
                }
            }
            else
            {
                // An absent condition is skipped, so a group with no conditions and no user group
                // is always met.
                if( ClockRange != null )
                {
                    if( !ClockRange.IsConditionMet( checkTime ) )
                    {
                        return false;
                    }
                }

                if( DateRange != null )
                {
                    if( !DateRange.IsConditionMet( checkTime ) )
                    {
                        return false;
                    }
                }

                if( DayOfWeek != null )
                {
                    if( !DayOfWeek.IsConditionMet( checkTime ) )
                    {
                        return false;
                    }
                }

                if( MonthOfYear != null )
                {
                    if( !MonthOfYear.IsConditionMet( checkTime ) )
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 条件を満たす時間の境界値を取得する
        /// </summary>
        /// <param name="queryTime">現在の時刻</param>
        /// <param name="boundaryType">境界の逆方向に探索をする場合Endを、順方向に探索する場合Startを指定する。</param>
        /// <returns>境界時刻</returns>
        public DateTime? GetPeriodBoundary( DateTime queryTime, DRDataTimeCondition.EPeriodBoundaryType boundaryType )
        {
            // Boundaries are given only for a met group; otherwise the result is null.
            if( !IsConditionMet( queryTime ) )
            {
                return null;
            }

            DateTime? result = null;
            List<DateTime?> boundaryList = new List<DateTime?>();

            // Conditions are asked in this order, starting with DateRange. A condition can return
            // null even though the group is met, for instance in hero mode, where the group
            // skipped its clock check; the loop below passes over such nulls.
            if( DateRange != null )
            {
                boundaryList.Add( DateRange.GetPeriodBoundary( queryTime, boundaryType ) );
            }

            if( ClockRange != null )
            {
                boundaryList.Add( ClockRange.GetPeriodBoundary( queryTime, boundaryType ) );
            }

            if( DayOfWeek != null )
            {
                boundaryList.Add( DayOfWeek.GetPeriodBoundary( queryTime, boundaryType ) );
            }

            if( MonthOfYear != null )
            {
                boundaryList.Add( MonthOfYear.GetPeriodBoundary( queryTime, boundaryType ) );
            }

            // The first non-null boundary seeds result. After that, a boundary replaces it only if
            // it is later for Start or earlier for End, which gives the latest start and the
            // earliest end: the stretch where every condition holds. Example: a date range ending
            // at midnight on day 10 and a clock window ending at 18:00 on day 3 give an End of day
            // 3 at 18:00. If every condition returns null, the result is null too.
            foreach( var time in boundaryList )
            {
                // 時間が設定されていて、スタートを指定されてる場合は大きな値を取る
                // 時間が設定されていて、終了を指定されてる場合は小さな値を取る
                if( result.HasValue &&
                   !( ( boundaryType == DRDataTimeCondition.EPeriodBoundaryType.Start &&
                      time.HasValue && result.HasValue && time.Value > result.Value ) ||
                    ( boundaryType == DRDataTimeCondition.EPeriodBoundaryType.End &&
                      time.HasValue && result.HasValue && time.Value < result.Value ) ) )
                {
                    continue;
                }

                result = time;
            }

            return result;
        }

        /// <summary>
        /// DB からデータを追加.
        /// </summary>
        #region IDRDatabaseInitialized

        public override void InitializeFromDB()
        {
        }

        #endregion IDRDatabaseInitialized

        #region IDRInterProcessDataReferences

        public override void LinkDataReferences()
        {
        }

        #endregion IDRInterProcessDataReferences

        /// <summary>
        /// Each row is parsed inside its own try block, so a malformed row is logged and skipped
        /// while the other rows still load. An error outside the row loop is logged and ends the
        /// load.
        /// </summary>
        public static void LoadFromDB( ref DRDataDictionary<long, DRDataTimeConditionGroup> timeConditionGroupDict )
        {
            var dBManager = DRDatabaseManager.Instance;

            // These hold the current row's raw column values and are reassigned for each row.
            int? userGroup = null;
            string startTimeString = null;
            string endTimeString = null;
            string dayOfWeekString = null;
            string monthOfYearString = null;
            string startAtString = null;
            string endAtString = null;
            string paramString = null;

            try
            {
                string statement = "SELECT id , user_group , start_time , end_time , day_of_week , month , start_at , end_at, params FROM time_conditions";
                using( var reader = dBManager.ExecuteQuery( statement ) )
                {
                    if( reader.HasRows )
                    {
                        while( reader.Read() )
                        {
                            try
                            {
                            int cursor = 0;
                            long id = reader.GetInt64( cursor ); // ID
                            cursor++;
                            userGroup = reader.IsDBNull( cursor ) ? ( int? ) null : reader.GetInt32( cursor );  // user_group
                            cursor++;
                            startTimeString = reader.IsDBNull( cursor ) ? null : reader.GetString( cursor );   // start_time
                            cursor++;
                            endTimeString = reader.IsDBNull( cursor ) ? null : reader.GetString( cursor );     // end_time
                            cursor++;
                            dayOfWeekString = reader.IsDBNull( cursor ) ? null : reader.GetString( cursor );     // day_of_week
                            cursor++;
                            monthOfYearString = reader.IsDBNull( cursor ) ? null : reader.GetString( cursor ); // month
                            cursor++;
                            startAtString = reader.IsDBNull( cursor ) ? null : reader.GetString( cursor );     // start_at
                            cursor++;
                            endAtString = reader.IsDBNull( cursor ) ? null : reader.GetString( cursor );       // end_at
                            cursor++;
                            paramString = reader.IsDBNull( cursor ) ? null : reader.GetString( cursor );       // params
                            cursor++;

                            // 各プロパティをロードして構成
                            DRDataTimeConditionClockRange clockRange = null;
                            // A clock window needs both times; with only one of them set, no clock
                            // condition is created.
                            if( startTimeString != null && endTimeString != null )
                            {
                                clockRange = DRUtility.Data.DBStringsToTimeConditionClockRange( startTimeString, endTimeString );
                            }

                            DRDataTimeConditionDayOfWeek dayOfWeek = null;
                            if( dayOfWeekString != null )
                            {
                                // int.Parse throws on a malformed entry, which skips this row
                                // through the catch below.
                                var dayOfWeekList = ( from x in dayOfWeekString.Split( ',' )
                                                      select ( EDayOfWeek ) int.Parse( x ) ).ToList();
                                dayOfWeek = new DRDataTimeConditionDayOfWeek( dayOfWeekList );
                            }

                            DRDataTimeConditionMonthOfYear monthOfYear = null;
                            if( monthOfYearString != null )
                            {
                                // Month numbers such as "1,12" are compared against DateTime.Month
                                // (1 to 12). A malformed entry throws and skips the row, as with
                                // the weekday list.
                                var monthOfYearList = ( from x in monthOfYearString.Split( ',' )
                                                        select int.Parse( x ) ).ToList();
                                monthOfYear = new DRDataTimeConditionMonthOfYear( monthOfYearList );
                            }

                            DRDataTimeConditionDateRange dateRange = null;
                            // As with the clock window, a date range needs both start_at and
                            // end_at.
                            if( startAtString != null && endAtString != null )
                            {
                                dateRange = DRUtility.Data.DBStringsToTimeConditionDateRange( startAtString, endAtString );
                            }

                            // time_from付きの場合は、date_rangeを設定するためのスケジュールはここでドロップする.
                            var jsonDict = Json.Deserialize( paramString ) as IDictionary<string, object>;
                            if( jsonDict != null && jsonDict.ContainsKey( "date_range" ) )
                            {
                                // The computed range depends on the server time when the load
                                // runs, so it describes the schedule period around that moment and
                                // does not change afterwards.
                                var scheduleTime = DRServerTime.Time;
                                dateRange = GetDateRange( ( IDictionary<string, object> )jsonDict["date_range"], scheduleTime );
                            }

                            var timeConditionGroup = new DRDataTimeConditionGroup( id, userGroup, clockRange, dateRange, dayOfWeek, monthOfYear );

                            timeConditionGroupDict.Add( timeConditionGroup.ID, timeConditionGroup );
                            }
                            catch( System.Exception e )
                            {
                                Debug.LogException( e );
                            }
                        }
                    }
                    else
                    {
                    }
                }
            }
            catch( System.Exception e )
            {
                Debug.LogException( e );
            }
        }

        private static DRDataTimeConditionDateRange GetDateRange( IDictionary<string, object> DateRangeParameters, DateTime nowDateTime )
        {
            // The fallback range runs from 00:00:01 to 00:00:00 of the same day, so it ends before
            // it starts and a non-hero check can never meet it. It is returned when now lies
            // outside start_date to end_date, or when the type is not handled.
            var dateRange = DRUtility.Data.DBStringsToTimeConditionDateRange( nowDateTime.ToString( "yyyy/MM/dd 00:00:01" ), nowDateTime.ToString( "yyyy/MM/dd 00:00:00" ) );

            // start_date is required and counts from the start of its day; end_date, when present,
            // counts up to 23:59:59 of its day.
            var startDate = DRUtility.Data.StringToDateTime( DateRangeParameters["start_date"].ToString() + " 00:00:00" );
            DateTime? endDate = null;

            if( nowDateTime.CompareTo( startDate ) < 0 )
            {
                return dateRange;
            }

            if( DateRangeParameters.ContainsKey( "end_date" ) )
            {
                endDate = DRUtility.Data.StringToDateTime( DateRangeParameters["end_date"].ToString() + " 23:59:59" );
                if( nowDateTime.CompareTo( endDate ) > 0 )
                {
                    return dateRange;
                }
            }

            // settings and type are required keys; only the "schedule" type changes the range.
            var settings = ( IDictionary<string, object> )DateRangeParameters["settings"];
            switch( DateRangeParameters["type"].ToString() )
            {
                // 予約イベント
                case "schedule":
                    DateRangeFromSchedule( ref dateRange, settings, startDate, endDate, nowDateTime );
                    break;
            }

            return dateRange;
        }

        /// <summary>
        /// settings.schedule is a list of day counts that alternate between on and off periods,
        /// starting with an on period, and the cycle repeats from start_date; settings.start_time
        /// sets the time of day at which each period changes. The method finds the on period that
        /// contains nowDateTime, or failing that the next one, and stores it through ref as a range
        /// that ends one second before the period closes.
        /// </summary>
        private static void DateRangeFromSchedule( ref DRDataTimeConditionDateRange dateRange, IDictionary<string, object> settings, DateTime startAt, DateTime? endAt, DateTime nowDateTime )
        {
            DateTime cursorTime;
            // OfType<long> keeps only integer entries, as MiniJSON yields them; any other entries
            // are dropped.
            List<long> scheduleCalendar = ( ( System.Collections.IList )settings["schedule"] ).OfType<long>().ToList();
            TimeSpan startTime = TimeSpan.Parse( settings["start_time"].ToString() );

            var eventStartDiff = nowDateTime - startAt;
            // Cycle length in days: the sum of all entries.
            double eventTime = scheduleCalendar.ToArray().Sum();
            bool isScheduleStarted = false;
            var rangeStart = "";
            var rangeEnd = "";
            List<long> backup;
            // Steps back to the start of the current cycle: today's date, minus the days elapsed
            // since start_date modulo the cycle length, plus start_time. Example: schedule
            // (1,1,2), start_time 10:00, and now is 12:00 five days after start_date; 5 % 4 = 1,
            // so cursorTime becomes day 4 at 10:00.
            cursorTime = nowDateTime.Date.AddDays( ( eventStartDiff.Days % eventTime ) * -1 ).AddSeconds( startTime.TotalSeconds );

            // If today is a cycle start but start_time has not arrived yet, the cycle actually
            // began one full cycle earlier.
            if( nowDateTime.CompareTo( cursorTime ) < 0 )
            {
                cursorTime = cursorTime.AddDays( eventTime * -1 );
            }

            // 奇数の場合の応急処置（サウンドロイドの開催時期の間隔を半分に変更するためのもの。スケジュール間隔(1,1,2)を扱いやすい計算式にする）
            backup = new List<long>( scheduleCalendar );
            // With an odd count, the last entry and the first are both on periods, so they are
            // merged across the cycle boundary to keep on and off alternating; the list then
            // covers two cycles. Example: (1,1,2) becomes (1,1,3,1,2), eight days in all.
            if( scheduleCalendar.Count % 2 != 0 )
            {
                scheduleCalendar[scheduleCalendar.Count - 1] += backup[0];
                backup.RemoveAt( 0 );
            }
            scheduleCalendar.AddRange( backup );

            foreach( var time in scheduleCalendar )
            {
                // Odd positions in the list are on periods and even positions are off periods.
                isScheduleStarted = !isScheduleStarted; // 開催ターンを切り替える
                rangeStart = cursorTime.ToString( "yyyy/MM/dd HH:mm:ss" );
                cursorTime = cursorTime.AddDays( time );

                // 対象のスケジュールが開催時間でない場合は、無視して次のスケジュールを確認する
                // -1以下は外側でマイナスしているスケジュールなので、終了時間での参照のみ対象にし、開始時間での参照を禁止する
                if( !isScheduleStarted || time < 1 )
                {
                    continue;
                }

                if( endAt.HasValue &&
                    cursorTime.CompareTo( endAt ) > 0 )
                {
                    // 最終イベントである場合
                    cursorTime = cursorTime.AddDays( ( cursorTime - endAt.Value.Date ).Days * -1 );
                }

                // The range ends one second before the period closes; for example, a period
                // closing at 10:00 ends at 09:59:59.
                rangeEnd = cursorTime.AddSeconds( -1 ).ToString( "yyyy/MM/dd HH:mm:ss" );
                dateRange = DRUtility.Data.DBStringsToTimeConditionDateRange( rangeStart, rangeEnd );

                // 現在日付を超えていたら、終了
                if( nowDateTime.CompareTo( cursorTime ) < 1 )
                {
                    break;
                }
            }
        }
    }
}
