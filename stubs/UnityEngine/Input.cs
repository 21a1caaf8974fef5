// Stand-in for the Unity engine's Input and KeyCode (not the real engine).
using System.Collections.Generic;

namespace UnityEngine {
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319 }

	public static class Input {
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		// A key pressed through Engine.PressKey goes down and up within one frame.
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);

		internal static void Clear() {
			pressed.Clear();
			up.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
