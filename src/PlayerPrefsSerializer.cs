/*
 * Turns an object into XML text with DataContractSerializer and stores it in PlayerPrefs under a
 * key, or reads it back. EncodeToBytes gives the same XML as UTF-8 bytes, which
 * LoadFromMemoryStream reads back.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using UnityEngine;

// Saves [Serializable] objects as XML text (DataContractSerializer: every field, no constructor needed).
public static class PlayerPrefsSerializer {
	public static void Save<T>(string key, T value) {
		PlayerPrefs.SetString(key, Encode(value));
	}

	public static T Load<T>(string key) {
		string s = PlayerPrefs.GetString(key, "");
		// A missing or empty key gives default(T), which is null for a class such as GameState.
		if (s == "") return default(T);
		using (XmlReader r = XmlReader.Create(new StringReader(s)))
			return (T)new DataContractSerializer(typeof(T)).ReadObject(r);
	}

	public static byte[] EncodeToBytes<T>(T value) {
		return Encoding.UTF8.GetBytes(Encode(value));
	}

	public static T LoadFromMemoryStream<T>(MemoryStream stream) {
		return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
	}

	static string Encode<T>(T value) {
		StringBuilder sb = new StringBuilder();
		using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
			new DataContractSerializer(typeof(T)).WriteObject(w, value);
		return sb.ToString();
	}
}
