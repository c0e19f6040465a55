/*
 * String conversions: hex colour parsing, number parsing that yields 0 instead of throwing, and
 * formatting a second count as a clock string.
 */
using UnityEngine;
using System.Globalization;

public static class FuncStr
{
    public static Color parseColor(string hexstring)
    {
        if (hexstring == null)
        {
            // Null and strings of the wrong length both fall back to opaque white.
            return new Color(1, 1, 1, 1);
        }

        if (hexstring.StartsWith("#"))
        {
            hexstring = hexstring.Substring(1);
        }
        // Both prefixes are stripped in turn, so "#0xFF0000" is also accepted.
        if (hexstring.StartsWith("0x"))
        {
            hexstring = hexstring.Substring(2);
        }

        if (hexstring.Length != 6 && hexstring.Length != 8)
        {
            return new Color(1, 1, 1, 1);
        }

        // A string of the right length with non-hex characters still makes byte.Parse throw.
        byte red = byte.Parse(hexstring.Substring(0, 2), NumberStyles.HexNumber);
        byte green = byte.Parse(hexstring.Substring(2, 2), NumberStyles.HexNumber);
        byte blue = byte.Parse(hexstring.Substring(4, 2), NumberStyles.HexNumber);
        // Six digits mean opaque; "FF8000" yields (255, 128, 0, 255).
        byte alpha = hexstring.Length == 8 ? byte.Parse(hexstring.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
        return new Color32(red, green, blue, alpha);
    }
    public static int parseInt(string str)
    {
        int result;
        // TryParse leaves 0 on failure, so bad input and "0" look the same.
        int.TryParse(str, out result);
        return result;
    }
    public static long parseLong(string str)
    {
        long result;
        long.TryParse(str, out result);
        return result;
    }
    public static double parseDouble(string str)
    {
        double result;
        double.TryParse(str, out result);
        return result;
    }

    public static string secondToString (float time)
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(time);
        string answer=  string.Empty;
        // Days are folded into the hour field: 90061 s is 1 day 1 h 1 min 1 s and prints
        // "25:01:01".
        if (t.Days != 0 || t.Hours != 0)
        {
           answer = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Days*24 + t.Hours, t.Minutes, t.Seconds);
        }
        else
        {
            // Below one hour only minutes and seconds are shown: 125 s prints "02:05".
            answer = string.Format("{0:D2}:{1:D2}",  t.Minutes, t.Seconds);
        }
        return answer;
    }
}
