/*
 * Extension methods that turn a DateTime into seconds or milliseconds since the Unix epoch, either
 * as text or as a double.
 */
using System;

public static class DateTimeExtensions
{
    static readonly DateTimeOffset UnixEpoch = new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero);
    public static string ToStringUnixTime(this DateTime dateTime)
    {
        DateTimeOffset dateTimeOffset = new DateTimeOffset(dateTime.ToUniversalTime());
        return dateTimeOffset.ToUnixTimeSeconds().ToString();
    }

    public static string ToStringUnixTimeMilliSeconds(this DateTime dateTime)
    {
        DateTimeOffset dateTimeOffset = new DateTimeOffset(dateTime.ToUniversalTime());
        return dateTimeOffset.ToUnixTimeMilliseconds().ToString();
    }

    public static double ToUnixTimestamp(this DateTime date)
    {
        // Subtracting a DateTimeOffset converts date implicitly, treating it as local unless its
        // Kind is Utc. The string methods instead call ToUniversalTime explicitly.
        return (date - UnixEpoch).TotalSeconds;
    }

    public static double ToUnixTimeMilliSeconds(this DateTime date)
    {
        return (date - UnixEpoch).TotalMilliseconds;
    }
}
