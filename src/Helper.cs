/*
 * Extension helpers for parity, depth-first child search by name, 2D vector rotation and formatted
 * StringBuilder lines.
 */
using System;
using System.Text;
using UnityEngine;

public static class Helper
{
    public static bool IsOdd(this int num)
    {
        // Tests for a nonzero remainder, so negatives work too: -3 % 2 is -1, which counts as odd.
        return !(num % 2 == 0);
    }

    /// <summary>
    /// Searches depth first, testing each child before descending into it, and returns the first
    /// match in that order or null; parent itself is never compared.
    /// </summary>
    public static Transform FindChildRecursively(this Transform parent, string name)
    {
        int cnt = parent.childCount;
        for (int i = 0; i < cnt; i++)
        {
            var tr = parent.GetChild(i);
            if (tr.name == name)
                return tr;
            else
            {
                var search = FindChildRecursively(tr, name);
                if (search != null) return search;
            }
        }
        return null;
    }

    public static Vector2 Rotate(this Vector2 v, float degrees)
    {
        return RotateRadians(v, degrees * Mathf.Deg2Rad);
    }

    /// <summary>
    /// Counterclockwise rotation: (1, 0) rotated by 90 degrees gives about (0, 1), with small float
    /// error.
    /// </summary>
    public static Vector2 RotateRadians(this Vector2 v, float radians)
    {
        var ca = (float)Math.Cos(radians);
        var sa = (float)Math.Sin(radians);
        return new Vector2(ca * v.x - sa * v.y, sa * v.x + ca * v.y);
    }

    /// <summary>
    /// Each overload returns the same builder so calls can be chained.
    /// </summary>
    public static StringBuilder AppendLineFormat(this StringBuilder builder, string format, object arg0)
    {
        builder.AppendLine(string.Format(format, arg0));
        return builder;
    }

    public static StringBuilder AppendLineFormat(this StringBuilder builder, string format, object arg0, object arg1)
    {
        builder.AppendLine(string.Format(format, arg0, arg1));
        return builder;
    }

    public static StringBuilder AppendLineFormat(this StringBuilder builder, string format, object arg0, object arg1, object arg2)
    {
        builder.AppendLine(string.Format(format, arg0, arg1, arg2));
        return builder;
    }

    public static StringBuilder AppendLineFormat(this StringBuilder builder, string format, params object[] args)
    {
        builder.AppendLine(string.Format(format, args));
        return builder;
    }
}
