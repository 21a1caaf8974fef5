// Stand-in for Prime31's Etcetera plugin for Android (not the real library): the alert dialog, printed and answered by pressAlertButton.
using System;
using UnityEngine;

namespace Prime31 {
	public static class EtceteraAndroid {
		static string[] buttons;	// of the open dialog, null when none is open

		static EtceteraAndroid() {
			Engine.onReset += () => buttons = null;
		}

		public static void showAlert(string title, string message, string positiveButton, string negativeButton) {
			buttons = new[] { positiveButton, negativeButton };
			Console.WriteLine("[Alert] " + title + ": " + message + " [" + positiveButton + "] [" + negativeButton + "]");
		}

		// Stand-in only: taps the open dialog's button of that text (any case); the click event arrives on
		// the next frame. False when no dialog is open or it has no such button.
		public static bool pressAlertButton(string button) {
			string b = buttons == null ? null : Array.Find(buttons, x => string.Equals(x, button, StringComparison.OrdinalIgnoreCase));
			if (b == null) return false;
			buttons = null;
			Engine.Later(() => EtceteraAndroidManager.clicked(b));
			return true;
		}
	}

	public static class EtceteraAndroidManager {
		public static event Action<string> alertButtonClickedEvent;

		static EtceteraAndroidManager() {
			Engine.onReset += () => alertButtonClickedEvent = null;
		}

		internal static void clicked(string button) => alertButtonClickedEvent?.Invoke(button);
	}
}
