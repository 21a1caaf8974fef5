// Stand-in for the Unity engine's Object base class and Instantiate/Destroy (not the real engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string nm = "";
		public virtual string name { get => nm; set => nm = value; }

		internal Object CloneRaw() => (Object)MemberwiseClone();

		// Unity's "fake null": a destroyed Object equals null and is false.
		public static bool operator ==(Object a, Object b) {
			if (ReferenceEquals(a, b)) return true;
			if (a is null) return b.destroyed;
			if (b is null) return a.destroyed;
			return false;
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o is not null && !o.destroyed;
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj, float t = 0f) {
			if (obj is null) return;
			if (t > 0) Engine.DestroyLater(obj, t); else Engine.Kill(obj);
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, Quaternion.identity, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, null, Quaternion.identity, parent);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, position, rotation, parent);

		// Deep copy of the object tree: every component's fields, references into the tree remapped.
		static Object Clone(Object original, Vector3? pos, Quaternion rot, Transform parent) {
			if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src is null) {
				var o = original.CloneRaw();
				o.destroyed = false;
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var made = new List<GameObject>();
			GameObject copy = CopyTree(src, map, made);
			foreach (var v in map.Values) if (v is Component c) Remap(c, map);
			copy.name = src.name + "(Clone)";
			Transform t = copy.transform;
			t.parentT = null;
			if (src.transform.parentT != null && parent == null) {
				t.localPosition = src.transform.position;
				t.localRotation = src.transform.rotation;
			}
			Engine.objects.AddRange(made);
			if (parent != null) t.Attach(parent);
			if (pos != null) {
				t.position = pos.Value;
				t.rotation = rot;
			}
			if (copy.activeInHierarchy) Engine.Activate(copy);
			return original is Component ? (Object)map[original] : copy;
		}

		static GameObject CopyTree(GameObject g, Dictionary<object, object> map, List<GameObject> made) {
			var n = new GameObject(g);
			map[g] = n;
			made.Add(n);
			foreach (var c in g.components) {
				// Every field is copied here, private and unserialized ones too, and a field
				// holding anything other than an Object, an array or a List stays shared with the
				// original. Unity copies by serialization, so unserialized fields are not taken
				// from the original and serializable class fields get copies of their own.
				var k = (Component)c.CloneRaw();
				k.go = n;
				if (k is MonoBehaviour mb) mb.awoken = mb.started = false;
				n.components.Add(k);
				map[c] = k;
			}
			foreach (var ch in g.transform.children) CopyTree(ch.gameObject, map, made);
			return n;
		}

		static readonly Dictionary<Type, FieldInfo[]> refFields = new Dictionary<Type, FieldInfo[]>();

		static void Remap(Component c, Dictionary<object, object> map) {
			Type type = c.GetType();
			if (!refFields.TryGetValue(type, out var fields)) {
				var l = new List<FieldInfo>();
				for (var t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.FieldType.IsValueType) l.Add(f);
				refFields[type] = fields = l.ToArray();
			}
			foreach (var f in fields) {
				object v = f.GetValue(c);
				if (v == null) continue;
				if (v is Object o) {
					if (map.TryGetValue(o, out var r)) f.SetValue(c, r);
				} else if (v is Array a) {
					var b = (Array)a.Clone();
					if (b.Rank == 1 && !b.GetType().GetElementType().IsValueType)
						for (int i = 0; i < b.Length; i++)
							if (b.GetValue(i) is Object e && map.TryGetValue(e, out var r)) b.SetValue(r, i);
					f.SetValue(c, b);
				} else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
					var n = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in list) n.Add(e is Object eo && map.TryGetValue(eo, out var r) ? r : e);
					f.SetValue(c, n);
				}
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {}
}
