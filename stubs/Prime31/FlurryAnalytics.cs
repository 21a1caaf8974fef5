// Stand-in for Prime31's Flurry Analytics plugin (not the real library): each call is printed to standard error.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prime31 {
	public static class FlurryAnalytics {
		public static void startSession(string apiKey, bool captureUncaughtExceptions) => Console.Error.WriteLine("[Flurry] session started");

		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) =>
			Console.Error.WriteLine("[Flurry] " + eventName + (parameters == null ? "" : " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value))));
	}
}
