// Stand-in for TextMesh Pro's TextMeshPro component (not the real library): a text and its colour.
using UnityEngine;

namespace TMPro {
	public class TextMeshPro : MonoBehaviour {
		public string text = "";
		public Color color = Color.white;
	}
}
