/*
 * A MonoBehaviour that wires the ad, billing and game-service plugins and routes their callbacks
 * into GameData and the onShop UI. Awake registers the static instance, loads an interstitial and
 * a rewarded video, and connects game services; Start then hooks the billing callbacks and hides
 * the watch-ads button. For rewarded videos, ShowVideoAds or AdsToBanana records which reward is
 * wanted. HandleOnVideoFinished pays 10 coins or one Revive, restarts the run with a revive if
 * asked, and then loads the next video. Store purchases arrive in OnPurchaseFlowFinishedAction,
 * which maps product IDs to coin, Revive or ownership changes and refreshes the shop.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GameServiceManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so the most recent Awake decides which component other scripts reach.
	/// </summary>
	public static GameServiceManager instance;
	
	[System.Serializable]
	public class inAppItem {
		public string itemID;
		public Text itemPrice;
	}
	
	public inAppItem[] InAppItem;
	public GameObject watchAdsButton;
	
	/// <summary>
	/// Set by ShowVideoAds and read once in HandleOnVideoFinished to decide whether to revive and
	/// restart the run.
	/// </summary>
	private bool restart;
	public bool adsToBanana;
	/// <summary>
	/// Set on each successful video load and cleared when a reward is paid. A reward is paid only
	/// if a load has completed since the last payout.
	/// </summary>
	private bool waitToInit;
	
	private void Awake() {
		instance = this;
		GoogleMobileAd.Init();
		GoogleMobileAd.OnInterstitialClosed += OnInterstitialClosed;
		GoogleMobileAd.LoadInterstitialAd();
		// This reset, subscribe, Init, LoadVideo sequence is repeated wherever a fresh video is
		// needed.
		SA_Singleton<AdMediation>.Instance.resetAction();
		SA_Singleton<AdMediation>.Instance.OnVideoLoadComplete += HandleOnVideoLoadComplete;
		SA_Singleton<AdMediation>.Instance.OnVideoFinished += HandleOnVideoFinished;
		SA_Singleton<AdMediation>.Instance.Init();
		SA_Singleton<AdMediation>.Instance.LoadVideo();
		SA_Singleton<UM_GameServiceManager>.instance.Connect();
	}
	void Start() {
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
		UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
		SA_Singleton<UM_InAppPurchaseManager>.instance.Init();
		// The button stays hidden until HandleOnVideoLoadComplete reports a loaded video.
		watchAdsButton.SetActive(false);
		GoogleAnalytics.StartTracking();
    }

	void OnInterstitialClosed() {	
		// Resumes play at whatever time scale was stored before the ad, then preloads the next
		// interstitial.
		Time.timeScale = GameData.instance.beforeTimeScale;
		GoogleMobileAd.LoadInterstitialAd();
	}
	
	void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
	{
		// On failure the price labels keep the text they already had.
		if(result.isSuccess) {
			for(int i=0; i<InAppItem.Length; i++) {
				InAppItem[i].itemPrice.text = SA_Singleton<UM_InAppPurchaseManager>.Instance.GetProductById(InAppItem[i].itemID).LocalizedPrice;
			}
		}
	}
	
	void OnPurchaseFlowFinishedAction (UM_PurchaseResult result) {
		if(result.isSuccess) {
			// An unknown product ID grants nothing, but onShop.init still runs after the switch.
			switch(result.product.id) {
				case "10 Hearth":
					GameData.instance.addConsumableItem("Revive", 10);
					onShop.instance.reviveText.text = GameData.instance.getConsumableItem("Revive").ToString();
				break;
				case "70 Hearth":
					GameData.instance.addConsumableItem("Revive", 70);
					onShop.instance.reviveText.text = GameData.instance.getConsumableItem("Revive").ToString();
				break;
				case "200 Hearth":
					GameData.instance.addConsumableItem("Revive", 200);
					onShop.instance.reviveText.text = GameData.instance.getConsumableItem("Revive").ToString();
				break;
				case "7500 Banana":
					// Bought coins go straight to the stored balance and bypass tempCoin.
					GameData.instance.setCoin(GameData.instance.getCoin + 7500);
					onShop.instance.coinText.text = GameData.instance.getCoin.ToString();
				break;
				case "20000 Banana":
					GameData.instance.setCoin(GameData.instance.getCoin + 20000);
					onShop.instance.coinText.text = GameData.instance.getCoin.ToString();
				break;
				case "50000 Banana":
					GameData.instance.setCoin(GameData.instance.getCoin + 50000);
					onShop.instance.coinText.text = GameData.instance.getCoin.ToString();
				break;
				case "Character Warrior":
					// Maps each store ID to a local item key. After this, isOwned("Player1")
					// returns true.
					GameData.instance.buyNonConsumable("Player1");
				break;
				case "Character Swat":
					GameData.instance.buyNonConsumable("Player2");
				break;
				case "Parachute Gliding":
					GameData.instance.buyNonConsumable("Parachute3");
				break;
				case "Permanen Double Banana":
					GameData.instance.buyNonConsumable("DoubleBananaPermanent");
				break;
				case "50 Persen MegaSale":
					GameData.instance.buyNonConsumable("MegaSale");
				break;
			}
			onShop.instance.init();
		}
	}
	
	/// <summary>
	/// If the plugin reports the product as purchased, the matching item is equipped in its slot;
	/// otherwise the store purchase flow starts. A purchased ID not in the switch only refreshes
	/// the shop.
	/// </summary>
	public void purchaseItem(string itemID) {
		if(SA_Singleton<UM_InAppPurchaseManager>.Instance.IsProductPurchased(itemID)) {
			switch(itemID) {
				case "Player0":
					GameData.instance.equip("Player", "Player0");
				break;
				case "Character Warrior":
					GameData.instance.equip("Player", "Player1");
				break;
				case "Character Swat":
					GameData.instance.equip("Player", "Player2");
				break;
				case "Parachute0":
					GameData.instance.equip("Parachute", "Parachute0");
				break;
				case "Parachute1":
					GameData.instance.equip("Parachute", "Parachute1");
				break;
				case "Parachute2":
					GameData.instance.equip("Parachute", "Parachute2");
				break;
				case "Parachute Gliding":
					GameData.instance.equip("Parachute", "Parachute3");
				break;
			}
			onShop.instance.init();
		} else {
			SA_Singleton<UM_InAppPurchaseManager>.instance.Purchase(itemID);
		}
	}
	
	public void ShowVideoAds(bool toRestart) {
		// When no video is ready, nothing is shown and toRestart is dropped; a new load starts
		// instead.
		if(SA_Singleton<AdMediation>.Instance.IsVideoReady) {
			SA_Singleton<AdMediation>.Instance.ShowVideo();
			restart = toRestart;
		} else {
			SA_Singleton<AdMediation>.Instance.resetAction();
			SA_Singleton<AdMediation>.Instance.OnVideoLoadComplete += HandleOnVideoLoadComplete;
			SA_Singleton<AdMediation>.Instance.OnVideoFinished += HandleOnVideoFinished;
			SA_Singleton<AdMediation>.Instance.Init();
			SA_Singleton<AdMediation>.Instance.LoadVideo();
		}
	}
	
	public void AdsToBanana() {
		if(SA_Singleton<AdMediation>.Instance.IsVideoReady) {
			SA_Singleton<AdMediation>.Instance.ShowVideo();
			// Makes the next finished video pay 10 coins instead of one Revive.
			adsToBanana = true;
		} else {
			SA_Singleton<AdMediation>.Instance.resetAction();
			SA_Singleton<AdMediation>.Instance.OnVideoLoadComplete += HandleOnVideoLoadComplete;
			SA_Singleton<AdMediation>.Instance.OnVideoFinished += HandleOnVideoFinished;
			SA_Singleton<AdMediation>.Instance.Init();
			SA_Singleton<AdMediation>.Instance.LoadVideo();
		}
	}
	
	void HandleOnVideoLoadComplete (M_VideoLoadResult res) {
		// A failed load retries at once with a fresh subscription, so a load that keeps failing
		// keeps retrying.
		if(res.IsSucceeded) {
			// The button is shown only on the load that first turns isWatch from false to true.
			if(GameData.instance.isWatch == false) {
				GameData.instance.isWatch = true;
				watchAdsButton.SetActive(true);
			}
			waitToInit = true;
		} else {
			SA_Singleton<AdMediation>.Instance.resetAction();
			SA_Singleton<AdMediation>.Instance.OnVideoLoadComplete += HandleOnVideoLoadComplete;
			SA_Singleton<AdMediation>.Instance.OnVideoFinished += HandleOnVideoFinished;
			SA_Singleton<AdMediation>.Instance.Init();
			SA_Singleton<AdMediation>.Instance.LoadVideo();
		}
	}
	
	void HandleOnVideoFinished (M_VideoFinishResult res) {
		// The button is hidden whether or not the video succeeded. On failure nothing is paid and
		// no new load starts here.
		watchAdsButton.SetActive(false);
		SA_Singleton<AdMediation>.Instance.resetAction();
		if(res.IsSucceeded) {	
			// Example: a load completes and waitToInit becomes true. On finish, 10 coins are added
			// if adsToBanana is set, otherwise one Revive, and the flag drops to false.
			if(waitToInit) {
				waitToInit = false;
				if(adsToBanana) {
					GameData.instance.setCoin(GameData.instance.getCoin + 10);
					adsToBanana = false;
				} else {
					GameData.instance.addConsumableItem("Revive", 1);
				}
			}
			// The labels refresh even when waitToInit blocked the reward.
			onShop.instance.coinText.text = GameData.instance.getCoin.ToString();
			onShop.instance.reviveText.text = GameData.instance.getConsumableItem("Revive").ToString();
			if(restart) {
				restart = false;
				// Marks the run as revived before restarting it through endLessController.
				endLessController.instance.revive = true;
				endLessController.instance.RestartGame(false);
			}
			// Loads the next video so the button can be shown again.
			SA_Singleton<AdMediation>.Instance.resetAction();
			SA_Singleton<AdMediation>.Instance.OnVideoLoadComplete += HandleOnVideoLoadComplete;
			SA_Singleton<AdMediation>.Instance.OnVideoFinished += HandleOnVideoFinished;
			SA_Singleton<AdMediation>.Instance.Init();
			SA_Singleton<AdMediation>.Instance.LoadVideo();
		} 
	}
	
	public void openMarket () {
		Application.OpenURL("market://details?id=com.example.sikancil");
	}
	
	public void openRate (string param=""){
		// An empty param is replaced by the app's own bundle identifier before the review URL is
		// built.
		if (param == ""){
 			param = Application.bundleIdentifier;
 		}
 		Application.OpenURL("https://play.google.com/store/ereview?docId=" + param);
	}
	
	public void showLeaderboardUI()
    {
        SA_Singleton<UM_GameServiceManager>.Instance.ShowLeaderBoardsUI();
    }
	
	public void showAchievementsUI()
    {
        SA_Singleton<UM_GameServiceManager>.instance.ShowAchievementsUI();
    }
	
	public void PostScoreToLeaderBoard(int hiScore)
    {
        SA_Singleton<UM_GameServiceManager>.Instance.SubmitScore(GameData.instance.leaderBoard_Id, hiScore);
    }

	/// <summary>
	/// The score is appended to the share text as it is, without URL encoding.
	/// </summary>
	public void ShareToFacebook(string score) {
		Application.OpenURL("https://www.facebook.com/dialog/feed?" +	
		                     		"app_id=YOUR_FACEBOOK_APP_ID" + 
		                     		"&picture=https://images.example/kingkongadventure.png" +
							 		"&link=https://play.google.com/store/apps/details?id=com.example.kingkongadventure" +
									"&name=Hi my best score is " + score + ", How much yours ?" +
									"&caption=KingKong Adventure On Google Play | Example Studio" +			
									"&description=Let%27s play Kingkong Adventure from your android phone and break my best score %23kingkongadventure %23examplestudio." +		
							 		"&redirect_uri=http%3A%2F%2Ffacebook.com%2F");
	}

}
