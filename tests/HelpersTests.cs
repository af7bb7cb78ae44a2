/*
 * Checks the static helpers on fixed inputs against exact expected values: time and countdown
 * strings, zero padding, the cached number strings, shuffling, angles, rotation about a point,
 * Unix time conversion and parsing the Android API level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The helpers and the cached number strings.
public class HelpersTests
{
    [Fact]
    public void TimeAndNumberStrings()
    {
        // 75.4567 s is 1 min 15 s; the milliseconds are truncated to 456, not rounded to 457.
        Assert.Equal("01'15\"456", Helpers.TimeString(75.4567f, true));
        Assert.Equal("01'15\"", Helpers.TimeString(75.4567f, false));
        Assert.Equal("00'03\"007", Helpers.TimeString(3.0075f, true));
        // A time of 0 is shown as dashes in the same layout.
        Assert.Equal("--'--\"---", Helpers.TimeString(0, true));
        Assert.Equal("--'--", Helpers.TimeString(0, false));
        Assert.Equal("07", Helpers.AddZeroToInt(7));
        Assert.Equal("12", Helpers.AddZeroToInt(12));
        // A float pads its whole part to two digits and keeps one decimal.
        Assert.Equal("03.5", Helpers.AddZeroToInt(3.5f));
        Assert.Equal("999", Strings.numbers[999]);
        Assert.Equal(1000, Strings.numbers.Length);
    }

    [Fact]
    public void CountDownShowsWhatIsLeftUntilTheTargetPasses()
    {
        DateTime now = DateTime.Now;
        // Hours go past 24 rather than rolling over into days.
        Assert.Equal("26:03:04", Helpers.CountDownString(now, now.AddHours(26).AddMinutes(3).AddSeconds(4), true));
        Assert.Equal("03:04", Helpers.CountDownString(now, now.AddMinutes(3).AddSeconds(4), false));
        // A target already in the past gives an empty string.
        Assert.Equal(string.Empty, Helpers.CountDownString(now, now.AddSeconds(-1), true));
    }

    [Fact]
    public void ShuffleKeepsEveryItem()
    {
        var list = new List<int>();
        for (int i = 0; i < 50; i++) list.Add(i);
        list.ShuffleList();
        var sorted = new List<int>(list);
        sorted.Sort();
        for (int i = 0; i < 50; i++) Assert.Equal(i, sorted[i]);
        // After shuffling 50 items, keeping the original order is practically impossible, so the
        // list must differ from the sorted copy.
        Assert.NotEqual(sorted, list);
    }

    [Fact]
    public void AnglesRotationsAndDates()
    {
        // The angle is signed: counterclockwise is positive, clockwise negative.
        Assert.Equal(90f, Helpers.GetAngle(Vector2.right, Vector2.up), 3);
        Assert.Equal(-90f, Helpers.GetAngle(Vector2.right, Vector2.down), 3);
        // Rotating (2,1) by 90 about z around (1,1) gives (1,2).
        Vector3 p = Helpers.RotateAroundPoint(new Vector3(2, 1, 0), new Vector3(1, 1, 0), new Vector3(0, 0, 90));
        Assert.Equal(1f, p.x, 3);
        Assert.Equal(2f, p.y, 3);
        Assert.Equal(new DateTime(2001, 9, 9, 1, 46, 40, DateTimeKind.Utc), Helpers.UnixTimeStampToDateTime(1000000000));
    }

    [Fact]
    public void AndroidApiVersionReadsTheNumberAfterItsPrefix()
    {
        // operatingSystem is static, so it is saved here and put back at the end.
        string os = SystemInfo.operatingSystem;
        SystemInfo.operatingSystem = "Android OS API-26";
        Assert.Equal(26, Helpers.AndroidApiVersion());
        SystemInfo.operatingSystem = "Android OS API-x";
        // A non-numeric suffix and a non-Android string both give 0.
        Assert.Equal(0, Helpers.AndroidApiVersion());
        SystemInfo.operatingSystem = "Linux";
        Assert.Equal(0, Helpers.AndroidApiVersion());
        SystemInfo.operatingSystem = os;
    }
}
