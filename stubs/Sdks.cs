// Stand-ins for the mobile SDKs that the game calls, which are not here and are not rebuilt: Stan's Assets'
// singleton, Ultimate Mobile's game services (sign-in, leaderboards) and in-app billing, Google Mobile Ads,
// the rewarded video mediation and Google Analytics. Each holds only the members that the scripts call.
// There is no store here: the billing stand-in answers unpaid; only a test's own call may connect it or mark a product paid.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SA_Singleton<T> where T : MonoBehaviour, new()
{
	static T shared;

	public static T Instance {
		get {
			if (shared == null || shared.gameObject.destroyed) {
				var go = new GameObject(typeof(T).Name);
				UnityEngine.Object.DontDestroyOnLoad(go);
				shared = go.AddComponent<T>();
			}
			return shared;
		}
	}

	public static T instance => Instance;
}

static class Handlers
{
	// Handlers of objects that a scene load destroyed are skipped, as Unity would fault them.
	internal static void Raise<R>(Action<R> handlers, R result)
	{
		if (handlers == null) return;
		foreach (Action<R> handler in handlers.GetInvocationList())
			if (!(handler.Target is Component c && c.gameObject.destroyed)) handler(result);
	}
}

public class UM_GameServiceManager : MonoBehaviour
{
	public void Connect() { Console.WriteLine("game services: connected"); }
	public void SubmitScore(string leaderboardId, long score) { Console.WriteLine("leaderboard " + leaderboardId + ": score " + score + " submitted"); }
	public void ShowLeaderBoardsUI() { Console.WriteLine("game services: leaderboards shown"); }
	public void ShowAchievementsUI() { Console.WriteLine("game services: achievements shown"); }
}

public class UM_BillingConnectionResult { public bool isSuccess; }
public class UM_InAppProduct { public string id, LocalizedPrice; }
public class UM_PurchaseResult { public bool isSuccess; public UM_InAppProduct product; }

public class UM_InAppPurchaseManager : MonoBehaviour
{
	public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
	public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;
	Dictionary<string, string> prices = new Dictionary<string, string>();
	readonly HashSet<string> paid = new HashSet<string>();

	public void Init() { Connected(false); }
	public UM_InAppProduct GetProductById(string id) => new UM_InAppProduct { id = id, LocalizedPrice = prices[id] };
	public bool IsProductPurchased(string id) => paid.Contains(id);
	public void Purchase(string id) { Bought(id, false); }

	// For a test's own call only: a store that connects with these prices.
	public void ConnectStore(Dictionary<string, string> storePrices) { prices = storePrices; Connected(true); }

	// For a test's own call only: the product is paid for, as the store would report it.
	public void MarkPaid(string id) { paid.Add(id); Bought(id, true); }

	void Connected(bool success)
	{
		Console.WriteLine("billing: " + (success ? "connected" : "no store"));
		Handlers.Raise(OnBillingConnectFinishedAction, new UM_BillingConnectionResult { isSuccess = success });
	}

	void Bought(string id, bool success)
	{
		Console.WriteLine("billing: " + id + (success ? " paid" : " not paid"));
		Handlers.Raise(OnPurchaseFlowFinishedAction, new UM_PurchaseResult { isSuccess = success, product = new UM_InAppProduct { id = id } });
	}
}

public static class GoogleMobileAd
{
	public static Action OnInterstitialClosed;
	/// <summary>
	/// Init and LoadInterstitialAd do nothing here and nothing raises OnInterstitialClosed, where
	/// the SDK would load and show an interstitial.
	/// </summary>
	public static void Init() { }
	public static void LoadInterstitialAd() { }
}

public class M_VideoLoadResult { public bool IsSucceeded; }
public class M_VideoFinishResult { public bool IsSucceeded; }

// A load succeeds and a shown video is watched to its end, each reported on a later frame.
// resetAction forgets a loaded video and drops the load and finish handlers.
public class AdMediation : MonoBehaviour
{
	public event Action<M_VideoLoadResult> OnVideoLoadComplete;
	public event Action<M_VideoFinishResult> OnVideoFinished;
	public bool IsVideoReady { get; private set; }
	int loadFrame = -1, showFrame = -1;

	public void resetAction() { IsVideoReady = false; OnVideoLoadComplete = null; OnVideoFinished = null; }
	public void Init() { }
	public void LoadVideo() { loadFrame = Time.frameCount; }
	public void ShowVideo() { IsVideoReady = false; showFrame = Time.frameCount; Console.WriteLine("ad: rewarded video shown"); }

	void Update()
	{
		if (loadFrame >= 0 && Time.frameCount > loadFrame) {
			loadFrame = -1;
			IsVideoReady = true;
			Handlers.Raise(OnVideoLoadComplete, new M_VideoLoadResult { IsSucceeded = true });
		}
		if (showFrame >= 0 && Time.frameCount > showFrame) {
			showFrame = -1;
			Handlers.Raise(OnVideoFinished, new M_VideoFinishResult { IsSucceeded = true });
		}
	}
}

public static class GoogleAnalytics
{
	public static void StartTracking() { }
}
