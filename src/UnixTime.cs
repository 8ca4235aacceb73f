/*
 * Converts between whole UNIX seconds and DateTime. Now truncates the UTC time since the epoch,
 * and FromUnixTime returns local time, not UTC.
 */
using System;

/// <summary>
/// UNIX時間 (秒) と DateTime の変換
/// </summary>
public static class UnixTime
{
	private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static long Now()
	{
		return (long)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
	}

	public static DateTime FromUnixTime(long unixTime)
	{
		return UnixEpoch.AddSeconds(unixTime).ToLocalTime();
	}
}
