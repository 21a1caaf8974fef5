// Stand-in for the Unity engine's Application and Time (not the real engine).
namespace UnityEngine {
	public static class Application {
		public static int targetFrameRate = -1;
		public static void Quit() { Engine.quitRequested = true; }
	}

	public static class Time {
		public static float time => (float)Engine.now;
		public static float deltaTime { get; internal set; } = 1 / 30f;
		public static int frameCount { get; internal set; }
	}
}
