// Stand-in for the Unity engine's PlayerPrefs (not the real engine): PlayerPrefs.txt in the data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> data = new Dictionary<string, object>();
		static string folder;

		// File: one key a line, "i|f|s <tab> key <tab> value", with \\ \t \n \r escaped.
		public static void Open(string dir) {
			folder = dir;
			data.Clear();
			string file = Path.Combine(dir, "PlayerPrefs.txt");
			if (!File.Exists(file)) return;
			foreach (var line in File.ReadAllLines(file)) {
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string k = Unescape(p[1]), v = Unescape(p[2]);
				data[k] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
					: p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
			}
		}

		public static void Save() {
			// Nothing is written until Open has given a folder, and then only when Save is called;
			// Unity also writes its preferences when the application quits.
			if (folder == null) return;
			Directory.CreateDirectory(folder);
			var sb = new StringBuilder();
			var keys = new List<string>(data.Keys);
			keys.Sort(string.CompareOrdinal);
			foreach (var k in keys) {
				object v = data[k];
				string t = v is int ? "i" : v is float ? "f" : "s";
				string s = v is float f ? f.ToString("R", CultureInfo.InvariantCulture) : v is int i ? i.ToString(CultureInfo.InvariantCulture) : (string)v;
				sb.Append(t).Append('\t').Append(Escape(k)).Append('\t').Append(Escape(s)).Append('\n');
			}
			string file = Path.Combine(folder, "PlayerPrefs.txt");
			File.WriteAllText(file + ".tmp", sb.ToString());
			File.Move(file + ".tmp", file, true);
		}

		public static int GetInt(string key, int defaultValue = 0) => data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0) => data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue = "") => data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) { data[key] = value; }
		public static void SetFloat(string key, float value) { data[key] = value; }
		public static void SetString(string key, string value) { data[key] = value ?? ""; }
		public static void DeleteKey(string key) { data.Remove(key); }

		internal static void Clear() {
			data.Clear();
			folder = null;
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s) {
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
