/*
 * Colour and number conversions. parseColor accepts the hex strings that ColorToString produces,
 * and the number parsers return 0 instead of throwing on bad input.
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Parse
{
    public static Color parseColor(string hexstring)
    {
        if (hexstring == null)
        {
            // Null and lengths other than 6 or 8 both give opaque white; non-hex characters of the
            // right length make byte.Parse throw.
            return new Color(1, 1, 1, 1);
        }
        if (hexstring.StartsWith("#"))
        {
            hexstring = hexstring.Substring(1);
        }
        if (hexstring.StartsWith("0x"))
        {
            hexstring = hexstring.Substring(2);
        }
        if (hexstring.Length != 6 && hexstring.Length != 8)
        {
            return new Color(1, 1, 1, 1);
        }
        byte red = byte.Parse(hexstring.Substring(0, 2), NumberStyles.HexNumber);
        byte green = byte.Parse(hexstring.Substring(2, 2), NumberStyles.HexNumber);
        byte blue = byte.Parse(hexstring.Substring(4, 2), NumberStyles.HexNumber);
        byte alpha = hexstring.Length == 8 ? byte.Parse(hexstring.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
        return new Color32(red, green, blue, alpha);
    }
    public static string ColorToString(Color c)
    {
        Color32 c32 = c;
        // Alpha is written only when the colour is not fully opaque, so Color(1,0,0,1) gives
        // "FF0000" and Color(1,0,0,0) gives "FF000000", both lengths that parseColor accepts.
        return c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2") + (c.a >= 1 ? string.Empty : c32.a.ToString("X2"));
    }
    public static int parseInt(string str)
    {
        int result = 0;
        // On failure TryParse sets result to 0, so the initial value is overwritten either way.
        int.TryParse(str, out result);
        return result;
    }
    public static long parseLong(string str)
    {
        long result = 0;
        long.TryParse(str, out result);
        return result;
    }
    public static float parseFloat(string str)
    {
        float result = 0;
        // Parsing uses the current culture, so the decimal separator it accepts depends on the
        // device's locale.
        float.TryParse(str, out result);
        return result;
    }
    public static double parseDouble(string str)
    {
        double result = 0;
        double.TryParse(str, out result);
        return result;
    }
}
