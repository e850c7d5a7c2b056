/*
 * Day and week boundary helpers for DateTime that work on the calendar date alone.
 */
using System;

public static class DateTimeExtensions
{
    /// <summary>
    ///  指定された日の開始日時を取得します (00:00:00) - 日時切替オフセットは加味されません。
    /// </summary>
    public static DateTime AbsoluteStart(this DateTime dateTime)
    {
        return dateTime.Date;
    }

    /// <summary>
    ///  指定された日の終了日時を取得します (23:59:59) - 日時切替オフセットは加味されません。
    /// </summary>
    public static DateTime AbsoluteEnd(this DateTime dateTime)
    {
        // The start of the next day minus one tick, which is 23:59:59.9999999 of the same date.
        return dateTime.AbsoluteStart().AddDays(1).AddTicks(-1);
    }

    /// <summary>
    ///  指定された曜日での直近の日時を取得します。
    ///  (2014/05/30(金) → 2014/05/25(日)、2014/05/26(月) → 2014/05/26(月))
    /// </summary>
    public static DateTime FirstDateOfWeek(this DateTime dateTime, DayOfWeek startOfWeek)
    {
        // Walks back from midnight one day at a time, at most six steps; a date already on
        // startOfWeek comes back unchanged at midnight.
        DateTime result = dateTime.Date;
        while (result.DayOfWeek != startOfWeek) result = result.AddDays(-1);

        return result;
    }
}
