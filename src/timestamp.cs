/*
 * Converts between DateTime values and unsigned seconds counted from 1970.
 */
#pragma warning disable 1591
using System;

public static class timestamp
{
	private static DateTime epochStart = new DateTime(1970, 1, 1);

	public static uint now()
	{
		return (uint)(DateTime.UtcNow - epochStart).TotalSeconds;
	}

	public static bool secondsPassedSince(uint secondsPassed, uint sinceTimeStamp)
	{
		// The difference is cast to int, so a timestamp slightly in the future gives a negative
		// age and the method returns false.
		return (int)(now() - sinceTimeStamp) > (int)secondsPassed;
	}

	/// <summary>
	/// No time-zone conversion is applied, so pass a UTC date for the result to match now().
	/// </summary>
	public static uint forDate(DateTime date)
	{
		return (uint)(date - epochStart).TotalSeconds;
	}

	public static DateTime unixTimeStampToDateTime(uint unixTimeStamp)
	{
		return epochStart.AddSeconds((int)unixTimeStamp);
	}

	public static TimeSpan unixTimeDiff(uint unixTimeStampEnd, uint unixTimeStampStart)
	{
		return unixTimeStampToDateTime(unixTimeStampEnd) - unixTimeStampToDateTime(unixTimeStampStart);
	}

	public static TimeSpan timeSpanElapsedSince(uint unixTimeStampStart)
	{
		return unixTimeStampToDateTime(now()) - unixTimeStampToDateTime(unixTimeStampStart);
	}

	public static int daysElapsedSince(uint unixTimeStampStart)
	{
		// Counts whole days only, so 47 hours gives 1.
		return timeSpanElapsedSince(unixTimeStampStart).Days;
	}

	public static int currentUtcYear()
	{
		return DateTime.UtcNow.Year;
	}
}
