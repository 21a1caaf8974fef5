// Stand-in for the Unity engine's Renderer, MeshRenderer, Material and BoxCollider (not the real engine; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public int sortingLayerID, sortingOrder;
		public string sortingLayerName = "Default";
		Material mat;
		public Material material { get => mat ??= new Material(); set => mat = value; }
		public Material sharedMaterial { get => material; set => mat = value; }
	}

	public class MeshRenderer : Renderer {}

	public class Material : Object {
		public Color color = Color.white;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material() {}
		public Material(Material source) {
			color = source.color;
			floats = new Dictionary<string, float>(source.floats);
		}
		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class BoxCollider : Collider {
		public Vector3 center, size = Vector3.one;
	}
}
