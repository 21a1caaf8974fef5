// Stand-in for the Unity engine's Camera and Screen (not the real engine).
namespace UnityEngine {
	/// <summary>
	/// Screen's size is settable here, unlike Unity's; the camera maps points orthographically,
	/// ignoring rotation.
	/// </summary>
	public static class Screen {
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}

	// Orthographic, looking along +z, unrotated.
	public sealed class Camera : Behaviour {
		public float orthographicSize = 5;

		public static Camera main {
			get {
				foreach (var g in Engine.objects)
					if (g.tag == "MainCamera" && g.activeInHierarchy) {
						var c = g.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			float k = Screen.height / (2 * orthographicSize);
			return new Vector3((p.x - c.x) * k + Screen.width / 2f, (p.y - c.y) * k + Screen.height / 2f, p.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) {
			Vector3 c = transform.position;
			float k = 2 * orthographicSize / Screen.height;
			return new Vector3(c.x + (s.x - Screen.width / 2f) * k, c.y + (s.y - Screen.height / 2f) * k, c.z + s.z);
		}
	}
}
