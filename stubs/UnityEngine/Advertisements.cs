// Stand-in for the Unity Ads service (UnityEngine.Advertisements). No ad is fetched or shown: once
// initialised an ad is ready, and Show plays it through to its end at once, reporting Finished to
// the caller's result callback.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool allowPrecache;
		public static bool isInitialized { get; private set; }
		public static void Initialize(string appId, bool testMode) { isInitialized = true; }
		public static bool isReady() { return isInitialized; }
		public static void Show(string zoneId, ShowOptions options)
		{
			if (!isInitialized) { if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed); return; }
			Debug.Log("Advertisement: showing an ad");
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}
