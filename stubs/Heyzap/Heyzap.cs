// Stand-in for the Heyzap ads SDK (not the real library): an ad "shows" and closes on later frames; nothing is displayed.
using System;
using UnityEngine;

namespace Heyzap {
	public static class HeyzapAds {
		internal static bool started;

		static HeyzapAds() {
			Engine.onReset += () => started = false;
		}

		public static void Start(string publisherId, int options) { started = true; }

		// The listener hears "show" on the next frame and "hide" on the one after, or "failed" when nothing is ready.
		internal static void play(string kind, bool ready, Action<string> notify) {
			Engine.Later(() => {
				if (!ready) {
					notify("failed");
					return;
				}
				Console.WriteLine("[Heyzap] " + kind + " ad shown");
				notify("show");
				Engine.Later(() => notify("hide"));
			});
		}
	}

	public static class HZInterstitialAd {
		public delegate void AdDisplayListener(string adState, string adTag);
		static AdDisplayListener listener;

		static HZInterstitialAd() {
			Engine.onReset += () => listener = null;
		}

		public static void SetDisplayListener(AdDisplayListener l) { listener = l; }

		// Interstitials are fetched by the SDK itself once started.
		public static void Show() => HeyzapAds.play("interstitial", HeyzapAds.started, s => listener?.Invoke(s, "default"));
	}

	public static class HZVideoAd {
		public delegate void AdDisplayListener(string adState, string adTag);
		static AdDisplayListener listener;
		static bool fetched;

		static HZVideoAd() {
			Engine.onReset += () => { listener = null; fetched = false; };
		}

		public static void SetDisplayListener(AdDisplayListener l) { listener = l; }
		public static void Fetch() { fetched = true; }
		public static bool IsAvailable() => fetched;

		public static void Show() {
			bool ready = fetched;
			fetched = false;
			HeyzapAds.play("video", ready, s => listener?.Invoke(s, "default"));
		}
	}
}
