// Stand-in for the Platform Specifics asset (not the real library): the device's platform and aspect ratio, and per-platform positions.
using System;
using UnityEngine;

public enum Platform { Android, iPhoneTall, iPad, iPadRetina }

public static class Platforms {
	public static Platform platform = Platform.Android;

	static Platforms() {
		Engine.onReset += () => platform = Platform.Android;
	}
}

public enum AspectRatio { Aspect4by3, Aspect3by2, Aspect16by10, Aspect5by3, Aspect16by9, AspectOthers }

public static class AspectRatios {
	// From Screen's size, in either orientation.
	public static AspectRatio GetAspectRatio() {
		float r = (float)Math.Max(Screen.width, Screen.height) / Math.Max(1, Math.Min(Screen.width, Screen.height));
		if (Math.Abs(r - 4f / 3) < 0.02f) return AspectRatio.Aspect4by3;
		if (Math.Abs(r - 3f / 2) < 0.02f) return AspectRatio.Aspect3by2;
		if (Math.Abs(r - 16f / 10) < 0.02f) return AspectRatio.Aspect16by10;
		if (Math.Abs(r - 5f / 3) < 0.02f) return AspectRatio.Aspect5by3;
		if (Math.Abs(r - 16f / 9) < 0.02f) return AspectRatio.Aspect16by9;
		return AspectRatio.AspectOthers;
	}
}

// On a scene object: moves it to the local position given for the current platform, if one is given.
public class PlatformSpecifics : MonoBehaviour {
	[Serializable]
	public class PlatformPosition {
		public Platform platform;
		public Vector3 localPosition;
	}
	public PlatformPosition[] localPositions;

	void Awake() {
		Init();
		ApplySpecifics(Platforms.platform);
	}

	public void Init() {}	// the real asset prepares its settings here; the stand-in reads its fields directly

	public void ApplySpecifics(Platform platform) {
		if (localPositions == null) return;
		foreach (PlatformPosition p in localPositions)
			if (p.platform == platform) transform.localPosition = p.localPosition;
	}
}
