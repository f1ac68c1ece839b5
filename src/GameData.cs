/*
 * A lazily created singleton that holds per-session game state and wraps PlayerPrefs for saved
 * coins, item counts, ownership flags, equipped items, audio volumes and best distance. Coins
 * earned during play build up in memory through addCoin and reach PlayerPrefs only when saveCoin
 * adds them to the stored balance. saveCoin leaves tempCoin unchanged, so resetTempCoin has to
 * follow it or the same coins are added again. Consumable counts and ownership flags share one
 * PlayerPrefs key space, keyed directly by item ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData {
	
	private static GameData _instance;
	
	/// <summary>
	/// GameServiceManager.OnInterstitialClosed copies this value back into Time.timeScale when an
	/// interstitial closes.
	/// </summary>
	public float beforeTimeScale;
	public int reviveMultiplier = 1;
	public bool doubleBanana;
	/// <summary>
	/// Only HandleOnVideoLoadComplete writes this here. It sets the flag the first time a video
	/// loads while it is false, and at that point shows the watch-ads button.
	/// </summary>
	public bool isWatch;
	public string itemToBuy;
	public int numToBuy;
	/// <summary>
	/// PostScoreToLeaderBoard passes this ID to the game-service SubmitScore call.
	/// </summary>
	public string leaderBoard_Id = "leaderboard1";
	/// <summary>
	/// Holds coins earned but not yet saved. saveCoin adds it to the stored balance.
	/// </summary>
	public int tempCoin;
	public int boostLimit;
	public int CounterHitButton;
	public int CounterHitRestart;
	[System.Serializable]
	public class buttonKey {
		public string key;
		public int counter;
	}
	
	public string bananaHunter = "bananaHunter";
	public string bananasAddict = "bananasAddict";
	public string bananasManiac = "bananasManiac";
	public string bananasTrueLover = "bananasTrueLover";
	public string bananasGod = "bananasGod";
	public List<buttonKey> ButtonKey = new List<buttonKey>();
	
	public static GameData instance {
		get {
			// The instance is built on first access, so every caller shares the one object created
			// then.
			if(_instance == null) {
				_instance = new GameData();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Removes ASCII letters, the space and each listed punctuation mark, one Replace pass per
	/// character. Digits survive, and so does anything not listed, such as tabs or non-ASCII
	/// characters. For example, "Rp 12.500,00" becomes "1250000". A null text throws on the first
	/// Replace.
	/// </summary>
	public string clearAllString(string text) {
		text = text.Replace ("a", string.Empty);
		text = text.Replace ("b", string.Empty);
		text = text.Replace ("c", string.Empty);
		text = text.Replace ("d", string.Empty);
		text = text.Replace ("e", string.Empty);
		text = text.Replace ("f", string.Empty);
		text = text.Replace ("g", string.Empty);
		text = text.Replace ("h", string.Empty);
		text = text.Replace ("i", string.Empty);
		text = text.Replace ("j", string.Empty);
		text = text.Replace ("k", string.Empty);
		text = text.Replace ("l", string.Empty);
		text = text.Replace ("m", string.Empty);
		text = text.Replace ("n", string.Empty);
		text = text.Replace ("o", string.Empty);
		text = text.Replace ("p", string.Empty);
		text = text.Replace ("q", string.Empty);
		text = text.Replace ("r", string.Empty);
		text = text.Replace ("s", string.Empty);
		text = text.Replace ("t", string.Empty);
		text = text.Replace ("u", string.Empty);
		text = text.Replace ("v", string.Empty);
		text = text.Replace ("w", string.Empty);
		text = text.Replace ("x", string.Empty);
		text = text.Replace ("y", string.Empty);
		text = text.Replace ("z", string.Empty);
		text = text.Replace ("A", string.Empty);
		text = text.Replace ("B", string.Empty);
		text = text.Replace ("C", string.Empty);
		text = text.Replace ("D", string.Empty);
		text = text.Replace ("E", string.Empty);
		text = text.Replace ("F", string.Empty);
		text = text.Replace ("G", string.Empty);
		text = text.Replace ("H", string.Empty);
		text = text.Replace ("I", string.Empty);
		text = text.Replace ("J", string.Empty);
		text = text.Replace ("K", string.Empty);
		text = text.Replace ("L", string.Empty);
		text = text.Replace ("M", string.Empty);
		text = text.Replace ("N", string.Empty);
		text = text.Replace ("O", string.Empty);
		text = text.Replace ("P", string.Empty);
		text = text.Replace ("Q", string.Empty);
		text = text.Replace ("R", string.Empty);
		text = text.Replace ("S", string.Empty);
		text = text.Replace ("T", string.Empty);
		text = text.Replace ("U", string.Empty);
		text = text.Replace ("V", string.Empty);
		text = text.Replace ("W", string.Empty);
		text = text.Replace ("X", string.Empty);
		text = text.Replace ("Y", string.Empty);
		text = text.Replace ("Z", string.Empty);
		text = text.Replace (" ", string.Empty);
		text = text.Replace ("`", string.Empty);
		text = text.Replace ("!", string.Empty);
		text = text.Replace ("@", string.Empty);
		text = text.Replace ("#", string.Empty);
		text = text.Replace ("$", string.Empty);
		text = text.Replace ("%", string.Empty);
		text = text.Replace ("^", string.Empty);
		text = text.Replace ("&", string.Empty);
		text = text.Replace ("*", string.Empty);
		text = text.Replace ("(", string.Empty);
		text = text.Replace (")", string.Empty);
		text = text.Replace ("-", string.Empty);
		text = text.Replace ("=", string.Empty);
		text = text.Replace ("\\", string.Empty);
		text = text.Replace ("]", string.Empty);
		text = text.Replace ("[", string.Empty);
		text = text.Replace ("'", string.Empty);
		text = text.Replace (";", string.Empty);
		text = text.Replace ("/", string.Empty);
		text = text.Replace (".", string.Empty);
		text = text.Replace (",", string.Empty);
		text = text.Replace ("~", string.Empty);
		text = text.Replace ("_", string.Empty);
		text = text.Replace ("+", string.Empty);
		text = text.Replace ("|", string.Empty);
		text = text.Replace ("}", string.Empty);
		text = text.Replace ("{", string.Empty);
		text = text.Replace ("\"", string.Empty);
		text = text.Replace (":", string.Empty);
		text = text.Replace ("?", string.Empty);
		text = text.Replace (">", string.Empty);
		text = text.Replace ("<", string.Empty);
		return text;
	}
	
	/// <summary>
	/// Stores the chosen item ID under a slot key. purchaseItem calls it as equip("Player",
	/// "Player1").
	/// </summary>
	public void equip(string key, string ItemID) {
		PlayerPrefs.SetString(key, ItemID);
	}
	
	/// <summary>
	/// Returns PlayerPrefs' empty-string default when nothing has been equipped under the key.
	/// </summary>
	public string getEquip(string key) {
		return PlayerPrefs.GetString(key);
	}
	
	public string coinKey = "bwcoins";
	public int getCoin {
		get {
			// Reads PlayerPrefs on every access and returns 0 when no balance has been saved yet.
			return PlayerPrefs.GetInt(coinKey, 0);
		}
	}
	
	public void setCoin(int coin) {
    	PlayerPrefs.SetInt(coinKey, coin);
    }
	
	public void addCoin(int coin) {
		// Changes memory only. Nothing persists until saveCoin runs.
		tempCoin = tempCoin + coin;
	}
	
	public void resetTempCoin() {
		tempCoin = 0;
	}
	
	public void saveCoin() {
		// With 100 stored and tempCoin at 25, this writes 125. A second call before resetTempCoin
		// writes 150.
		PlayerPrefs.SetInt(coinKey, getCoin + tempCoin);
	}
	
	public void consumeCoin(int coin) {
    	// Subtracts with no lower bound. With 30 stored, consuming 50 stores -20.
    	PlayerPrefs.SetInt(coinKey, getCoin - coin);
    }
	
	public void resetCoin() {
    	PlayerPrefs.SetInt(coinKey, 0);
    }
	
	public int getConsumableItem(string itemID) {
		return PlayerPrefs.GetInt(itemID, 0);
	}
	
	public void setConsumableItem(string itemID, int num) {
    	PlayerPrefs.SetInt(itemID, num);
    }
	
	public void addConsumableItem(string itemID, int num) {
    	// Reads the current count, adds to it and writes it back. An item never stored starts from
    	// 0.
    	PlayerPrefs.SetInt(itemID, getConsumableItem(itemID) + num);
    }
	
	public void consumeConsumableItem(string itemID, int num) {
    	// Subtracts with no lower bound, like consumeCoin.
    	PlayerPrefs.SetInt(itemID, getConsumableItem(itemID) - num);
    }
	
	public void resetConsumableItem(string itemID) {
    	PlayerPrefs.SetInt(itemID, 0);
    }
	
	public bool isOwned(string key) {
		// Ownership means the stored int is exactly 1. A stored 2 reads as not owned.
		if(PlayerPrefs.GetInt(key, 0) ==1) {
			return true;
		}
		return false;
	}
	
	public void buyNonConsumable(string itemID) {
		// Writes the value 1 that isOwned checks for.
		PlayerPrefs.SetInt(itemID, 1);
	}
	
	public string BGMKey = "bwBGM";
	public void setBGM(float value) { PlayerPrefs.SetFloat(BGMKey, value); }
	/// <summary>
	/// Both volumes read as 1 when they have never been set.
	/// </summary>
	public float getBGM { get { return PlayerPrefs.GetFloat(BGMKey, 1); } }
	public string SFXKey = "bwSFX";
	public void setSFX(float value) { PlayerPrefs.SetFloat(SFXKey, value); }
	public float getSFX { get { return PlayerPrefs.GetFloat(SFXKey, 1); } }
	
	public string distanceKey = "bwdistance";	
	public int getDistance {
		get {
			// Rounds the stored float up: a stored 12.3 reads as 13.
			return Mathf.CeilToInt(PlayerPrefs.GetFloat(distanceKey, 0));
		}
	}
	
	public void setDistance(float distance) {
		// The new distance is compared with the rounded-up value. With 12.3 stored (read as 13), a
		// 12.8 run is not saved but 13.1 is.
		if(distance > getDistance)
    		PlayerPrefs.SetFloat(distanceKey, distance);
    }
	
	public void resetDistance() {
		PlayerPrefs.SetFloat(distanceKey, 0);
    }
}
