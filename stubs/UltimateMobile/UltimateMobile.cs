// Stand-in for the Ultimate Mobile plug-in: in-app billing, the game service (leaderboards and
// achievements), Google and iAd interstitial ads and the plug-in's settings. No store, game service
// or ad network is reached:
// - billing connects and lists the products that Resources/UltimateMobileSettings.csv names; a
//   purchase always finishes unpaid, unless a test's own call (ApproveNextPurchase) has approved it;
// - the game service keeps its connection state, scores and achievements in memory;
// - an interstitial ad asked for is reported loaded.
using System;
using System.Collections.Generic;
using UnionAssets.FLE;
using UnityEngine;

/// <summary>
/// A plain object made on first use; the plug-in's singleton is a component that it finds or adds
/// on a scene object.
/// </summary>
public class SA_Singleton<T> where T : new()
{
	static T ms_kInstance;
	public static T instance { get { if (ms_kInstance == null) ms_kInstance = new T(); return ms_kInstance; } }
}

public enum UM_IOSAdEngineOprions { GoogleMobileAd }

public class UltimateMobileSettings
{
	static UltimateMobileSettings ms_kInstance;
	public static UltimateMobileSettings Instance { get { return ms_kInstance ?? (ms_kInstance = new UltimateMobileSettings()); } }
	public UM_IOSAdEngineOprions IOSAdEdngine = UM_IOSAdEngineOprions.GoogleMobileAd;
	public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();

	UltimateMobileSettings()
	{
		TextAsset k = Resources.Load<TextAsset>("UltimateMobileSettings");
		bool bHeader = true;
		foreach (string stLine in k.text.Split('\n'))
		{
			string[] c = Localization.SplitCsv(stLine.TrimEnd('\r'));
			if (bHeader || c.Length < 6) { bHeader = false; continue; }
			InAppProducts.Add(new UM_InAppProduct { id = c[0], AndroidId = c[1], Title = c[2], Description = c[3], LocalizedPrice = c[4], CurrencyCode = c[5], _price = c[4], IsConsumable = c.Length < 7 || c[6] != "0" });
		}
	}
}

public class UM_InAppProduct
{
	public string id, AndroidId, Title, Description, LocalizedPrice, CurrencyCode, _price;
	public bool IsConsumable = true;
}

public class UM_BillingConnectionResult
{
	public bool isSuccess;
	public string message;
}

public class UM_PurchaseResult
{
	public bool isSuccess;
	public UM_InAppProduct product;
}

public class UM_InAppPurchaseManager : EventDispatcher
{
	readonly HashSet<string> m_kPurchased = new HashSet<string>();
	bool m_bApproveNext;
	public bool IsInited { get; private set; }
	public List<UM_InAppProduct> InAppProducts { get { return UltimateMobileSettings.Instance.InAppProducts; } }

	/// <summary>
	/// Reports success inside this call, so a listener added after Init never hears it; the plug-in
	/// reports only once the store has answered.
	/// </summary>
	public void Init()
	{
		IsInited = true;
		dispatch("on_billing_connect_finished", new UM_BillingConnectionResult { isSuccess = true, message = "connected" });
	}

	public UM_InAppProduct GetProductById(string id) { return InAppProducts.Find(p => p.id == id); }
	public bool IsProductPurchased(string id) { return m_kPurchased.Contains(id); }

	/// <summary>For tests only: lets the next purchase go through as paid.</summary>
	public void ApproveNextPurchase() { m_bApproveNext = true; }

	public void Purchase(string id)
	{
		UM_InAppProduct p = GetProductById(id);
		bool bPaid = m_bApproveNext && p != null;
		m_bApproveNext = false;
		if (bPaid && !p.IsConsumable) m_kPurchased.Add(id);
		dispatch("on_purchase_flow_finished", new UM_PurchaseResult { isSuccess = bPaid, product = p ?? new UM_InAppProduct { id = id } });
	}
}

public enum UM_ConnectionState { UNDEFINED, CONNECTING, CONNECTED, DISCONNECTED }

public class UM_GameServiceManager
{
	public static event Action OnPlayerConnected;
	public static event Action OnPlayerDisconnected;
	readonly Dictionary<string, long> m_kScores = new Dictionary<string, long>();
	readonly Dictionary<string, float> m_kAchievements = new Dictionary<string, float>();
	public UM_ConnectionState ConnectionSate = UM_ConnectionState.UNDEFINED;

	/// <summary>
	/// Goes straight to CONNECTED and raises OnPlayerConnected within this call; the plug-in passes
	/// through CONNECTING and reports after the platform's sign-in.
	/// </summary>
	public void Connect()
	{
		ConnectionSate = UM_ConnectionState.CONNECTED;
		if (OnPlayerConnected != null) OnPlayerConnected();
	}
	public void Disconnect()
	{
		ConnectionSate = UM_ConnectionState.DISCONNECTED;
		if (OnPlayerDisconnected != null) OnPlayerDisconnected();
	}

	public void SubmitScore(string id, long score)
	{
		long old;
		if (!m_kScores.TryGetValue(id, out old) || score > old) m_kScores[id] = score;
		Debug.Log("Game service: score " + score + " submitted to " + id);
	}
	public long GetCurrentPlayerScore(string id) { long s; return m_kScores.TryGetValue(id, out s) ? s : 0; }
	/// <summary>The only player known here is this one: rank 1 once a score is in, else -1.</summary>
	public long GetCurrentPlayerRank(string id) { return m_kScores.ContainsKey(id) ? 1 : -1; }

	public float GetAchievementProgress(string id) { float f; return m_kAchievements.TryGetValue(id, out f) ? f : 0f; }
	public void IncrementAchievement(string id, float percent) { m_kAchievements[id] = Mathf.Min(100f, GetAchievementProgress(id) + percent); }
	public void UnlockAchievement(string id) { m_kAchievements[id] = 100f; }

	public void ShowLeaderBoardsUI() { Show("leaderboards", m_kScores.Count + " boards"); }
	public void ShowLeaderBoardUI(string id) { Show("leaderboard " + id, "score " + GetCurrentPlayerScore(id)); }
	public void ShowAchievementsUI()
	{
		var k = new List<string>();
		foreach (var p in m_kAchievements) k.Add(p.Key + " " + p.Value + "%");
		Show("achievements", string.Join(", ", k.ToArray()));
	}
	/// <summary>
	/// Writes a log line where the plug-in opens the platform's own leaderboard or achievement
	/// screen.
	/// </summary>
	static void Show(string stWhat, string stText) { Debug.Log("Game service UI: " + stWhat + ": " + stText); }
}

public class UM_AdManager
{
	public bool IsInited { get; private set; }
	public void Init() { IsInited = true; }
}

public static class GoogleMobileAd
{
	static readonly EventDispatcher ms_kEvents = new EventDispatcher();
	public static void addEventListener(string eventName, EventHandlerFunction handler) { ms_kEvents.addEventListener(eventName, handler); }
	public static void LoadInterstitialAd() { ms_kEvents.dispatch("on_interstitial_ad_loaded"); }
}

public class iAdBannerController
{
	public static readonly iAdBannerController instance = new iAdBannerController();
	public void LoadInterstitialAd() { GoogleMobileAd.LoadInterstitialAd(); }
}
