using System.Globalization;
using UnityEngine;

// Small helpers the scripts call on numbers and vectors.
public static class Extensions {
	// Maps value from [from1, to1] onto [from2, to2], clamped to the ends of the target range.
	public static float RemapClamped(this float value, float from1, float to1, float from2, float to2) {
		float t = (value - from1) / (to1 - from1);
		if (t < 0f) t = 0f;
		if (t > 1f) t = 1f;
		return from2 + (to2 - from2) * t;
	}

	// 1500 -> "1,500"
	public static string ToCommaString(this int value) {
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	public static string ToCommaString(this float value) {
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}

	// 1.25 -> "1.25", 1.5 -> "1.5", 2500 -> "2,500"
	public static string ToCommaStringDecimal(this int value) {
		return value.ToString("#,0.##", CultureInfo.InvariantCulture);
	}

	public static string ToCommaStringDecimal(this float value) {
		return value.ToString("#,0.##", CultureInfo.InvariantCulture);
	}

	public static Vector3 MoveXTo(this Vector3 v, float x) {
		v.x = x;
		return v;
	}

	public static Vector3 MoveYTo(this Vector3 v, float y) {
		v.y = y;
		return v;
	}

	public static Vector3 AddXTo(this Vector3 v, float dx) {
		v.x += dx;
		return v;
	}

	public static Vector3 AddYTo(this Vector3 v, float dy) {
		v.y += dy;
		return v;
	}
}
