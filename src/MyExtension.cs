/*
 * Small extension helpers: a dictionary lookup that returns the default value on a miss,
 * Euler-angle normalisation, direction-to-Euler conversion, and number formatting with short
 * suffixes.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MyExtension
{
    public static Tvalue TryGetValue<Tkey, Tvalue>(this Dictionary<Tkey, Tvalue> dic, Tkey key)
    {
        // A missing key leaves value at default(Tvalue), so callers get null or zero instead of an
        // exception.
        dic.TryGetValue(key, out Tvalue value);
        return value;
    }

    public static Vector3 ClampAngle180(this Vector3 angle)
    {
        // Each component above 180 is shifted once by -360, so 270 becomes -90. Values at or below
        // 180 stay unchanged, and 540 would only reach 180.
        if (angle.x > 180)
        {
            angle.x = angle.x - 360;
        }
        if (angle.z > 180)
        {
            angle.z = angle.z - 360;
        }
        if (angle.y > 180)
        {
            angle.y = angle.y - 360;
        }
        return angle;
    }

    public static Vector3 ForwardToAngle(this Vector3 angle)
    {
        // A zero vector is returned as is, because LookRotation needs a non-zero direction.
        if (angle == Vector3.zero)
            return angle;
        return Quaternion.LookRotation(angle).eulerAngles;
    }

    public static string FormatNum(decimal coin, int fixNum = 2)
    {
        string temp = string.Empty;
        // Builds a fixed-point format string. The default of 2 gives "f2".
        string fix = "f" + fixNum.ToString();
        // Thresholds are tested from largest to smallest. For example, 1234567 with fixNum 2
        // divides by 1E6 and gives "1.23m".
        if (coin >= 1E27m)
        {
            var a = coin / 1E27m;
            temp = a.ToString(fix) + "ae";
        }
        else if (coin >= 1E24m)
        {
            var a = coin / 1E24m;
            temp = a.ToString(fix) + "ad";
        }
        else if (coin >= 1E21m)
        {
            var a = coin / 1E21m;
            temp = a.ToString(fix) + "ac";
        }
        else if (coin >= 1E18m)
        {
            var a = coin / 1E18m;
            temp = a.ToString(fix) + "ab";
        }
        else if (coin >= 1E15m)
        {
            var a = coin / 1E15m;
            temp = a.ToString(fix) + "aa";
        }
        else if (coin >= 1E12m)
        {
            var a = coin / 1E12m;
            temp = a.ToString(fix) + "t";
        }
        else if (coin >= 1E9m)
        {
            var a = coin / 1E9m;
            temp = a.ToString(fix) + "b";
        }
        else if (coin >= 1E6m)
        {
            var a = coin / 1E6m;
            temp = a.ToString(fix) + "m";
        }
        else if (coin >= 1E3m)
        {
            var a = coin / 1E3m;
            temp = a.ToString(fix) + "k";
        }
        else
        {
            // Values below 1000, including negatives, are rounded to a whole number with no
            // suffix.
            temp = coin.ToString("0");
        }
        return temp;
    }
}
