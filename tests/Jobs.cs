/*
 * Drives the game through typed commands and checks what follows, one behaviour per test. Each
 * test begins on Play's paused menu, sends commands with Run or NewRun, then asserts on singleton
 * state, on panels and labels found by name, and on printed lines such as sounds, billing and
 * leaderboard output. Frames are sixty to a second, so a test's waits read as seconds of play.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Jobs : Play
{
	[Fact]
	public void SplashLoadsTheMenuAndStartRunsTheGame()
	{
		// Scene 0 is gone and the menu waits with time stopped; the menu music already played
		// while starting.
		Assert.Contains("sound Menu", started);
		Assert.Null(Find("start screen"));
		Assert.Equal(0, Time.timeScale);
		// Moving the player first shows that starting puts it back at its first position.
		PlayerControl.instance.transform.position = new Vector3(0, 5, 0);
		Run("press start");
		Assert.Equal(PlayerControl.instance.FirstPosition, PlayerControl.instance.transform.position);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Shown("menu"));
	}

	[Fact]
	public void DistanceGrowsAndABoostMultipliesItUntilTheLimit()
	{
		var scores = Scores.instance;
		Run("press start", "frames 60");
		// Sixty unboosted frames are one second, giving about 1 distance.
		Assert.Equal(1, scores.tempDistance, 1);
		// At 0.1 of the bar per banana, as the banana test shows, ten fill it, so the swipe right
		// boosts.
		Bananas(10);
		Run("swipe right", "frames 60");
		Assert.True(endLessController.instance.isBoosting);
		Assert.Equal(endLessController.instance.boostSpeed, endLessController.instance.groundSpeed);
		float before = scores.tempDistance;
		Run("frames 60");
		// Boosted, one second adds about 3, against 1 without.
		Assert.Equal(3, scores.tempDistance - before, 1);
		// With the swipe's two frames counted, the boost still holds at 962 frames, about 16 s,
		// and has ended by 1082, about 18 s.
		Run("frames 840");
		Assert.True(endLessController.instance.isBoosting);
		Run("frames 120");
		Assert.False(endLessController.instance.isBoosting);
		before = scores.tempDistance;
		Run("frames 60");
		Assert.Equal(1, scores.tempDistance - before, 1);
	}

	[Fact]
	public void ATapJumpsHoldingGlidesAndASwipeBoostsJumpsOrDives()
	{
		var body = PlayerControl.instance.rigidBody2D;
		var collider = PlayerControl.instance.GetComponent<BoxCollider2D>();
		Assert.Contains("sound jump", Run("press start", "frames 10", "tap"));
		Assert.Equal(true, Param("Jump Up"));
		Run("frames 30", "hold", "frames 1");
		Assert.Equal(true, Param("Fly"));
		// Holding while airborne glides at a quarter of the default gravity.
		Assert.Equal(PlayerControl.instance.DefaultGravity / 4, body.gravityScale);
		Run("swipe down");
		Assert.True(collider.isTrigger);
		// A swipe down in the air dives: the collider turns into a trigger and the fall speed is
		// set to 50.
		Assert.Equal(-50, body.velocity.y);
		// Releasing and waiting two seconds lands the player through the ground contacts that
		// KeepGround sends.
		Run("release", "frames 120");
		Assert.True(PlayerControl.instance.groundCollision);
		Assert.Equal(true, Param("Grounded"));
		Assert.Equal(false, Param("Fly"));
		Assert.Equal(PlayerControl.instance.DefaultGravity, body.gravityScale);
		Run("swipe down");
		// On the ground a swipe down does not dive, and without a full bar a swipe right jumps
		// instead of boosting.
		Assert.False(collider.isTrigger);
		Assert.Contains("sound jump", Run("swipe right"));
		Assert.False(endLessController.instance.isBoosting);
		Run("frames 120");
		Bananas(10);
		Assert.DoesNotContain("sound jump", Run("swipe right"));
		Assert.True(endLessController.instance.isBoosting);
	}

	[Fact]
	public void ABananaCountsFillsTheBarAndComesToTheMagnet()
	{
		Assert.Contains("sound coin", Run("press start", "touch Coin"));
		Assert.Equal(1, GameData.instance.tempCoin);
		Assert.Equal("1", Label("bananas"));
		Assert.Equal(0.1f, endLessController.instance.fillBoostImage.fillAmount, 3);
		Run("call PlayerControl useDoubleBanana", "touch Coin");
		// With double banana on, the next banana counts 2, so 1 becomes 3.
		Assert.Equal(3, GameData.instance.tempCoin);
		Assert.False(Shown("boost hint"));
		Bananas(8);
		// Eight more fill the bar, and the full bar shows the boost hint.
		Assert.Equal(1, endLessController.instance.fillBoostImage.fillAmount);
		Assert.True(Shown("boost hint"));
		Run("call PlayerControl useMagnet", "touch Coin");
		var banana = Find("Coin");
		// The banana made 3 units ahead is still there at first; within 20 frames the magnet draws
		// it to the player near x 0 and takes it.
		Assert.True(banana.activeSelf);
		Run("frames 20");
		Assert.False(banana.activeSelf);
		Assert.InRange(banana.transform.position.x, 0, 0.5f);
	}

	[Fact]
	public void PowerUpsSpendOneItemAndEndAfterTenSeconds()
	{
		GameData.instance.setConsumableItem("Magnet", 2);
		GameData.instance.setConsumableItem("DoubleBanana", 2);
		// NewRun restarts so the buttons reflect the counts; items with no stock stay hidden.
		NewRun();
		Assert.True(Shown("magnet") && Shown("double banana"));
		Assert.False(Shown("boost") || Shown("double boost"));
		// Each press spends one item; 590 frames, about 9.8 s, leave both on, and 20 more, about
		// 10.2 s, end both.
		Run("press start", "press magnet", "press double banana", "frames 590");
		Assert.Equal(1, GameData.instance.getConsumableItem("Magnet"));
		Assert.Equal(1, GameData.instance.getConsumableItem("DoubleBanana"));
		Assert.True(PlayerControl.instance.MagnetOn && Shown("magnet") == false && PlayerControl.instance.MagnetCollider.activeSelf);
		Assert.True(GameData.instance.doubleBanana);
		Run("frames 20");
		Assert.False(PlayerControl.instance.MagnetOn || PlayerControl.instance.MagnetCollider.activeSelf);
		Assert.False(GameData.instance.doubleBanana);
		Run("press double banana", "frames 1");
		Assert.True(GameData.instance.doubleBanana);
		// The permanent purchase keeps double banana on past 11 s of a new run.
		GameData.instance.buyNonConsumable("DoubleBananaPermanent");
		NewRun("press start", "frames 660");
		Assert.True(GameData.instance.doubleBanana);
	}

	/// <summary>
	/// Unboosted, touching an obstacle or gate 1 and hitting an obstacle's side or a trap's top
	/// kill; landing on an obstacle's top or touching a block does not.
	/// </summary>
	[Theory]
	[InlineData("touch Obstacle", true)]
	[InlineData("touch Gate 1", true)]
	[InlineData("hit Obstacle side", true)]
	[InlineData("hit Trap top", true)]
	[InlineData("hit Obstacle top", false)]
	[InlineData("touch Block", false)]
	public void WhatKillsWhenNotBoosting(string contact, bool kills)
	{
		Run("press start", contact);
		Assert.Equal(kills, Dead);
	}

	[Fact]
	public void AnEnemyOrBlockHurtsABoostBreaksThroughAndAGateSwitchesTheWorld()
	{
		Assert.Contains("sound ouch", Run("press start", "touch Enemy"));
		Run("hit Block top");
		// After the enemy and a block hit from above, health is 1.
		Assert.Equal(1, PlayerHealth.instance.health);
		Bananas(10);
		// A boost breaks through an obstacle, hiding it without a death.
		Run("swipe right", "touch Obstacle");
		Assert.False(Dead);
		Assert.False(Find("Obstacle").activeSelf);
		Run("touch Gate 2");
		Assert.True(Shown("snow"));
		Assert.False(Shown("forest") || Shown("wood"));
		Run("call endLessController switchEnvirontment woodEnvirontment");
		Assert.True(Shown("wood"));
		// Switching the world ends the boost.
		Assert.False(endLessController.instance.isBoosting);
		Run("hit Gate 3 side");
		Assert.True(Dead && Shown("gate popup"));
	}

	[Fact]
	public void DeathStopsTimeShowsTheGameOverSavesAndSubmits()
	{
		// 91 frames give a distance of 2, which dying submits; time stops and the run's one banana
		// is saved.
		var output = Run("press start", "frames 90", "touch Coin", "touch Obstacle", "frames 1");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("sound die", output);
		Assert.Contains("leaderboard leaderboard1: score 2 submitted", output);
		Assert.True(Shown("game over"));
		Assert.Equal("5", Label("hearts"));
		Assert.Equal("Distance : 2", Label("end distance"));
		Assert.Equal("Best : 2", Label("best"));
		Assert.Equal(1, GameData.instance.getCoin);
		Assert.Equal(1, PlayerPrefs.GetInt("TotalDead"));
		// A shorter second run keeps the best of 2 and counts a second death.
		NewRun("press start", "frames 30", "touch Obstacle", "frames 1");
		Assert.Equal(2, GameData.instance.getDistance);
		Assert.Equal(2, PlayerPrefs.GetInt("TotalDead"));
	}

	[Fact]
	public void HeartsOrAVideoReviveAndRestartBeginsANewRun()
	{
		Assert.Equal(5, Hearts);
		// Reviving spends one of the five hearts, clears death and resumes time.
		Run("press start", "touch Coin", "touch Obstacle", "frames 1", "press revive");
		Assert.Equal(4, Hearts);
		Assert.False(Dead || Shown("game over"));
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(false, Param("Dead"));
		// Calling RestartGame with true directly spends no heart.
		Run("call endLessController RestartGame true");
		Assert.Equal(4, Hearts);
		Run("frames 1", "touch Obstacle", "frames 1");
		Assert.Equal(1, GameData.instance.getCoin);
		GameData.instance.setConsumableItem("Revive", 0);
		// With no hearts left, revive does nothing; a watched video revives after one frame and
		// leaves 1 heart.
		Run("press revive");
		Assert.True(Dead);
		Run("press watch ads", "frames 1");
		Assert.False(Dead);
		Assert.Equal(1, Hearts);
		// The bananas video does not revive a dead player.
		Run("touch Obstacle", "frames 1", "call GameServiceManager AdsToBanana", "frames 1");
		Assert.True(Dead);
		// Restart returns to the menu with a new run's zero distance.
		Run("press restart", "frames 2");
		Assert.True(Shown("menu"));
		Assert.False(Dead);
		Assert.Equal(0, Scores.instance.tempDistance);
	}

	[Fact]
	public void TheWatchAdsButtonShowsOnceLoadedAndTheBananasVideoPays()
	{
		Assert.False(Shown("watch ads"));
		Run("frames 1");
		// The button waits for the video load, reported one frame later.
		Assert.True(Shown("watch ads"));
		Run("call GameServiceManager AdsToBanana", "frames 1");
		// Each paid video adds 10 bananas after a frame.
		Assert.Equal("10", Label("shop bananas"));
		Run("frames 1", "call GameServiceManager AdsToBanana", "frames 1");
		Assert.Equal("20", Label("shop bananas"));
		Run("call GameServiceManager AdsToBanana", "frames 1", "call GameServiceManager AdsToBanana", "frames 1");
		// Two videos one frame apart pay only once.
		Assert.Equal("30", Label("shop bananas"));
		NewRun("press start", "touch Coin", "touch Obstacle", "frames 1");
		// The 30 video bananas plus the new run's one make 31.
		Assert.Equal(31, GameData.instance.getCoin);
	}

	[Fact]
	public void OnlyAPaidPurchaseGrantsAndAConnectedStoreWritesThePrices()
	{
		// Without a store, purchasing grants nothing; only MarkPaid grants.
		Assert.Contains("billing: 10 Hearth not paid", Run("call GameServiceManager purchaseItem 10 Hearth"));
		Assert.Equal(5, Hearts);
		Store.MarkPaid("10 Hearth");
		Store.MarkPaid("7500 Banana");
		Store.MarkPaid("Character Warrior");
		// A paid 10 hearts adds to the 5, a paid 7500 bananas shows in the shop, and the warrior
		// becomes owned as Player1.
		Assert.Equal("15", Label("shop hearts"));
		Assert.Equal("7500", Label("shop bananas"));
		Assert.True(GameData.instance.isOwned("Player1"));
		// Connecting writes each product's price into its label.
		Store.ConnectStore(GameServiceManager.instance.InAppItem.ToDictionary(item => item.itemID, item => "0.99 USD"));
		Assert.Equal("0.99 USD", Label("price 50 Persen MegaSale"));
	}

	[Fact]
	public void PurchaseItemOfAnOwnedItemEquipsItAndTheShopShowsTheBananas()
	{
		Store.MarkPaid("Character Swat");
		Store.MarkPaid("Parachute Gliding");
		// Buying an owned item equips it, and the choice survives a new run.
		Run("call GameServiceManager purchaseItem Character Swat", "call GameServiceManager purchaseItem Parachute Gliding");
		Assert.Equal("Swat", PlayerControl.instance.anim.runtimeAnimatorController.name);
		Assert.Equal(3, Param("Parachute"));
		NewRun();
		Assert.Equal("Swat", PlayerControl.instance.anim.runtimeAnimatorController.name);
		Assert.Equal(3, Param("Parachute"));
		GameData.instance.setCoin(42);
		Run("call Scores OpenShop");
		Assert.Equal("42", Label("shop bananas"));
	}

	[Fact]
	public void VolumesAreSavedAndMirroredAndEveryButtonClicks()
	{
		Assert.Contains("sound click", Run("frames 1", "press start"));
		Assert.Contains("sound click", Run("press watch ads"));
		GameData.instance.setBGM(0.5f);
		// The next run loads a saved music volume into the sound and the pause slider.
		NewRun();
		Assert.Equal(0.5f, SoundManagers.instance.BGM.volume);
		Assert.Equal(0.5f, SoundManagers.instance.BGMSliderPause.value);
		// A slide is saved and mirrored on the other panel's slider.
		Run("slide music 0.25", "slide pause effects 0.75");
		Assert.Equal(0.25f, SoundManagers.instance.BGMSliderPause.value);
		Assert.Equal(0.25f, GameData.instance.getBGM);
		Assert.Equal(0.75f, SoundManagers.instance.SFX.volume);
		Assert.Equal(0.75f, SoundManagers.instance.SFXSliderMenu.value);
		Assert.Contains("sound Menu", Run("call SoundManagers PlayBGM Menu"));
	}

	[Fact]
	public void EscapeTwiceWhilePausedQuitsAndPanelsShowAndHide()
	{
		Run("call MainMenuManager Show shop");
		Assert.True(Shown("shop"));
		Run("call MainMenuManager Hide shop");
		Assert.False(Shown("shop"));
		// Two escapes while running do not quit, nor does the first one after death; the second
		// one does.
		Assert.DoesNotContain("quit", Run("press start", "key escape", "key escape", "touch Obstacle"));
		Assert.DoesNotContain("quit", Run("key escape"));
		Assert.Contains("quit", Run("key escape"));
		Assert.True(Host.quit);
	}

	[Fact]
	public void LeaderboardsAchievementsAndLinks()
	{
		// openRate with no argument uses its default, and the share call puts the given score into
		// its text.
		var output = Run("call GameServiceManager showLeaderboardUI", "call GameServiceManager showAchievementsUI",
			"call GameServiceManager PostScoreToLeaderBoard 77", "call GameServiceManager openMarket",
			"call GameServiceManager openRate", "call GameServiceManager openRate some.app", "call GameServiceManager ShareToFacebook 12");
		Assert.Contains("leaderboards shown", output);
		Assert.Contains("achievements shown", output);
		Assert.Contains("leaderboard leaderboard1: score 77 submitted", output);
		Assert.Contains("open market://details?id=com.example.sikancil", output);
		Assert.Contains("ereview?docId=com.example.kingkongadventure\n", output);
		Assert.Contains("ereview?docId=some.app", output);
		Assert.Contains("best score is 12,", output);
	}
}
