/*
 * Static maths and lookup helpers: range tests, membership checks, angle conversions, hex colour
 * parsing, clamping with optional wrap-around, stepping toward a target, and long min, max and
 * floor. No method keeps state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UniversalFunc{

	/// <summary>
	/// Inclusive at both ends and accepts the bounds in either order, so isBeetween(5, 10, 0) is
	/// true.
	/// </summary>
	public static bool isBeetween(float param,float a,float b)
	{
		return (param <= a && param >= b) || (param >= a && param <= b);
	}

	public static bool isExist(Transform transform,Transform[] list)
	{
		if (list == null)
			return false;
		for (int i = 0; i < list.Length; i++) {
			if(transform == list[i])
				return true;
		}
		return false;
	}

	public static bool isExist(string str,string[] strs)
	{
		if (strs == null)
			return false;
		for (int i = 0; i < strs.Length; i++) {
			if(str.Equals(strs[i]))
				return true;
		}
		return false;
	}

	public static Quaternion vector2toQuaternion(Vector2 vector,float offset)
	{
		// The constant converts radians to degrees, so a vector (0, 1) with offset 0 gives a 90
		// degree rotation about Z.
		float ro = offset + Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg ;
		return Quaternion.AngleAxis(ro, Vector3.forward);
	}

	public static float vector2ToAngle(Vector2 p_vector2)
	{
		float angle;
		if(p_vector2.x < 0)
		{
			// Atan2 is taken with x and y swapped, giving a clockwise angle from +Y; for negative
			// x this is negative and is shifted into 180..360.
			angle = 360 - (Mathf.Atan2(p_vector2.x, p_vector2.y) * Mathf.Rad2Deg * -1);
		}
		else
		{
			angle = Mathf.Atan2(p_vector2.x, p_vector2.y) * Mathf.Rad2Deg;
		}
		// Subtracting 90 and negating turns that into a counter-clockwise angle from +X: (1,0)
		// gives 0, (0,1) gives 90, (-1,0) gives 180.
		angle -= 90f;
		angle = -angle;
		if (angle >= 360) 
		{
			angle -= 360;
		}
		if (angle < 0) 
		{
			angle += 360;
		}
		return angle;
	}


	/// <summary>
	/// Gives the signed difference in -180..180; param 10 and origin 350 give -160, then -160 + 360
	/// = 200, then 200 - 180 = 20.
	/// </summary>
	public static float offsetOfAngle(float param,float origin)
	{
		float result = param - origin + 180;
		if(result >= 360) 
			result = result % 360;
		if (result < 0) 
		{
			result = result % 360;
			result+= 360;
		}
		result-=180;
		return result;
	}

	public static Color parseColor( string hexstring)
	{
		if (hexstring ==null)
			return new Color(1f,1f,1f,1f);
		
		if (hexstring.StartsWith("#"))
			hexstring = hexstring.Substring(1); // Remove #
		if (hexstring.StartsWith("0x"))
			hexstring = hexstring.Substring(2); // Remove 0x
		// After stripping the prefix, only 6 or 8 digits are accepted; null or any other length
		// yields opaque white, and non-hex digits make Byte.Parse throw.
		if (hexstring.Length != 6 && hexstring.Length != 8)
		{
			return new Color(1f,1f,1f,1f);
		}

		byte r = System.Byte.Parse(hexstring.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = System.Byte.Parse(hexstring.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = System.Byte.Parse(hexstring.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		byte a = hexstring.Length == 8 ?
			System.Byte.Parse (hexstring.Substring (6, 2), System.Globalization.NumberStyles.HexNumber) : (byte)0xff;

		return new Color32(r,g,b,a);
	}

	public static float clamp(float param,float bound1,float bound2,bool repeat)
	{
		float result = param;
		
		float smin = Math.Min(bound1,bound2);
		float smax = Math.Max(bound1,bound2);
		
		float sizerange = smax-smin;
		// A zero-width range returns bound1 directly; wrapping by a size of zero would otherwise
		// loop forever.
		if (sizerange == 0)
			return bound1;
		
		// With repeat, values wrap by the range size: bounds 0 and 360 turn 370 into 10 and -30
		// into 330.
		if (repeat) {
			while(result < smin)
				result += sizerange;
		
			while(result > smax)
				result -= sizerange;
		} else {
			if(result < smin)
				result = smin;
			else if(result > smax)
				result = smax;
		}
		
		return result;
	}

	/// <summary>
	/// Moves at most movesize toward end and snaps exactly onto it once within that distance.
	/// </summary>
	public static Vector2 moveTo(Vector2 start,Vector2 end,float movesize)
	{
		float dist = Vector2.Distance (start, end);
		if (dist <= movesize)
			return new Vector2 (end.x, end.y);
		return Vector2.Lerp (start, end, movesize / dist);
	}

	public static int laydau(float param)
	{
		// Zero counts as positive and returns 1.
		return param >= 0 ? 1 : -1;
	}

	public static long Min(long a,long b)
	{
		if (a < b)
			return a;
		return b;
	}

	public static long Max(long a,long b)
	{
		if (a > b)
			return a;
		return b;
	}

	/// <summary>
	/// The cast truncates toward zero, so negative inputs with a fraction are pushed down by one:
	/// -2.5 becomes -2, then -3, while -2.0 stays -2.
	/// </summary>
	public static long FloorToLong(double x) {
		if (x < 0.0 && x != (long)x) {
			return (long)x - 1;
		} else {
			return (long)x;
		}
	}
}
