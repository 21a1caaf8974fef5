// Stand-in for the Unity engine's Renderer, MeshRenderer, Material and BoxCollider (not the real engine; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public int sortingLayerID;
		public string sortingLayerName = "Default";
	}

	public class MeshRenderer : Renderer {}

	public class Material : Object {
		public Color color = Color.white;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material() {}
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
