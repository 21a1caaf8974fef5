// Stand-in for Stan's iOS Native iCloud key-value store (not the real library): one file per key in a folder, answers on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ISN_Result {
	public bool IsSucceeded { get; }
	public ISN_Result(bool succeeded) { IsSucceeded = succeeded; }
}

public class iCloudData {
	public string key;
	public byte[] bytesValue;
	public iCloudData(string key, byte[] bytes) { this.key = key; bytesValue = bytes; }
	public bool IsEmpty => bytesValue == null || bytesValue.Length == 0;
}

public class iCloudManager {
	// Stand-in only: the folder of the cloud store (the start program sets it); null keeps it in memory.
	public static string folder;
	static readonly Dictionary<string, byte[]> memory = new Dictionary<string, byte[]>();

	public static event Action<ISN_Result> OnCloundInitAction;
	public static event Action<iCloudData> OnCloudDataReceivedAction;

	static iCloudManager single;
	public static iCloudManager instance => single ??= new iCloudManager();
	public static iCloudManager Instance => instance;

	static iCloudManager() {
		Engine.onReset += () => {
			folder = null;
			memory.Clear();
			OnCloundInitAction = null;
			OnCloudDataReceivedAction = null;
		};
	}

	public void init() => Engine.Later(() => OnCloundInitAction?.Invoke(new ISN_Result(true)));

	public void setData(string key, byte[] data) {
		if (folder == null) {
			memory[key] = data;
			return;
		}
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, key), data);
	}

	// The answer (empty when the key has no value) arrives through OnCloudDataReceivedAction.
	public void requestDataForKey(string key) => Engine.Later(() => OnCloudDataReceivedAction?.Invoke(new iCloudData(key, read(key))));

	static byte[] read(string key) {
		if (folder == null) return memory.TryGetValue(key, out byte[] b) ? b : null;
		string path = Path.Combine(folder, key);
		return File.Exists(path) ? File.ReadAllBytes(path) : null;
	}
}
