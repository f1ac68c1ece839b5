using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the example does, from scene 0 with empty PlayerPrefs, and stops on the frame
// that loads the game scene (Awake and Start done, the menu paused). Its commands print into a buffer that Run returns.
public abstract class Play
{
	readonly Game game;
	readonly StringWriter output = new StringWriter();
	protected readonly string started;

	protected Play()
	{
		// Host and the GameData singleton are static, so each test clears them to start from empty
		// PlayerPrefs.
		Host.Reset();
		typeof(GameData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Console.SetOut(output);
		game = new Game();
		while (!Host.objects.Exists(go => go.name == "menu")) game.Run("frames 1");
		started = output.ToString();
	}

	protected string Run(params string[] commands)
	{
		// Cleared so that Run returns only its own commands' output.
		output.GetStringBuilder().Clear();
		foreach (var command in commands) game.Run(command);
		return output.ToString();
	}

	/// <summary>
	/// Two frames let the reloaded scene finish Awake and Start.
	/// </summary>
	protected string NewRun(params string[] commands) => Run(new[] { "call endLessController RestartGame false", "frames 2" }.Concat(commands).ToArray());
	protected string Bananas(int count) => Run(Enumerable.Repeat("touch Coin", count).ToArray());
	/// <summary>
	/// Touch and hit make a new object each time, so the newest of that name is taken.
	/// </summary>
	protected static GameObject Find(string name) => Host.objects.FindLast(go => go.name == name);
	protected static bool Shown(string name) => Find(name).activeInHierarchy;
	protected static string Label(string name) => Find(name).GetComponent<Text>().text;
	protected static object Param(string name) => PlayerControl.instance.anim.parameters.GetValueOrDefault(name);
	protected static int Hearts => GameData.instance.getConsumableItem("Revive");
	protected static bool Dead => PlayerHealth.instance.isPlayerDead;
	protected static UM_InAppPurchaseManager Store => SA_Singleton<UM_InAppPurchaseManager>.Instance;
}
