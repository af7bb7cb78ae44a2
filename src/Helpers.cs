/*
 * Static helpers for shuffling lists in place, getting a signed angle between 2D vectors,
 * converting Unix seconds to a UTC DateTime, formatting elapsed times and countdowns as
 * zero-padded text, rotating points about a pivot, and reading the Android API level from the OS
 * description. The time formatters build their text through
 * StringOperationUtil.OptimizedStringOperation from the shared character and string fields below.
 */
using Rewired;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Helpers
{
    /// <summary>
    /// One generator shared by every ShuffleList call, so successive shuffles draw from a single
    /// sequence.
    /// </summary>
    static System.Random rng = new System.Random();

    /// <summary>
    /// Fisher-Yates shuffle
    /// </summary>
    public static void ShuffleList<T>(this List<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // k is drawn from 0..n inclusive, so an element may swap with itself; for a list of 3,
            // n=2 picks from 0..2, then n=1 picks from 0..1.
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }


    /// <summary>
    /// A cached one-second yield instruction that coroutines can reuse.
    /// </summary>
    public static WaitForSeconds waitOneSecond = new WaitForSeconds(1f);

    public static float GetAngle(Vector2 v1, Vector2 v2)
    {
        // The sign of the 2D cross product gives the direction, and Vector2.Angle is unsigned (0
        // to 180), so the result runs from -180 to 180; for v1=(1,0) and v2=(0,1) the cross
        // product is 1, giving +90. Mathf.Sign returns 1 for zero, so collinear vectors give a
        // positive angle.
        float sign = Mathf.Sign(v1.x * v2.y - v1.y * v2.x);
        return Vector2.Angle(v1, v2) * sign;
    }

    public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {

        // Unix timestamp is seconds past epoch
        DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        // Fractional seconds are kept, and the result's Kind stays Utc.
        dateTime = dateTime.AddSeconds(unixTimeStamp);
        return dateTime;
    }


    public static string milliTime = "--'--\"---";
    public static string normalTime = "--'--";
    public static string zero = "0";
    public static char singleQuote = '\'';
    public static char doubleQuote = '\"';
    public static char space = ' ';
    public static string slash = " / ";
    public static char dash = '-';

    public static string TimeString(float t, bool showMilli)
    {
        // An exact zero returns the placeholder pattern instead of "00'00".
        if (t == 0)
        {
            if (showMilli)
            {
                return milliTime;
            }
            else
            {
                return normalTime;
            }
        }

        StringOperationUtil.OptimizedStringOperation oso = StringOperationUtil.OptimizedStringOperation.i;

        // For t=75.25: minute=1, second=15, milli=250, giving 01'15"250 with milliseconds shown.
        // Minutes are not wrapped into hours.
        int minute = Mathf.FloorToInt(t / 60);
        int second = Mathf.FloorToInt(t - (minute * 60));
        int milli = Mathf.FloorToInt((t - Mathf.FloorToInt(t)) * 1000);

        if (minute < 10)
        {
            oso += zero + minute;
        }
        else
        {
            oso += minute;
        }

        oso += singleQuote;

        if (second < 10)
        {
            oso += zero + second;
        }
        else
        {
            oso += second;
        }

        oso += doubleQuote;

        if (showMilli)
        {
            // Pads milliseconds to three digits, so 5 becomes 005 and 50 becomes 050.
            if (milli < 10)
            {
                oso += zero + zero + milli;
            }
            else if (milli < 100)
            {
                oso += zero + milli;
            }
            else
            {
                oso += milli;
            }
        }

        return oso;
    }


    public static string AddZeroToInt(int val)
    {
        StringOperationUtil.OptimizedStringOperation oso = StringOperationUtil.OptimizedStringOperation.i;

        if (val < 10)
        {
            oso += zero + val;
        }
        else
        {
            oso += val;
        }

        return oso;
    }


    /// <summary>
    /// Float overload: 5.5 becomes 05.5, since the value is appended without rounding.
    /// </summary>
    public static string AddZeroToInt(float val)
    {
        StringOperationUtil.OptimizedStringOperation oso = StringOperationUtil.OptimizedStringOperation.i;

        if (val < 10)
        {
            oso += zero + val;
        }
        else
        {
            oso += val;
        }

        return oso;
    }

    public static string CountDownString(DateTime currentTime, DateTime timeToReach, bool showHours)
    {
        string outputString = string.Empty;

        // The check uses DateTime.Now rather than currentTime, and an empty string comes back once
        // the target has passed.
        if (DateTime.Compare(timeToReach, DateTime.Now) > 0)
        {
            var result = timeToReach.Subtract(currentTime);

            if (showHours)
            {
                // TotalHours is truncated to int, so hours are not limited to 24; 26h30m gives
                // 26:30:00.
                outputString += AddZeroToInt((int)(result.TotalHours)) + ":";
            }

            outputString += AddZeroToInt(result.Minutes) + ":" + AddZeroToInt(result.Seconds);

            return outputString;
        }

        return string.Empty;
    }

    public static Vector3 RotateAroundPoint(Vector3 point, Vector3 pivot, Quaternion angle)
    {
        // Moves the point into pivot-relative space, rotates that offset, then moves it back.
        return angle * (point - pivot) + pivot;
    }

    public static Vector3 RotateAroundPoint(Vector3 point, Vector3 pivot, Vector3 angle)
    {
        // The Vector3 is read as Euler angles in degrees.
        return Quaternion.Euler(angle) * (point - pivot) + pivot;
    }

    public static int AndroidApiVersion()
    {
        var info = SystemInfo.operatingSystem;

        // After the prefix is stripped, TryParse leaves 0 if any other text remains, so 0 is
        // returned both when the prefix is missing and when parsing fails.
        if (info.Contains("Android OS API-"))
        {
            info = info.Replace("Android OS API-", string.Empty);
            int androidVersion = 0;
            int.TryParse(info, out androidVersion);
            Debug.Log("Android version : " + androidVersion);

            return androidVersion;
        }

        return 0;
    }
}
