// Stand-in for Anti-Cheat Toolkit's obscured types and ObscuredPrefs (not the real library): values are kept plainly, no encryption.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes {
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt> {
		int value;
		public static implicit operator ObscuredInt(int v) => new ObscuredInt { value = v };
		public static implicit operator int(ObscuredInt o) => o.value;
		public static ObscuredInt operator ++(ObscuredInt o) => o.value + 1;
		public static ObscuredInt operator --(ObscuredInt o) => o.value - 1;
		public bool Equals(ObscuredInt o) => value == o.value;
		public override bool Equals(object o) => o is ObscuredInt i && Equals(i);
		public override int GetHashCode() => value.GetHashCode();
		public override string ToString() => value.ToString();
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat> {
		float value;
		public static implicit operator ObscuredFloat(float v) => new ObscuredFloat { value = v };
		public static implicit operator float(ObscuredFloat o) => o.value;
		public bool Equals(ObscuredFloat o) => value.Equals(o.value);
		public override bool Equals(object o) => o is ObscuredFloat f && Equals(f);
		public override int GetHashCode() => value.GetHashCode();
		public override string ToString() => value.ToString();
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool> {
		bool value;
		public static implicit operator ObscuredBool(bool v) => new ObscuredBool { value = v };
		public static implicit operator bool(ObscuredBool o) => o.value;
		public bool Equals(ObscuredBool o) => value == o.value;
		public override bool Equals(object o) => o is ObscuredBool b && Equals(b);
		public override int GetHashCode() => value.GetHashCode();
		public override string ToString() => value.ToString();
	}

	[Serializable]
	public sealed class ObscuredString : IEquatable<ObscuredString> {
		readonly string value;
		ObscuredString(string v) { value = v; }
		public static implicit operator ObscuredString(string v) => v == null ? null : new ObscuredString(v);
		public static implicit operator string(ObscuredString o) => o?.value;
		public bool Equals(ObscuredString o) => o is not null && value == o.value;
		public override bool Equals(object o) => o is ObscuredString s && Equals(s);
		public override int GetHashCode() => value.GetHashCode();
		public override string ToString() => value;
	}

	// Stores plain values through PlayerPrefs under the same keys (a long as its text).
	public static class ObscuredPrefs {
		/// <summary>
		/// Does nothing here: the key is dropped, whereas the real ObscuredPrefs uses it to encrypt
		/// what it stores.
		/// </summary>
		public static void SetNewCryptoKey(string key) {}
		public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
		public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
		public static float GetFloat(string key, float defaultValue = 0) => PlayerPrefs.GetFloat(key, defaultValue);
		public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
		public static long GetLong(string key, long defaultValue = 0) => long.TryParse(PlayerPrefs.GetString(key, ""), out long v) ? v : defaultValue;
		public static void SetLong(string key, long value) => PlayerPrefs.SetString(key, value.ToString());
		public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);
		public static void Save() => PlayerPrefs.Save();
	}
}
