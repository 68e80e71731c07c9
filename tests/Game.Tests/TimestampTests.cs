/*
 * Checks the timestamp helpers: a date to Unix seconds and back, the TimeSpan between two stamps,
 * and secondsPassedSince either side of now.
 */
using System;
using Xunit;

public class TimestampTests
{
    [Fact]
    public void DatesRoundTripThroughUnixStamps()
    {
        DateTime date = new DateTime(2020, 2, 29, 12, 30, 0);
        uint stamp = timestamp.forDate(date);
        // 2020-01-01 is 1577836800; 59 days and 12.5 hours later gives 1582979400, so the date is
        // read as UTC.
        Assert.Equal(1582979400u, stamp);
        Assert.Equal(date, timestamp.unixTimeStampToDateTime(stamp));
        Assert.Equal(TimeSpan.FromDays(1), timestamp.unixTimeDiff(stamp + 86400, stamp));
    }

    [Fact]
    public void AStampInTheFutureHasNotPassed()
    {
        Assert.False(timestamp.secondsPassedSince(10, timestamp.now() + 100));
        Assert.True(timestamp.secondsPassedSince(10, timestamp.now() - 100));
    }
}
