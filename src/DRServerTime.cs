/*
 * Estimates the current server time from the last value received. Setting Time records that value
 * together with the local clock. Reading it adds the local time elapsed since then, clamped to
 * between zero and 24 hours, so moving the local clock back never makes the result earlier than
 * the received value.
 */
using System;
using UnityEngine;

public class DRServerTime
{
    private static DateTime _lastServerTime;
    private static DateTime _lastLocalTime;

    private static readonly TimeSpan minTimeSpan = new TimeSpan(0,0,0);
    private static readonly TimeSpan maxTimeSpan = new TimeSpan(24,0,0);

    public static DateTime Time
    {
        get
        {
            TimeSpan timeDiff = DateTime.Now - _lastLocalTime;

            if(maxTimeSpan < timeDiff)
            {
                timeDiff = maxTimeSpan;
            }
            else if (minTimeSpan > timeDiff)
            {
                timeDiff = minTimeSpan;
            }

            return _lastServerTime + timeDiff;
        }
        set
        {
            _lastServerTime = value;
            _lastLocalTime = DateTime.Now;
        }
    }
}
