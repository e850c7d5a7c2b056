/*
 * Extension methods read a named column of the current SqliteDataReader row as an int, long,
 * string or DateTime. The plain variants expect a value to be present. The Nullable variants
 * return a caller-chosen default for null or DBNull. A value whose runtime type already matches is
 * cast directly; any other value goes through ToString and Parse. The DateTime readers use
 * DRConstant.Database.DateTimeFormats with the invariant culture and treat the text as UTC.
 */
using System;
using Mono.Data.Sqlite;
using System.Globalization;

public static class DRSqliteReaderExtension
{
    // 정수
    public static int ParseToInt(this SqliteDataReader r, string key)
    {
        // A value of another type, such as a long 42, is parsed from its text "42". A DBNull gives
        // empty text and makes int.Parse throw.
        var value = r[key];
        return (value.GetType() == typeof(int))
            ? (int)value
            : int.Parse(value.ToString());
    }
    public static int ParseToNullableInt(this SqliteDataReader r, string key, int onNull = 0)
    {
        var value = r[key];
        if (value == null || value is DBNull)
            return onNull;

        return (value.GetType() == typeof(int))
            ? (int)value
            : int.Parse(value.ToString());
    }

    public static long ParseToLong(this SqliteDataReader r, string key)
    {
        var value = r[key];
        return (value.GetType() == typeof(long))
            ? (long)value
            : long.Parse(value.ToString());
    }
    public static long ParseToNullableLong(this SqliteDataReader r, string key, long onNull = 0)
    {
        var value = r[key];
        if (value == null || value is DBNull)
            return onNull;

        return (value.GetType() == typeof(long))
            ? (long)value
            : long.Parse(value.ToString());
    }


    // 문자열
    public static string ParseToString(this SqliteDataReader r, string key)
    {
        // DBNull.ToString returns an empty string, so a null column gives "" here instead of
        // throwing.
        var value = r[key];
        return (value.GetType() == typeof(string))
            ? value as string
            : value.ToString();
    }
    public static string ParseToNullableString(this SqliteDataReader r, string key, string onNull="")
    {
        var value = r[key];
        if (value == null || value is DBNull)
            return onNull;

        return (value.GetType() == typeof(string))
            ? value as string
            : value.ToString();
    }


    // 시간
    public static DateTime ParseToDateTime(this SqliteDataReader r, string key)
    {
        // Throws FormatException when the text matches none of the formats. With AssumeUniversal
        // and AdjustToUniversal, the result has Kind Utc.
        return DateTime.ParseExact(r[key].ToString(), DRConstant.Database.DateTimeFormats, CultureInfo.InvariantCulture,
                                                                           DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
    }
    public static DateTime ParseToNullableDateTime(this SqliteDataReader r, string key)
    {
        var value = r[key];

        var date = new DateTime();
        // Unlike ParseToDateTime, this returns the default DateTime instead of throwing when
        // parsing fails. That includes DBNull, whose text is empty.
        var parseStatus = DateTime.TryParseExact(value.ToString(), DRConstant.Database.DateTimeFormats, CultureInfo.InvariantCulture,
                                                                           DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date);
        if (!parseStatus)
            return new DateTime();

        return date;
    }
}
