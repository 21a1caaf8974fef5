// Stand-in for the Unity engine's Resources (not the real engine): the scene registers its prefabs; sounds are blank clips.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Resources {
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		// A registered GameObject becomes an asset (a prefab): out of the scene, never updated or found.
		public static void Register(string path, Object o) {
			registered[path] = o;
			if (o is GameObject g) Engine.MakeAsset(g);
		}

		public static Object Load(string path) {
			if (registered.TryGetValue(path, out var o)) return o;
			if (!path.StartsWith("sounds/", StringComparison.OrdinalIgnoreCase)) return null;
			var clip = new AudioClip { name = path.Substring(path.LastIndexOf('/') + 1) };
			registered[path] = clip;
			return clip;
		}
		public static T Load<T>(string path) where T : Object => Load(path) as T;

		internal static void Clear() => registered.Clear();
	}
}
