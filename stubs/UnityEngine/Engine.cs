// Stand-in for the Unity engine's player loop (not the real engine): the start program and tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static float frameStep = 1 / 30f;
		public static bool quitRequested;
		public static event Action onReset, onFrame;

		internal static double now;
		static List<Action> later = new List<Action>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
		const double Eps = 1e-6;

		public static void Reset() {
			foreach (var g in objects.ToArray()) {
				g.destroyed = true;
				foreach (var c in g.components) c.destroyed = true;
			}
			objects.Clear();
			now = 0;
			Time.frameCount = 0;
			Time.deltaTime = frameStep;
			routines.Clear();
			later.Clear();
			doomed.Clear();
			PlayerPrefs.Clear();
			Input.Clear();
			Resources.Clear();
			Screen.width = 1080;
			Screen.height = 1920;
			Application.targetFrameRate = -1;
			quitRequested = false;
			onReset?.Invoke();
		}

		public static void Step() {
			Time.frameCount++;
			Time.deltaTime = frameStep;
			now += frameStep;
			Input.up.UnionWith(Input.pressed);
			Input.pressed.Clear();

			var acts = later;
			later = new List<Action>();
			foreach (var a in acts) a();

			var snap = objects.ToArray();
			foreach (var g in snap) Each(g, mb => !mb.started, mb => { mb.started = true; Call(mb, "Start"); });
			foreach (var g in snap) Each(g, mb => mb.started, mb => Call(mb, "Update"));

			foreach (var c in routines.ToArray()) {
				if (c.done) continue;
				if (!c.owner || c.owner.gameObject == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
				if (c.frame >= Time.frameCount || now + Eps < c.resumeAt || (c.waitFor != null && !c.waitFor.done)) continue;
				Advance(c);
			}
			routines.RemoveAll(c => c.done);

			onFrame?.Invoke();

			foreach (var d in doomed.ToArray())
				if (now + Eps >= d.at) {
					doomed.Remove(d);
					Kill(d.obj);
				}
			Input.up.Clear();
		}

		static void Each(GameObject g, Func<MonoBehaviour, bool> when, Action<MonoBehaviour> act) {
			if (!g.activeInHierarchy) return;
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken && mb.enabled && g.activeInHierarchy && when(mb)) act(mb);
		}

		public static void Run(float seconds) {
			double end = now + seconds;
			while (now + Eps < end) Step();
		}

		public static void Later(Action a) => later.Add(a);

		// Input as a finger gives it: at the object's screen point.
		public static void Tap(GameObject go) {
			if (!go || !go.activeInHierarchy) return;
			PointAt(go);
			Mouse(go, "OnMouseDown");
			Mouse(go, "OnMouseUp");
			Mouse(go, "OnMouseUpAsButton");
		}

		public static void Drag(GameObject go, float x, float y) {
			if (!go || !go.activeInHierarchy) return;
			PointAt(go);
			Mouse(go, "OnMouseDown");
			Input.mousePosition = new Vector3(x, y, 0);
			Mouse(go, "OnMouseDrag");
			Mouse(go, "OnMouseUp");
		}

		static void PointAt(GameObject go) {
			var cam = Camera.main;
			if (cam == null) return;
			Vector3 p = cam.WorldToScreenPoint(go.transform.position);
			Input.mousePosition = new Vector3(p.x, p.y, 0);
		}

		/// <summary>
		/// Calls every enabled behaviour on the object, with no collider or raycast; Unity sends
		/// mouse messages only to an object whose collider is hit.
		/// </summary>
		static void Mouse(GameObject go, string message) {
			if (!go || !go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Call(mb, message);
		}

		public static void PressKey(KeyCode k) => Input.pressed.Add(k);

		public static void ApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused, true);

		public static void ApplicationQuit() {
			Broadcast("OnApplicationQuit", null, false);
			PlayerPrefs.Save();
		}

		static void Broadcast(string message, object arg, bool hasArg) {
			foreach (var g in objects.ToArray())
				if (g.activeInHierarchy)
					foreach (var c in g.components.ToArray())
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, message, arg, hasArg);
		}

		// ---- lifecycle (used by the stand-in's own types) ----

		internal static void Activate(GameObject g) {
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed && g.activeInHierarchy) Wake(mb);
			foreach (var ch in g.transform.children.ToArray())
				if (ch.gameObject.activeSelf && g.activeInHierarchy) Activate(ch.gameObject);
		}

		internal static void Wake(MonoBehaviour mb) {
			if (!mb.awoken) {
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		internal static void Deactivate(GameObject g) {
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && mb.enabled) Call(mb, "OnDisable");
			foreach (var r in routines)
				if (r.owner.gameObject == g) r.done = true;
			foreach (var ch in g.transform.children.ToArray())
				if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
		}

		internal static void MakeAsset(GameObject g) {
			g.asset = true;
			g.transform.Attach(null);
			Unlist(g);
		}
		static void Unlist(GameObject g) {
			objects.Remove(g);
			foreach (var ch in g.transform.children) Unlist(ch.gameObject);
		}

		internal static void DestroyLater(Object o, float t) => doomed.Add((o, now + t));

		internal static void Kill(Object o) {
			if (o.destroyed) return;
			if (o is GameObject g) {
				if (g.activeInHierarchy) Deactivate(g);
				KillTree(g);
				g.transform.Attach(null);
			} else if (o is Component c) {
				if (c is Transform) {
					Debug.LogError("Destroying the Transform component is not allowed.");
					return;
				}
				if (c is MonoBehaviour mb && mb.awoken) {
					if (mb.enabled && c.gameObject != null && c.gameObject.activeInHierarchy) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
				c.gameObject?.components.Remove(c);
				c.destroyed = true;
			} else o.destroyed = true;
		}

		static void KillTree(GameObject g) {
			foreach (var ch in g.transform.children.ToArray()) KillTree(ch.gameObject);
			foreach (var c in g.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
			foreach (var c in g.components) c.destroyed = true;
			g.destroyed = true;
			objects.Remove(g);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e) {
			if (e == null) throw new ArgumentNullException(nameof(e));
			if (mb.gameObject == null || !mb.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb };
			c.stack.Push(e);
			routines.Add(c);
			Advance(c);
			return c;
		}

		// Runs the coroutine to its next wait: null = next frame, WaitForSeconds, a nested IEnumerator or Coroutine.
		static void Advance(Coroutine c) {
			c.waitFor = null;
			while (!c.done) {
				IEnumerator e = c.stack.Peek();
				bool more;
				// An exception ends the coroutine and propagates out of Step; Unity logs it and
				// the frame carries on.
				try { more = e.MoveNext(); } catch { c.done = true; throw; }
				if (c.done) return;
				if (!more) {
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator nested) {
					c.stack.Push(nested);
					continue;
				}
				c.frame = Time.frameCount;
				c.resumeAt = y is WaitForSeconds w ? now + w.seconds : now;
				c.waitFor = y as Coroutine;
				return;
			}
		}

		// ---- messages: methods found by name on any visibility, cached per type ----

		static readonly Dictionary<(Type, string), (MethodInfo m0, MethodInfo m1)> messages = new Dictionary<(Type, string), (MethodInfo, MethodInfo)>();

		internal static bool Call(object target, string name, object arg = null, bool hasArg = false) {
			Type type = target.GetType();
			if (!messages.TryGetValue((type, name), out var found)) {
				for (var t = type; t != null && t != typeof(object) && found.m0 == null && found.m1 == null; t = t.BaseType)
					foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name != name || m.IsGenericMethodDefinition) continue;
						int n = m.GetParameters().Length;
						if (n == 0 && found.m0 == null) found.m0 = m;
						else if (n == 1 && found.m1 == null) found.m1 = m;
					}
				messages[(type, name)] = found;
			}
			MethodInfo method = hasArg ? found.m1 ?? found.m0 : found.m0 ?? found.m1;
			if (method == null) return false;
			object[] args = method == found.m1 ? new[] { arg } : null;
			object r = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
			return true;
		}
	}
}
