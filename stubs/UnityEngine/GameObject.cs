// Stand-in for the Unity engine's GameObject (not the real engine).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, asset;
		Transform tr;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) {
			this.name = name;
			tr = new Transform { go = this };
			components.Add(tr);
			Engine.objects.Add(this);
		}
		public GameObject(string name, params Type[] types) : this(name) {
			foreach (var t in types) AddComponent(t);
		}
		// An unregistered copy of g's own state, for Instantiate; its components are added by the caller.
		internal GameObject(GameObject g) {
			name = g.name;
			tag = g.tag;
			layer = g.layer;
			active = g.active;
		}

		public Transform transform => tr ??= (Transform)components.Find(c => c is Transform);
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy {
			get {
				var p = transform.parentT;
				return active && !destroyed && !asset && (p == null || p.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			bool now = activeInHierarchy;
			if (!was && now) Engine.Activate(this);
			else if (was && !now) Engine.Deactivate(this);
		}


		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb && activeInHierarchy) Engine.Wake(mb);
			return c;
		}

		public T GetComponent<T>() {
			foreach (var c in components) if (c is T t) return t;
			return default;
		}
		public Component GetComponent(Type type) {
			foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() {
			var l = new List<T>();
			foreach (var c in components) if (c is T t) l.Add(t);
			return l.ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			var l = new List<T>();
			Collect(l, includeInactive);
			return l.ToArray();
		}
		void Collect<T>(List<T> l, bool includeInactive) {
			if (!includeInactive && !activeInHierarchy) return;
			foreach (var c in components) if (c is T t) l.Add(t);
			foreach (var ch in transform.children) ch.gameObject.Collect(l, includeInactive);
		}

		public void SendMessage(string methodName) => Send(methodName, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => Send(methodName, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Send(methodName, value, true, options);
		public void SendMessage(string methodName, SendMessageOptions options) => Send(methodName, null, false, options);

		void Send(string m, object arg, bool hasArg, SendMessageOptions o) {
			bool found = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) found |= Engine.Call(c, m, arg, hasArg);
			if (!found && o == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + m + " has no receiver! (" + name + ")");
		}

		// An active object by name, or by a "Parent/Child" path ("/Root/Child" from a root).
		public static GameObject Find(string name) {
			string[] parts = name.Split('/');
			foreach (var g in Engine.objects.ToArray()) {
				if (!g.activeInHierarchy) continue;
				Transform t = g.transform;
				bool ok = true;
				for (int i = parts.Length - 1; i >= 0; i--) {
					if (i == 0 && parts[0] == "") { ok = t == null; break; }
					if (t == null || t.gameObject.name != parts[i]) { ok = false; break; }
					t = t.parentT;
				}
				if (ok) return g;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			foreach (var g in Engine.objects) if (g.tag == tag && g.activeInHierarchy) return g;
			return null;
		}
	}
}
