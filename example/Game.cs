// The host's part, which Unity plays in the real game: the two scenes built in code as the Unity scenes hold them,
// the splash animation, a ground under the player, and typed commands turned into frames, touches, contacts,
// clicks and calls. It holds no game logic: all of that is in src/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game
{
	/// <summary>
	/// Each Host.Frame call advances the game by this step, so sixty frames make one second of game
	/// time.
	/// </summary>
	const float frameTime = 1 / 60f;
	/// <summary>
	/// Each id becomes a purchasable item whose price label, named "price " plus the id, sits under
	/// the shop panel; billing calls name products by these exact strings.
	/// </summary>
	static readonly string[] products = { "10 Hearth", "70 Hearth", "200 Hearth", "7500 Banana", "20000 Banana", "50000 Banana",
		"Character Warrior", "Character Swat", "Parachute Gliding", "Permanen Double Banana", "50 Persen MegaSale" };
	/// <summary>
	/// Offset added to the touch position between a swipe's began and ended frames; a tap moves by
	/// zero.
	/// </summary>
	static readonly Dictionary<string, Vector3> swipes = new Dictionary<string, Vector3> {
		["left"] = new Vector3(-200, 0, 0), ["right"] = new Vector3(200, 0, 0), ["up"] = new Vector3(0, 200, 0), ["down"] = new Vector3(0, -200, 0) };
	GameObject player, ground;
	/// <summary>
	/// Whether the last KeepGround call reported contact, so a landing sends Enter once, then Stay,
	/// and leaving sends Exit only once.
	/// </summary>
	bool grounded;
	/// <summary>
	/// Every object made through View, buttons included; Show prints them as shown or hidden.
	/// </summary>
	readonly List<GameObject> views = new List<GameObject>();
	/// <summary>
	/// Handler per slider name that the slide command runs after setting that slider's value.
	/// </summary>
	readonly Dictionary<string, Action> sliders = new Dictionary<string, Action>();

	/// <summary>
	/// The scene builders are registered before LoadScene(0) asks for scene 0; one frame then
	/// starts the start screen.
	/// </summary>
	public Game()
	{
		// Splash sits on the same object as StartScreen so that GetComponent finds it.
		Host.scenes[0] = () => Make("start screen").AddComponent<StartScreen>().gameObject.AddComponent<Splash>();
		Host.scenes[1] = BuildGame;
		Host.afterPhysics = KeepGround;
		SceneManager.LoadScene(0);
		Host.Frame(frameTime);
	}

	void BuildGame()
	{
		// If scene 1 is built again, the lists and the grounded flag start empty, so they never
		// hold objects of an earlier build.
		views.Clear();
		sliders.Clear();
		grounded = false;
		// Of the panels only the menu, the revive panel and the forest start active; the revive
		// panel is a child of game over, so it shows only when game over does.
		var menu = View("menu", null, true);
		var shop = View("shop");
		var pause = View("pause");
		var gameOver = View("game over");
		var revive = View("revive panel", gameOver, true);

		var sound = Add<SoundManagers>("sound");
		sound.BGM = sound.gameObject.AddComponent<AudioSource>();
		sound.SFX = sound.gameObject.AddComponent<AudioSource>();
		sound.buttonSound = new AudioClip("click");
		sound.DieSound = new AudioClip("die");
		sound.sounds = new[] { new SoundItem { name = "Menu", clip = new AudioClip("Menu") } };
		sound.BGMSliderMenu = Slider("music", menu, sound.setBGMMenu);
		sound.SFXSliderMenu = Slider("effects", menu, sound.setSFXMenu);
		sound.BGMSliderPause = Slider("pause music", pause, sound.setBGMPaused);
		sound.SFXSliderPause = Slider("pause effects", pause, sound.setSFXPaused);

		var services = Add<GameServiceManager>("services");
		services.InAppItem = products.Select(id => new GameServiceManager.inAppItem { itemID = id, itemPrice = Add<Text>("price " + id, shop) }).ToArray();
		// Active and without a parent, it stays visible outside the panels; its click asks for the
		// rewarded video with true.
		services.watchAdsButton = Button("watch ads", null, () => services.ShowVideoAds(true)).gameObject;

		var mainMenu = Add<MainMenuManager>("main menu");
		mainMenu.MainMenu = menu;
		// Listeners run in the order given: StartGame first, then the menu is hidden.
		Button("start", menu, mainMenu.StartGame, () => mainMenu.Hide(menu));

		var game = Add<endLessController>("game");
		game.fillBoostImage = Add<Image>("boost bar");
		game.fillBoostImage.fillAmount = 0;
		game.GameOverPanel = gameOver;
		game.environtments = new[] { View("forest", null, true), View("snow"), View("wood") };
		Button("revive", revive, () => game.RestartGame(true));
		Button("restart", gameOver, () => game.RestartGame(false));

		var scores = Add<Scores>("scores");
		scores.TotalBananaLbl = Add<Text>("shop bananas", shop);
		scores.CurrentHealthLbl = Add<Text>("health");
		scores.CurrentHealthLblRevive = Add<Text>("hearts", revive);
		scores.ScoreEndLbl = Add<Text>("end bananas", gameOver);
		scores.DistanceEndLbl = Add<Text>("end distance", gameOver);
		scores.BestDistance = Add<Text>("best", gameOver);
		scores.coinSound = new AudioClip("coin");
		scores.scoreLbl = Add<Text>("bananas");
		scores.distanceText = Add<Text>("distance");

		// The shop's banana label is the same Text that Scores writes.
		var shopView = shop.AddComponent<onShop>();
		shopView.coinText = scores.TotalBananaLbl;
		shopView.reviveText = Add<Text>("shop hearts", shop);

		var tutorial = Add<Tutorial>("tutorial");
		tutorial.Boost = View("boost hint");
		tutorial.TutorialPopUp = View("tutorial popup");

		player = Make("player");
		game.player = player;
		var body = player.AddComponent<Rigidbody2D>();
		body.mass = 0.2f;
		body.gravityScale = 5;
		player.AddComponent<BoxCollider2D>();
		player.AddComponent<Animator>();
		var control = player.AddComponent<PlayerControl>();
		control.jumpClips = new[] { new AudioClip("jump") };
		control.controller = new[] { new RuntimeAnimatorController("KingKong"), new RuntimeAnimatorController("Warrior"), new RuntimeAnimatorController("Swat") };
		// The magnet starts inactive, as a trigger child of the player.
		control.MagnetCollider = Make("magnet", player, false);
		control.MagnetCollider.AddComponent<BoxCollider2D>().isTrigger = true;
		// Boost and double boost get no listener; only the double banana and magnet buttons call
		// PlayerControl.
		control.utilitiesButton = new PlayerControl.UtilitiesButton {
			DoubleBanana = Button("double banana", null, control.useDoubleBanana).gameObject,
			Boost = Button("boost", null).gameObject,
			DoubleBoost = Button("double boost", null).gameObject,
			Magnet = Button("magnet", null, control.useMagnet).gameObject };
		var health = player.AddComponent<PlayerHealth>();
		health.ouchClips = new[] { new AudioClip("ouch") };
		health.PopUpGateDead = View("gate popup");
		health.ExplosionEffect = Add<ParticleSystem>("explosion", player);
		// The ground object has no collider component; it only serves as the other side of the
		// contacts KeepGround sends.
		ground = Make("ground");
		ground.layer = 19;
	}

	static GameObject Make(string name, GameObject parent = null, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.parent = parent?.transform;
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, GameObject parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

	/// <summary>
	/// Panels default to hidden and are recorded so Show can list them.
	/// </summary>
	GameObject View(string name, GameObject parent = null, bool active = false)
	{
		var view = Make(name, parent, active);
		views.Add(view);
		return view;
	}

	/// <summary>
	/// Buttons go through View, active, so Show lists them; each action given becomes one click
	/// listener, in order.
	/// </summary>
	Button Button(string name, GameObject parent, params UnityAction[] onClick)
	{
		var button = View(name, parent, true).AddComponent<Button>();
		foreach (var call in onClick) button.onClick.AddListener(call);
		return button;
	}

	/// <summary>
	/// A second slider with the same name replaces the earlier handler; sliders go through Add, so
	/// they are not in views.
	/// </summary>
	Slider Slider(string name, GameObject parent, Action onValueChanged)
	{
		sliders[name] = onValueChanged;
		return Add<Slider>(name, parent);
	}

	// The ground is a layer-19 collider at the player's first height.
	void KeepGround()
	{
		// Before scene 1 is built there is no player, so nothing is sent.
		if (player == null) return;
		var body = player.GetComponent<Rigidbody2D>();
		var at = player.transform.position;
		// At or below y 0 and not rising, the player lands: at y -0.3 falling it is set to y 0
		// with zero velocity and Enter is sent; next frame, still at 0, Stay is sent.
		if (at.y <= 0 && body.velocity.y <= 0)
		{
			player.transform.position = new Vector3(at.x, 0, at.z);
			body.velocity = Vector2.zero;
			// The contact point is at the player's x and y -0.5.
			Host.Send(player, grounded ? "OnCollisionStay2D" : "OnCollisionEnter2D", new Collision2D(ground, new Vector2(at.x, -0.5f)));
			grounded = true;
		}
		else if (grounded)
		{
			// Rising or being above 0 ends contact: Exit is sent once, then nothing until the next
			// landing.
			grounded = false;
			Host.Send(player, "OnCollisionExit2D", new Collision2D(ground, new Vector2(at.x, -0.5f)));
		}
	}

	public void Run(string line)
	{
		// Blanks are dropped; for "hit Gate 3 side", rest is "Gate 3 side", middle "Gate 3" and
		// the last word "side".
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		string rest = string.Join(" ", words.Skip(1));
		string middle = words.Length > 2 ? string.Join(" ", words[1..^1]) : "";
		// Cases needing the player match only once scene 1 exists; a case whose guard fails falls
		// through to the unknown message.
		bool ready = player != null;
		switch (words[0])
		{
			case "frames" when int.TryParse(rest, out int count):
				Frames(count);
				return;
			case "tap":
				Touch(Vector3.zero);
				return;
			case "swipe" when swipes.TryGetValue(rest, out var way):
				Touch(way);
				return;
			case "hold":
			case "release":
				Input.mouseButton = words[0] == "hold";
				return;
			case "key" when rest == "escape":
				// Escape is down for exactly one frame, then cleared, so it is seen once.
				Input.keyDown = KeyCode.Escape;
				Frames(1);
				Input.keyDown = null;
				return;
			case "touch" when ready && words.Length > 1:
				// A new object tagged with the whole rest, such as "Gate 1", 3 units ahead,
				// reaches the player as a trigger entry and stays in the scene.
				var trigger = Thing(rest, 3).AddComponent<BoxCollider2D>();
				trigger.isTrigger = true;
				Host.Send(player, "OnTriggerEnter2D", trigger);
				return;
			case "hit" when ready && words.Length > 2 && (words[^1] == "top" || words[^1] == "side"):
				var size = player.GetComponent<BoxCollider2D>().size;
				Vector2 contact = player.transform.position;
				// The contact lies on the top or right edge of the player's box: at (0, 0) with a
				// 1 by 2 box, top gives (0, 1) and side (0.5, 0).
				contact += words[^1] == "top" ? new Vector2(0, size.y / 2) : new Vector2(size.x / 2, 0);
				Host.Send(player, "OnCollisionEnter2D", new Collision2D(Thing(middle, 1), contact));
				return;
			case "press" when words.Length > 1:
				// The first active object of that name is used; none, or one without a Button,
				// only prints a message.
				var button = Host.objects.Find(go => go.name == rest && go.activeInHierarchy)?.GetComponent<Button>();
				if (button == null) Console.WriteLine("no button shown: " + rest);
				else button.onClick.Invoke();
				return;
			// When Call finds no type, component or method, the guard fails and the line is
			// reported unknown.
			case "call" when words.Length > 2 && Call(words[1], words[2], string.Join(" ", words.Skip(3))):
				return;
			// "slide pause effects 0.75" sets the "pause effects" slider to 0.75 under invariant
			// culture, then runs its handler.
			case "slide" when words.Length > 2 && sliders.TryGetValue(middle, out var moved)
				&& float.TryParse(words[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value):
				Host.objects.Find(go => go.name == middle).GetComponent<Slider>().value = value;
				moved();
				return;
			case "show" when ready:
				Show();
				return;
		}
		Console.WriteLine("unknown command, or not in this scene: " + line);
	}

	void Frames(int count)
	{
		// Stops early once the game has quit.
		for (int i = 0; i < count && !Host.quit; i++) Host.Frame(frameTime);
	}

	// A touch that begins, and ends one frame later, moved by the given way.
	void Touch(Vector3 way)
	{
		// The touch begins at (500, 500) for one frame and ends on the next at that point plus the
		// way; the count returns to 0 afterwards.
		Input.touchCount = 1;
		Input.touchPhase = TouchPhase.Began;
		Input.mousePosition = new Vector3(500, 500, 0);
		Frames(1);
		Input.touchPhase = TouchPhase.Ended;
		Input.mousePosition += way;
		Frames(1);
		Input.touchCount = 0;
	}

	GameObject Thing(string tag, float ahead)
	{
		var thing = Make(tag);
		thing.tag = tag;
		thing.transform.position = player.transform.position + new Vector3(ahead, 0, 0);
		return thing;
	}

	// Calls a public method of the scene's component, as a button wired in the scene would.
	static bool Call(string typeName, string methodName, string argument)
	{
		// The type is found by name in the game's assembly, and the first object holding that
		// component is the target; failing either returns false.
		var type = typeof(GameData).Assembly.GetType(typeName);
		var target = type == null ? null : Host.objects.Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
		var method = target?.GetType().GetMethod(methodName);
		if (method == null) return false;
		// The whole argument feeds every parameter: empty takes each default, a GameObject is
		// found by name, an enum is parsed, anything else converted invariantly; "purchaseItem 10
		// Hearth" passes "10 Hearth". Text that cannot be parsed or converted throws.
		method.Invoke(target, method.GetParameters().Select(p => argument == "" ? p.DefaultValue
			: p.ParameterType == typeof(GameObject) ? Host.objects.Find(go => go.name == argument)
			: p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, argument)
			: Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
		return true;
	}

	void Show()
	{
		foreach (var go in Host.objects)
			if (go.activeInHierarchy && go.GetComponent<Text>() is Text label) Console.WriteLine(go.name + ": " + label.text);
		Console.WriteLine("shown: " + string.Join(", ", views.Where(v => v.activeInHierarchy).Select(v => v.name)));
		Console.WriteLine("hidden: " + string.Join(", ", views.Where(v => !v.activeInHierarchy).Select(v => v.name)));
		// This reads the game's singletons, which exist only in scene 1, as the show command's
		// guard ensures.
		Console.WriteLine($"boost bar: {endLessController.instance.fillBoostImage.fillAmount:0.##}, time scale: {Time.timeScale}");
		Console.WriteLine($"player: at {player.transform.position}, health {PlayerHealth.instance.health}, dead {PlayerHealth.instance.isPlayerDead}");
		var anim = player.GetComponent<Animator>();
		Console.WriteLine($"animator: {anim.runtimeAnimatorController?.name}; " + Pairs(anim.parameters));
		Console.WriteLine("saved: " + Pairs(PlayerPrefs.saved));
	}

	static string Pairs(IEnumerable<KeyValuePair<string, object>> pairs) => string.Join(", ", pairs.Select(p => p.Key + "=" + p.Value));
}

// The splash animation of the start screen: when its 2 s are over it sets StartScreen.LoadScene, as its event does.
class Splash : MonoBehaviour
{
	/// <summary>
	/// Seconds the splash has played, summed from Time.deltaTime.
	/// </summary>
	float played;

	void Update()
	{
		played += Time.deltaTime;
		// From 2 s on, LoadScene is set on every frame, not just once.
		if (played >= 2) GetComponent<StartScreen>().LoadScene = true;
	}
}
