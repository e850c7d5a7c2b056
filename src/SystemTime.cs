/*
 * Turns the current or a given time into whole seconds since 1970-01-01 UTC; UnixTimeStamp returns
 * that count as a string.
 */
using UnityEngine;
using System;

public class SystemTime : ScriptableObject
{
    //基準となる時間
    //  ここから経過した秒数をタイムスタンプとして扱う
    private static DateTime UNIX_EPOCH = new DateTime( 1970, 1, 1, 0, 0, 0, 0 );
    
    /// <summary>
    /// 現在処理中の時間をUNIXタイムスタンプに変換する
    /// </summary>
    public static string UnixTimeStamp()
    {
        //システムの時間
        //  ここを演算して数字を投げる
        DateTime systemNow = DateTime.Now;

        return GetUnixTime( systemNow ).ToString();
    }

    /// <summary>
    /// 指定された時間をUNIXタイムスタンプに変換する
    /// </summary>
    public static long GetUnixTime( DateTime targetTime )
    {
        // The time is converted to UTC first so the result does not depend on the device's time
        // zone.
        targetTime = targetTime.ToUniversalTime();

        // UnixTimeStampへ変換する
        TimeSpan elapsedTime = targetTime - UNIX_EPOCH;
        // The cast truncates fractional seconds; for example, 1.9 seconds after the epoch gives 1.
        return (long)elapsedTime.TotalSeconds;
    }
}
