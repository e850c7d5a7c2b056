/*
 * Defines conditions that decide whether a moment falls inside an allowed period: a set of
 * weekdays, a date range, or a daily clock window. Each condition answers IsConditionMet and
 * GetPeriodBoundary. GetPeriodBoundary returns null when the query time fails the condition, and
 * otherwise the start or end of the satisfied stretch that contains that time.
 * DRDataTimeConditionGroup combines these with the month condition by requiring all of them and
 * keeping the tightest boundary.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRData
{
    // ------------------------------
    // 時間条件系の抽象クラス
    // ------------------------------
    public abstract class DRDataTimeCondition
    {
        public DRDataTimeCondition( ETimeConditionType type )
        {
            Type = type;
        }

        /// <summary>
        /// Tags which kind of condition this is.
        /// </summary>
        public ETimeConditionType Type { get; protected set; }

        public enum EPeriodBoundaryType
        {
            Start,
            End,
        }
        public abstract bool IsConditionMet( DateTime queryTime );
        /// <summary>
        /// Start asks when the current satisfied period began and End asks when it stops. The
        /// implementations below return null if queryTime does not meet the condition.
        /// </summary>
        public abstract DateTime? GetPeriodBoundary( DateTime queryTime, EPeriodBoundaryType boundaryType );
        public abstract override string ToString();

    }

    // ------------------------------
    // 曜日情報を格納する型
    // ------------------------------
    public class DRDataTimeConditionDayOfWeek : DRDataTimeCondition
    {
        public DRDataTimeConditionDayOfWeek( List<EDayOfWeek> dayOfWeekList )
            : base( ETimeConditionType.DayOfWeek )
        {
            this.DayOfWeekList = dayOfWeekList;
        }

        public List<EDayOfWeek> DayOfWeekList { get; private set; }

        public override bool IsConditionMet( DateTime dateTime )
        {
            // .NET numbers the days from Sunday 0 to Saturday 6, and EDayOfWeek values are one
            // higher, so Sunday maps to 1 and Saturday to 7.
            var dayofWeek = ( int ) dateTime.DayOfWeek + 1;
            return IsConditionMet( (EDayOfWeek)dayofWeek );
        }

        public bool IsConditionMet( DRData.EDayOfWeek dayOfWeek )
        {
            return DayOfWeekList.Contains( dayOfWeek );
        }

        /// <summary>
        /// 条件を満たす時間の境界値を取得する
        /// </summary>
        /// <param name="queryTime">現在の時刻</param>
        /// <param name="boundaryType">境界の逆方向に探索をする場合Endを、順方向に探索する場合Startを指定する。</param>
        /// <returns>境界時刻</returns>
        public override DateTime? GetPeriodBoundary( DateTime queryTime, EPeriodBoundaryType boundaryType )
        {
            // -1 walks backwards through the days for a start boundary, and +1 walks forwards for
            // an end boundary.
            var dic = boundaryType == EPeriodBoundaryType.Start ? -1 : 1;
            DateTime? resultTime = null;
            if( IsConditionMet( queryTime ) )
            {
                var dayOfWeek = ( int ) queryTime.DayOfWeek;

                // 境界割り出し
                var target = 0;
                // Counts the consecutive listed days next to the query day, up to six. If all six
                // neighbouring days are listed, the loop ends with target 6.
                for( target = 0; target < 6; target++ )
                {
                    // ％演算子は剰余を求める演算子なので、剰余を求める為に７で消しても同じだが、
                    // 負となる可能性がある場合、7を足す事で正に戻す処理
                    var seek = ( ( dayOfWeek + dic * ( target + 1 ) + 7 ) % 7 );
                    if( !DayOfWeekList.Contains( (EDayOfWeek)( seek + 1 ) ) )
                    {
                        // 一致条件を満たさなかった場合は、前後最大6まで調べた結果の乖離がでるため方向で幅を調整する
                        break;
                    }
                }

                resultTime = new DateTime( queryTime.Year, queryTime.Month, queryTime.Day );
                float result = 0f;
                if( dic > 0 )
                {
                    // Example: the list holds Monday to Friday (2 to 6) and the query is a
                    // Wednesday. For End, Thursday and Friday match and Saturday does not, so
                    // target is 2 and the result is Wednesday plus 3.01 days, cut back to Saturday
                    // 00:00. For Start, Tuesday and Monday match and Sunday does not, so target is
                    // 2 and the result is Wednesday plus (0.01 - 2) days, cut back to Monday
                    // 00:00.
                    result = 1.01f + target;
                }
                else
                {
                    result = 0.01f - target;
                }
                resultTime = resultTime.Value.AddDays( result );
                // Rebuilding from the date alone puts the boundary at midnight and drops the
                // 0.01-day offset added above.
                resultTime = new DateTime( resultTime.Value.Year, resultTime.Value.Month, resultTime.Value.Day );
            }

            return resultTime;
        }

        public override string ToString()
        {
            // Enum names, joined with commas in list order.
            return string.Join( ",", ( from val in DayOfWeekList
                                       select val.ToString() )
                                           .ToArray() );
        }
    }

    // ----------------------------------
    // データ取得用の日付情報
    // パラメータのキーを利用する。
    // start_date- end_date+
    // ----------------------------------
    public class DRDataTimeConditionDateRange : DRDataTimeCondition
    {
        public DRDataTimeConditionDateRange( DateTime startTime, DateTime endTime )
            : base( ETimeConditionType.DateRange )
        {
            this.StartDate = startTime;
            this.EndDate = endTime;
        }

        public DateTime StartDate { get; private set; }

        public DateTime EndDate { get; private set; }

        /// <summary>
        /// Half-open range: StartDate is included and EndDate is not.
        /// </summary>
        public override bool IsConditionMet( DateTime dateTime )
        {
            // モードがヒーローの場合は、終了時間内なら全条件満たしているとする。
            if( DRDataUserManager.UserRole.IsHero )
            {
                // Hero mode ignores StartDate, so any time before EndDate counts as met, even a
                // time before the range opens.
                return dateTime < EndDate ? true : false;
            }

            return ( dateTime >= StartDate && dateTime < EndDate ) ? true : false;
        }

        /// <summary>
        /// 条件を満たす時間の境界値を取得する
        /// </summary>
        /// <param name="queryTime">現在の時刻</param>
        /// <param name="boundaryType">境界の逆方向に探索をする場合Endを、順方向に探索する場合Startを指定する。</param>
        /// <returns>境界時刻</returns>
        public override DateTime? GetPeriodBoundary( DateTime queryTime, EPeriodBoundaryType boundaryType )
        {
            DateTime? resultTime = null;
            if( IsConditionMet( queryTime ) )
            {
                // Returned as stored; in hero mode this start can lie after queryTime.
                resultTime = ( boundaryType == EPeriodBoundaryType.Start ) ? StartDate : EndDate;
            }

            return resultTime;
        }

        public override string ToString()
        {
            return string.Format( "{0}~{1}", DRUtility.Data.DateTimeToString( StartDate ), DRUtility.Data.DateTimeToString( EndDate ) );
        }
    }

    // ----------------------------------
    // 時刻情報を格納する型
    // ----------------------------------
    public class DRDataTimeConditionClockRange : DRDataTimeCondition
    {
        public DRDataTimeConditionClockRange( TimeSpan startTime, TimeSpan endTime )
            : base( ETimeConditionType.ClockRange )
        {
            this.StartTime = startTime;
            this.EndTime = endTime;
        }

        public TimeSpan StartTime { get; private set; }

        public TimeSpan EndTime { get; private set; }

        public override bool IsConditionMet( DateTime dateTime )
        {
            // Milliseconds are dropped, so only hours, minutes and seconds are compared.
            var time = new TimeSpan( dateTime.Hour, dateTime.Minute, dateTime.Second );
            return IsConditionMet( time );
        }

        /// <summary>
        /// 時間だけしかないので日付の調整付きで計算する
        /// </summary>
        /// <returns><c>true</c>, if condition met was ised, <c>false</c> otherwise.</returns>
        /// <param name="clockTime">Clock time.</param>
        public bool IsConditionMet( TimeSpan clockTime )
        {
            var result = false;
            // A window whose StartTime is after EndTime wraps past midnight; for example, 22:00 to
            // 02:00 matches 23:00 and 01:00 but not 02:00. A window with equal start and end
            // matches no time at all.
            if( StartTime <= EndTime )
            {
                result = StartTime <= clockTime && EndTime > clockTime;
            }
            else
            {
                result = clockTime >= StartTime || clockTime < EndTime;
            }

            return result;
        }

        public bool IsConditionEquals( DRDataTimeConditionClockRange input )
        {
            // Compares only the two times.
            return this.StartTime.Equals( input.StartTime ) && this.EndTime.Equals( input.EndTime );
        }

        /// <summary>
        /// 条件を満たす時間の境界値を取得する
        /// </summary>
        /// <param name="queryTime">現在の時刻</param>
        /// <param name="boundaryType">境界の逆方向に探索をする場合Endを、順方向に探索する場合Startを指定する。</param>
        /// <returns>境界時刻</returns>
        public override DateTime? GetPeriodBoundary( DateTime queryTime, EPeriodBoundaryType boundaryType )
        {
            DateTime? resultTime = null;
            if( IsConditionMet( queryTime ) )
            {
                var time = ( boundaryType == EPeriodBoundaryType.Start ) ? StartTime : EndTime;
                resultTime = new DateTime( queryTime.Year, queryTime.Month, queryTime.Day );

                // A wrapping window queried before midnight ends on the next calendar day; queried
                // after midnight it started on the previous calendar day.
                if( EndTime <= StartTime )
                {
                    // Example: a 22:00 to 02:00 window queried at 23:30 ends at 02:00 on the next
                    // day; queried at 01:00, it started at 22:00 on the previous day. The
                    // fractional day added here is discarded when the time is rebuilt below.
                    var clock = new TimeSpan( queryTime.Hour, queryTime.Minute, queryTime.Second );
                    if( ( boundaryType == EPeriodBoundaryType.End ) && clock >= StartTime )
                    {
                        resultTime = resultTime.Value.AddDays( 1.000001f );
                    }
                    else if( ( boundaryType == EPeriodBoundaryType.Start ) && clock < EndTime )
                    {
                        resultTime = resultTime.Value.AddDays( -1 );
                    }
                }


                // 秒単位で丸める
                resultTime = new DateTime( resultTime.Value.Year, resultTime.Value.Month, resultTime.Value.Day, time.Hours, time.Minutes, time.Seconds, 0 );
            }

            return resultTime;
        }

        public override string ToString()
        {
            return string.Format( "{0}~{1}", StartTime, EndTime );
        }

        public string StartTimeToString( string format )
        {
            // Adds the TimeSpan to DateTime(0) so that DateTime format strings can be used; for
            // example, 09:30 with "HH:mm" gives "09:30".
            var time = new DateTime( 0 ).Add( StartTime );
            return time.ToString( format );
        }

        public string EndTimeToString( string format )
        {
            var time = new DateTime( 0 ).Add( EndTime );
            return time.ToString( format );
        }
    }
}
